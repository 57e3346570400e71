/*
 * Spawns an "Icon" prefab under "Offset" at a point derived from the object named "69", then
 * tweens it to a point derived from "70". Start staggers the two calls, because IconMove finds the
 * copy by its clone name.
 */
using UnityEngine;

public class IconManeger : MonoBehaviour {

		
	// Use this for initialization
	void Start () {
		// The one-second gap lets InstanceIcon create "Icon(Clone)" before IconMove, at two
		// seconds, looks it up by that name.
		Invoke ("InstanceIcon", 1);
		Invoke ("IconMove", 2);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	//绘制Icon图标
	public void InstanceIcon()
	{
				GameObject Icon = (GameObject)Object.Instantiate (Resources.Load ("Icon"));//预制体(拾取的道具副本)
				Icon.transform.parent = GameObject.Find ("Offset").transform;//设置父对象
				Icon.transform.localScale = Vector3.one;//设置缩放比例

				GameObject Icon_Start = GameObject.Find ("69");//道具释放点
				// The position is the parent's local offset plus the marker's own, so it lands in
				// the icon layer's space under "Offset".
				GameObject DirOrElementObj = Icon_Start.transform.parent.gameObject;//得到显示道具的图素
				//设置初始位置 = 显示道具的图素的位置 + 道具突出屏幕的位置 = 道具显示层位置
				Icon.transform.localPosition = new Vector3 (DirOrElementObj.transform.localPosition.x + Icon_Start.transform.localPosition.x, DirOrElementObj.transform.localPosition.y + 37.4f + Icon_Start.transform.localPosition.y, 0);
	}

		
	//对Icon道具实现移动动画
	public void IconMove()
	{
		GameObject Icon_One = GameObject.Find ("Icon(Clone)");//实例化对象

		GameObject End_Point = GameObject.Find ("70");
		GameObject DirOrElementObj = End_Point.transform.parent.gameObject;//得到显示道具的图素
		//设置动画终止位置
		float X_Position = DirOrElementObj.transform.localPosition.x + End_Point.transform.localPosition.x;
		// Uses the same 37.4 vertical offset as the start point, so both ends are measured the
		// same way.
		float Y_Position = DirOrElementObj.transform.localPosition.y + 37.4f + End_Point.transform.localPosition.y;

		Vector3 End_Vec = new Vector3 (X_Position, Y_Position, 0); //终点位置
		//开始动画
		Icon_One.AddComponent<TweenPosition>().from = Icon_One.transform.localPosition;
		Icon_One.GetComponent<TweenPosition> ().to = End_Vec;
		Icon_One.GetComponent<TweenPosition> ().PlayForward ();
	}
}
