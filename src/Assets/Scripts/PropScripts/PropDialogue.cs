using UnityEngine;
using System.Collections.Generic;

/// <summary>
///
/// Écri un dialogue en entrant son tag, un seul tag par ligne
/// Si on met un '+' devant un tag, ça n'éface pas le tag précédent
/// Si on met '#' suivit d'un chiffre, on va attendre cette durée en secondes avant de passer au tag suivant.
/// 
/// </summary>
public class PropDialogue : PropModule{

	/// <summary>
	/// launch sets BullAppear; check then moves through Text and BulleDisapear to Done.
	/// </summary>
	public enum steps{
		Sleep,
		BullAppear,
		Text,
		BulleDisapear,
		Done
	};
	
	/// <summary>
	/// Named on PropDialogue...
	/// </summary>
	[ChangeGUIPriority(100)]
	[PingLocalisationFolderButton]
	public bool btn_localisation;

	[ComponentPicker]
	public PropDialogue overide; //Changer le clé de language retrigger le setup sur l'enfant uniquement.

	private bool initDone = false;
	[TextArea(3, 20)] public string text;	//Named on PropDialogue...
	public const string loadAdress = "global/dialogues/"; 		//Named on PropDialogue...
	public Animator targetCharaterAnimator;  //Named on PropDialogue
	private static Vector2 triangleSize = new Vector2(0.25f, 0.25f);	//Named on PropDialogue... Dimension of shit
	private static Vector2 boxeSize = new Vector2(3f, 1f);	//Named on PropDialogue... Dimension of shit
	public const string triangleName = "triangle1";	//Named on PropDialogue...
	public const string boxName = "box1";	//Named on PropDialogue...
	public const string textFont = "";	//Named on PropDialogue...
	private const float indentSize = 0.3f; //Named on PropDialogue... Dimension of shit
	private const float appearSpeed = 2f;	//Named on PropDialogue... Dimension of shit
	private string[] lines;
	private string[] linesSaved;
	private SpriteRenderer box;
	private SpriteRenderer triangle;
	private TextMesh textMesh;
	private Renderer textMeshRenderer;
	[HideInInspector] public PropBase propDialogueInstance;
	public steps step;
	private Vector2 maxBullSize;
	private bool fingerClicked = false;
	private bool fingerdown = false;
	private float maxLenghtBeforeNewLine = 5f;
	private float centerZoneSize = 2.2f;
	private float boxZOrder = -2f;
	private float stepTimer=0f;
	private float timer;
	private int lineIndex=0;
	private int rawLineIndex = 0;
	private int rawArayindex = 0;
	private List<List<char>> rawText = new List<List<char>>();
	public bool closeOnEnd = true;
	private string lastRawLine = string.Empty;
	private Vector3 desiredScale = Vector3.zero;
	private List<PropDialogue> dependencies = new List<PropDialogue>();
	private int lettersBySteps = 1;
	public float timeBetweenSteps = 0.005f;
	public static float waitTime = 3f;
	public static float waitTimePressed = .3f;
	public static float waitTimeLerp = 0f;

	/// <summary>
	/// show desc of the prop in the Inspector as a tooltip
	/// </summary>
	/// <returns>The summary.</returns>
	public override string getSummary()
	{
		return "Écri un dialogue en entrant son tag, un seul tag par ligne\nSi on met un '+' devant un tag, ça n'éface pas le tag précédent\nSi on met '#' suivit d'un chiffre, on va attendre cette durée en secondes avant de passer au tag suivant.";
	}
	
	/// <summary>
	///  Start crée la bulle ou récupère celle de l'overide.
	/// </summary>
	protected override void Start(){
		base.Start();
		if(overide == null){
			createObjects ();
		}else{
			// The override's objects must exist before getReferences copies them, so they are
			// created here if its Start has not run yet.
			if(!overide.initDone){
				overide.createObjects();
			}
			getReferences();
			// Registering lets the override's language change resize this dialogue's text too.
			overide.dependencies.Add(this);
		}
	}

