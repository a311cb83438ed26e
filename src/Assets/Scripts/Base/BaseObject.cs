/*
 * Base MonoBehaviour whose IDebugSelection debug text is routed through the overridable toString,
 * which here clears the shared info field and returns it empty.
 */
using UnityEngine;

using Interfaces;


public class BaseObject : MonoBehaviour, IDebugSelection
{
	//================================================================================
	// utils

	public BaseObject() {}


	//================================================================================
	// members

	// logging
	protected string info = string.Empty;


	//================================================================================
	// IDebugSelection Implementation

	string IDebugSelection.toStringDebug()
	{
		return this.toString();
	}


	public virtual string toString()
	{
		info = string.Empty;
		return info;
	}
}
