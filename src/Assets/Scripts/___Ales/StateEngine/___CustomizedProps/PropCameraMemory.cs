/*
 * Moves a camera container across a grid of room transforms, one room per launch. launch reads a
 * direction from an EngineRange, adds it to the coordinates parsed from the current room name and
 * looks up the neighbouring room by name. updateModule then moves the camera toward that room with
 * the chosen movement type. check ends the step once the camera is close enough and records the
 * new room as current.
 */
using UnityEngine;

public class PropCameraMemory : PropModule {

    public Transform roomsContainer;
    public Transform cameraContainer;
    public EngineRange directionHolder;
    /// <summary>
    /// Must keep the "room_x_y" form, because launch splits it on '_' and parses parts 1 and 2 as
    /// integers. It starts at "room_0_0" and only check updates it.
    /// </summary>
    string currentRoomName = "room_0_0";
    public Transform nextRoom;

    public eTransfertType movementType = eTransfertType.MoveToward;

    public float cameraSpeed = 1;
    /// <summary>
    /// Speed ramp for the Accelerate mode, reset to zero at each launch.
    /// </summary>
    float transferAcceleration;

    protected override void launch()
    {
        base.launch();
        var direction = getDirection();
        var fromLoc = currentRoomName.Split('_');
        // Worked example: a range progress of 0.3 gives (1,0), so from "room_0_0" the target name
        // becomes "room_1_0".
        Vector2 currentLoc = new Vector2( int.Parse(fromLoc[1]), int.Parse(fromLoc[2]));
        var targetCoord = direction + currentLoc;
        var targetName = "room_" + (int)targetCoord.x +"_" + (int)targetCoord.y;
        // Transform.Find returns null when no child has that name. In that case updateModule does
        // nothing and check finishes at once, so the current room stays the same.
        nextRoom = roomsContainer.Find(targetName);
        transferAcceleration = 0;
    }
    protected override void updateModule()
    {
        base.updateModule();
        if(nextRoom == null) return;
        switch (movementType)
        {
            case eTransfertType.Instant:
                cameraContainer.position = nextRoom.position;
                break;
            case eTransfertType.Lerp:
                // Lerp covers a fraction of the remaining distance each frame, so it slows near
                // the room and depends on the 0.1 threshold in check to end.
                cameraContainer.position = Vector3.Lerp(cameraContainer.position, nextRoom.position, GameTime.deltaTime * cameraSpeed);
                break;
            case eTransfertType.MoveToward:
                // Moves at most cameraSpeed units per second of game time.
                cameraContainer.position = Vector3.MoveTowards(cameraContainer.position, nextRoom.position, GameTime.deltaTime * cameraSpeed);
                break;
            case eTransfertType.Accelerate:
                // The step grows every frame, so the speed rises linearly from zero by cameraSpeed
                // units per second, each second.
                transferAcceleration += GameTime.deltaTime * cameraSpeed;
                cameraContainer.position = Vector3.MoveTowards(cameraContainer.position, nextRoom.position, GameTime.deltaTime * transferAcceleration);
                break;
            default:
                break;
        }
    }
    protected override bool check()
    {
        if(nextRoom == null) return true;
        if(Vector3.Distance(cameraContainer.position, nextRoom.position) > 0.1f) return false;
        currentRoomName = nextRoom.name;
        nextRoom = null;
        return true;
    }
    Vector2 getDirection()
    {
        // Progress bands: below 0.2 gives -x, 0.2 to 0.45 gives +x, 0.45 to 0.7 gives -y and 0.7
        // to 0.95 gives +y. From 0.95 up, the zero vector targets the current room again.
        if(directionHolder.getProgress() < 0.2f) return new Vector2(-1,0);
        if(directionHolder.getProgress() < 0.45f) return new Vector2(1,0);
        if(directionHolder.getProgress() < 0.7f) return new Vector2(0,-1);
        if(directionHolder.getProgress() < 0.95f) return new Vector2(0,1);
        return new Vector2(0,0);
    }
    public override string getSummary()
    {
        return "Camera control for the memory levels";
    }
}
