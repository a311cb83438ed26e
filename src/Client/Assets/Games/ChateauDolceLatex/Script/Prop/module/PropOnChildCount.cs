/*
 * Holds the module until a watched transform has exactly a given number of children, watching its
 * own transform when none is set.
 */
using UnityEngine;

public class PropOnChildCount : PropModule {
	public Transform monitorTarget;
	public int childCount;
	
	protected override void launch(){
		base.launch();
		if(monitorTarget == null){
			monitorTarget = transform;
		}
	}
	
	public override string getSummary(){
		return "passe a la suite que le transform target possède le nombre d'enfant(s) donné(s)";
	}
	
	protected override bool check(){
		// Only an exact match passes, so more children than requested also waits.
		if(monitorTarget.childCount == childCount){
			return true;
		}
		return false;
	}
	
}
