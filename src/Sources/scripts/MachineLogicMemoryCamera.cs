/*
 * Moves a camera carrier across a grid of child rooms named "room_x_y" under roomContainer.
 * eventSolving turns direction events ("left", "right", "up", "down") and "go to x_y" events into
 * a new targetRoom. updateEngine then moves the carrier toward that room each frame in the chosen
 * movementType, offset by a small "reign" shift driven by two EngineRange progresses. A room that
 * cannot be found leaves the current target unchanged, so moving off the grid does nothing.
 */
using UnityEngine;
using System.Linq;


public class MachineLogicMemoryCamera : MachineLogic
{
    [Header("'reign' effect")]
	public EngineRange rangeVerticale;
	public EngineRange rangeHorizontale;
	public  eTransfertType             movementType    = eTransfertType.MoveToward;
	public  float                      cameraSpeed     = 1f;
	public  float                      distance        = 3f;
    public  CameraCarrier              cameraCarrier;

	public  Transform				   roomContainer;
	private Transform				   targetRoom;
	/// <summary>
	/// Per-move speed for the Accelerate mode; it restarts at 0 whenever the target room changes.
	/// </summary>
	private float 					   transferAcceleration = 0;


//--SETUP-----------------------------------------------------------------------------
	protected override void engineSetupOnce()
	{
		base.engineSetupOnce();
		// Starts on room_0_0; if that child is missing, getRoom falls back to targetRoom, which is
		// still null at this point.
		targetRoom = getRoom(0f,0f);
	}


//--METHODS----------------------------------------------------------------	
	public override void eventSolving(string eventId)
	{
		base.eventSolving(eventId);
		Transform fromRoom = targetRoom;


		// Comparisons use lower case, so "Left" and "LEFT" also match.
		if(eventId.ToLower() == "left")
		{
		    // Offsets are added to the coordinates parsed from the current room's name, e.g. from
		    // room_1_2 "left" asks for room_0_2.
		    targetRoom = getRoom(targetRoom.name,-1f,0f);  
		}
		if(eventId.ToLower() == "right")
		{
		    targetRoom = getRoom(targetRoom.name, 1f,0f);  
		}
		if(eventId.ToLower() == "up")
		{
		    targetRoom = getRoom(targetRoom.name, 0, 1f);  
		}
		if(eventId.ToLower() == "down")
		{
		    targetRoom = getRoom(targetRoom.name, 0, -1f);  
		}

		if(eventId.ToLower().Contains("go to "))
		{
		    targetRoom = getRoom(parseGoTo(eventId));
		}
		// Resetting here makes each new move in Accelerate mode ramp up from standstill.
		if(targetRoom != fromRoom) transferAcceleration = 0;

	}
	protected override void updateEngine()
	{
		base.updateEngine();

		switch (movementType)
		{
			case eTransfertType.Instant :
				
				// Instant jumps to the room's position exactly and, unlike the other modes, adds
				// no reign offset.
				cameraCarrier.transform.position = targetRoom.position;
				break;


			case eTransfertType.Lerp :
				
				// Moves a fixed fraction of the remaining distance each frame, so the carrier
				// slows as it nears the target.
				cameraCarrier.transform.position = Vector3.Lerp (cameraCarrier.transform.position, targetRoom.position + ComputeReignEffect(), GameTime.deltaTime * cameraSpeed);
				break;


			case eTransfertType.MoveToward :
				
				// Moves at most deltaTime * cameraSpeed units per frame, a constant speed that
				// stops exactly on the target.
				cameraCarrier.transform.position = Vector3.MoveTowards (cameraCarrier.transform.position, targetRoom.position + ComputeReignEffect(), GameTime.deltaTime * cameraSpeed);
				break;


			case eTransfertType.Accelerate :

				// The step size grows by deltaTime * cameraSpeed every frame, so the speed rises
				// linearly over time.
				transferAcceleration +=  GameTime.deltaTime * cameraSpeed;
				cameraCarrier.transform.position = Vector3.MoveTowards (cameraCarrier.transform.position, targetRoom.position + ComputeReignEffect(), GameTime.deltaTime * transferAcceleration);
				break;

			default :

				break;

		}

	}

	private Vector3 ComputeReignEffect()
	{
		// Centers each progress around zero and inverts it; e.g. horizontal progress 0.75 with
		// distance 3 gives x = (0.75 - 0.5) * 3 * -1 = -0.75.
		return new Vector3 (rangeHorizontale.getProgress()-0.5f, rangeVerticale.getProgress() - 0.5f, 0) * distance * -1;
	}


	private Transform getRoom(string roomName, float x, float y)
	{
		// Expects a name like room_1_2: index 1 is x and index 2 is y.
		string[] roomHistory = roomName.Split('_');
		return (getRoom(new Vector2 (x+int.Parse(roomHistory [1]), y+int.Parse(roomHistory [2]))));

	}
	private Transform getRoom(float x, float y)
	{
	    return(getRoom(new Vector2 (x, y)));
	}

	private Transform getRoom(Vector2 roomcohordinate)
	{	


        // Coordinates are cast to int, so fractional parts are dropped.
        string roomName = "room_" + (int)roomcohordinate.x + "_" + (int)roomcohordinate.y;

		return(getRoom(roomName));
	}
	private Transform getRoom(string roomName)
	{
		Transform testRoom = roomContainer.Find( roomName );
		if (testRoom  == null)
		{
			// A missing room keeps the current target, which is what blocks moves past the grid
			// edge.
			return targetRoom;
		}
		else
		{
			return testRoom;	
		}
	}


	private Vector2 parseGoTo(string eventID)
	{				
		eventID = eventID.remove( "go to ");
		string[] coord = eventID.Split('_') ;

		// The remaining text must be "x_y" with integer parts, e.g. "2_3" gives (2, 3).
		return new Vector2( int.Parse(coord[0]), int.Parse(coord[1]));
	}
}
