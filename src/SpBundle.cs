using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A cache of downloaded asset bundles keyed by url and version.
/// </summary>
public static class SpBundle
{
	private static Dictionary<string, AssetBundle> m_Bundles = new Dictionary<string, AssetBundle>();

	/// <summary>
	/// Downloads the bundle unless it is cached. A failed download is logged and caches nothing,
	/// so getAssetBundle then returns null.
	/// </summary>
	public static IEnumerator downloadAssetBundle(string url, int version)
	{
		string key = url + "|" + version;
		if( m_Bundles.ContainsKey(key) )
		{
			yield break;
		}
		WWW www = WWW.LoadFromCacheOrDownload(url, version);
		yield return www;
		if( !string.IsNullOrEmpty(www.error) )
		{
			Debug.LogWarning("SpBundle download failed: " + url + " " + www.error);
			yield break;
		}
		AssetBundle bundle = www.assetBundle;
		if( bundle != null )
		{
			m_Bundles[key] = bundle;
		}
	}

	public static AssetBundle getAssetBundle(string url, int version)
	{
		AssetBundle bundle;
		m_Bundles.TryGetValue(url + "|" + version, out bundle);
		return bundle;
	}

	/// <summary>
	/// Unloads the bundle and forgets it; unloadAll also destroys the assets loaded from it.
	/// </summary>
	public static void UnLoad(string url, int version, bool unloadAll)
	{
		string key = url + "|" + version;
		AssetBundle bundle;
		if( m_Bundles.TryGetValue(key, out bundle) )
		{
			bundle.Unload(unloadAll);
			m_Bundles.Remove(key);
		}
	}
}
