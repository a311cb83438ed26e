/*
 * Moves a worker between three ladders whose heights are set with sliders. Every engine update
 * puts the worker at the x of the current ladder's slider target. On a "tap-N" event,
 * checkLaderMovement looks for a passage point where the current ladder and a neighbour are both
 * aligned, moves the worker up or down, and checks again from there so that it can cross several
 * aligned ladders at once. heightProgression shows the worker's height.
 */
using UnityEngine;

public class MachineLogicCaesarLadders : MachineLogic {


	public PropBase propWorker;


	private Transform worker;

	private PropBase[] propsLadders;
	public InteractorBase[] sliders;
	public EngineRange heightProgression;

	/// <summary>
	/// Index of the ladder the worker is on, from 0 to 2; it also indexes sliders.
	/// </summary>
	public int workerHeight = 0;

	/// <summary>
	/// Slider progress values where the worker can step across; both ladders must be near the same
	/// value.
	/// </summary>
	private float[] passagesPointsIndexes = new float[]{
		0.290f
		,0.900f
	};
	private float tolerance = 0.05f;

	protected override void engineSetupOnce(){
		base.engineSetupOnce();
		
		// Ladders are found by the names "prop-ladder (0)" to "prop-ladder (2)", and sliders is
		// rebuilt from them, which replaces any values set in the inspector.
		var count = 3;

		propsLadders = new PropBase[count];
		sliders = new InteractorBase[count];
		for (int i = 0; i < count; i++)
		{
			propsLadders[i] = PropBase.getPropByName("prop-ladder (" + i + ")");
			sliders[i] = propsLadders[i].transform.Find("interactor-slider").GetComponent<InteractorSlider>();
		}

		worker = propWorker.transform.Find("worker");
	}

	protected override void updateEngine(){
		base.updateEngine();
		

		// Only x follows the ladder; y and z stay as they are.
		worker.transform.position = new Vector3(
			sliders[workerHeight].target.position.x
			, worker.transform.position.y
			, worker.transform.position.z
			);
	}

	public override void eventSolving(string eventId){
		base.eventSolving(eventId);

		if(eventId.Contains("tap-")){
			// The ladder index is the fifth character, so "tap-2" gives 2, and only single-digit
			// indices are read.
			checkLaderMovement(int.Parse(eventId[4].ToString()));
		}
	}

	/// <summary>
	/// At height 0, if tap-1 finds sliders 0 and 1 both near 0.29, the worker goes up to 1 and the
	/// check runs again with ladder 2; if ladder 2 is also near 0.29, the worker climbs to 2, and
	/// the recursion stops because 3 is out of range.
	/// </summary>
	private void checkLaderMovement(int movingLadder){
		int checkExtraLadder = -10;

		for (int i = 0; i < passagesPointsIndexes.Length; i++)
		{
			if(sliders[workerHeight].getProgress().isNear(passagesPointsIndexes[i], tolerance)){

				if (workerHeight < 2 && sliders[workerHeight + 1].getProgress().isNear(passagesPointsIndexes[i], tolerance)){
					
					if(movingLadder >= workerHeight || movingLadder == workerHeight + 1){
						goUp();
						checkExtraLadder = workerHeight + 1;
						break;
					}

				}if (workerHeight > 0 && sliders[workerHeight - 1].getProgress().isNear(passagesPointsIndexes[i], tolerance)){

					if(movingLadder <= workerHeight || movingLadder == workerHeight - 1){
						goDown();
						checkExtraLadder = workerHeight - 1;
						break;
					}
				}

			}
		}

		// -10 means no move happened; other values outside 0 to 2 also end the chain.
		if(checkExtraLadder != -10 && checkExtraLadder >= 0 && checkExtraLadder <= 2){
			checkLaderMovement(checkExtraLadder);
		}
	}

	private void goUp(){
		workerHeight++;
		updateProgression();
	}

	private void goDown(){
		workerHeight--;
		updateProgression();
	}

	private void updateProgression(){
		// Maps heights 0, 1 and 2 to progress 0, 0.5 and 1.
		heightProgression.setProgress(workerHeight / 2.0f, false);
	}

}
