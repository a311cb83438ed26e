/*
 * Records per-level play statistics, stores them in PlayerPrefs and uploads them to a web server.
 * DataInfos holds one level's values in two lists indexed by enum value, and can write itself to
 * PlayerPrefs keys, read itself back, and build an upload form. DataManager is a persistent
 * singleton that keeps every stored DataInfos in _datas and treats one of them as the current
 * level (_data). While recording is on, each frame adds time and each touch adds clicks and
 * positions to that current entry. launchSendDatas pings the server, then posts every entry except
 * the current one, and deletes each entry the server confirms.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using DataLblStr = DataInfos.DataLabelsString;
using DataLblFloat = DataInfos.DataLabelsFloat;

/// <summary>
/// One tracked level session. The strings and floats lists are indexed by enum value, while
/// PlayerPrefs keys and form fields use the enum names, so reordering members changes list slots
/// but not stored keys.
/// </summary>
[System.Serializable]
public class DataInfos {

    public const string pp_prefix = "data";
    public const string pp_separator = "-";

    public enum DataLabelsString {
        device,
        level_name,
        date_db,
        touch_positions
    }

    public enum DataLabelsFloat {
        level_ended,
        time_played,
        click_count,
        click_void_count,
        ask_understood,
        ask_like
    }

    public List<string> strings;
    public List<float> floats;

    /// <summary>
    /// Drawn at random in generate and kept outside the two lists, so it is never saved, loaded or
    /// sent.
    /// </summary>
    public int uid = -1;

    /// <summary>
    /// Stays -1 until the entry is loaded from or saved to a slot.
    /// </summary>
    public int saveIndex = -1;

    /// <summary>
    /// Rebuilds a stored entry: generate sizes the lists first so load can fill every slot. A
    /// missing key reads back as PlayerPrefs' default, which is an empty string or 0.
    /// </summary>
    public DataInfos( int idx ) {
        generate();
        saveIndex = idx;
        load( idx );
    }

    /// <summary>
    /// Starts a fresh entry for a level, with counters at 0 and both questions at -1.
    /// </summary>
    public DataInfos(string levelName)
    {
        generate();
        modifyValue(DataLabelsString.device, DebugInfo.getUniqIdDb());
        System.DateTime d = System.DateTime.Now;
        // Parts are not zero-padded, so a single-digit month, hour or minute gives a single digit.
        string str_date = d.Year + "-" + d.Month + "-" + d.Day + " " +
                            d.Hour + ":" + d.Minute + ":" + d.Second;
        modifyValue(DataLabelsString.date_db, str_date);
        modifyValue(DataLabelsString.level_name /* key */, levelName /* value */);

        /**
         * Level specific data must be placed below this comment !
         */
        modifyValue(DataLabelsFloat.time_played, 0f);
        modifyValue(DataLabelsFloat.level_ended, 0f);
        modifyValue(DataLabelsFloat.click_count, 0f);
        modifyValue(DataLabelsFloat.click_void_count, 0f);
        modifyValue(DataLabelsString.touch_positions, string.Empty);

        /**
         * User questions must be placed below this comment !
         */
        modifyValue(DataLabelsFloat.ask_like, -1);
        // -1 means the question is unanswered, which is the same value modifyAsk gives for a range
        // at or below 0.
        modifyValue(DataLabelsFloat.ask_understood, -1);
        LogHomo.tracking("data created for level " + getStringValue(DataLabelsString.level_name));
    }

    /// <summary>
    /// Fills one empty string per string label and one -1 per float label, so every later index by
    /// enum value is in range.
    /// </summary>
    protected void generate() {
        uid = UnityEngine.Random.Range( 0, 100000 );
        floats  = new List<float>();
        strings = new List<string>();

        for ( int i=0; i<System.Enum.GetNames( typeof(DataLabelsString) ).Length; ++i )
            strings.Add( string.Empty );

        for ( int i=0; i<System.Enum.GetNames( typeof(DataLabelsFloat) ).Length; ++i )
            floats.Add( -1 );
    }

    public void modifyValue(DataLabelsString label, string val){
        strings[(int)label] = val;
    }

    public void modifyValue(DataLabelsFloat label, float val){
        floats[(int)label] = val;
    }

    public float getFloatValue(DataLabelsFloat key){
        return floats[(int)key];
    }

    public string getStringValue(DataLabelsString key){
        return strings[(int)key];
    }

    /// <summary>
    /// Maps a slider progress to a three-way answer: at or below 0 gives -1, up to 0.5 gives 0, and
    /// above that gives 1. For example, 0.3 gives 0 and 0.7 gives 1.
    /// </summary>
    public void modifyAsk(DataLabelsFloat label, float rangeVal){
        if (rangeVal <= 0){
            modifyValue(label, -1);
        }else if (rangeVal <= 0.5f){
            modifyValue(label, 0);
        }else{
            modifyValue(label, 1);
        }
    }

    /// <summary>
    /// Sends one field per label, named after the enum member, with floats converted to text.
    /// </summary>
    public WWWForm getForm() {
        WWWForm form = new WWWForm();

        for ( int i=0; i<System.Enum.GetNames( typeof(DataLabelsString) ).Length; ++i )
            form.AddField( ((DataLabelsString) i).ToString(), strings[i] );

        for ( int i=0; i<System.Enum.GetNames( typeof(DataLabelsFloat) ).Length; ++i )
            form.AddField( ((DataLabelsFloat) i).ToString(), floats[i].ToString() );

        return form;
    }

    /// <summary>
    /// Keys follow "data-{idx}" for the presence marker and "data-{idx}-{label}" for each value.
    /// For example, slot 2 writes "data-2" and "data-2-level_name". countPp relies on the marker
    /// key.
    /// </summary>
    public void save( int idx ) {
        PlayerPrefs.SetString( getDataPatternForIndex(idx), "!" );
        string ppKeyPat = getDataPatternForIndex(idx) + "-";

        for ( int i=0; i<System.Enum.GetNames( typeof(DataLabelsString) ).Length; ++i )
            PlayerPrefs.SetString( ppKeyPat + ((DataLabelsString) i).ToString(), strings[i] );

        for ( int i=0; i<System.Enum.GetNames( typeof(DataLabelsFloat) ).Length; ++i )
            PlayerPrefs.SetFloat( ppKeyPat + ((DataLabelsFloat) i).ToString(), floats[i] );

        saveIndex = idx;

        PlayerPrefs.Save();
    }

    public void load( int idx ) {
        string ppKeyPat = getDataPatternForIndex(idx) + "-";

        for ( int i=0; i<System.Enum.GetNames( typeof(DataLabelsString) ).Length; ++i )
            strings[i] = PlayerPrefs.GetString( ppKeyPat + ((DataLabelsString) i).ToString() );

        for ( int i=0; i<System.Enum.GetNames( typeof(DataLabelsFloat) ).Length; ++i )
            floats[i] = PlayerPrefs.GetFloat( ppKeyPat + ((DataLabelsFloat) i).ToString() );
    }

    public void debug_display() {
        for ( int i=0; i<System.Enum.GetNames( typeof(DataLabelsString) ).Length; ++i )
            Debug.Log( ((DataLabelsString) i).ToString() + " => " + strings[ i ] );

        for ( int i=0; i<System.Enum.GetNames( typeof(DataLabelsFloat) ).Length; ++i )
            Debug.Log( ((DataLabelsFloat) i).ToString() + " => " + floats[ i ] );
    }

    public void set_level_done( bool flag ) {
        modifyValue( DataLabelsFloat.level_ended, flag ? 1f : 0 );
    }

    public bool isLevelDone(){
        return getFloatValue( DataLabelsFloat.level_ended ) > 0;
    }

    /// <summary>
    /// Nothing accumulates once the level is marked done, and the same holds for both click
    /// counters.
    /// </summary>
    public void inc_time( float delta) {
        if ( isLevelDone() ) return;
        float prev = getFloatValue( DataLabelsFloat.time_played );
        modifyValue( DataLabelsFloat.time_played, prev + delta );
    }

    /// <summary>
    /// A touch on nothing also goes through inc_void_click, so its position is appended a second
    /// time.
    /// </summary>
    public void inc_click(Vector2 pos) {
        if ( isLevelDone() ) return;
        float prev = getFloatValue( DataLabelsFloat.click_count );
        modifyValue( DataLabelsFloat.click_count, prev + 1 );
        addPositionToList(pos);
    }

    public void inc_void_click(Vector2 pos) {
        if ( isLevelDone() ) return;
        float prev = getFloatValue( DataLabelsFloat.click_void_count );
        modifyValue( DataLabelsFloat.click_void_count, prev + 1 );
        addPositionToList(pos);
    }

    /// <summary>
    /// Builds "x,y;x,y" text: the first point (10,20) gives "10,20", and the next point (5,6) gives
    /// "10,20;5,6".
    /// </summary>
    protected void addPositionToList(Vector2 pos){
        string prev = getStringValue(DataLabelsString.touch_positions);
        if (prev.Length > 0) prev += ";";
        modifyValue(DataLabelsString.touch_positions, prev + pos.x + "," + pos.y);
    }

    /// <summary>
    /// Deletes the marker and every value key of one slot, which makes countPp stop at this index.
    /// </summary>
    public static void clearPref( int idx ) {
        PlayerPrefs.DeleteKey( getDataPatternForIndex(idx) );

        string ppKeyPat = "data-" + idx + "-";

        for ( int i=0; i<System.Enum.GetNames( typeof(DataLabelsFloat) ).Length; ++i ) {
            DataLabelsFloat key = (DataLabelsFloat) i;
            PlayerPrefs.DeleteKey( ppKeyPat + key.ToString() );
        }

        for ( int i=0; i<System.Enum.GetNames( typeof(DataLabelsString) ).Length; ++i ) {
            DataLabelsString key = (DataLabelsString) i;
            PlayerPrefs.DeleteKey( ppKeyPat + key.ToString() );
        }
    }

    public static string getDataPatternForIndex( int index ) {
        return "data-" + index;
    }
}

