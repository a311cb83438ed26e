/*
 * Rewrites the property list of a MachineLogic in response to events. "blend" merges every
 * "molecule" property into one by taking the distinct characters after the prefix, sorting them
 * and rebuilding a single property, and it enables the sprites named after those characters. Any
 * other event first tries the listed transformers, then "clear", and otherwise counts as a failure
 * that replaces the properties with propertyFail. Each property added through addProperty also
 * launches the state pickers tied to that property, and this includes the ones this logic adds
 * itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class MachineLogicBallon : MachineLogic {


	public const string baseMoleculeName = "molecule";
	public SpriteRenderer[] moleculesCombineSprites;
	public PropStatePicker propBlendState;
	public PropStatePicker propStateFxSuccess;
	public PropStatePicker propStateFxFail;
	public PropStatePicker propStateClear;

	/// <summary>
	/// Ties one property string to state pickers that are launched when that property is added.
	/// </summary>
	[System.Serializable] public class PropertyPropState{
		public string property;
		public List<PropStatePicker> propStates = new List<PropStatePicker>();

		/// <summary>
		/// Launches every picker and returns true only on an exact string match.
		/// </summary>
		public bool check(string property){
			if(this.property == property){
				foreach (var prop in propStates)
				{
					prop.launch();
				}
				return true;
			}
			return false;
		}
	}
	public List<PropertyPropState> propretyAddPropStates = new List<PropertyPropState>();

	[Header("")]
	public string propertyFail = "fail";
	
	/// <summary>
	/// An event rule: when the current properties match propertiesFrom, as judged by
	/// sameProperties, they are replaced by propertiesTo.
	/// </summary>
	[System.Serializable] public class EventPropertiesTransformer{
		public string eventID;
		public List<string> propertiesFrom = new List<string>();
		public List<string> propertiesTo = new List<string>();

		public bool check(InventoryObject inventory){
			if(inventory.sameProperties(propertiesFrom)){
				inventory.clearProperties();
				inventory.addProperties(propertiesTo);
				return true;
			}
			return false;
		}
	}
	public List<EventPropertiesTransformer> eventPropertiesTransformers = new List<EventPropertiesTransformer>();

	public override void addProperty(string val){
		base.addProperty(val);

		// Every entry is checked, so several entries can react to the same property.
		foreach (var prop in propretyAddPropStates)
		{
			prop.check(val);
		}
	}

	public override void eventSolving(string eventId){
		base.eventSolving(eventId);

		// With no properties, every event is ignored, "clear" included.
		if(!hasProperties()){
			return;
		}

		// A blend with fewer than two properties is ignored without counting as a failure.
		if(eventId == "blend" && getProperties().Count < 2){
			return;
		}

		if(eventId == "blend" && getProperties().Count >= 2){

			var properties = new string[getProperties().Count];
			List<string> molecules = new List<string>();
			// Each character after the prefix counts as one molecule, and repeated characters are
			// kept once.
			for (int i = 0; i < getProperties().Count; i++)
			{
				if(getProperties()[i].Contains(baseMoleculeName)){

					var val = getProperties()[i].remove(baseMoleculeName);

					for (int v = 0; v < val.Length; v++)
					{
						if(!molecules.Contains(val[v].ToString())){
							molecules.Add(val[v].ToString());
						}
					}
				}
			}

			// Sorting makes the merged name the same whatever order the properties were added in.
			molecules.Sort();

			properties = molecules.ToArray();

			// Fewer than two distinct molecules leave the properties unchanged and launch no
			// effect.
			if(properties.Length < 2){
				return;
			}

			// A sprite stays enabled only if its name, with the prefix removed, equals one of the
			// sorted molecules; the break keeps it on after a match.
			for (int i = 0; i < moleculesCombineSprites.Length; i++)
			{
				for (int p = 0; p < properties.Length; p++)
				{
					moleculesCombineSprites[i].enabled = moleculesCombineSprites[i].name.remove(baseMoleculeName) == properties[p];
					if(moleculesCombineSprites[i].name.remove(baseMoleculeName) == properties[p]){
						moleculesCombineSprites[i].enabled = true;
						break;
					}else{
						moleculesCombineSprites[i].enabled = false;
					}
				}
				
			}

			// If remove leaves "ab" and "bc", the molecules are a, b and c, and the final property
			// is "moleculeabc".
			var propertyFinal = baseMoleculeName + properties[0];
			for (int p = 1; p < properties.Length; p++)
			{
				propertyFinal += properties[p];
			}

			// The old properties are cleared first and the merged one goes through addProperty, so
			// its state pickers run.
			clearProperties();
			addProperty(propertyFinal);

			

			propBlendState.launch();

			propStateFxSuccess.launch();

			return;
		}

		// The first transformer whose eventID contains the event id and whose properties match
		// wins; the match is a substring of eventID, not of eventId.
		foreach (var prop in eventPropertiesTransformers)
		{
			if(prop.eventID.Contains(eventId) && prop.check(this)){
				propStateFxSuccess.launch();
				return;
			}
		}

		// Reached only when no transformer matched.
		if(eventId == "clear"){
			clearProperties();
			propStateClear.launch();
			return;
		}

		// Any event not handled above wipes the properties and leaves propertyFail as the only
		// one, which also runs its state pickers.
		clearProperties();
		propStateFxFail.launch();

		addProperty(propertyFail);
	}

}
