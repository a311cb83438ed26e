/*
 * Runs one food item through its chewing steps: an incisive cut, optional saliva, canine taps that
 * count only while two colliders overlap, and a molaire timer that grows on each molaire event.
 * Each step queues a state on the owning prop ("incisor-cut", "molar", "done"), and finishing the
 * timer calls eventDone. setupOnce finds the canine prop and its collider, and engineSetupOnce
 * finds the conveyor's animated prop, which isOnConveyerBelt searches. The saliva sprites are
 * switched by solveSalivaToggling from where the food is and how far it has got.
 */
using UnityEngine;

public class MachineLogicAliment : MachineLogic {


	public bool needSaliva;
	public bool sticky;

	/// <summary>
	/// isDoneCanine compares the count of valid canine taps against this with &gt;=, so 1 means the
	/// first valid tap finishes the step.
	/// </summary>
	public int canineCountNeeded = 1;
	/// <summary>
	/// Threshold for _molaireTimerCurrent, which grows by GameTime.deltaTime on each molaire event
	/// once the canine step is done.
	/// </summary>
	public float molaireTimerNeeded = 1;

	/// <summary>
	/// Index 0 shows off the belt, 1 shows on the belt before the canine step, and 2 shows before
	/// the molaire step; all are hidden once both are done.
	/// </summary>
	public Transform[] salivas_states;

	protected PropBase canine;
	protected BoxCollider2D canine_collider;
	/// <summary>
	/// A "tap" event counts as a canine hit only while this collider's bounds intersect
	/// canine_collider's bounds.
	/// </summary>
	public BoxCollider2D food_canine_collider;

	protected PropProcAnimAB tapis;

	protected override void setupOnce(){
		base.setupOnce();

		canine = PropBase.getPropByName("canine");
		if(canine == null){
			Debug.LogError("no canine for machine food ?");
		}
		canine_collider = canine.transform.Find("canine_a/main/canine-collider").GetComponentInChildren<BoxCollider2D>();
		if(canine_collider == null){
			Debug.LogError("no collider to match canine with food");
		}
	}

	protected override void engineSetupOnce(){
		base.engineSetupOnce();

		// The PropProcAnimAB under the scene's MachineTapis; its targets list decides whether this
		// food is on the belt.
		tapis = Object.FindObjectOfType<MachineTapis>().GetComponentInChildren<PropProcAnimAB>();
		if(tapis == null){
			Debug.LogError("no tapis ?");
		}
	}

	public override void launch(){
		base.launch();
		LogHomo.machinelogic("machine logic aliment <b>" + this.name + "</b> | launch", this);
		_hasSaliva = false;
		_hasCut = false;
		_molaireTimerCurrent = 0;
	}

	/// <summary>
	/// Does nothing until saliva has been applied, so the sprites keep their earlier state; the
	/// checks run in step order, so the first unfinished step picks the layer.
	/// </summary>
	protected void solveSalivaToggling(){
		if(!_hasSaliva){
			return;
		}

		if(!isOnConveyerBelt()){
			toggleSalivas(0, 1);
		}else		
		if(!isDoneCanine()){
			toggleSalivas(1, -1);
		}else
		if(!isDoneMolaire()){
			toggleSalivas(2, -1);
		}else{
			toggleSalivas(-1, -1);
		}
	}

	/// <summary>
	/// Enables each SpriteRenderer under state i only when i equals idx or idxAlt; -1 matches no
	/// index, so toggleSalivas(-1, -1) hides all and toggleSalivas(0, 1) shows states 0 and 1.
	/// </summary>
	protected void toggleSalivas(int idx, int idxAlt = -1){
		for (int i = 0; i < salivas_states.Length; i++)
		{
			var vs = salivas_states[i].gameObject.GetComponentsInChildren<SpriteRenderer>();
			for (int v = 0; v < vs.Length; v++)
			{
				vs[v].enabled = i == idx || i == idxAlt;
			}
		}
	}

	public override void eventSolving(string eventId){
		base.eventSolving(eventId);

		// Ids are matched by substring in the order incisive, saliva, molaire, so an id that
		// contains more than one of these words goes only to the first match.
		if(eventId.Contains("incisive")){
			Event_Incisive();
		}else
		if(eventId.Contains("saliva")){
			Event_Saliva();
		}else
		if(eventId.Contains("molaire")){
			Event_Molaire();
		}else
		if(eventId == "tap"){
			if(canine_collider.bounds.Intersects(food_canine_collider.bounds)){
				Event_Canine();
			}
			return;
		}
	}

	private bool _hasCut;
	/// <summary>
	/// Only the first cut queues "incisor-cut"; later cuts only log a warning.
	/// </summary>
	public void Event_Incisive(){
		if(_hasCut){
			Debug.LogWarning("already cut");
			return;
		}
		_hasCut = true;
		_prop.queueState("incisor-cut");
	}

