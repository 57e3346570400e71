/*
 * Posts URL-encoded forms with Unity's WWW in a coroutine run by this component. When a reply
 * arrives, it calls the progress delegate. It then calls the error delegate with the error text
 * or, if there was none, the success delegate with the reply text. The delegates are read only
 * when the reply arrives, so all requests of one component use whichever were set last.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public delegate void SpHttpPostDelegate(UnityEngine.Object sender, string data);
public delegate void SpHttpProgressDelegate(object sender, float progress);

/// <summary>
/// Posts forms over HTTP and reports each reply's text to the success delegate, or the error
/// text to the error delegate.
/// </summary>
public class SpHttp : MonoBehaviour
{
	private SpHttpPostDelegate m_PostSucess;
	private SpHttpPostDelegate m_PostError;
	private SpHttpProgressDelegate m_PostProgress;

	public void SetPostSucessDelegate(SpHttpPostDelegate d)
	{
		m_PostSucess = d;
	}

	public void SetPostErrorDelegate(SpHttpPostDelegate d)
	{
		m_PostError = d;
	}

	public void SetPostProgressDelegate(SpHttpProgressDelegate d)
	{
		m_PostProgress = d;
	}

	public void HttpPost(string url, params WWWParams[] fields)
	{
		StartCoroutine(Post(url, fields));
	}

	private IEnumerator Post(string url, WWWParams[] fields)
	{
		StringBuilder form = new StringBuilder();
		for (int i = 0; i < fields.Length; i++)
		{
			// Each pair is written as key=value with both sides percent-escaped and pairs joined
			// by &; a null value is sent empty, so ("a", "x y") and ("b", null) give a=x%20y&b=.
			if (i > 0) form.Append('&');
			form.Append(Uri.EscapeDataString(fields[i].Key)).Append('=').Append(Uri.EscapeDataString(fields[i].Value ?? string.Empty));
		}
		Dictionary<string, string> headers = new Dictionary<string, string>();
		headers["Content-Type"] = "application/x-www-form-urlencoded";
		WWW www = new WWW(url, Encoding.UTF8.GetBytes(form.ToString()), headers);
		yield return www;
		if (m_PostProgress != null) m_PostProgress(this, www.progress);
		if (!string.IsNullOrEmpty(www.error))
		{
			if (m_PostError != null) m_PostError(this, www.error);
		}
		else if (m_PostSucess != null)
		{
			m_PostSucess(this, www.text);
		}
	}
}
