using UnityEngine;

/// <summary>
/// Pins this object to a fixed local position every frame, undoing any movement made elsewhere.
/// </summary>
public class UIToggleBug : MonoBehaviour {

    // Use this for initialization
    void Start () {
	
	}
   
	
	// Update is called once per frame
	void Update () {
        
        if (this.transform.localPosition != new Vector3(-153.7473f, 14.3542f, 0))
        {
           
            this.transform.localPosition = new Vector3(-153.7473f, 14.3542f, 0);
        }

	}
}
