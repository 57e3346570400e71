/*
 * Closes a panel on click: it reverses the scale tween on bantou if one is set, hides go, and then
 * hides the second sprite under every child of Prop_Items.
 */
using UnityEngine;

public class TestClose : MonoBehaviour {

	public GameObject go;
	public UIPanel bantou;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	void OnClick()
	{
		if(bantou!=null)
		{
			bantou.GetComponent<TweenScale>().PlayReverse();
			Debug.Log("kkkkkkkkkkkkkkkkk");
		}

		go.SetActive(false);
		// An early return here still leaves go hidden, since go is deactivated first.
		if(GameObject.Find("Prop_Items")==null)
		{
			return;
		}
		if(GameObject.Find("Prop_Items").transform.childCount>0)
		{
			for(int i=0;i<GameObject.Find("Prop_Items").transform.childCount;i++)
			{
				// Index 1 requires each child to have at least two sprites.
				GameObject.Find("Prop_Items").transform.GetChild(i).GetComponentsInChildren<UISprite>()[1].GetComponent<UISprite>().enabled=false;
			}
		}
	}
}