	protected override void engineSetupOnce(){
		base.engineSetupOnce();
		// Input and language events are unsubscribed in unlink.
		InputTouchBridge.get().onRelease += GetRelease;
		InputTouchBridge.get().onTouch += GetTouch;
		LocalizationManager.manager.onLanguageChange += onLanguageChange;
	}
	


	
	/// <summary>
	/// Crée la bulle de dialogue une seule fois
	/// </summary>
	public void createObjects(){
		// Both this Start and a dependent's Start may call this, so the flag keeps a single
		// bubble.
		if (initDone)
			return;
		initDone = true;
		// The prefab must contain bulle/triangle holding box and textMesh; a missing child makes
		// the following lookups throw.
		GameObject obj = Object.Instantiate (Resources.Load<GameObject> ("dialogues/prop-bulle-dialogue"));	
		propDialogueInstance = obj.GetComponent<PropBase>();
		obj.transform.SetParent(transform);
		obj.transform.position = transform.position;
		triangle = obj.transform.Find ("bulle").Find ("triangle").GetComponent<SpriteRenderer> ();
		box = triangle.transform.Find ("box").GetComponent<SpriteRenderer> ();
		textMesh = triangle.transform.Find ("textMesh").GetComponent<TextMesh>();
		textMeshRenderer = textMesh.GetComponent<Renderer>();
		setupSize ();
	}


	public void getReferences(){
		if (overide == null || !overide.initDone) {
			Debug.LogError ("Need to init the override first", gameObject);
		}
		propDialogueInstance = overide.propDialogueInstance;
		triangle = overide.triangle;
		box = overide.box;
		textMesh = overide.textMesh;
		textMeshRenderer = overide.textMeshRenderer;
		setupSize ();

	}


	public void setupSize(){
		// Every kept line is indexed at [0], so each one needs at least one character.
		lines =  text.Split('\n').removeEmpty();
		if(overide != null){
			// Starting from the override's accumulated text lets a '+' first line size the shared
			// bubble for all text shown.
			lastRawLine = overide.lastRawLine;
		}
		for (int i = 0; i < lines.Length; i++){
			if(lines[i][0]!='#'){
				
				var append = lines[i][0] == '+';
				if(append)
					lines[i] = lines[i].Remove(0,1);
				else lastRawLine = string.Empty;
				// Localize first, then insert line breaks, because the breaks depend on the
				// measured width of the translated text.
				lines[i] = backline(LocalizationManager.getContent(lines[i]));
				// rawText is never cleared; the index written below always points at the entry
				// just added.
				rawText.Add (new List<char>(lines[i]));
				// Size is measured on the accumulated text, so '+' lines grow the bubble to fit
				// everything visible together.
				if(overide == null)
					adaptSize(lastRawLine+lines[i]);
				else 
					overide.adaptSize(lastRawLine+lines[i]);

				lastRawLine += lines[i];
				// Encodes the line as an index into rawText: "$n" clears the bubble first, a bare
				// "n" appends. E.g. "A", "+B", "#2" become "$0", "1", "#2".
				lines[i]=(append ? string.Empty : "$" )+ (rawText.Count-1);
			}
		}
		// TextWrite edits lines in place (strips markers, rewrites '#'), so launch restores from
		// this copy.
		linesSaved = (string[])lines.Clone();
	}
	
	/// <summary>
	/// switch the prop into 'doing' state
	/// </summary>
	protected override void launch(){
		base.launch();

		// Only the bubble's owner positions it; dependents share the owner's placement.
		if(overide == null)
			AllignOnPosition();
		
		triangle.enabled = true;
		box.enabled = true;
		step = steps.BullAppear;
		// With an override that closes on end, the open animation is skipped and existing text
		// stays until a '$' line clears it.
		if(overide == null || ! overide.closeOnEnd){
			propDialogueInstance.queueState("open",false);
			textMesh.text = string.Empty;
		}else{
			propDialogueInstance.queueState("text",false);
		}

		lines = (string[])linesSaved.Clone();
		lineIndex = 0;
		if(targetCharaterAnimator != null){
			
			targetCharaterAnimator.SetBool("talking",true);
			targetCharaterAnimator.SetTrigger("talking");
		}
		// Drops any tap made before launch so it cannot skip the appear step.
		fingerClicked = false;
	}

