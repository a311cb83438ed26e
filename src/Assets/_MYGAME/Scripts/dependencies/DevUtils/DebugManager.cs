/*
 * Collects log lines by lower-cased category and draws them as an IMGUI console, with a side panel
 * of key/value infos. add stores a message and echoes it to the Unity console only if its category
 * is in allowedCategories, which Awake fills from logcat-filter.txt in persistent data. Update
 * handles keys and recomputes the layout rects, and OnGUI renders the selected tab.
 * OnApplicationQuit can dump the session to log.txt, and get() finds or creates the one instance.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class DebugManager : MonoBehaviour
{

	/// <summary>
	/// Checked by add and Update. Awake sets it to false, so both return early unless other code
	/// sets it back to true.
	/// </summary>
	public static bool USE_LOGS = true;
	public const string LOG_CAT_FILTER_FILE_NAME = "logcat-filter.txt";
	public static string LOG_CAT_FILTER_FILE_PATH
	{
		get
		{
			return Application.persistentDataPath + "/" + LOG_CAT_FILTER_FILE_NAME;
		}
	}
	public static bool LOG_TO_FILE = false;
	public const string LOG_FILENAME = "log.txt";
	string fileContent = "";
	bool wroteToFile = false;

	private Dictionary<string, List<string>> _categories;
	private Dictionary<string, string> _infos;
	private Rect debugRect = new Rect();
	private Rect debugInfoRect = new Rect();
	/// <summary>
	/// -1 selects the ALL view, and 0 and up index the categories in dictionary order.
	/// </summary>
	private int tab = -1;

	private int screenWidth = 0;
	private int screenHeight = 0;

	public bool startVisible = false;
	private bool visible = false;

	public List<string> allowedCategories = new List<string>();

	private GUIStyle style_normal;
	void Awake()
	{
		DontDestroyOnLoad(this);

		_categories = new Dictionary<string, List<string>>();
		_infos = new Dictionary<string, string>();

		initLogCat();

		style_normal = new GUIStyle();
		style_normal.richText = true;
		style_normal.normal.textColor = Color.white;
		style_normal.wordWrap = true;
		// Make the font size relative to the screen size
		int idealFontWidth = 32;
		// Scales a 32 px font designed for a 1920 px wide screen. On a 1280 px screen 32 / 1920 *
		// 1280 = 21.33, floored to 21.
		float logFontRatio = idealFontWidth / 1920F;
		logFontRatio *= Screen.width;
		style_normal.fontSize = Mathf.FloorToInt(logFontRatio);

		USE_LOGS = false;
		Debug.LogWarning("~DebugManager~ NOT USING LogHomo LOGS in build");
	}
	// Update is called once per frame
	void Update()
	{
		if (!USE_LOGS)
		{
			return;
		}
		if (Input.GetKeyUp(KeyCode.Backspace)) { Application.Quit(); }

		if (Input.GetKeyUp(KeyCode.RightArrow)) { tab++; }
		else if (Input.GetKeyUp(KeyCode.LeftArrow)) { tab--; }

		updateBounds();
	}
	public void nextTab()
	{
		if (!visible) { return; }
		tab++;
	}
	public void previousTab()
	{
		if (!visible) { return; }
		tab--;
	}
	public void show()
	{
		visible = true;
	}
	public void hide()
	{
		visible = false;
	}
	public void setFixedInfo(string key, string data)
	{
		if (_infos == null)
		{
			return;
		}
		key = key.ToLower();
		_infos[key] = data;
	}
	/// <summary>
	/// Left-pads a number string with dots so short indices line up. With range 100, "7" becomes
	/// "..7" and "42" becomes ".42".
	/// </summary>
	public string addLeftSpaces(string ct, int range = 10)
	{
		if (range >= 100 && ct.Length < 4)
		{
			ct = "." + ct;
		}
		if (range >= 10 && ct.Length < 3)
		{
			ct = "." + ct;
		}
		if (range >= 0 && ct.Length < 2)
		{
			ct = "." + ct;
		}
		return ct;
	}
	public void add(string category = "", string content = "", MonoBehaviour context = null)
	{
		if (!USE_LOGS)
		{
			return;
		}

		if (context != null && !LogFilter.canLog(context))
		{
			return;
		}

		// Categories are case-insensitive: an empty one becomes default, and all are lower-cased
		// before lookup.
		if (category.Length <= 0) { category = "default"; }
		category = category.ToLower();
		if (_categories == null)
		{
			return;
		}

		string ctxstr = string.Empty;
		if (context != null) { ctxstr = context.GetType().ToString(); }

		// Only categories listed in allowedCategories are stored and echoed. The file copy below
		// is written for every category that passes the earlier checks.
		bool hasLogOfCategoryEnabled = getCategoryLogState(category);
		if (hasLogOfCategoryEnabled)
		{
			if (!_categories.ContainsKey(category))
			{
				_categories.Add(category, new List<string>());
			}
			_categories[category].Add(content);
			Debug.Log("<b><color=#00FF00FF>(" + Time.time + ")(" + Time.frameCount + ")</color></b>" + " <color=#FF4400FF>_" + category + "_</color> | " + ctxstr + " " + content, context);
		}

		if (LOG_TO_FILE)
		{
			fileContent += "(" + Time.time + ") _" + category + "_ | " + ctxstr + " " + content + "\n";
		}
	}
	private void updateBounds()
	{
		if (!visible)
		{
			return;
		}
		screenWidth = Screen.width;
		screenHeight = Screen.height;
		setFixedInfo("dimensions", screenWidth.ToString() + " x " + screenHeight.ToString());

		debugRect.x = screenWidth * 0.02f;
		debugRect.width = screenWidth * 0.65f;
		debugRect.height = screenHeight;

		// For a 1920 px screen the log column starts at 38.4 and is 1248 wide. The info column
		// starts one margin after it, at 1324.8, with width 1843.2 - 1248 = 595.2.
		debugInfoRect.x = debugRect.x + debugRect.width + debugRect.x;
		debugInfoRect.width = screenWidth * 0.96f - debugRect.width;
		debugInfoRect.height = debugRect.height;
	}
	void OnGUI()
	{
		if (!visible) { return; }

		GameMemory.get().manualUpdate();

		string txt = "\n";
		string header = "\n";
		// Wraps tab into -1..Count-1. With three categories, 3 becomes -1 and -2 becomes 2.
		if (tab < -1) { tab = _categories.Count - 1; }
		else if (tab > _categories.Count - 1) { tab = -1; }
		if (tab < 0) { header += "<color=red>ALL</color>"; }
		else { header += "all"; }

		header += " (" + _categories.Count + ") | ";
		int count = 0;
		int line = 0;
		foreach (KeyValuePair<string, List<string>> kv in _categories)
		{
			if (tab == count) { header = header + "<color=red>" + kv.Key.ToUpper() + "</color>"; }
			else { header += kv.Key.ToLower(); }

			header += " (" + kv.Value.Count + ") | ";
			count++;
		}
		GUI.Label(debugRect, header, style_normal);

		count = 0;
		foreach (KeyValuePair<string, List<string>> kv in _categories)
		{
			// In a single-category tab the other categories are skipped. In ALL every category is
			// appended, and the line counter runs on across them.
			if (tab >= 0)
			{
				if (count != tab)
				{
					count++;
					continue;
				}
			}

			List<string> lines = kv.Value;
			if (lines.Count <= 0)
			{
				txt += "\nno lines";
			}
			else
			{
				txt += guiSolveLinesOfCategory(lines, ref line);
			}
			count++;
		}

		GUI.Label(debugRect, txt, style_normal);

		txt = "<color=red>[INFOS]</color>\n";
		if (_infos.Count <= 0)
		{
			txt += "no info yet";
		}
		else
		{
			foreach (KeyValuePair<string, string> kv in _infos)
			{
				txt += "[" + kv.Key + "] " + kv.Value + "\n";
			}
		}
		GUI.Label(debugInfoRect, txt, style_normal);

	}
	string guiSolveLinesOfCategory(List<string> lines, ref int lineIdx)
	{
		string txt = string.Empty;
		int startLine = lines.Count - 40;
		if (startLine < 0) { startLine = 0; }
		for (int l = startLine, ll = lines.Count; l < ll; l++)
		{
			txt += "\n " + addLeftSpaces(string.Empty + lineIdx, 100) + "    " + lines[l];
			lineIdx++;
		}
		return txt;
	}
	private void OnApplicationQuit()
	{
		if (LOG_TO_FILE)
		{
			// The flag keeps the file from being written twice, and WriteAllText replaces any
			// earlier log.txt.
			if (!wroteToFile)
			{
				File.WriteAllText(Application.persistentDataPath + "/" + LOG_FILENAME, fileContent);
				wroteToFile = true;
			}
		}
	}
	private static bool getCategoryLogState(string category)
	{
		// This is an exact, case-sensitive match. add lower-cases the category first, so entries
		// in the filter file must be lower-case to match.
		return get().allowedCategories.Contains(category);
	}
	/// <summary>
	/// reset the log categories used in debug manager
	/// </summary>
	public static void initLogCat()
	{
		// Replaces the list with the lines of logcat-filter.txt. When the file is missing the list
		// ends up empty and add stores nothing.
		@get().allowedCategories.Clear();

		@get().allowedCategories.AddRange(loadLogCatFromFile());
	}
	public static string[] loadLogCatFromFile()
	{
		string path = LOG_CAT_FILTER_FILE_PATH;
		if (File.Exists(path))
		{
			return File.ReadAllLines(path);
		}
		return new string[0];
	}
	// ~~~~~~~~~ STATIC ~~~~~~~~~~

	public static DebugManager _manager;
	public static DebugManager get()
	{
		// Lookup order is the cached field, then any DebugManager in the loaded scenes, then a
		// GameObject named [console], and finally a new GameObject named (console). The component
		// is added to whichever object was found or made.
		if (_manager == null)
		{
			_manager = (DebugManager)FindObjectOfType(typeof(DebugManager));
			if (_manager == null)
			{
				GameObject go = GameObject.Find("[console]");
				if (go == null)
				{
					if (!Application.isPlaying)
					{
						Debug.LogError("{Debug manager} shouldn't generate console in editor (only at runtime)");
					}
					go = new GameObject("(console)");
				}
				_manager = go.AddComponent<DebugManager>();
			}
		}
		return _manager;
	}
}
