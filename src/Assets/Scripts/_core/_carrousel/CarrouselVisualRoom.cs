/*
 * A reusable visual slot of the carrousel. It creates a container under the scene object named
 * "(props-rooms)" and fills it with a fixed pool of 15 static props and 3 item props cloned from
 * the machine's prefabs. MachineCarrousel asks for a free prop with getStatic or getItem, which
 * returns the first one whose symbol sprite is hidden. Props are therefore reused according to
 * visibility rather than tracked. clear hides every pooled prop and parks it far below, freeing
 * the whole pool, and updateMovement slides the container along x.
 */
using UnityEngine;
using System.Collections.Generic;


public class CarrouselVisualRoom
{

    protected MachineCarrousel machine;
    protected List<PropBase> statics;
    protected List<PropBase> items;
    public Transform carry;
    protected Vector3 pivotPosition;


    /*
    --------------------------------------------------------------------------------
    METHODS
    --------------------------------------------------------------------------------
    */

    #region  METHODS

    public CarrouselVisualRoom( int roomIndex , MachineCarrousel machine )
    {
        this.machine = machine;

        // The scene must hold an object with this name; every room container is parented under it.
        GameObject master = GameObject.Find( "(props-rooms)" );
        GameObject go = new GameObject( "room-" + roomIndex );
        go.transform.SetParent( master.transform );
        carry = go.transform;


        statics = new List<PropBase>();
        // Pool sizes cap what one room can show: 15 statics and 3 items.
        for ( int i = 0 ; i < 15 ; i++ )
        {
            statics.Add( duplicate( machine.prefab_static ) );
        }

        items = new List<PropBase>();
        for ( int i = 0 ; i < 3 ; i++ )
        {
            items.Add( duplicate( machine.prefab_item ) );
        }
    }


    protected PropBase duplicate( PropBase propRef )
    {

        // Clones are parented under carry so they move with the room when updateMovement shifts
        // it.
        GameObject go = GameObject.Instantiate( propRef.gameObject, carry );
        return go.GetComponent<PropBase>();

    }


    #endregion



    /*
    --------------------------------------------------------------------------------
    GETTERS
    --------------------------------------------------------------------------------
    */

    #region  GETTERS


    public PropBase getStatic()
    {
        return getFromList( statics );
    }

    public PropBase getItem()
    {
        return getFromList( items );
    }


    protected PropBase getFromList( List<PropBase> list )
    {
        for ( int i = 0 ; i < list.Count ; i++ )
        {
            // A hidden sprite marks a free prop; MachineCarrousel.setupObject shows the sprite,
            // which marks it as used.
            if( list[i].getSymbolSprite().isVisible() == false ) return list[i];
        }
        // When every prop is visible, the caller gets null after this log.
        Debug.LogError( "not enought elements in list (count = " + list.Count + ")" );
        return null;
    }

    #endregion


    /*
    --------------------------------------------------------------------------------
    GETTERS
    --------------------------------------------------------------------------------
    */

    #region  GETTERS

    public void updateMovement( float position )
    {
        // Only x is replaced; y and z of the container keep their current world values.
        pivotPosition = carry.position;
        pivotPosition.x = position;
        carry.position = pivotPosition;
    }

    public void clear()
    {
        if( statics == null ) return;

        toggleList( statics );
        toggleList( items );
    }

    protected void toggleList( List<PropBase> list )
    {
        for ( int i = 0 ; i < list.Count ; i++ )
        {
            list[i].getSymbolSprite().hide();
            // Parks the freed prop 400 units below the world origin, out of view.
            list[i].transform.position = Vector3.down * 400;
        }
    }

    #endregion
}