	/// <summary>
	/// based on a event or the state of an object, check if the prop should change state
	/// </summary>
	protected override bool check(){
		switch (step) {
		case steps.Done:
			return true;
		case steps.BullAppear:
			bulleAppear ();
			break;
		case steps.Text:
			TextWrite ();
			break;
		case steps.BulleDisapear:
			bulleDisapear ();
			break;
		}
		// A tap is consumed every frame, so it acts on one step only.
		fingerClicked = false;
		return false;
	}

	void bulleAppear(){
		if (propDialogueInstance.isAtState ("text")) {
			step = steps.Text;
			return;
		}
		if (fingerClicked) {
			propDialogueInstance.queueState("text",false);
			step = steps.Text;
			return;
		}
	}


	/// <summary>
	/// Écrit le texte lettre par lettre.
	/// </summary>
	private void TextWrite(){

		// Static ramp shared by all dialogues: 0 to 1 in 0.25 s of holding, back to 0 in 0.25 s
		// after release.
		waitTimeLerp = Mathf.Clamp01(waitTimeLerp + (fingerdown ? GameTime.deltaTime : -GameTime.deltaTime) * 4f);

		int stp = lettersBySteps;
		// A tap while no pause is pending writes the rest of the line at once; any tap also ends a
		// pause.
		if(fingerClicked){
			if(timer <= 0f){
				stepTimer = 0f;
				stp = 99999;
			}
			timer = 0f;
		}

			// Pauses only count down while no screen is open or while the metro screen is open.
			if(!UiScreensManager.isAScreenOpen() || UiScreensManager.get().isOpen(UiScreensManager.Screens.metro)){
				timer -= GameTime.deltaTime;
			}
		if(timer > 0f){


			return;}
		
		// Holding without a new tap writes twice as many letters per step.
		if(fingerdown && !fingerClicked)
			stp = lettersBySteps*2;
		if (lineIndex >= lines.Length) {

			step = steps.BulleDisapear;
			onBulleRemoval();
			if(closeOnEnd){
				propDialogueInstance.queueState("close",false);
			}else{
				propDialogueInstance.queueState("done",false);
			}
			return;

		}else
			switch (lines [lineIndex] [0]) {
			// '#' sets a pause in seconds, parsed with the invariant culture so "#1.5" reads the
			// same in every locale; a non-number throws.
			case '#':
				lines [lineIndex] = lines [lineIndex].Remove (0, 1);
				timer = float.Parse (lines [lineIndex], System.Globalization.CultureInfo.InvariantCulture);
				lineIndex ++;
				return;
			// The '$' is stripped after clearing, so the clear happens once and later frames parse
			// the bare index.
			case '$':
				textMesh.text = string.Empty;
				lines [lineIndex] = lines [lineIndex].Remove (0, 1);
				break;
			}
		rawLineIndex = int.Parse(lines[lineIndex]);
		stepTimer -= GameTime.deltaTime;
		if(stepTimer > 0f)
			return;
		// Catches up on missed steps: a 0.016 s frame with 0.005 s steps gives repeat 4 and leaves
		// 0.004 s for the next frame. timeBetweenSteps must stay above zero for this loop to end.
		int repeat = 0;
		while(stepTimer<0f){
			stepTimer+=timeBetweenSteps;
			repeat ++;
		}

		for(int i = 0; i < stp*repeat; i++){

			// End of this text entry: play the pop, set the pause before a following '$' or '#'
			// line or the end, and write nothing more this frame.
			if(rawArayindex >= rawText[rawLineIndex].Count){
				lineIndex ++;
				rawArayindex = 0;
				
				var ev = FmodAudioManager.get().loadEvent ("event:/FX/GUI/TextBubblePop", false);
				ev.start ();
					ev.setVolume (FmodAudioManager.get ().isSoundOn () ? 0.5f : 0);
				
	
				
				if (lineIndex<lines.Length){
				    if(lines[lineIndex][0] == '$' || lines[lineIndex][0] == '#'){
						if( lines [lineIndex][0] == '#'){
							// The line pause already applies, so a following '#' waits just 0.1 s;
							// linesSaved restores the original on the next launch.
							lines [lineIndex] = "#0.1";
                        }
						timer = effectiveWaitTime();
					}
				}

				if(lineIndex == lines.Length){
					timer = effectiveWaitTime();

				}
				break;
			}else if(rawText[rawLineIndex][rawArayindex] == '\\' && rawArayindex < rawText[rawLineIndex].Count-2 && rawText[rawLineIndex][rawArayindex+1]=='n' ){
				textMesh.text += "\n";rawArayindex+=2;
			}else{
				textMesh.text += rawText[rawLineIndex][rawArayindex];
				rawArayindex ++;
			}
		}
	}

