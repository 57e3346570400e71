/*
 * Drives a level-select screen of 150 buttons found by the names "1" to "150". Start caches the
 * buttons, wires each click to LevelEventListener and calls InitLevel, which paints stars and boss
 * marks from GameData.lList. Depending on GameData._Power, a click opens either the start panel or
 * the no-power panel. For the start panel, InitStart_Panel fills the stars, then the condition
 * icons, then the prop slots, in that order. The prop and buy handlers pass a list from
 * ClassTools.GetPropItem to UIGridView.ParseBuyPanel. Level numbers are 1-based in button names
 * and 0-based in lList and the button array.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelManage : MonoBehaviour
{
		/// <summary>
		/// Index i holds the button named i+1, so lList[i] and _LevelBtns[i] describe the same
		/// level.
		/// </summary>
		private GameObject[] 
		_LevelBtns;
		/// <summary>
		/// Set in InitStart_Panel and used by Pass_Condition as the width divisor, so
		/// InitStart_Panel must run first.
		/// </summary>
		private int _Condition_Num;
		/// <summary>
		/// Assigned in Start, so it is null until this component has started.
		/// </summary>
		public static LevelManage mInstance;

		void Start ()
		{
				mInstance = this; 
				_LevelBtns = new GameObject[150];
				// Saved level index, 0 when nothing is stored. InitLevel uses it directly as an
				// index into the 150-button array.
				GameData._LevelNum = PlayerPrefs.GetInt ("LevelNum", 0);
				Debug.Log (GameData._LevelNum);
				// Names are 1-based while the array is 0-based: slot 0 holds "1" and slot 149
				// holds "150".
				for (int i = 0; i < _LevelBtns.Length; i++) {
						_LevelBtns [i] = GameObject.Find ((i + 1).ToString ());
				}
				Debug.Log (_LevelBtns.Length);
				for (int i = 0; i < _LevelBtns.Length; i++) {
						// Stores the 0-based index, but LevelEventListener reads the level number
						// from the object's name instead.
						UIEventListener.Get (_LevelBtns [i]).parameter = i;
						UIEventListener.Get (_LevelBtns [i]).onClick = LevelEventListener;
				}
				// Runs only after every button is cached and wired.
				InitLevel (); 
		}

		void Update ()
		{
		}
		/// <summary>
		/// Inits the level.
		/// </summary>
		public void InitLevel ()
		{
				// Without level data nothing is painted; only a dialog is shown.
				if (GameData.lList == null) {
						ClassTools.mInstance.FontDiaLog ("数据异常,请退出重试..");
						return;
				}
				// Labels are reset to their 1-based numbers before colours and sprites are
				// applied.
				for (int i = 0; i < _LevelBtns.Length; i++) {
						_LevelBtns [i].transform.FindChild ("Label").GetComponent<UILabel> ().text = (i + 1).ToString ();
				}
				// Channels are divided by 255f to reach Unity's 0–1 range, e.g. 150/255f ≈ 0.588.
				// The saved level gets the blue scheme and pass sprites here; the loop below may
				// repaint it from its own star data.
				SetColor (GameData._LevelNum, new Color (255 / 255f, 255 / 255f, 255 / 255f, 255 / 255f), new Color (0 / 255f, 50 / 255f, 100 / 255f, 255 / 255f), new Color (0 / 255f, 150 / 255f, 200 / 255f, 255 / 255f), new Color (255 / 255f, 255 / 255f, 255 / 255f, 255 / 255f));
				// Index 1 takes the passlevel mark and index 0 the face sprite, relying on the
				// child order GetComponentsInChildren returns.
				_LevelBtns [GameData._LevelNum].GetComponentsInChildren<UISprite> () [1].spriteName = "main_passlevel_1";
				_LevelBtns [GameData._LevelNum].GetComponentsInChildren<UISprite> () [0].spriteName = "main_level_pass";
				for (int i = 0; i < GameData.lList.Count; i++) {
						// Stops after 150 entries when lList is longer than the button array.
						if (_LevelBtns.Length <= i) {
								break;
						}
						// A first Count entry of "-1" selects the boss look, a 75×78 boss face
						// with an orange gradient. Any other value gives the blue pass look.
						if (GameData.lList [i].Count [0] == "-1") {
								// Star_Level 1 to 3 enables the mark and picks main_passlevel_1 to
								// _3. A value of 0, or any other value, leaves the button as
								// InitLevel set it.
								switch (GameData.lList [i].Star_Level) {
								case 0:
										break;
								case 1:
										_LevelBtns [i].GetComponentsInChildren<UISprite> () [1].enabled = true;
										_LevelBtns [i].GetComponentsInChildren<UISprite> () [1].spriteName = "main_passlevel_1";
										_LevelBtns [i].GetComponentsInChildren<UISprite> () [0].spriteName = "main_level_boss";
										_LevelBtns [i].GetComponentsInChildren<UISprite> () [0].SetDimensions (75, 78);
										SetColor (i, new Color (255 / 255f, 255 / 255f, 255 / 255f, 255 / 255f), new Color (250 / 255f, 100 / 255f, 0 / 255f, 255 / 255f), new Color (250 / 255f, 150 / 255f, 0 / 255f, 255 / 255f), new Color (255 / 255f, 255 / 255f, 255 / 255f, 255 / 255f));
										break;
								case 2:
										_LevelBtns [i].GetComponentsInChildren<UISprite> () [1].enabled = true;
										_LevelBtns [i].GetComponentsInChildren<UISprite> () [1].spriteName = "main_passlevel_2";
										_LevelBtns [i].GetComponentsInChildren<UISprite> () [0].spriteName = "main_level_boss";
										_LevelBtns [i].GetComponentsInChildren<UISprite> () [0].SetDimensions (75, 78);
										SetColor (i, new Color (255 / 255f, 255 / 255f, 255 / 255f, 255 / 255f), new Color (250 / 255f, 100 / 255f, 0 / 255f, 255 / 255f), new Color (250 / 255f, 150 / 255f, 0 / 255f, 255 / 255f), new Color (255 / 255f, 255 / 255f, 255 / 255f, 255 / 255f));
										break;
								case 3:
										_LevelBtns [i].GetComponentsInChildren<UISprite> () [1].enabled = true;
										_LevelBtns [i].GetComponentsInChildren<UISprite> () [1].spriteName = "main_passlevel_3";
										_LevelBtns [i].GetComponentsInChildren<UISprite> () [0].spriteName = "main_level_boss";
										_LevelBtns [i].GetComponentsInChildren<UISprite> () [0].SetDimensions (75, 78);
										SetColor (i, new Color (255 / 255f, 255 / 255f, 255 / 255f, 255 / 255f), new Color (250 / 255f, 100 / 255f, 0 / 255f, 255 / 255f), new Color (250 / 255f, 150 / 255f, 0 / 255f, 255 / 255f), new Color (255 / 255f, 255 / 255f, 255 / 255f, 255 / 255f));
										break;
								}
						} else {
								switch (GameData.lList [i].Star_Level) {
								case 0:
										break;
								case 1:
										SetColor (i, new Color (255 / 255f, 255 / 255f, 255 / 255f, 255 / 255f), new Color (0 / 255f, 50 / 255f, 100 / 255f, 255 / 255f), new Color (0 / 255f, 150 / 255f, 200 / 255f, 255 / 255f), new Color (255 / 255f, 255 / 255f, 255 / 255f, 255 / 255f));
										_LevelBtns [i].GetComponentsInChildren<UISprite> () [1].enabled = true;
										_LevelBtns [i].GetComponentsInChildren<UISprite> () [1].spriteName = "main_passlevel_1";
										_LevelBtns [i].GetComponentsInChildren<UISprite> () [0].spriteName = "main_level_pass";
										break;
								case 2:
										SetColor (i, new Color (255 / 255f, 255 / 255f, 255 / 255f, 255 / 255f), new Color (0 / 255f, 50 / 255f, 100 / 255f, 255 / 255f), new Color (0 / 255f, 150 / 255f, 200 / 255f, 255 / 255f), new Color (255 / 255f, 255 / 255f, 255 / 255f, 255 / 255f));
										_LevelBtns [i].GetComponentsInChildren<UISprite> () [1].enabled = true;
										_LevelBtns [i].GetComponentsInChildren<UISprite> () [1].spriteName = "main_passlevel_2";
										_LevelBtns [i].GetComponentsInChildren<UISprite> () [0].spriteName = "main_level_pass";
										break;
								case 3:
										SetColor (i, new Color (255 / 255f, 255 / 255f, 255 / 255f, 255 / 255f), new Color (0 / 255f, 50 / 255f, 100 / 255f, 255 / 255f), new Color (0 / 255f, 150 / 255f, 200 / 255f, 255 / 255f), new Color (255 / 255f, 255 / 255f, 255 / 255f, 255 / 255f));
										_LevelBtns [i].GetComponentsInChildren<UISprite> () [1].enabled = true;
										_LevelBtns [i].GetComponentsInChildren<UISprite> () [1].spriteName = "main_passlevel_3";
										_LevelBtns [i].GetComponentsInChildren<UISprite> () [0].spriteName = "main_level_pass";
										break;
								}
						}
				}

		}

		/// <summary>
		/// Top and Bottom set the label's gradient ends, color its tint and effect its effect
		/// colour. i is the 0-based button index.
		/// </summary>
		public void SetColor (int i, Color Top, Color Bottom, Color color, Color effect)
		{
				_LevelBtns [i].transform.FindChild ("Label").GetComponent<UILabel> ().gradientBottom = Bottom;
				_LevelBtns [i].transform.FindChild ("Label").GetComponent<UILabel> ().gradientTop = Top;
				_LevelBtns [i].transform.FindChild ("Label").GetComponent<UILabel> ().color = color;
				_LevelBtns [i].transform.FindChild ("Label").GetComponent<UILabel> ().effectColor = effect;
		}

		public void LevelEventListener (GameObject go)
		{
				// Set before the range check, so GameData.Level holds the clicked number even for
				// a level that is not open.
				GameData.Level = int.Parse (go.name); 
				// A button number above lList.Count shows the not-open dialog; for example, 31
				// with 30 entries.
				if (int.Parse (go.name) > GameData.lList.Count) {
						ClassTools.mInstance.FontDiaLog ("关卡未开启..敬请期待...");
						return;
				}

				// Every button's target is cleared and then reassigned, so the clicked button's
				// UIPlayTween plays the panel chosen below.
				for (int i = 0; i < _LevelBtns.Length; i++) {
						_LevelBtns [i].GetComponent<UIPlayTween> ().tweenTarget = null;
				}

				// Positive power opens the start panel; zero or negative power opens the no-power
				// panel.
				if (GameData._Power > 0) {
						for (int i = 0; i < _LevelBtns.Length; i++) {
								_LevelBtns [i].GetComponent<UIPlayTween> ().tweenTarget = GameObject.Find ("Start_Panel");
						}
						TweenP_Start (go);
				} else {
						for (int i = 0; i < _LevelBtns.Length; i++) {
								_LevelBtns [i].GetComponent<UIPlayTween> ().tweenTarget = GameObject.Find ("NotPower_Panel");
						}
						TweenP_NoPower (go);
				}
		}

		/// <summary>
		/// Looks the buttons up by the names 1 to 150 and clears their tween targets. After that, a
		/// click plays no panel tween until LevelEventListener sets one again.
		/// </summary>
		public void Panel_Close ()
		{
				for (int i = 1; i < _LevelBtns.Length + 1; i++) {
						GameObject.Find (i.ToString ()).GetComponent<UIPlayTween> ().tweenTarget = null;
				}
		}

		public void InitStart_Panel (int _Level)
		{
				// _Level is 1-based, hence the -1. The condition count must be stored before
				// Pass_Condition runs.
				_Condition_Num = GameData.lList [_Level - 1].LevelType.Length; 
				Debug.Log (GameData.lList [_Level - 1].Star_Level);
				InitStar (_Level, GameData.lList [_Level - 1].Star_Level);
				Pass_Condition (_Level);
		} 
		/** 初始化星星　**/
		public void InitStar (int _Level, int _StarLevel)
		{
				// PadLeft gives three digits; for example, level 7 shows "007".
				GameObject.Find ("StartGame_Title").transform.FindChild ("First_Lable").GetComponentInChildren<UILabel> ().text = _Level.ToString ().PadLeft (3, '0');
				for (int i = 1; i < 4; i++) {
						// Removes the previous star before adding a new one, so reopening the
						// panel does not stack stars. Destroy takes effect at the end of the
						// frame.
						if (GameObject.Find ("Start_Star_" + i).transform.childCount > 0) {
								Object.Destroy (GameObject.Find ("Start_Star_" + i).transform.GetChild (0).gameObject);
						}
						// With _StarLevel 2, slots 1 and 2 get Star_Sprite and slot 3 gets
						// UnPass_Star_Sprite.
						if (i <= _StarLevel) {
								NGUITools.AddChild (GameObject.Find ("Start_Star_" + i), (GameObject)Resources.Load ("Star_Sprite"));
						} else {
								NGUITools.AddChild (GameObject.Find ("Start_Star_" + i), (GameObject)Resources.Load ("UnPass_Star_Sprite"));
						}
				}
				

		}
		/** 初始化简要条件　**/
		public void Pass_Condition (int _Level)
		{
				GameObject go = GameObject.Find ("Pass_Sprite");
				ClassTools.InitUIGrid (go);
				// Shifts the strip left by half its width, so icons laid out from x=0 end up
				// centred.
				go.transform.localPosition = new Vector3 (-go.GetComponent<UISprite> ().width / 2, 70.8f, 0);
				for (int i = 0; i < _Condition_Num; i++) {
						// Integer division inside the loop, so zero conditions never divides. For
						// width 300 and 3 conditions each icon gets 100, with centres at 52, 152
						// and 252. After the -150 shift these are -98, 2 and 102.
						int _conditionWidth=go.GetComponent<UISprite>().width/_Condition_Num;
						GameObject _ConditionSprite = (GameObject)Object.Instantiate (Resources.Load ("Condition_Sprite"));
						// The LevelType entry is cast to GAME_ELEMENT_TYPE; its name plus "_stay"
						// is the sprite name.
						_ConditionSprite.GetComponent<UISprite>().spriteName=(GAME_ELEMENT_TYPE)(int.Parse(GameData.lList[_Level-1].LevelType[i]))+"_stay";
						_ConditionSprite.transform.parent = GameObject.Find ("Pass_Sprite").transform;
						_ConditionSprite.transform.localScale = new Vector3(1.5f,1.5f,1.5f);
						_ConditionSprite.transform.localPosition = new Vector3 (_conditionWidth/2+_conditionWidth * i+2, -20, 0);
				}
				Start_Prop (_Level);
		} 
		/** 初始化道具　**/
		public void Start_Prop (int _Level)
		{
				// Five slot x positions, 78 apart and centred on 0.
				int[] _Positios = new int[]{ -156, -78, 0, 78, 156 };
				for (int i = 1; i < 6; i++) {
						ClassTools.InitUIGrid (GameObject.Find ("Start_Prop_" + i));
				}

				// A first item of "#" puts a lock in all five slots.
				if (GameData.lList [_Level - 1].Item [0] == "#") {
						for (int i = 1; i < 6; i++) {
								GameObject _Lock = Instantiate (Resources.Load ("Lock")) as GameObject;
								_Lock.transform.parent = GameObject.Find ("Start_Prop_" + i).transform;
								GameObject.Find ("Start_Prop_" + i).transform.localPosition = new Vector3 (_Positios [i - 1], -72.99999f, 0);
								GameObject.Find ("Start_Prop_" + i).transform.localScale = Vector3.one;
								_Lock.transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);
								_Lock.transform.localPosition = Vector3.zero;
						}

				} else {
						// Slot i shows Item[i-1] as its icon, for i from 1 to Item.Length.
						for (int i = 1; i < GameData.lList[_Level-1].Item.Length +1; i++) {
								GameObject _StartProp = Instantiate (Resources.Load ("Start_Prop_Item")) as GameObject;
								_StartProp.transform.parent = GameObject.Find ("Start_Prop_" + i).transform;
								GameObject.Find ("Start_Prop_" + i).transform.localPosition = new Vector3 (_Positios [i - 1], -72.99999f, 0);
								GameObject.Find ("Start_Prop_" + i).transform.localScale = Vector3.one;
								_StartProp.transform.localScale = Vector3.one;
								_StartProp.transform.localPosition = Vector3.zero;
								_StartProp.transform.FindChild ("Prop_Icon").GetComponent<UISprite> ().spriteName = GameData.lList [_Level - 1].Item [i - 1];
								// The button carries the 1-based level number; Start_Prop_Btn
								// reads the slot number from the slot's name.
								UIEventListener.Get (_StartProp.transform.FindChild ("Prop_btn").gameObject).parameter = _Level;
								UIEventListener.Get (_StartProp.transform.FindChild ("Prop_btn").gameObject).onClick = Start_Prop_Btn;
						}
						// Fills the leftover slots with locks from the right. With 2 items, i runs
						// 3, 2, 1, and Instantiate_Lock places locks in slots 3, 4 and 5.
						for (int i = 5-GameData.lList[_Level-1].Item.Length; i >0 ; i--) {
								Instantiate_Lock(i);
						}
				}
		}
		/** 实例化锁子道具面板　**/
		public void Instantiate_Lock (int i)
		{
				GameObject _Lock = Instantiate (Resources.Load ("Lock")) as GameObject;
				// Maps i to slot 6 - i, so i from 1 to 5 covers slots 5 down to 1.
				_Lock.transform.parent = GameObject.Find ("Start_Prop_" +(6- i)).transform;
				_Lock.transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);
				_Lock.transform.localPosition = Vector3.zero;
		}
		/* 获得道具具体方法　**/
		public void Start_Prop_Btn (GameObject go)
		{
				Debug.Log (UIEventListener.Get (go).parameter);
				// The parameter is the 1-based level set in Start_Prop; subtracting 1 gives the
				// lList index.
				int _levelIndex = int.Parse (UIEventListener.Get (go).parameter.ToString ()) - 1;
				// The button's grandparent is the slot "Start_Prop_N". The prefix is 11
				// characters, so Substring(11, 1) reads N; for example, "Start_Prop_3" selects
				// Item[2]. Only one digit is read.
				string _PropIcon = GameData.lList [_levelIndex].Item [int.Parse (go.transform.parent.parent.name.Substring (11, 1)) - 1];
				List<Prop> _PropItem = ClassTools.GetPropItem (_PropIcon);
				UIGridView.ParseBuyPanel (_PropItem, 0);
		}
		/** 初始化无体力面板　**/
		public void InitNoPower_Panel (GameObject go)
		{
				// Each bList entry is matched against three PROP_TYPE values. LoveS fills only a
				// count, while Love and LoveB also add a button.
				for (int i = 0; i < GameData.bList.Count; i++) {
						//好友帮助
						if (GameData.bList [i].PropId == (int)PROP_TYPE.LoveS) {
								InitNotPower_Help_Num (i, "NotPower_Friend_Help");
								//帮忙送体力
						} else if (GameData.bList [i].PropId == (int)PROP_TYPE.Love) {
								InitNotPower_Help_Num (i, "NotPower_Power_Help");
								InitNotPower_Help_Btn ("NotPower_Power_Button");
								//分钟购买体力
						} else if (GameData.bList [i].PropId == (int)PROP_TYPE.LoveB) {
								InitNotPower_Help_Num (i, "NotPower_Buy_Help");
								InitNotPower_Help_Btn ("NotPower_Buy_Button");
						}
				}
		}
		/** 初始化无体力帮助剩余数量　**/
		public void InitNotPower_Help_Num (int i, string PanelParent)
		{
				// Counts of 99 or more show as "99+".
				if (GameData.bList [i].PropNum < 99) {
						GameObject.Find (PanelParent).transform.FindChild ("Help_Num").GetComponent<UILabel> ().text = GameData.bList [i].PropNum.ToString ();
				} else if (GameObject.Find (PanelParent).transform.FindChild ("Help_Num") != null) {
						GameObject.Find (PanelParent).transform.FindChild ("Help_Num").GetComponent<UILabel> ().text = "99+";
				}
				// Enables the sprite only when the panel has a child named "Sprite".
				if (GameObject.Find (PanelParent).transform.FindChild ("Sprite") != null) {
						GameObject.Find (PanelParent).transform.FindChild ("Sprite").GetComponent<UISprite> ().enabled = true;
				}
		}
		/** 初始化无体力购买道具面板　**/
		public void InitNotPower_Help_Btn (string PanelParent)
		{
				ClassTools.InitUIGrid (GameObject.Find (PanelParent));
				GameObject _Go;
				// The power-help slot gets Power_Btn; any other panel name gets Power_Btn_Da.
				if (PanelParent.Equals ("NotPower_Power_Button")) {
						_Go = Instantiate (Resources.Load ("Power_Btn")) as GameObject;
				} else {
						_Go = Instantiate (Resources.Load ("Power_Btn_Da")) as GameObject;
				}
				_Go.transform.parent = GameObject.Find (PanelParent).transform;
				_Go.transform.localScale = Vector3.one;
				_Go.transform.localPosition = Vector3.zero;					
		}
		/* Tween 拉出体力节日面板　**/
		public void TweenP_Start (GameObject go)
		{
				GameObject.Find ("Start_Panel").GetComponent<TweenScale> ().PlayForward ();
				// Also plays index 6 of _MainPanel, the black background, together with the start
				// panel.
				MainUIManage.mInstance._MainPanel [6].GetComponent<TweenScale> ().PlayForward ();//Panel_BlackBg
				Debug.Log (go.name);
				// Trims the button name before parsing, so it yields the 1-based level.
				InitStart_Panel (int.Parse (go.name.Trim ()));
		}
		/** 购买方法　**/
		public void NotPower_Buy_OnClick (GameObject go)
		{
				// The parent's name picks prop id "11" for the power-help button and "12"
				// otherwise.
				if (go.transform.parent.name == "NotPower_Power_Button") {
						List<Prop> _PropList = ClassTools.GetPropItem ("11");
						UIGridView.ParseBuyPanel (_PropList, 0);
				} else {
						List<Prop> _PropList = ClassTools.GetPropItem ("12");
						UIGridView.ParseBuyPanel (_PropList, 0);
				}
		}
		/** 使用道具方法　**/
		public void NotPower_Use_OnClick (GameObject go)
		{
				// Uses the same selection as NotPower_Buy_OnClick and likewise opens the buy
				// panel.
				if (go.transform.parent.name == "NotPower_Power_Button") {
						List<Prop> _PropList = ClassTools.GetPropItem ("11");
						UIGridView.ParseBuyPanel (_PropList, 0);
				} else {
						List<Prop> _PropList = ClassTools.GetPropItem ("12");
						UIGridView.ParseBuyPanel (_PropList, 0);
				}
		}
		/** 好友帮助体力　**/
		public void FriendHelp ()
		{
				// Only shows a notice; no power is granted.
				ClassTools.mInstance.FontDiaLog ("由于平台原因好友功能暂未开启...");
				
		}
		/** Tween 拉出无体力节日面板　**/
		public void TweenP_NoPower (GameObject go)
		{
				// Opens the no-power panel and the black background without filling them; counts
				// come from InitNoPower_Panel.
				GameObject.Find ("NotPower_Panel").GetComponent<TweenScale> ().PlayForward ();
				MainUIManage.mInstance._MainPanel [6].GetComponent<TweenScale> ().PlayForward ();//Panel_BlackBg
		}

}
