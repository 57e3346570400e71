/*
 * Sets renderQueue on the shared materials of this object and its children, in the editor as well,
 * but only when this object's own renderer has a material.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class SZUIRenderQueue : MonoBehaviour 
{
	public bool runOnlyOnce = false;
	public int renderQueue = 3000;

	// Use this for initialization
	void Start () 
	{
		Update();
	}
	
	// Update is called once per frame
    void Update()
    {
		if(renderer != null && renderer.sharedMaterial != null)
		{
			Transform[] ts = gameObject.GetComponentsInChildren<Transform>();
			for(int i=0;i<ts.Length;i++) 
			{
				if(ts[i].renderer == null || ts[i].renderer.sharedMaterial == null) continue;
				// Changing sharedMaterial affects every renderer that shares that material.
				ts[i].renderer.sharedMaterial.renderQueue = renderQueue;
			}
		}
		
		// Start calls Update, so with runOnlyOnce in play mode exactly one pass runs before the
		// component disables itself.
		if(runOnlyOnce && Application.isPlaying) 
		{
			enabled = false;
		}
    }
}