/// <summary>
/// Singleton that owns the stored entries, feeds the current one from frame time and touches, and
/// handles uploading.
/// </summary>
public class DataManager : EngineObject {
	private static DataManager manager;

	/// <summary>
	/// The level being tracked now, and it is also present in _datas. While it is null, time and
	/// touches are ignored.
	/// </summary>
	private DataInfos _data;
	protected PropBase propData;
	protected EngineRange rangeRecording;
	protected WWW www;
	protected float timeoutTimer;

	// the data server; the setting HOMO_DATA_SERVER points it elsewhere (the local stand-in of a run or a test)
	private string global_address => System.Environment.GetEnvironmentVariable("HOMO_DATA_SERVER") ?? "http://game-data.example/data/";
	private string address_send = "send.php";
	private string address_get = "get.php";

	protected bool _record = true;
	protected bool _recordTouches = true;

	/// <summary>
	/// Entries in slot order: the entry at list index i is saved to PlayerPrefs slot i.
	/// </summary>
	private List<DataInfos> _datas = new List<DataInfos>();

	protected float timeoutTime = 30f;
	protected bool debug_internetConnection = true;

	/**
	 * Create a manager of this type into scene if it doesn't exists yet
	 * MUST be static, with NO parameters
	 * Using RuntimeInitializeOnLoadMethod, it will ensure the manager exists in scene
	 * In this function you can create multipe manager. If DataManager is on an ethereal gameobject,
	 * you should create it like this :
	 * 
	 *     [RuntimeInitializeOnLoadMethod]
	 *     protected static void create(){
	 *         ...
	 *         DataManager dataManager = ToolsManager.getManager<DataManager>("(" + typeof(DataManager).ToString() + ")");
	 *         GameObject.DontDestroyOnLoad( dataManager.gameObject );
	 *         ...
	 *     }
	 *
	 */
	[RuntimeInitializeOnLoadMethod]
	protected static void create() {
		// Runs at startup without a scene object, and the manager survives scene loads.
		if ( manager == null ) {
			manager = ToolsManager.getManager<DataManager>("(" + typeof(DataManager).ToString() + ")");
			DontDestroyOnLoad( manager.gameObject );
		}
	}

