/*
 * Asset holding a build date and four version number parts.
 */
using UnityEngine;



public class BuildVersion : ScriptableObject
{
	public string date;
	public int major, minor;
	public int increment, build;
}
