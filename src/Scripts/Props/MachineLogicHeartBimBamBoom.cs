using UnityEngine;

public class MachineLogicHeartBimBamBoom : MachineLogic {
	public AnimationCurve[] lerps;          // les curves utilisées pour générer le parcours dans le lerp [up-bas] [up-haut] [up-bas]
	public float[] lerpsResults;            // résultats des lerps

	public float[] weights;                 // poids des lerps (en pourcentage)
	private static string[] statesNames = { "bim", "bam", "boom" };     // états à solliciter en fonction des étapes de lerp

	public EngineRange rangeSpeed;          // la vitesse
	public EngineRange rangeProgress;       // le progrés

	public int step;                        // l'étape

	private float timer;                    // timer

	[Range(0f, 1f)]
	public float progressOffset;            // peut être utilisé pour décaler la position de retour dans l'animation

	bool updateStates = true;               // le moteur est-il configuré pour faire jouer les états ?

	protected override void engineSetupOnce() {
		base.engineSetupOnce();
		// Step runs 0..2 and indexes these arrays and statesNames, so lerps needs at least three
		// curves.
		lerpsResults = new float[lerps.Length];
		weights = new float[lerps.Length];

		for(int i = 0; i < statesNames.Length; i++) {   // vérification des états "bim" "bam" "boom"
			if(!_prop.hasStateOfName(statesNames[i])) { // si un des états est manquant...
				// If any of the three states is missing, states are never queued, though progress
				// still runs.
				updateStates = false;                   // on ne jouera pas d'états
			}
		}
	}

	public override void eventSolving(string eventId) {
		base.eventSolving(eventId);

		if(eventId == "reset") {        // quand l'event reset est émit
			timer = 0;                  // on reset simplement le timer, l'étape ainsi que le progress
			step = 0;
			rangeProgress.setProgress(progressOffset, true);
		}
	}

	protected override void updateEngine() {
		base.updateEngine();

		timer += GameTime.deltaTime;                        // avance du temps (en sec)

		float tSum = 0;
		for(int i = 0; i < lerps.Length; i++) {             // pour chaque lerp...
			lerpsResults[i] = lerps[i].Evaluate(rangeSpeed.getProgress());  // on l'évalue en fonction de la vitesse du module
			tSum += lerpsResults[i];                                        // et on additionne chaque résultat d'évaluation
		}
		for(int i = 0; i < lerps.Length; i++) {             // on recalcule les poids après avoir calculé la full value
			// The weights sum to 1. Example: results of 1, 2 and 1 give 0.25, 0.5 and 0.25. A zero
			// sum gives non-finite weights.
			weights[i] = lerpsResults[i] / tSum;            // le poids est le résultat du lerp en relatif de la full value
		}

		// Each lerp result is the duration of its step in seconds at the current speed.
		if(timer >= lerpsResults[step]) {                   // si le compteur dépasse le résultat du lerp en cours
			timer = 0;                                      // on reset le timer
			step++;                                         // on passe à l'étape suivante
			if(step > 2)                                    // si on dépasse...
				step = 0;                                   // on reset pour en refaire une
		}

		float weightRatio = 0;
		// Progress is the weights of finished steps plus the elapsed share of the current one.
		// Example: step 1 with timer 1 of 2 gives 0.25 + 0.5 × 0.5 = 0.5.
		for(int i = 0; i <= step; i++) {
			if(i == step) {
				weightRatio += Mathf.InverseLerp(0, lerpsResults[step], timer) * weights[step];
			} else {
				weightRatio += weights[i];
			}
		}

		// Repeat wraps the offset result into 0..1, so 0.9 + 0.3 becomes 0.2.
		rangeProgress.setProgress(Mathf.Repeat(weightRatio + progressOffset, 1));

		// A state is queued only when it changes, so a running state is not restarted.
		if(updateStates && !_prop.isAtState(statesNames[step])) {
			_prop.queueState(statesNames[step], false, 0);
		}
	}
}
