/*
 * Plays the title's idle clip, a second idle clip every five seconds, and a click clip when
 * clicked.
 */
using UnityEngine;

public class Start_Title : MonoBehaviour {

	// Use this for initialization
	void Start () {
		this.gameObject.GetComponent<Animator>().Play("ui_11_stay");
		InvokeRepeating("PlayStay",5,5);
	}
	public void PlayStay()
	{
		this.gameObject.GetComponent<Animator>().Play("ui_11_stay2");
	}
	void OnClick()
	{
		this.gameObject.GetComponent<Animator>().Play("ui_11_click");
	}
}