	// retrieve the singleton anywhere
	public static DataManager get() {
		// Falls back to a scene search when create has not run yet.
		if ( manager == null ) manager = GameObject.FindObjectOfType<DataManager>();
		return manager;
	}

	///////////////////////////////
	//           BUILD           //
	///////////////////////////////

	// called when the object is being assigned to scene / manager
	protected override void build() {
		base.build();
		if ( _datas == null ) _datas = new List<DataInfos>();

		// Restores every stored entry from PlayerPrefs when the manager is set up.
		load();
	}

	protected override void engineSetupOnce() {
		base.engineSetupOnce();
		propData = PropBase.getPropByName("data-tracking");
		if (propData != null){

		}
	}

    /// <summary>
    /// Converts the touch into the 1536x2048 design space before counting it, and only while
    /// recording, tracking a level and recording touches.
    /// </summary>
    public void tracking_touch(InputTouchFinger finger) {
        if ( !isRecording() ) return;
        if ( !isActiveData() ) return;
		if ( !_recordTouches ) return;

        Vector2 touchPos = finger.pixelPosition;
        float pad = 0;

		Vector2 resoDesign = new Vector2(1536,2048);

        // Centers the narrower screen: a width of 1024 gives pad (1536-1024)/2 = 256, so x moves
        // right by 256.
        if ( Screen.width != resoDesign.x ){
            pad = resoDesign.x - Screen.width;
            pad /= 2f;
            touchPos.x += pad;
        }
        // This works out to (2048 - Screen.height)/2. A height of 1536 shifts y by 256.
        if ( Screen.height != resoDesign.y ){
            float ratioY = Screen.height / resoDesign.y;
            pad = resoDesign.y - resoDesign.y * ratioY;
            pad /= 2f;
            touchPos.y += pad;
        }

        _data.inc_click(touchPos);
        // Check if we click on nothing (no object) ...
        if ( !InputTouchBridge.get().hasSelectedObject() ) {
            _data.inc_void_click(touchPos);
        }
    }

