/*
 * After a two-second pause, loads the scene named in GameData.SenceName asynchronously; the
 * coroutine ends when the load finishes.
 */
using UnityEngine;
using System.Collections;

public class Loading_Sence : MonoBehaviour {
	AsyncOperation asyn;
	// Use this for initialization
	void Start () {
		StartCoroutine ("LoadingSence");
	}
	
	IEnumerator LoadingSence()
	{
		yield return new WaitForSeconds (2);
	
		asyn = Application.LoadLevelAsync(GameData.SenceName);
	
		yield return asyn;
	}
}
