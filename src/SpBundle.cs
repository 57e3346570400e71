using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// A cache of downloaded asset bundles keyed by url and version.
/// </summary>
public static class SpBundle
{
	public static IEnumerator downloadAssetBundle(string url, int version)
	{
		throw new NotImplementedException("The Sp framework's asset bundles are not written yet.");
	}

	public static AssetBundle getAssetBundle(string url, int version)
	{
		throw new NotImplementedException("The Sp framework's asset bundles are not written yet.");
	}

	public static void UnLoad(string url, int version, bool unloadAll)
	{
		throw new NotImplementedException("The Sp framework's asset bundles are not written yet.");
	}
}
