/*
 * Each click opens or closes a panel by tweening its position, rotates an arrow sprite and swaps
 * the button sprite. Every frame, a mask fades in or out depending on where the panel sits.
 */
using UnityEngine;

public class SeeRank : MonoBehaviour {
	
	private bool IsRank;//是否可开启排行榜
	public GameObject Start_Panel;
	public GameObject ZheZhao;
	
	// Use this for initialization
	void Start () {
		IsRank = false;
	}
	
	// Update is called once per frame
	void Update () {
		// The position test is exact, so the mask plays forward only when the tween has come to
		// rest at exactly this y. Every frame at any other y, including mid-tween, plays it in
		// reverse.
		if(Start_Panel.transform.localPosition.y == 247.3f)
		{
			ZheZhao.GetComponent<TweenAlpha>().PlayForward();
		}
		else
		{
			ZheZhao.GetComponent<TweenAlpha>().PlayReverse();
		}
	}
	
	void OnClick()
	{
		// Start sets the state to closed, so the first click opens, the second closes, and so on.
		IsRank =  !IsRank;
		
		if(IsRank)
		{
			gameObject.GetComponent<UIButton>().normalSprite = "15";
			gameObject.transform.FindChild("SeeRank_sprite").GetComponent<TweenRotation>().PlayForward();
	 		Start_Panel.GetComponent<TweenPosition>().PlayForward();
		}else{
			gameObject.GetComponent<UIButton>().normalSprite = "14";
			gameObject.transform.FindChild("SeeRank_sprite").GetComponent<TweenRotation>().PlayReverse();
			Start_Panel.GetComponent<TweenPosition>().PlayReverse();
		}
	}
}
