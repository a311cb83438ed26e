/*
 * Debug layer that lists the build's scenes grouped by level and switches to one when its button
 * is pressed. On first engine setup it walks every build index, splits each scene path through
 * SceneFetcher into a level and a scene name, and merges scenes of the same level into one entry,
 * keeping build order. drawGui lays out a "level-selection" button, then for each level a label
 * followed by wrapping rows of scene buttons. A click shows the loading UI, closes the layer,
 * stops all sounds, closes the home screen and hands the scene name to SceneSwapper.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

///////////////////////////////////////////////// class
public class DebugLayerSceneSwitch : DebugLayer
{
	///////////////////////////////////////////////// subclasses
	public struct LayerSceneSwitchButtonData
	{
		/// <summary>
		/// Group key taken from element 0 of the path info; sceneNames lists that group's scenes in
		/// build order.
		/// </summary>
		public string level;
		public List<string> sceneNames;
	}

	///////////////////////////////////////////////// vars
	public const string excludedTerms = "trans";
	/// <summary>
	/// Filled once by generateLevelsList and read every frame by drawGui.
	/// </summary>
	LayerSceneSwitchButtonData[] levels;

	public PropBase propDebug;

	///////////////////////////////////////////////// properties
	///////////////////////////////////////////////// cycle
	protected override void build()
	{
		base.build();

		layerName = "dLayer-scene-switch";
	}

	protected override void engineSetupOnce()
	{
		base.engineSetupOnce();

		Vector2[] _positions = new Vector2[2] { new Vector2(0f, 0f), new Vector2(0f, 0f) };
		setupTouchPositions(_positions);

		generateLevelsList();

		// Looked up once, by the name "on-debug".
		propDebug = PropBase.getPropByName("on-debug");
	}

	protected void generateLevelsList()
	{
		List<LayerSceneSwitchButtonData> _datas = new List<LayerSceneSwitchButtonData>();

		// With no scenes, levels becomes an empty array so drawGui's loop runs zero times.
		if (SceneManager.sceneCountInBuildSettings <= 0)
		{
			Debug.LogWarning("there is <b>0</b> scene defined in build settings");
			levels = _datas.ToArray();
			return;
		}

		for (int i = 0; i < SceneManager.sceneCountInBuildSettings; i++)
		{
			string[] _info = extractLevelInfo(i);
			if (_info == null) continue;
			// Paths with no level part are left out.
			if (_info[0] == null) continue;

			int _idx = -1;
			for (int k = 0; k < _datas.Count; k++)
			{
				// Once a match is found the remaining iterations do nothing, so the first matching
				// level wins.
				if (_idx > -1) continue;
				if (_datas[k].level == _info[0]) _idx = k;
			}

			LayerSceneSwitchButtonData _data;

			if (_idx < 0)
			{
				_data = new LayerSceneSwitchButtonData();
				_data.level = _info[0];
				_datas.Add(_data);
				_idx = _datas.Count - 1;
			}

			// The struct is a value type, so this is a copy that is modified and written back
			// below; without the write-back a newly created sceneNames list would be lost.
			_data = _datas[_idx];

			if (_data.sceneNames == null) _data.sceneNames = new List<string>();
			_data.sceneNames.Add(SceneFetcher.extractSceneNameFromScenePath(_info[1]));

			_datas[_idx] = _data;
		}

		levels = _datas.ToArray();
	}

	protected string[] extractLevelInfo(int idx)
	{
		string _path = SceneUtility.GetScenePathByBuildIndex(idx);
		return SceneFetcher.getScenePathInfo(_path);
	}

	///////////////////////////////////////////////// input
	///////////////////////////////////////////////// behaviour
	///////////////////////////////////////////////// actions
	protected override void drawGui()
	{
		base.drawGui();

		if (!_visible) return;

		Rect _rec = new Rect();
		_rec.width = Screen.width * .15f;
		_rec.height = Screen.height * .04f;
		_rec.x = 20f;
		_rec.y = 200f;

		GUIStyle _labelStyl = new GUIStyle(GUI.skin.label);
		GUIStyle _buttonStyl = new GUIStyle(GUI.skin.button);

		// The font scales with the button width, e.g. a 1080-wide screen gives 162-wide buttons
		// and font size 20.
		_labelStyl.fontSize = _buttonStyl.fontSize = Mathf.FloorToInt(_rec.width / 8f);

		if (GUI.Button(_rec, "level-selection", _buttonStyl))
		{
			solveClickButton("level-selection");
		}

		_rec.y += _rec.height * 1.25f;

		for (int i = 0; i < levels.Length; i++)
		{
			_rec.x = 20f;
			// Each level starts 1.25 button heights lower, and its buttons sit another half height
			// below its label, overlapping the label's rectangle.
			_rec.y += _rec.height * 1.25f;

			GUI.Label(_rec, levels[i].level, _labelStyl);

			_rec.y += _rec.height * .5f;

			for (int k = 0; k < levels[i].sceneNames.Count; k++)
			{
				// Scene names containing "trans" get no button and take no space in the row.
				if (levels[i].sceneNames[k].Contains(excludedTerms)) continue;

				if (GUI.Button(_rec, levels[i].sceneNames[k], _buttonStyl))
				{
					solveClickButton(levels[i].sceneNames[k]);
				}
				_rec.x += _rec.width * 1.05f;

				// Wraps to a new row when the next button would pass the right edge of the screen.
				if (_rec.x + _rec.width > Screen.width)
				{
					_rec.x = 20f;
					_rec.y += _rec.height * 1.25f;
				}
			}
		}
	}

	protected void solveClickButton(string sceneName)
	{
		Debug.Log("~DebugLayerSceneSwitch~ switching to scene <b>" + sceneName + "</b>");
		UiLoading.get().show();
		// The loading UI is shown before the layer closes and before sounds stop and the swap
		// starts.
		close();

        FmodAudioManager.get().KillAllSounds();
        UiScreensManager.get().close("ui-home");

		SceneSwapper.swapSceneTimeline(sceneName, null);
	}

	///////////////////////////////////////////////// event handlers
	///////////////////////////////////////////////// utils
	protected Scene[] getAllScenes()
	{
		List<Scene> _scnnz = new List<Scene>();
		for (int i = 0; i < SceneManager.sceneCountInBuildSettings; i++)
			_scnnz.Add(SceneManager.GetSceneByBuildIndex(i));

		return _scnnz.ToArray();
	}

	protected int getCurrentSceneIndex()
	{
		Scene[] _scnnz = getAllScenes();
		Scene _scn = SceneManager.GetActiveScene();

		for (int i = 0; i < _scnnz.Length; i++)
		{
			// Scenes are matched by name, and the first build index with that name is returned; -1
			// means no match.
			if (_scnnz[i].name == _scn.name) return i;
		}
		return -1;
	}

	protected bool checkForValidScene(int sceneIdx)
	{
		// Negative indices, such as the -1 from getCurrentSceneIndex, are rejected.
		if (sceneIdx < 0) return false;

		string[] _txts = new string[] { "common", "ui", "debug" };
		Scene[] _scnnz = getAllScenes();

		for (int i = 0; i < _txts.Length; i++)
		{
			Scene _scn = _scnnz[sceneIdx];

			// A scene whose name contains "common", "ui" or "debug" is not valid.
			if (_scn.name.Contains(_txts[i])) return false;
		}

		return true;
	}

	///////////////////////////////////////////////// commands
}
