/*
 * Orbits this object around the Center object at 15 degrees per second, always facing it.
 */
using UnityEngine;

public class Cloud : MonoBehaviour {

	void Update () {
	
        base.transform.RotateAround(GameObject.Find("Center").transform.position, Vector3.back, 15 * Time.deltaTime); //自转
        base.transform.LookAt(GameObject.Find("Center").transform.position);
	}
}
