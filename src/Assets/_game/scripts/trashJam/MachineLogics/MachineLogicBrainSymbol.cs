/*
 * Runs a punch-card puzzle: the brain shows a target 9-cell symbol, and the card reader steps
 * through 12 hole positions to build a 9-cell screen pattern. A filled hole toggles the current
 * screen cell, and an empty hole moves on to the next cell. When the read ends, the screen pattern
 * is compared with the current symbol; a match gives valid feedback and raises nextSymbol, and
 * passing the last symbol queues "done" on the brain. engineSetupComplete must fill the cell, hole
 * and LED arrays by child name before any event is handled.
 */
using System.Collections.Generic;
using UnityEngine;

public class MachineLogicBrainSymbol : MachineLogic {

	private const string clearScreenEvent = "clearScreen";

	private const string nextSymbolEvent = "nextSymbol";

	private const string solveCardEvent = "solveCard";
	private const string cancelCardEvent = "cancelCard";
	private const string solveCardPositionEvent = "solveCardPosition";

	private const string brainStateDone = "done";



	[System.Serializable] public class BrainSymbol {
		/// <summary>
		/// Nine entries, one for each of the screenCellCount screen cells.
		/// </summary>
		public bool[] states = new bool[9];

		/// <summary>
		/// True only when both arrays have the same length and equal values at every index.
		/// </summary>
		public bool check(bool[] states) {
			if(this.states.Length != states.Length){
				return false;
			}
			for (int i = 0; i < this.states.Length; i++)
			{
				if(this.states[i] != states[i]){
					return false;
				}
			}
			return true;
		}
	}
	public BrainSymbol[] symbols = new BrainSymbol[3];
	/// <summary>
	/// nextSymbol must run before any card is checked, because CURRENT_SYMBOL reads symbols at this
	/// index and -1 is outside the array.
	/// </summary>
	private int indexCurrentSymbol = -1;
	private BrainSymbol CURRENT_SYMBOL{
		get {
			return symbols[indexCurrentSymbol];
		}
	}


	public PropBase brainSymbol;
	private const string brainCellName = "brain-cell";
	private PropBase[] brainCells = new PropBase[0];


	public PropBase symbolValidator;
	private const string symbolValidatorInvalidState = "bad";
	private const string symbolValidatorValidState = "good";


	public PropBase punchCard;
	private const int punchCardPositionCount = 12;
	private const string punchCardInvalidState = "invalid";
	private const string punchCardValidState = "valid";
	private const string punchCardHoleRangeName = "range-hole";
	private EngineRange[] punchCardHoleRanges = new EngineRange[0];
	/// <summary>
	/// Cursor over the punch-card holes; indexScreenCellLeds is the cursor over screen cells, and
	/// the two move separately.
	/// </summary>
	private int indexPunchCardPosition = 0;


	public PropBase cardReader;
	private const string cardReaderResetState = "reset";
	private const string cardReaderStartState = "start";
	/// <summary>
	/// Joined to a number to form state names: screenReader gets "position-3", and cardReader gets
	/// a two-digit number such as "position-03".
	/// </summary>
	private const string cardReaderPositionState = "position-";


	public PropBase screen;
	public const int screenCellCount = 9;
	private const string screenCellName = "screen-cell";
	private const string screenCellStateOff = "off";
	private const string screenCellStateOn = "on";
	private bool[] screenCellStates = new bool[screenCellCount];
	private PropBase[] screenCells = new PropBase[0];
	private const string screenCellLedName = "screen-led";
	private const string screenCellLedStateOff = "off";
	private const string screenCellLedStateOnInvalid = "on-invalid";
	private const string screenCellLedStateOnValid = "on-valid";
	private PropBase[] screenCellLeds = new PropBase[0];
	private int indexScreenCellLeds = 0;


	public PropBase screenReader;


	/// <summary>
	/// Each array is taken from a prop's children by name substring and sorted, so that an array
	/// index lines up with a cell or hole position.
	/// </summary>
	public override void engineSetupComplete(){
		base.engineSetupComplete();

		// Brain Cells
		List<PropBase> brainCellList = new List<PropBase>(brainSymbol.GetComponentsInChildren<PropBase>());
		brainCellList.RemoveAll((PropBase propBase)=>{
			return !propBase.name.Contains(brainCellName);
		});
		brainCellList.Sort(PropBase.compareGameObjectName);
		brainCells = brainCellList.ToArray();

		// Punch Card Holes
		List<EngineRange> punchCardHoleRangeList = new List<EngineRange>(punchCard.GetComponentsInChildren<EngineRange>());
		punchCardHoleRangeList.RemoveAll((EngineRange engineRange)=>{
			return !engineRange.name.Contains(punchCardHoleRangeName);
		});
		// Holes are ordered by the name of their parent object, not by their own name.
		punchCardHoleRangeList.Sort((EngineRange erls, EngineRange errs)=>{
			return string.Compare(erls.transform.parent.name, errs.transform.parent.name);
		});
		
	
		punchCardHoleRanges = punchCardHoleRangeList.ToArray();


		// Screen Cells
		List<PropBase> screenCellList = new List<PropBase>(screen.GetComponentsInChildren<PropBase>());
		screenCellList.RemoveAll((PropBase propBase)=>{
			return !propBase.name.Contains(screenCellName);
		});
		screenCellList.Sort(PropBase.compareGameObjectName);
		screenCells = screenCellList.ToArray();

		// Screen Cell Leds
		List<PropBase> screenCellLedList = new List<PropBase>(screen.GetComponentsInChildren<PropBase>());
		screenCellLedList.RemoveAll((PropBase propBase)=>{
			return !propBase.name.Contains(screenCellLedName);
		});
		screenCellLedList.Sort(PropBase.compareGameObjectName);
		screenCellLeds = screenCellLedList.ToArray();
	}

