/*
 * Turns this object 30° around "Center" every 0.07 s, which makes 12 steps, or 0.84 s, per turn.
 */
using UnityEngine;
public class Loading : MonoBehaviour {

	// Use this for initialization
	void Start () {
		InvokeRepeating("ShowLoading",0,0.07f);

	}

	public void ShowLoading() {
		transform.RotateAround (GameObject.Find ("Center").transform.position,Vector3.back , 30);
	}
}