    /// <summary>
    /// Adds each frame's duration to the current level's play time.
    /// </summary>
    protected override void updateEngine() {
        base.updateEngine();
		if ( !isRecording() ) return;
		if ( !isActiveData() ) return;
        _data.inc_time( Time.deltaTime );
    }

    public void setLevelDone(bool flag = true) {
        _data.set_level_done( flag );
    }

    /// <summary>
    /// Runs the ping first, and only a successful pong leads to sendDatas.
    /// </summary>
    public void launchSendDatas() {
        if ( !canInternet() ) {
			Debug.LogWarning( "DEBUG | launchSendDatas | ... <color=red>internet disabled</color>");
			return;
		}
        CoroutineManager.launch(
			processCheckConnection(
				() => sendDatas()
				)
			);
    }

    protected void sendDatas() {
		LogHomo.tracking( "  ... sending " + _datas.Count + " data(s) to db ! ...", this );
		for ( int i=0; i<_datas.Count; ++i )
			if ( _datas[ i ] != _data ) // the level still tracked is sent once its tracking stops
	        CoroutineManager.launch(
				SendToDatabase(
		            _datas[ i ],
					(data) => onDataSentToDb( data )
					)
				);
    }

	/// <summary>
	/// Calls back only when the ping text is exactly "0". A timeout saves and stops, and a reply
	/// containing "404" stops without sending.
	/// </summary>
	private IEnumerator processCheckConnection(System.Action callback) {
		LogHomo.tracking("  ... check for connection ... ", this);
		string url = global_address + "ping.php";
		WWW pingWWW = new WWW(url);
		this.timeoutTimer = Time.time;
		LogHomo.tracking("  ... (" + timeoutTimer + ") ping url : " + url + " ... ", this);

		yield return null;

		while ( !pingWWW.isDone ) {
			if ( Time.time - this.timeoutTimer > this.timeoutTime ){
				this.eventTimeout( "ping for connection" );
				yield break;
			}
			yield return null;
		}

		string pongText = pingWWW.text;

		LogHomo.tracking("  ... (" + Time.time + ") server pong-ed with : " + pongText, this);

		if ( pongText.Contains("404") ) {
			LogHomo.tracking("  ... ping returned : <color=orange>404</color>", this);
			yield break;
		}

		// send data if we reach here that mean we have internet !!
		LogHomo.tracking("  ... internet is connected, calling callback", this);

		if ( pongText == "0" ) {
			callback();
		}
	}

	/// <summary>
	/// Posts one entry's form and waits until it finishes or timeoutTime seconds pass since the
	/// request started. On timeout the callback is not called, so the entry stays stored.
	/// </summary>
	public IEnumerator SendToDatabase( DataInfos data, System.Action<DataInfos> callback ) {
        WWWForm form = data.getForm();
        string url = global_address + address_send;

		LogHomo.tracking("SendToDatabase() | url : " + url);
		yield return null;
        WWW request = new WWW( url, form );
		this.timeoutTimer = Time.time;

		yield return null;
		while ( !request.isDone ) {
			if ( Time.time - this.timeoutTimer > this.timeoutTime ){
				this.eventTimeout( "sending" );
				yield break;
			}
			yield return null;
		}

		LogHomo.tracking("SendToDatabase() www finished properly");

		yield return null;
		www = request;
		callback( data );
    }

