/*
 * Opens panels by activating the assigned GameObjects. Each public method shows one panel, except
 * Buy, which only shows a notice dialog.
 */
using UnityEngine;

public class Test1 : MonoBehaviour {
	
	public GameObject _Sign_in;
	public GameObject _Email;
	public GameObject _Shop;
	public GameObject _Bag;
	public GameObject _StarReward;
	public GameObject _InviteReward;
	public GameObject _InviteFramId;
	public GameObject _InviteRewardChild;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	public void SignIn()
	{
		// The field is assigned in the Inspector; if it is unassigned, this call throws.
		_Sign_in.SetActive(true);
	}
	public void Email()
	{
		_Email.SetActive(true);
	}
	public void Shop()
	{
		_Shop.SetActive(true);
	}
	public void Bag()
	{
		_Bag.SetActive(true);
	}
	public void StarReward()
	{
		_StarReward.SetActive(true);
	}
	
	public void Buy()
	{
		// Shows the dialog and leaves every panel as it is.
		ClassTools.mInstance.FontDiaLog("购买功能暂未开启...");
	}
}
