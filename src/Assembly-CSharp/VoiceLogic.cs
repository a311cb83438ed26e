/*
 * Runs the voice puzzle: pressed sends each key's letter to VoiceAtlas, then raises a refresh
 * event that redraws MachinePanels with the atlas's masked text. A correct key refreshes only that
 * character's panels; a wrong key clears all progress and redraws everything. isDone finishes only
 * when the third phrase (state 2) is fully unlocked, and otherwise starts nextState to load the
 * next phrase. A language change rebuilds the current phrase through refreshState.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(VoiceAtlas))]
public class VoiceLogic : MachineLogic
{
	public VoiceAtlas _atlas;

	public MachinePanels _panel;

	public PropBase propVoiceLogicToggle;

	public PropBase propValidationFeedback;

	public PropBase propErrorFeedback;

	public Transform keyCarry;

	protected PropBase[] keys;

	protected string buffer = string.Empty;

	private string currentLang = string.Empty;

	protected override void engineSetupOnce()
	{
		base.engineSetupOnce();
		LocalizationManager.manager.onLanguageChange += onLanguageChange;
	}

	public override void launch()
	{
		base.launch();
		string[] nameParts;
		List<PropBase> list = new List<PropBase>();
		// Orders keys by the number after the last '-' in each child's name, e.g. "key-3" lands at
		// index 3; a child whose number is outside 0..childCount-1 is never added.
		for (int i = 0; i < keyCarry.childCount; i++)
		{
			for (int j = 0; j < keyCarry.childCount; j++)
			{
				nameParts = keyCarry.GetChild(j).name.Split('-');
				int keyIndex = int.Parse(nameParts[nameParts.Length - 1]);
				if (keyIndex == i)
				{
					PropBase key = keyCarry.GetChild(j).GetComponent<PropBase>();
					list.Add(key);
				}
			}
		}
		keys = list.ToArray();
	}

	public override void eventSolving(string eventId)
	{
		base.eventSolving(eventId);
		if (eventId == "refresh")
		{
			_panel.assignBuffer(_atlas.solveBuffer());
			propErrorFeedback.queueState("animation");
		}
		if (eventId.ToLower().Contains("refresh_char"))
		{
			// Events take the form "refresh_char;X", and only the first character after the
			// semicolon is used.
			string[] eventParts = eventId.Split(';');
			// When alternatives exist, the panels are also refreshed for each replacement target
			// and uppercase form the key can unlock.
			if (_atlas.charReplacementExists(eventParts[1][0]))
			{
				_panel.updatePanelsByChar(_atlas.solveBuffer(), eventParts[1][0]);
				char[] charReplacementAlternatives = _atlas.getCharReplacementAlternatives(eventParts[1][0]);
				foreach (char c in charReplacementAlternatives)
				{
					_panel.updatePanelsByChar(_atlas.solveBuffer(), c);
				}
			}
			else
			{
				_panel.updatePanelsByChar(_atlas.solveBuffer(), eventParts[1][0]);
			}
			propValidationFeedback.queueState("animation");
		}
	}

	public IEnumerator nextState()
	{
		_atlas.incrementState();
		{
			// Waits 1.5 seconds of game time so the reveal can show before the level state
			// changes.
			for (float moment = 0f; moment < 1.5f; moment += GameTime.deltaTime)
			{
				yield return null;
			}
		}
		// The state is already incremented here, so this queues "level2" or "level3".
		_prop.queueState("level" + (_atlas.state + 1));
		yield return null;
		yield return null;
		while (!propVoiceLogicToggle.isAtState("wait"))
		{
			yield return null;
		}
		propVoiceLogicToggle.queueState("wait");
		_panel.assignBuffer(_atlas.solveBuffer());
	}

	public IEnumerator refreshState()
	{
		_atlas.refreshState();
		{
			for (float moment = 0f; moment < 0.5f; moment += GameTime.deltaTime)
			{
				yield return null;
			}
		}
		yield return null;
		while (!propVoiceLogicToggle.isAtState("wait"))
		{
			yield return null;
		}
		propVoiceLogicToggle.queueState("wait");
		_panel.assignBuffer(_atlas.solveBuffer());
	}

	public void pressed(VoiceKeyLogic key)
	{
		char c = key.letter[0];
		if (_atlas.setupUnlock(c))
		{
			eventSolving("refresh_char;" + c);
		}
		else
		{
			// A wrong key clears every unlock and redraws the whole phrase.
			_atlas.reset();
			eventSolving("refresh");
		}
	}

	public override void skip()
	{
		base.skip();
		string buffer = _atlas.getBuffer();
		for (int i = 0; i < buffer.Length; i++)
		{
			// Skipping unlocks every character of the current phrase, then redraws it.
			_atlas.setupUnlock(buffer[i]);
		}
		eventSolving("refresh");
	}

	public override void eventDone()
	{
		base.eventDone();
		_prop.queueState("done");
	}

	public override bool isDone()
	{
		if (_atlas == null)
		{
			return false;
		}
		if (_atlas.allUnlocked())
		{
			if (_atlas.state == 2)
			{
				return true;
			}
			// StartCoroutine runs nextState up to its first yield, so incrementState has already
			// cleared the unlocks and the next poll does not start a second coroutine.
			StartCoroutine(nextState());
			return false;
		}
		return false;
	}

	public override void unlink()
	{
		base.unlink();
		LocalizationManager.manager.onLanguageChange -= onLanguageChange;
	}

	private void onLanguageChange(string lang)
	{
		// The first notification only records the language, so the phrase is rebuilt only on a
		// later change.
		if (currentLang == string.Empty)
		{
			currentLang = lang;
		}
		if (lang != currentLang)
		{
			StartCoroutine(refreshState());
			currentLang = lang;
		}
	}
}
