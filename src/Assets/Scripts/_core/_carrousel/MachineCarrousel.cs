/*
 * Scrolls a horizontal carrousel of data-driven rooms using only three visual slots. A scroll
 * delta from InteractorScroll moves refPosition, which is clamped between 0 and the left edge of
 * the last room. When the floor of refPosition / room width changes, the slot list is rotated and
 * the slot that wrapped around is refilled with the next or previous room's statics and items.
 * updateVisual then places the three slots at -size, 0 and +size around the current room, shifted
 * by the scroll inside it. engineSetupOnce needs the slots created by build.
 */
using UnityEngine;
using System.Collections.Generic;

public class MachineCarrousel : MachineLogic
{

    public ScriptableCarrouselData data;
    public InteractorScroll scroller;
    /// <summary>
    /// Scroll distance in world units from the start of the first room, kept within 0..(rooms-1) *
    /// 15.
    /// </summary>
    public float refPosition;
    /// <summary>
    /// Index in data.rooms of the room shown in the center slot.
    /// </summary>
    public int refIndex;

    public PropBase prefab_static;
    public PropBase prefab_item;

    /// <summary>
    /// Ordered left, center, right; changedRoom rotates this list instead of rebuilding props.
    /// </summary>
    protected List<CarrouselVisualRoom> rooms;
    protected float halfRoom;



    /*
    --------------------------------------------------------------------------------
    METHODS
    --------------------------------------------------------------------------------
    */

    #region  METHODS

    protected override void build()
    {
        base.build();


        rooms = new List<CarrouselVisualRoom>();

        for ( int i = 0 ; i < 3 ; i++ )
        {
            CarrouselVisualRoom cr = new CarrouselVisualRoom( i , this );
            rooms.Add( cr );
        }


        halfRoom = CarrouselManager.roomSize.x * 0.5f;
    }

    protected override void engineSetupOnce()
    {
        base.engineSetupOnce();

        scroller.onScroll += onScroll;
        // The center slot shows room 0 and the right slot shows room 1 if it exists; the left slot
        // is not filled because no room lies before the first.
        setupRoom( 1 , data.rooms[0] );
        setupRoom( 2 , (data.rooms.Length > 1) ? data.rooms[1] : null );
        updateVisual();
        // A zero delta runs the clamp and placement once so the slots start in position.
        onScroll( 0f );
    }


    protected void onScroll( float delta )
    {
        solveMovement( delta );
    }

    #endregion


    /*
    --------------------------------------------------------------------------------
    LOGIC
    --------------------------------------------------------------------------------
    */

    #region  LOGIC



    private void solveMovement( float delta )
    {

        // The delta is scaled by frame time and halved; a positive delta lowers refPosition,
        // moving toward earlier rooms.
        refPosition -= delta * Time.deltaTime * 0.5f;

        Vector3 from = Vector3.zero;
        // Only used as the start of the debug lines below.
        from.x = -halfRoom;

        float min = 0f;
        if( refPosition <= min )
            refPosition = min;

        float max = getFarRightPosition();
        if( refPosition >= max )
            refPosition = max;


        // With width 15, refPosition 32 gives index 2, and exactly 30 already gives 2.
        int newIndex = Mathf.FloorToInt( refPosition / CarrouselManager.roomSize.x );
        if( newIndex != refIndex )
        {
            // changedRoom reads only the sign of dir.
            int dir = newIndex - refIndex;
            refIndex = newIndex;

            if( refIndex > -1 && refIndex < data.rooms.Length )
            {
                changedRoom( dir );
            }

        }

        Debug.DrawLine( from ,Vector3.right * max , Color.yellow );
        Debug.DrawLine( from , Vector3.right * (refPosition - halfRoom), Color.green );


        updateVisual();

    }


    private void updateVisual()
    {
        float size = CarrouselManager.roomSize.x;
        // This is the center slot's x, the negative of the scroll inside the current room:
        // refPosition 32 at index 2 gives -2, placing the slots at -17, -2 and 13.
        float refPos = -refPosition + (refIndex * size);
        rooms[0].updateMovement( refPos - size );
        rooms[1].updateMovement( refPos );
        rooms[2].updateMovement( refPos + size );
    }


    private void changedRoom( int dir )
    {

        // Moving left, the right slot wraps to the left and receives room refIndex-1, or stays
        // empty before room 0.
        if( dir < 0 )
        {
            CarrouselVisualRoom desc = rooms[2];
            rooms.RemoveAt( 2 );
            rooms.Insert( 0 , desc );
            setupRoom( 0 , (refIndex - 1 < 0) ? null : data.rooms[refIndex - 1] );

        }else if( dir > 0 )
        {

            // Moving right, the left slot wraps to the right and receives room refIndex+1, or
            // stays empty past the last room.
            CarrouselVisualRoom asc = rooms[0];
            rooms.RemoveAt( 0 );
            rooms.Add( asc );
            setupRoom( 2 , (refIndex + 1 > data.rooms.Length -1) ? null : data.rooms[refIndex + 1] );
        }

    }


    private void setupRoom( int canvasIndex , CarrouselRoom room )
    {

        CarrouselVisualRoom rr = rooms[canvasIndex];
        // All pooled props are freed first, so a null room leaves the slot empty.
        rr.clear();

        if( room == null ) return;
    
        for ( int i = 0 ; i < room.statics.Length ; i++ )
        {
            setupObject( room.statics[i] , rr.getStatic() );
        }

        for ( int i = 0 ; i < room.items.Length ; i++ )
        {
            setupObject( room.items[i] , rr.getItem() );
        }

    }


    protected void setupObject( CarrouselBaseObject refObject , PropBase target )
    {
        // Each pooled prop's symbol sprite needs a renderer named "visual".
        SpriteRenderer vis = target.getSymbolSprite().getRenderByName( "visual" );
        vis.sprite = refObject.info.defaultVisual;
        vis.sortingOrder = refObject.info.layerOrder;
        // Showing the sprite marks this prop as taken for getFromList.
        target.getSymbolSprite().show();
        // The position is local to the slot container, so the prop follows updateMovement.
        target.transform.localPosition = refObject.info.position;
    }


    #endregion


    /*
    --------------------------------------------------------------------------------
    GETTERS
    --------------------------------------------------------------------------------
    */

    #region  GETTERS


    private float getFarRightPosition()
    {
        // Left edge of the last room: 4 rooms give 45, and a single room gives 0, so no scrolling.
        return (data.rooms.Length-1)* CarrouselManager.roomSize.x;
    }



    #endregion
}
