/*
 * Fills a ranking grid with seven fixed Rank entries when ParseStartGame is called. Each entry
 * gets a prefab instance loaded from Resources and parented under Country_Grid, with its labels
 * and sprites set by child order. Hovering any item enables the scroll view on Country_Rank.
 */
using System.Collections.Generic;
using UnityEngine;

public class StartGame : MonoBehaviour {
	List<Rank> _RList = null;
	/// <summary>
	/// Holds only the most recently built item; each loop pass overwrites it, so earlier items are
	/// reachable only through the grid's hierarchy.
	/// </summary>
	GameObject _RankItem=null;
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	public void ParseStartGame()
	{
		//测试用数_RList_List
		_RList = new List<Rank>();
		Rank rank1 = new Rank();
		rank1.RankIcon="Level_rank_1";
		rank1.HeadIcon="1_amazing";
		rank1.NickName="TestPlayer";
		rank1.Grade="78956987";

		Rank rank2 = new Rank();
		rank2.RankIcon="Level_rank_2";
		rank2.HeadIcon="1_amazing";
		rank2.NickName="TestPlayer1";
		rank2.Grade="78956987";

		
		Rank rank3 = new Rank();
		rank3.RankIcon="Level_rank_3";
		rank3.HeadIcon="1_amazing";
		rank3.NickName="TestPlayer2";
		rank3.Grade="78956987";

		Rank rank4 = new Rank();
		rank4.RankIcon="Level_rank_3";
		rank4.HeadIcon="1_amazing";
		rank4.NickName="TestPlayer2";
		rank4.Grade="78956987";

		Rank rank5 = new Rank();
		rank5.RankIcon="Level_rank_3";
		rank5.HeadIcon="1_amazing";
		rank5.NickName="TestPlayer2";
		rank5.Grade="78956987";

		Rank rank6 = new Rank();
		rank6.RankIcon="Level_rank_3";
		rank6.HeadIcon="1_amazing";
		rank6.NickName="TestPlayer2";
		rank6.Grade="78956987";

		Rank rank7 = new Rank();
		rank7.RankIcon="Level_rank_3";
		rank7.HeadIcon="1_amazing";
		rank7.NickName="TestPlayer2";
		rank7.Grade="78956987";
		
		// Insertion order is display order, since the loop below walks the list by index.
		_RList.Add(rank1);
		_RList.Add(rank2);
		_RList.Add(rank3);
		_RList.Add(rank4);
		_RList.Add(rank5);
		_RList.Add(rank6);
		_RList.Add(rank7);

		for(int i=0;i<_RList.Count;i++)
		{
			_RankItem=(GameObject)Instantiate(Resources.Load("Rank/Coutry_Rank_Item"));
			UIEventListener.Get(_RankItem).onHover=OnRankItemHover;
			_RankItem.transform.parent=GameObject.Find("Country_Grid").transform;
			// Resetting scale to one after reparenting keeps the item at its prefab size whatever
			// the grid's scale.
			_RankItem.transform.localScale=new Vector3(1,1,1);
			// Labels and sprites are picked by their index in GetComponentsInChildren, so the
			// prefab's child order decides where each field lands: label 0 is the grade, label 1
			// the name, sprite 0 the head and sprite 1 the rank badge.
			_RankItem.GetComponentsInChildren<UILabel>()[0].text=_RList[i].Grade;
			_RankItem.GetComponentsInChildren<UILabel>()[1].text=_RList[i].NickName;
			_RankItem.GetComponentsInChildren<UISprite>()[0].spriteName=_RList[i].HeadIcon;
			_RankItem.GetComponentsInChildren<UISprite>()[1].spriteName=_RList[i].RankIcon;
			// Alternates row backgrounds: indices 0, 2, 4 and 6 get bg2, and indices 1, 3 and 5
			// get bg3.
			if(i%2==0)
			{
				_RankItem.GetComponentsInChildren<UISprite>()[2].spriteName="Level_rank_bg2";
			}
			else
			{
				_RankItem.GetComponentsInChildren<UISprite>()[2].spriteName="Level_rank_bg3";
			}
		}
	}


	public void OnRankItemHover(GameObject go,bool IsOver)
	{
		// Runs on both hover enter and hover exit, because IsOver is not checked.
		GameObject.Find("Country_Rank").GetComponent<UIScrollView>().enabled=true;
	}
}