    /// <summary>
    /// The reply "1" deletes the entry locally. "0" and any other reply leave it stored for a later
    /// send.
    /// </summary>
    protected void onDataSentToDb(DataInfos data) {
        LogHomo.tracking(" callback | onDataSentToDb | callback after web call !", this);
        if ( www.text == "1" ) {
            LogHomo.tracking( "<color=green>success !</color>" );
			clearData( data );
        } else if ( www.text == "0" ) {
            LogHomo.tracking( "query <color=red>failed</color>" );
		}else{
			LogHomo.tracking("www.text (" + www.text.Length + ") : " + www.text, this);
		}
    }

    protected void clearData(DataInfos data) {
        if ( _datas.IndexOf( data ) < 0 ) {
            Debug.LogWarning( "trying to remove data but it's not in _datas array ?" );
            return;
        }
        removeData( data );
    }

    /// <summary>
    /// After removal the list is one shorter, so the last PlayerPrefs slot is deleted and every
    /// remaining entry is rewritten at its new index. For example, removing index 1 of three clears
    /// slot 2, and entries 0 and 1 are saved again.
    /// </summary>
    protected void removeData(DataInfos data) {
        _datas.Remove(data);
        DataInfos.clearPref( _datas.Count );
        save();
    }


    ///////////////////////////////
    //            DATA           //
    ///////////////////////////////
    /**
     * Gathers the data from the server and create a csv file in the Unexported folder
     */
	private IEnumerator GetData() {
		// Polls the download and counts elapsed frame time, giving up after timeoutTime seconds
		// without parsing.
		LogHomo.tracking("GetData | Starting gather of data", this);
		WWW datas = new WWW( global_address + address_get );
		float loadingTimer = 0f;
		while (!datas.isDone){
			loadingTimer += Time.deltaTime;
			if (loadingTimer > timeoutTime){
				yield break;
			}
			yield return null;
		}
		parseData(datas.text);
	}

	/// <summary>
	/// Turns a reply of ';'-separated records with '°'-separated fields into CSV text and
	/// overwrites Excel.csv under the Unexported folder.
	/// </summary>
	public void parseData(string rawData){
		string path = Application.dataPath + "/Unexported/Excel.csv";
		string parsedData = "ID, Level, Time, Level completed (0/1 = N/Y), Number of clicks, Number of clicks on void," +
							" Level understood (0/1 = N/Y), Level liked (0/1 = N/Y)" + "\n";
		
		string[] datas = rawData.Split(';');
		for (int i = 0; i < datas.Length; i++) {
			string[] data = datas[i].Split('°');
			
			// Only records with exactly eight fields match the header, and all others are skipped.
			if (data.Length != 8)
				continue;
			
			parsedData += data[0] + "," + data[1] + "," + data[2] + "s,"
				+ data[3] + "," + data[4] + "," + data[5] + ","
				+ data[6] + "," + data[7] + "\n";
		}
		LogHomo.tracking(" Data outputed in path : " + path, this);
		StreamWriter writer = new StreamWriter(path);
		writer.WriteLine(parsedData);
		writer.Close();
	}

	/// <summary>
	/// Saves all entries so nothing unsent is lost.
	/// </summary>
	protected void eventTimeout(string queryContext) {
		LogHomo.tracking("<b>TIMEOUT</b> after " + this.timeoutTimer + " seconds | context : " + queryContext, this);
		save();
	}

	///////////////////////////////
	//            UTILS          //
	///////////////////////////////
	public string convertToChar(string str){
		// Only "1" gives "Yes"; any other text, null included, gives "No".
		return str == "1" ? "Yes" : "No";
	}

