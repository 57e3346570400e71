/*
 * Shows the logo scene for two seconds, then loads the Start scene.
 */
using UnityEngine;

public class LogoAnimScene : MonoBehaviour
{

	void Start ()
    {
        Invoke("ToStartScene", 2.0f);
	}
	
	void Update ()
    {
	}
    void ToStartScene()
    {
        Application.LoadLevel("Start");
    }
}
