/*
 * Asset that holds the list of rooms the carrousel scrolls through, indexed in order.
 */
using UnityEngine;

[ CreateAssetMenu( fileName = "ScriptableCarrouselData" , menuName = "Data/ScriptableCarrouselData" ) ]
public class ScriptableCarrouselData : ScriptableObject {

	public CarrouselRoom[] rooms;

}