	public void bulleDisapear(){
		if (propDialogueInstance.isAtState ("done")) {
			step = steps.Done;
			return;
		}
	}

	void onBulleRemoval(){
		if(targetCharaterAnimator != null){
			targetCharaterAnimator.SetBool("talking",false);
			targetCharaterAnimator.SetTrigger("talking");
		}
	}
	
	/// <summary>
	/// Temps d'attente entre deux lignes, plus court quand le doigt reste appuyé.
	/// </summary>
	float effectiveWaitTime(){
		// E.g. waitTimeLerp 0.5 gives a pause halfway between 3 s and 0.3 s, 1.65 s.
		return Mathf.Lerp(waitTime, waitTimePressed, waitTimeLerp);
	}

	void applyTextMeshParam(TextMesh mesh,textMeshParameters param){
		mesh.transform.localScale = Vector3.one * param.scale;
		mesh.fontSize = param.fontSize;
		mesh.color = param.textColor;
		// Box, triangle, then text each sort one step higher so the text draws on top.
		box.GetComponent<Renderer>().sortingOrder = param.orderInLayer;
		triangle.GetComponent<Renderer>().sortingOrder = param.orderInLayer+1;//triangle
		mesh.GetComponent<Renderer>().sortingOrder = param.orderInLayer+2;//text
		mesh.font = Resources.Load<Font>("fonts/");
	}

	/// <summary>
	/// Measures by setting the text briefly and reading renderer bounds in world units, then
	/// restores it; literal "\n" is converted so the size matches what is shown.
	/// </summary>
	public Vector2 textLenght(string txt){
		var oldTxt = textMesh.text;
		txt = txt.Replace("\\n","\n");
		textMesh.text = txt;
		var ret = (Vector2)textMeshRenderer.bounds.size;
		textMesh.text = oldTxt;
		return ret;
	}

	void OnDrawGizmos(){
		if(!Application.isPlaying || box == null)
			return;

		Gizmos.DrawWireCube( textMesh.transform.position + new Vector3(maxBullSize.x, -maxBullSize.y, 0)/2, maxBullSize );
	}


	/// <summary>
	/// on se met au milieu.
	/// </summary>
	void allignBoxCenter(){
		triangle.transform.position = new Vector3(triangle.transform.position.x,
		                                          transform.position.y,
		                                          boxZOrder);
		// E.g. desiredScale.x 2 puts the box's left edge at -3, centring its 6 units over the
		// triangle.
		box.transform.localPosition = new Vector3(-boxeSize.x/2f*desiredScale.x,
		                                     boxeSize.y*desiredScale.y + triangleSize.y,
		                                     boxZOrder);
		replaceText ();
	}

	/// <summary>
	/// on se met à droite de l'écran.
	/// </summary>
	void allignBoxLeft(){
		allignBoxCenter ();
		box.transform.localPosition = new Vector3(-triangleSize.x-indentSize*desiredScale.x,
		                                          box.transform.localPosition.y,
		                                          boxZOrder);
		replaceText ();
	}

	/// <summary>
	/// on se met à gauche de l'écran.
	/// </summary>
	void allignBoxRight(){
		allignBoxCenter ();
		box.transform.localPosition = new Vector3(-((boxeSize.x-indentSize)*desiredScale.x),
		                                          box.transform.localPosition.y,
		                                          boxZOrder);
		replaceText ();
	}

