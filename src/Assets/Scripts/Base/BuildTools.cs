/*
 * Lists the path of every scene in the build settings, ordered by build index, through a protected
 * static helper for derived classes.
 */
using UnityEngine;


using System.Collections.Generic;
using System.Linq;


public class BuildTools
{
	protected static string[] getScenesNames()
	{
		List<string> names = new List<string>();

		for (int i = 0; i < UnityEngine.SceneManagement.SceneManager.sceneCountInBuildSettings; i++)
		{
			names.Add(UnityEngine.SceneManagement.SceneUtility.GetScenePathByBuildIndex(i));
		}

		return names.ToArray();
	}
}