	public void Event_Saliva(){
		if(_hasSaliva){
			return;
		}

		if(!_hasSaliva){
			_hasSaliva = true;
		}

		solveSalivaToggling();
	}

	private int _canineTapCount;
	private bool _hasTrappedCanine;
	public void Event_Canine(){

		if(isDoneCanine()){
			Debug.LogWarning("LogicAliment | event canine | but canine is done");
			return;
		}

		// When saliva is needed, taps before saliva don't count; if the food is also sticky, the
		// first such tap queues "trapped-lock" on the canine, and this happens once because
		// _hasTrappedCanine then stays set.
		bool validToKill = false;

		if(needSaliva){
			if(_hasSaliva){
				validToKill = true;
			}else
			if(sticky && !_hasTrappedCanine){
				
				_hasTrappedCanine = true;
				var state = "trapped-lock";
				Debug.Log("trap canine ! launching state '<b>" + state + "</b>'");
				this.canine.queueState(state);
			}
		}else{
			validToKill = true;
		}


		if(!validToKill){
			return;
		}
		_canineTapCount++;
		// Only the tap that reaches the threshold refreshes the saliva sprites and queues "molar";
		// with canineCountNeeded = 2, the first valid tap makes the count 1 and the second makes
		// it 2, which triggers it.
		if(isDoneCanine()){
			solveSalivaToggling();
			_prop.queueState("molar");
		}
	}

	protected float _molaireTimerCurrent = 0;
	/// <summary>
	/// Ignored until the canine step is done; on the event that carries the timer past the
	/// threshold, "done" is queued and eventDone runs, and later calls skip because isDoneMolaire
	/// is then true.
	/// </summary>
	public void Event_Molaire(){

		if(!isDoneCanine()){
			return;
		}

		if(!isDoneMolaire()){
			_molaireTimerCurrent += GameTime.deltaTime;

			if(isDoneMolaire()){
				solveSalivaToggling();
				_prop.queueState("done");
				eventDone();
			}
		}
	}

	public override void skip(){
		base.skip();
		// 999 puts each counter past its threshold as long as canineCountNeeded and
		// molaireTimerNeeded are set below it.
		_canineTapCount = 999;
		_hasSaliva = true;
		_molaireTimerCurrent = 999;
		_hasCut = true;

		// Without a conveyor, skipping only sets the counters and queues no state.
		if(tapis == null){
			return;
		}

		// "done" is queued and eventDone called only when the food is already among the belt's
		// targets.
		if(isOnConveyerBelt()){
			_prop.queueState("done");
			eventDone();
		}
		
	}

	/// <summary>
	/// Done only when the base logic is done, the cut is made, enough canine taps have counted and
	/// the molaire timer has reached its threshold.
	/// </summary>
	public override bool isDone(){
		if(!base.isDone()){
			return false;
		}

		if(!_hasCut){
			return false;
		}
		if(_canineTapCount < canineCountNeeded){
			return false;
		}
		if(_molaireTimerCurrent < molaireTimerNeeded){
			return false;
		}

		return true;
	}





	private int current_tapCount;
	private bool _hasSaliva;

	/// <summary>
	/// True only when the conveyor exists, has at least one target, and this logic's prop is in
	/// that list.
	/// </summary>
	public bool isOnConveyerBelt(){
		if(tapis == null){
			return false;
		}
		if(tapis.targets.Count <= 0){
			return false;
		}
		return tapis.targets.IndexOf(_prop) > -1;
	}

	public bool isDoneMolaire(){
		return _molaireTimerCurrent >= molaireTimerNeeded;
	}

	public bool isDoneCanine(){
		return _canineTapCount >= canineCountNeeded;
	}

	/// <summary>
	/// Builds a debug text from the base text, adding belt, canine and molaire progress and the
	/// saliva and trap flags.
	/// </summary>
	public override string toString(){
		info = base.toString();

		if(isOnConveyerBelt()){
			info += "\n  on converyer";
		}
		
		if(isDoneCanine()){
			info += "\n  done canine";
		}
		if(isDoneMolaire()){
			info += "\n  done molaire";
		}

		info += "\n  saliva ? " + _hasSaliva + " / need ? " + needSaliva;
		info += "\n  sticky ? " + sticky + " / trap ? " + _hasTrappedCanine;

		return info;
	}

	public override string getStateToString(){
		return base.getStateToString()
		+ " | wet ? " + _hasSaliva + "/" + needSaliva
		+ ", canine ? " + isDoneCanine()
		+ " molaire ? " + isDoneMolaire()
		;
	}

}