	/// <summary>
	/// Resets both reading cursors and the screen pattern before each new card read.
	/// </summary>
	private void clearData(){
		indexPunchCardPosition = 0;
		indexScreenCellLeds = 0;
		screenCellStates = new bool[screenCellCount];
	}

	public override void eventSolving(string eventId){
		base.eventSolving(eventId);

		switch (eventId)
		{
			case nextSymbolEvent:
			// Moving past the last symbol queues "done" on the brain; otherwise the screen is
			// cleared and the new target is drawn on the brain cells.
			indexCurrentSymbol++;
			if(indexCurrentSymbol > symbols.Length - 1){
				_prop.queueState(brainStateDone);
			}else{
				clearScreenCells();
				clearScreenCellLeds();
				showSymbol(CURRENT_SYMBOL);
			}
			break;

			case solveCardEvent:
			// start reading the card
			clearData();
			clearScreenCells();
			clearScreenCellLeds();
			cardReader.queueState(cardReaderStartState);
			screenReader.queueState(cardReaderPositionState + 0);
			break;
			case cancelCardEvent:
			cancelCard();
			break;
			case solveCardPositionEvent:
			// while the card reader is moving on each position
			if(indexScreenCellLeds < screenCellLeds.Length){
				bool isFull = punchCardHoleRanges[indexPunchCardPosition].isFull();
				if(isFull){
					screenCellStates[indexScreenCellLeds] = !screenCellStates[indexScreenCellLeds];
					if(screenCellStates[indexScreenCellLeds]){
						screenCells[indexScreenCellLeds].queueState(screenCellStateOn);
					}else{
						screenCells[indexScreenCellLeds].queueState(screenCellStateOff);
					}
				}
				if(!isFull){
					indexScreenCellLeds++;
					// screenReader moves only while the cursor is still within the nine cells.
					if(indexScreenCellLeds < screenCellCount){
						var screenCellNumber = cardReaderPositionState + indexScreenCellLeds;
						screenReader.queueState(screenCellNumber);
					}
				}
				indexPunchCardPosition++;
				if(indexPunchCardPosition < punchCardPositionCount){
					var punchCardPositionStateString = indexPunchCardPosition.ToString();
					// Pads to two digits, so position 7 becomes "07".
					if(punchCardPositionStateString.Length < 2){
						punchCardPositionStateString = 0 + punchCardPositionStateString;
					}
					punchCardPositionStateString = (cardReaderPositionState + punchCardPositionStateString);
					cardReader.queueState(punchCardPositionStateString);
				}else{
					// The card is checked after the last of the 12 positions, or once the screen
					// cursor has passed every LED.
					checkValidCard();
				}
			}else{
				checkValidCard();
			}
			break;
			case clearScreenEvent:
			clearScreenCellLeds();
			break;
			default:
			Debug.LogWarning("Wrong Event : " + eventId, this.gameObject);
			break;
		}
	}

	/// <summary>
	/// Resets the reader; on a match, the card and validator show valid and nextSymbol is raised
	/// through onEvent, and otherwise both show invalid.
	/// </summary>
	private void checkValidCard(){
		cardReader.queueState(cardReaderResetState);
		if(CURRENT_SYMBOL.check(screenCellStates)){
			punchCard.queueState(punchCardValidState);
			symbolValidator.queueState(symbolValidatorValidState);
			onEvent(nextSymbolEvent, true);
		}else{
			punchCard.queueState(punchCardInvalidState);
			symbolValidator.queueState(symbolValidatorInvalidState);
		}
	}

	/// <summary>
	/// Gives the same invalid feedback as a failed check, without comparing anything.
	/// </summary>
	private void cancelCard(){
		cardReader.queueState(cardReaderResetState);
		punchCard.queueState(punchCardInvalidState);
		symbolValidator.queueState(symbolValidatorInvalidState);
		return;
	}

	/// <summary>
	/// Uses the screen on/off state names for the brain cells, and needs at least as many brain
	/// cells as the symbol has states.
	/// </summary>
	private void showSymbol(BrainSymbol brainSymbol){
		for (int b = 0; b < brainSymbol.states.Length; b++)
		{
			if(brainSymbol.states[b]){
				brainCells[b].queueState(screenCellStateOn);
			}else{
				brainCells[b].queueState(screenCellStateOff);
			}
		}
	}

	private void clearScreenCells(){
		for (int b = 0; b < screenCells.Length; b++)
		{
			screenCells[b].queueState(screenCellStateOff);
		}
	}

	private void clearScreenCellLeds(){
		for (int b = 0; b < screenCellLeds.Length; b++)
		{
			screenCellLeds[b].queueState(screenCellLedStateOff);
		}
	}
}
