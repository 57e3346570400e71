/*
 * Hides a bag notice and restores the default look of every bag item when clicked. OnClick turns
 * off the notice's first two sprites, Bag_Use_Bg's sprite and whatever labels or icon sit under
 * the second sprite. It then walks every child of the scene object Bag_Items and sets its
 * background sprites and number-label effect color to fixed values.
 */
using UnityEngine;

public class BagNotice : MonoBehaviour {
	
	public GameObject Bag_Use_Bg;
	
	public void OnClick()
	{
		// GetComponentsInChildren includes this object's own UISprite if it has one, in
		// depth-first order. Only components are disabled, not objects, so later lookups at index
		// 1 still find the same sprite.
		for(int i = 0; i < 2; i ++) this.gameObject.GetComponentsInChildren<UISprite>()[i].GetComponent<UISprite>().enabled = false;
		Bag_Use_Bg.GetComponent<UISprite>().enabled = false;
		
		// The two child-count checks exclude each other: two children are hidden by position,
		// three are looked up by name, and any other count hides nothing.
		if(this.gameObject.GetComponentsInChildren<UISprite>()[1].transform.childCount == 2)
		{
			this.gameObject.GetComponentsInChildren<UISprite>()[1].transform.GetChild(0).GetComponent<UILabel>().enabled = false;
			this.gameObject.GetComponentsInChildren<UISprite>()[1].transform.GetChild(1).GetComponent<UILabel>().enabled = false;
		}
		
		if(this.gameObject.GetComponentsInChildren<UISprite>()[1].transform.childCount == 3)
		{
			this.gameObject.GetComponentsInChildren<UISprite>()[1].transform.FindChild("Prop_Icon").GetComponent<UISprite>().enabled = false;
			this.gameObject.GetComponentsInChildren<UISprite>()[1].transform.FindChild("Num_Label").GetComponent<UILabel>().enabled = false;
			this.gameObject.GetComponentsInChildren<UISprite>()[1].transform.FindChild("Label").GetComponent<UILabel>().enabled = false;
		}
		
		GameObject item = null;
		int itemCount = GameObject.Find("Bag_Items").transform.childCount;
		for(int i = 0; i < itemCount; i ++)
		{
			item = GameObject.Find("Bag_Items").transform.GetChild(i).gameObject;
			item.transform.FindChild("Item_bg").GetComponent<UISprite>().spriteName = "BGPropOrTag1";
			item.transform.FindChild("Item_bg").FindChild("Item_Number_bg").GetComponent<UISprite>().spriteName = "BGPropOrTag11";
			item.transform.FindChild("Item_Num").GetComponent<UILabel>().effectColor = new Color(234f/255f, 127f/255f, 24f/255f);
		}
	}
	
}
