/*
 * A component holding one GameObject reference, target, settable in the Inspector.
 */
using UnityEngine;

public class DebugSelection : MonoBehaviour
{
	public GameObject target = null;
}
