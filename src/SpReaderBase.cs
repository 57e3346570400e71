using UnityEngine;
using System.Collections;

/// <summary>
/// Reads the text asset named FileName from Resources and hands its text to Parse (null when the
/// asset is missing).
/// </summary>
public abstract class SpReaderBase : MonoBehaviour
{
	public abstract string FileName { get; }

	public abstract void Parse(string text);

	public IEnumerator Reader()
	{
		TextAsset asset = Resources.Load(FileName) as TextAsset;
		Parse(asset != null ? asset.text : null);
		yield return null;
	}
}