	/// <summary>
	/// Check la position du pj par rapport à la caméra puis repositionne la bulle de texte en fonction au meilleur endroit. Si la camméra est à peu prêt au milieu de nous ou qu'on sort pas de l'écran la bulle est à droite. Sinon on tourne autour du centre de la camé
	/// </summary>
	void AllignOnPosition( ){
		// Camera more than 2.2 units left of the triangle picks allignBoxRight, more than 2.2
		// right picks allignBoxLeft, otherwise centred.
		Vector2 direction = (Vector2)Camera.main.transform.position - (Vector2)triangle.transform.position;
		if(direction.x < -centerZoneSize){
			allignBoxRight();
		}else if(direction.x > centerZoneSize){
			allignBoxLeft();
		}else{
			allignBoxCenter();
		}
	}

	/// <summary>
	/// place le texte dans la bulle.
	/// </summary>
	void replaceText(){
		if (textMesh == null || box == null)
			return;
		// Text sits 0.3 units right of and below the box's corner.
		textMesh.transform.position =  box.transform.position + new Vector3(1,-1,0) * indentSize;
	}

	public string backline(string line){
		return backline (new List<char> (line)).ToStringExtention ();
	}
	
	/// <summary>
	/// ne jooue par avec ça car sa fonctione pas sur les caractères allemand. en l'etat actuel de la fonction c'est pas grave méééée,
	/// peu également être amélioré.
	/// </summary>
	public List<char> backline(List<char> line){
		
		// At each space, if the text since the last break measures at least 5 units wide, that
		// space becomes a newline and measuring restarts. Spaces before '?' or '!' never break.
		// Edits the list passed in and needs textMesh set.
		List<char> tmpLga = new List<char>();
		for(int i = 0; i < line.Count; i++){
			tmpLga.Add(line[i]);
			if(line[i] != ' ')continue;
			if(i < line.Count-1 && (line[i+1] == '?' || line[i+1] == '!') )continue;

			if( textLenght(tmpLga.ToStringExtention()).x < maxLenghtBeforeNewLine){
				continue;
			}
			tmpLga = new List<char>();
			line.RemoveAt(i);
			line.Insert(i,'\n');
		}
		return line;
	}

	public void adaptSize(string txt){
		var size = textLenght(txt);
		// The size only grows until onLanguageChange resets it. 0.6 is padding: text 2.4 × 0.4
		// gives scale (1, 1) on the 3 × 1 box.
		maxBullSize = maxBullSize.max(size);
		desiredScale = new Vector3((maxBullSize.x + 0.6f)/boxeSize.x, (maxBullSize.y + 0.6f)/boxeSize.y, 1);
		box.transform.localScale = desiredScale;
	}

	/// <summary>
	/// reset le langage
	/// </summary>
	public override void unlink(){
		base.unlink ();
		// With no manager this returns before the input handlers are removed.
		if(LocalizationManager.manager == null)return;
		LocalizationManager.manager.onLanguageChange -= onLanguageChange;
		if (InputTouchBridge.get () != null) {
			InputTouchBridge.get().onRelease -=GetRelease;
			InputTouchBridge.get().onTouch -=GetTouch;
		}
	}

	void onLanguageChange(string newLang){
		// Only the bubble owner reacts; it resets the size and rebuilds its own text and every
		// dependent's.
		if (overide != null) {
			return;
		}
		maxBullSize = Vector2.zero;
		setupSize();
		for(int i = 0; i < dependencies.Count; i++){
			dependencies[i].setupSize();
		}
	}

	public void GetRelease(InputTouchFinger finger){
		// While bubbles are locked, a release is ignored, so fingerdown can stay true.
		if(UiScreensManager.isSomethingLockingBubbles())
			return;
		fingerdown = false;
	}

	/// <summary>
	/// Récupère les input tactile
	/// </summary>
	public void GetTouch(InputTouchFinger finger){
		if(UiScreensManager.isSomethingLockingBubbles())
			return;
		if(finger.touchedObjects.Count > 0){
			for(int i = 0; i < finger.touchedObjects.Count; i++){
				// Touches on colliders whose name contains "(dialog)" neither skip nor speed up
				// the text.
				if(finger.touchedObjects[i].collider.name.Contains("(dialog)")){
					return;
				}
			}
		}
		fingerdown = true;
		
		fingerClicked = true;
	}
}


[System.Serializable]
public class textMeshParameters{
	public Font font;
	public float scale = 0.1f;
	public int fontSize = 32;
	public Color textColor = Color.black;
	public int orderInLayer = 1000;
}
