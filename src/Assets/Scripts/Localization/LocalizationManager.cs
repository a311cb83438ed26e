/*
 * Keeps the game's texts for one language. The language comes from the PlayerPrefs if it is still
 * listed in languages.txt, and falls back to the device's language otherwise. The list and the
 * key=text dictionary are static caches, filled on first use. getContent reloads the dictionary
 * when the preferred language no longer matches the loaded one. setupLanguage saves the choice,
 * reloads the texts and raises onLanguageChange on the instance that a boot hook creates and keeps
 * between scenes.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Texts of the game in the current language.
/// The language is kept in the PlayerPrefs, the texts ship in Resources/localization/ :
/// languages.txt (one language id a line) and one file per language (one "key=text" a line).
/// </summary>
public class LocalizationManager : MonoBehaviour {

	protected const string pp_language = "language";
	protected const string resourcesFolder = "localization/";

	// raised with the current language id when the language changes
	public System.Action<string> onLanguageChange;

	protected static string[] languages;
	protected static Dictionary<string, string> contents;
	protected static string contentsLanguage;

	/**
	 * Created at boot, on an ethereal gameobject kept between scenes (as DataManager)
	 */
	[RuntimeInitializeOnLoadMethod]
	protected static void build() {
		// Guarded so the boot hook and the manager getter never create a second object.
		if ( _manager == null ) {
			_manager = ToolsManager.getManager<LocalizationManager>("(" + typeof(LocalizationManager).ToString() + ")");
			DontDestroyOnLoad( _manager.gameObject );
		}
	}

	protected static LocalizationManager _manager;
	public static LocalizationManager manager {
		get {
			// An existing instance is looked up first; outside play mode none is created, so the
			// getter can return null.
			if ( _manager == null ) _manager = GameObject.FindObjectOfType<LocalizationManager>();
			if ( _manager == null && Application.isPlaying ) build();
			return _manager;
		}
	}

	///////////////////////////////
	//         LANGUAGE          //
	///////////////////////////////

	// the language kept in the PlayerPrefs, or the device's one
	public static string getLanguagePref() {
		string[] langs = getLanguages();
		string lang = PlayerPrefs.GetString( pp_language, string.Empty );
		// A stored language that is no longer listed is ignored.
		if ( System.Array.IndexOf( langs, lang ) > -1 ) return lang;

		lang = Application.systemLanguage == SystemLanguage.French ? "fr" : "en";
		// French devices try "fr" and all others try "en"; if that id is not listed, the first
		// listed language wins (for example {de, it} on an English device gives "de"). With an
		// empty list, "fr" or "en" is returned as is.
		if ( System.Array.IndexOf( langs, lang ) > -1 || langs.Length <= 0 ) return lang;
		return langs[0];
	}

	public void setupLanguage( string id ) {
		if ( System.Array.IndexOf( getLanguages(), id ) < 0 ) {
			Debug.LogWarning( "LocalizationManager | setupLanguage | unknown language '" + id + "'" );
			return;
		}

		PlayerPrefs.SetString( pp_language, id );
		PlayerPrefs.Save();
		Log.system( "LocalizationManager | language is now " + id );

		loadContents( id );
		eventLanguageChange();
	}

	public void nextLanguage() {
		string[] langs = getLanguages();
		if ( langs.Length <= 0 ) return;

		int idx = System.Array.IndexOf( langs, getLanguagePref() );
		// Cycles through the list: with {en, fr, de} and "de" current, (2 + 1) % 3 = 0 gives "en".
		// getLanguagePref returns a listed id here, since the empty case returned above.
		setupLanguage( langs[ (idx + 1) % langs.Length ] );
	}

	public void eventLanguageChange() {
		string lang = getLanguagePref();
		Log.system( "LocalizationManager | language change event : " + lang );
		if ( onLanguageChange != null ) onLanguageChange( lang );
	}

	///////////////////////////////
	//          CONTENT          //
	///////////////////////////////

	// the key's text in the current language (the key itself if it has none)
	public static string getContent( string key ) {
		if ( string.IsNullOrEmpty( key ) ) {
			Debug.LogWarning( "LocalizationManager | getContent | empty key" );
			return string.Empty;
		}

		string lang = getLanguagePref();
		// Loaded lazily, and again after any language switch, so texts always follow the current
		// preference.
		if ( contents == null || contentsLanguage != lang ) loadContents( lang );

		string content;
		if ( contents.TryGetValue( key.Trim(), out content ) ) return content;

		Debug.LogWarning( "LocalizationManager | no text for key '" + key + "' in language '" + lang + "'" );
		// A missing key comes back unchanged, so it shows on screen instead of an empty text.
		return key;
	}

	protected static string[] getLanguages() {
		// Cached for the whole run, including an empty list when the asset is missing.
		if ( languages != null ) return languages;

		List<string> list = new List<string>();
		TextAsset asset = Resources.Load<TextAsset>( resourcesFolder + "languages" );
		if ( asset == null ) {
			Debug.LogError( "LocalizationManager | no Resources/" + resourcesFolder + "languages" );
		} else {
			string[] lines = asset.text.Split( '\n' );
			for ( int i = 0; i < lines.Length; i++ ) {
				string lang = lines[i].Trim();
				// Lines starting with '#' and repeated ids are dropped, so the order of first
				// appearance is kept.
				if ( lang.Length > 0 && !lang.StartsWith( "#" ) && !list.Contains( lang ) ) list.Add( lang );
			}
		}
		languages = list.ToArray();
		return languages;
	}

	protected static void loadContents( string lang ) {
		// The dictionary and language are set before the asset check, so a missing file leaves an
		// empty dictionary and getContent does not retry loading on every call.
		contents = new Dictionary<string, string>();
		contentsLanguage = lang;

		TextAsset asset = Resources.Load<TextAsset>( resourcesFolder + lang );
		if ( asset == null ) {
			Debug.LogError( "LocalizationManager | no texts for language '" + lang + "' (Resources/" + resourcesFolder + lang + ")" );
			return;
		}

		string[] lines = asset.text.Split( '\n' );
		for ( int i = 0; i < lines.Length; i++ ) {
			string line = lines[i].TrimEnd( '\r' );
			if ( line.TrimStart().StartsWith( "#" ) ) continue;

			int sep = line.IndexOf( '=' );
			// Lines with no '=' or starting with '=' are skipped; only the first '=' splits, so
			// texts may contain '='.
			if ( sep <= 0 ) continue;

			string key = line.Substring( 0, sep ).Trim();
			// The key is trimmed but the text is not: "title = Hello" gives key "title" and text "
			// Hello". A later line with the same key overwrites the earlier one.
			if ( key.Length > 0 ) contents[key] = line.Substring( sep + 1 );
		}
		Log.system( "LocalizationManager | " + contents.Count + " texts loaded for language " + lang );
	}
}
