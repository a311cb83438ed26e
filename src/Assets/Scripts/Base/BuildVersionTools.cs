/*
 * Loads the BuildVersion asset from Resources once, caches it in a static field, and formats it as
 * major.minor.increment-build.
 */
using UnityEngine;


public class BuildVersionTools
{
	static protected string _fileName = "build-version";
	static protected string _filePath = "Assets/Resources/";
	public static BuildVersion _version = null;


	public static string getVersion()
	{
		// default values
		getAsset();

		// For example major 1, minor 2, increment 3 and build 45 give 1.2.3-45.
		return _version.major + "." + _version.minor + "." + _version.increment + "-" + _version.build;
	}


	public static BuildVersion getAsset()
	{
		if(_version != null) return _version;

		_version = Resources.Load<BuildVersion>(_fileName);

		if(_version == null)
		{
			Debug.LogError("should have asset by now ...");
		}

		return _version;
	}
}
