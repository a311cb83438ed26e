/*
 * Editor-side layout helper for the carrousel. Its context menu action collects the child
 * transforms in hierarchy order as rooms and lines them up along local x, one roomSize.x apart.
 * OnDrawGizmos then draws one line per room in the scene view, alternating white and gray.
 * roomSize is static and is also read by MachineCarrousel.
 */
using UnityEngine;
using System.Collections.Generic;

public class CarrouselManager : MonoBehaviour
{

    public ScriptableCarrouselData data;
    public Transform[] rooms;
    /// <summary>
    /// Width and height of one room; the shown code reads only x, so rooms are 15 units apart.
    /// </summary>
    public static Vector2 roomSize = new Vector2( 15 , 20 );


    /*
    --------------------------------------------------------------------------------
    UTILS
    --------------------------------------------------------------------------------
    */

    #region UTILS


    [ContextMenu( "update visual" )]
    private void editor_update_visual()
    {

        List<Transform> l = new List<Transform>();
        // Hierarchy order of the children decides each room's slot.
        foreach( Transform tr in transform ) l.Add( tr );
        rooms = l.ToArray();

        // Room i sits at i * 15 on local x, so the third child lands at 30.
        for ( int i = 0 ; i < rooms.Length ; i++ ) rooms[i].localPosition = new Vector3( i * roomSize.x , 0f , 0f );

    }


    private void OnDrawGizmos()
    {

        if( rooms == null ) return;
        if( rooms.Length <= 0 ) return;

        Vector3 p1 = Vector3.zero;
        Vector3 p2 = Vector3.zero;
        Vector3 pRef = transform.position;
        for ( int i = 0 ; i < rooms.Length ; i++ )
        {
            // Each segment starts at the room's left edge and spans one room width; alternating
            // colors keep neighbours apart.
            float position = (i * roomSize.x);
            p1.x = pRef.x + position;
            p2.x = pRef.x + position + roomSize.x;
            p1.y = p2.y = pRef.y;
            Debug.DrawLine( p1 , p2 , i % 2 == 0 ? Color.white : Color.gray );
        }
    }
    #endregion


}
