using UnityEngine;

/// <summary>
/// Holds login fields and the auto-login flag on a scene object.
/// </summary>
public class SpDataCache : MonoBehaviour {

    public string userName;
    public string passWord;
    //是否自动登录
    public bool IsAutoSave;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