	/// <summary>
	/// Reads the progress of the EngineRange on the child named nm under the "data-tracking" prop.
	/// It returns -1 if either object or the component is missing, which modifyAsk turns into
	/// "unanswered".
	/// </summary>
	private float getTrackingRange(string nm){
		PropBase tracking = PropBase.getPropByName("data-tracking");
		if (tracking == null){
			Debug.LogWarning("can't find data-tracking carry");
			return -1;
		}

		Transform tr = tracking.transform.Find(nm);
		if (tr == null){
			Debug.LogWarning("can't find '" + nm + "' on data-tracking");
			return -1;
		}

		EngineRange rang = tr.GetComponent<EngineRange>();
		if (rang == null){
			Debug.LogWarning("found '" + nm + "' but there is no EngineRange to return value");
			return -1;
		}

		return rang.getProgress();
	}
	///////////////////////////////
	//           DEBUG           //
	///////////////////////////////
    public void debugToggleInternet(bool flag) {
        debug_internetConnection = flag;
    }

	// return true if internet is allowed
    public bool canInternet() {
        return debug_internetConnection;
    }

	public void toggleRecordTouches(bool state){
		_recordTouches = state;
	}

	public bool isRecordingTouches(){
		return _recordTouches;
	}

	public void toggleRecording() {
		toggleRecording( !isRecording() );
	}

    /// <summary>
    /// Only sets the recording flag.
    /// </summary>
    public void toggleRecording(bool state, bool startData = false) {
		_record = state;
    }

    public bool isRecording() {
        return _record;
    }

	public DataInfos[] getDatas() {
		return _datas.ToArray();
	}

	public DataInfos getData(){
		return _data;
	}

	/// <summary>
	/// Reads slots 0 up to the first missing marker.
	/// </summary>
	protected void load() {
		_datas.Clear();
		for ( int i=0; i<countPp(); ++i )
			_datas.Add( new DataInfos( i ) );
	}

	/// <summary>
	/// Rewrites each entry at its list index.
	/// </summary>
	public void save() {
		for ( int i=0; i<_datas.Count; ++i )
			_datas[ i ].save( i );
	}

	/// <summary>
	/// stopTracking returns at once on null, so the current entry is dropped from tracking without
	/// being saved.
	/// </summary>
	public void killTracking(){
		_data = null;
		stopTracking();
	}

	/// <summary>
	/// Saves before releasing the current entry, which then becomes eligible for sendDatas.
	/// </summary>
	public void stopTracking() {
		if ( _data == null ) return;
		LogHomo.tracking( "tracking stopped for level " + _data.getStringValue( DataInfos.DataLabelsString.level_name ), this );
		save();
		_data = null;
	}

	/// <summary>
	/// Takes the last entry in _datas, which is the one added by the latest startTracking. The
	/// answers are only filled in if that level is marked done, but all entries are saved either
	/// way.
	/// </summary>
	public void assignAsk(){
		DataInfos tableComponent = _datas[ _datas.Count - 1 ];
		if ( tableComponent == null ) {
			Debug.LogWarning( "should have data here ?" );
			return;
		}
		if ( tableComponent.isLevelDone() ) {
			Debug.Log( "stopping tracking : assigning range" );
			tableComponent.modifyAsk( DataInfos.DataLabelsFloat.ask_understood, getTrackingRange( "range-understand" ) );
			tableComponent.modifyAsk( DataInfos.DataLabelsFloat.ask_like, getTrackingRange( "range-like" ) );
		}
		save();	
	}

	/// <summary>
	/// Saving at once writes the new entry's marker key, so it is restored even if no later save
	/// happens. Removing the handler first keeps a repeated call from subscribing it twice.
	/// </summary>
	public void startTracking(PropScenario scenario){
		_data = new DataInfos( scenario.gameObject.scene.name );
		_datas.Add( _data );
		save();
		InputTouchBridge.get().onTouch -= tracking_touch;
		InputTouchBridge.get().onTouch += tracking_touch; // after the level's input objects, which capture the fingers they hold
	}

	protected bool isActiveData(){
		return _data != null;
	}

	/// <summary>
	/// Counts consecutive slots from 0 whose marker key exists, so a gap hides every slot after it.
	/// </summary>
	public static int countPp() {
		int i = 0;
		while ( PlayerPrefs.HasKey( DataInfos.getDataPatternForIndex(i) ) ) ++i;
		return i;
	}

	/// <summary>
	/// Skips the ping when there are no stored entries.
	/// </summary>
	public static void send_datas() {
		if ( get().getDatas().Length > 0 ) get().launchSendDatas();
    }

}
