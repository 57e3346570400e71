// The host's builder of the Game scene: the board's scripts with their inspector values, the panels,
// labels, toggles and buttons they hold, and the button and tween callbacks the scene wires.
using System.Text;
using UnityEngine;
using static Scenes;

/// <summary>
/// Register puts Build under the scene name "Game". ShowBoard reads the same scripts back through
/// their GetInstance accessors and refuses to draw unless that same name is the current scene.
/// </summary>
public static class GameScene
{
	public static void Register()
	{
		Player.RegisterScene("Game", Build);
	}

	/// <summary>
	/// This forwarder is needed because the class declares its own Obj overloads. C# member lookup
	/// finds those first and never falls back to the statically imported Scenes.Obj, so the
	/// two-argument call must be spelled out here.
	/// </summary>
	static GameObject Obj(string name, GameObject parent)
	{
		return Scenes.Obj(name, parent);
	}

	static GameObject Obj(string name, GameObject parent, float x, float y)
	{
		// The position is set after parenting, so x and y are local to the parent. For example,
		// Obj("Top", anchor, 0, 480) sits 480 units above the anchor's origin.
		GameObject go = Obj(name, parent);
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	// A panel that tweens its scale from 0 (closed) to 1 (open).
	static T Panel<T>(string name, GameObject parent, params EventDelegate[] finished) where T : UITweener
	{
		GameObject go = Obj(name, parent);
		T tw = go.AddComponent<T>();
		// The tween is disabled so it stays shut until something plays it.
		tw.enabled = false;
		tw.duration = 0.3f;
		// With no callbacks passed, finished is an empty array and nothing is added.
		tw.onFinished.AddRange(finished);
		TweenScale ts = tw as TweenScale;
		if (ts != null)
		{
			ts.from = Vector3.zero;
			// The object itself starts at zero scale, not only the tween's start value, so the
			// panel counts as closed before it ever plays.
			go.transform.localScale = Vector3.zero;
		}
		TweenPosition tp = tw as TweenPosition;
		if (tp != null)
		{
			tp.from = new Vector3(0, 2000, 0);
			tp.to = Vector3.zero;
			// The panel starts off at y 2000. Open's threshold of 1000 lies halfway between that
			// and the open position at 0.
			go.transform.localPosition = tp.from;
		}
		return tw;
	}

	/// <summary>
	/// Every board script is added to the one object that Manager returns, so they all share the
	/// game object that holds GameMusic. The rest of Build fills their inspector fields and wires
	/// the scene's buttons and tween callbacks to methods on them by name.
	/// </summary>
	static void Build()
	{
		GameObject uiRoot = Obj("UI Root", null);
		uiRoot.AddComponent<Camera>();
		GameObject anchor = Obj("Anchor", uiRoot);

		GameMusic music = Manager();
		GameObject manager = music.gameObject;
		GameControl control = manager.AddComponent<GameControl>();
		PlayLogic logic = manager.AddComponent<PlayLogic>();
		Map map = manager.AddComponent<Map>();
		GameProp prop = manager.AddComponent<GameProp>();
		GameBoss boss = manager.AddComponent<GameBoss>();
		SpeedType speed = manager.AddComponent<SpeedType>();
		Teaching teach = manager.AddComponent<Teaching>();
		Warning warning = manager.AddComponent<Warning>();

		// Background and board
		control.texture = Obj("BG", anchor).AddComponent<UITexture>();
		// The board hangs under the UI root, not the anchor, and map.root points at it.
		GameObject board = Obj("Board", uiRoot);
		map.root = board.transform;
		map.EffectsFather = Obj("Effects", board);

		logic.EMoveSpeed = 600;
		logic.DropDelay = 0.1f;
		logic.DropMultiple = 100;
		logic.RemoveSpaceTimeGroup = 0.3f;
		logic.RemoveSpaceTimeSingle = 0.05f;
		logic.DropSpaceTime = 0.1f;
		logic.RemindSpaceTime = 5;
		logic.AddSpecialTime = 0.3f;
		// The "as" cast yields null if the loaded asset is missing or is not a GameObject.
		logic.AddSpecialO = Resources.Load("AddSpecial") as GameObject;

		// Top bar: level, steps, score, stars, goals, boss
		GameObject top = Obj("Top", anchor, 0, 480);
		control.ResidueStepLabel = Label("Step_Label", top);
		control.IntegralLabel = Label("Integral_Label", top);
		control.IntegraMul = 1;
		// Three star tweens are created disabled, so none plays until the scripts start it.
		control.GameIntegralStar = new TweenScale[3];
		for (int i = 0; i < 3; i++)
		{
			control.GameIntegralStar[i] = Obj("Integral_Star_" + (i + 1), top).AddComponent<TweenScale>();
			control.GameIntegralStar[i].enabled = false;
		}
		control.NeedElement = Resources.Load("Element/Element") as GameObject;
		// Elements fly to these by local position, so they sit right under the anchor like the board.
		control.NeedPos = Obj("Need", anchor, -200, 480).transform;
		// The boss holder sits at x 200 on the same row as the goals holder at x -200.
		boss.BossF = Obj("Boss", anchor, 200, 480);
		boss.BossHPLabel = Label("Boss_HP", top);
		boss.BossBar = Obj("Boss_Bar", top).AddComponent<UIProgressBar>();

		// Pause toggle, music and sound toggles
		GameObject stop = Obj("Stop_btn", top);
		control.StopToggle = stop.AddComponent<UIToggle>();
		ReToggle re = stop.AddComponent<ReToggle>();
		re.Back = Obj("Back", stop);
		re.Front = Obj("Front", stop);
		// ReToggle gets its Back and Front children before SetValue(false) is called on it.
		re.SetValue(false);
		stop.AddComponent<UIButton>().onClick.Add(Call(control, "GameStop"));

		// Item bar: five buttons calling PropButtonClick(slot)
		GameObject bar = Obj("Prop_Bar", anchor, 0, -480);
		prop.PropDisPlay = new UISprite[5];
		prop.PropDisPlayNum = new UILabel[5];
		prop.PropAdd = new UISprite[5];
		prop.PropDisLimt = new GameObject[5];
		// Five slots are laid out 100 apart from x -200. The slot index is passed as the
		// callback's argument, so the third button (i = 2) sits at x 0 and sends 2 to
		// PropButtonClick.
		for (int i = 0; i < 5; i++)
		{
			GameObject b = Obj("Prop_" + (i + 1), bar, -200 + 100 * i, 0);
			prop.PropDisPlay[i] = b.AddComponent<UISprite>();
			b.AddComponent<UIButton>().onClick.Add(new EventDelegate(prop, "PropButtonClick", i));
			prop.PropDisPlayNum[i] = Label("Num", b);
			prop.PropAdd[i] = Obj("Add", b).AddComponent<UISprite>();
			prop.PropDisLimt[i] = Obj("Limit", b);
		}
		// The item info panel is a TweenPosition panel, so it drops in from above rather than
		// growing.
		prop.PropPanel = Panel<TweenPosition>("Prop_Panel", anchor);
		prop.PropPanelDis = Obj("Prop_Icon", prop.PropPanel.gameObject).AddComponent<UISprite>();
		prop.PropPanelInfor = Label("Prop_Info", prop.PropPanel.gameObject);

		// Shop panel, children found by index: 2 icon, 3/2/0 amount, 5/0 price, 5/1 name
		GameObject shop = Obj("Shop_Panel", anchor);
		prop.ShopPanel = shop;
		// Creation order fixes the child indices the shop reads. Close is child 0, Buy 1, Icon 2
		// and Amount 3, which holds Sub, Add and Num, so Num's Label is 3/2/0. Bg is 4 and Price
		// is 5, holding Price_Label and Name_Label. Reordering these calls breaks those lookups.
		Button("Shop_Close", shop, new EventDelegate(() => shop.SetActive(false)));
		Button("Shop_Buy", shop, Call(prop, "BuyOnClick"));
		Obj("Shop_Icon", shop).AddComponent<UISprite>();
		GameObject amount = Obj("Shop_Amount", shop);
		Button("Shop_Sub", amount, Call(prop, "SubPlace"));
		Button("Shop_Add", amount, Call(prop, "Add"));
		Label("Label", Obj("Shop_Num", amount));
		Obj("Shop_Bg", shop);
		GameObject price = Obj("Shop_Price", shop);
		Label("Price_Label", price);
		Label("Name_Label", price);
		// The shop starts inactive. ShowBoard lists it by activeSelf, not by a tween.
		shop.SetActive(false);

		// Lock, start panel (goals, stars, items), pause, restart, win, move-over and fail panels
		control.LockPanel = Panel<TweenPosition>("Lock_Panel", anchor, Call(control, "LockEnd"));
		control.StarPanel = Panel<TweenPosition>("Star_Panel", anchor);
		GameObject start = control.StarPanel.gameObject;
		control.StarNeedF = Obj("Star_Need", start);
		// Two labels show the level, one in the top bar and one on the start panel.
		control.LevelDisplay = new UILabel[] { Label("Level_Label", top), Label("Level_Label", start) };
		Label("Label", Obj("First_Lable", Obj("StartGame_Title", start)));
		for (int i = 1; i < 4; i++) Obj("Start_Star_" + i, start);
		Obj("Pass_Sprite", start).AddComponent<UISprite>().width = 300;
		for (int i = 1; i < 6; i++) Obj("Start_Prop_" + i, start);

		control.StopPanel = Panel<TweenScale>("Stop_Panel", anchor);
		GameObject stopPanel = control.StopPanel.gameObject;
		Button("Continue_btn", stopPanel, Call(control, "ContinueGame"));
		Button("RePlay_btn", stopPanel, Call(warning, "RePlayWarningAccess"));
		Button("Exit_btn", stopPanel, Call(warning, "ExitWarningAccess"));
		// One toggle object is stored on both GameMusic and GameControl. MusicClick is its
		// callback.
		music.MusicToggle = control.MusicToggle = Toggle("Music_Toggle", stopPanel, Call(music, "MusicClick"));
		music.SoundToggle = control.SoundToggle = Toggle("Sound_Toggle", stopPanel, Call(music, "SoundClick"));

		warning.WarningPanel = Panel<TweenScale>("Warning_Panel", anchor);
		warning.MainInfor = Label("Main_Label", warning.WarningPanel.gameObject);
		warning.SubInfor = Label("Sub_Label", warning.WarningPanel.gameObject);
		Button("Yes_btn", warning.WarningPanel.gameObject, Call(warning, "YesClick"));
		// No only plays the warning panel's tween in reverse, closing it without calling YesClick.
		Button("No_btn", warning.WarningPanel.gameObject, Call(warning.WarningPanel, "PlayReverse"));

		control.ReStartPanel = Panel<TweenScale>("ReStart_Panel", anchor);
		control.EndVPanel = Panel<TweenScale>("Victory_Panel", anchor).gameObject.AddComponent<UIPanel>();
		control.EndFPanel = Panel<TweenScale>("Failure_Panel", anchor, Call(control, "FailureEnd")).gameObject.AddComponent<UIPanel>();
		// This must come after the victory and failure panels exist, since it reads their
		// TweenScale from the objects the UIPanel was added to. The callbacks are listed in order:
		// four reverse plays close every end or pause panel, then RePlayGame runs.
		Button("ReStart_btn", control.ReStartPanel.gameObject, Call(control.ReStartPanel, "PlayReverse"), Call(control.StopPanel, "PlayReverse"),
			Call(control.EndVPanel.GetComponent<TweenScale>(), "PlayReverse"), Call(control.EndFPanel.GetComponent<TweenScale>(), "PlayReverse"), Call(control, "RePlayGame"));

		GameObject win = control.EndVPanel.gameObject;
		TweenScale winTween = win.GetComponent<TweenScale>();
		// Three callbacks run in this order when the victory panel's tween finishes.
		winTween.onFinished.Add(Call(control, "VictoryEnd"));
		winTween.onFinished.Add(Call(control, "PlayStarAnim"));
		winTween.onFinished.Add(Call(control, "BeginFadeAddIntegra"));
		Label("Label", Obj("Reward_Pass_Title", win));
		for (int i = 1; i < 5; i++) Label("Label", Obj("Pass_Prop_" + i, win));
		control.StarAnim = new TweenScale[3];
		for (int i = 0; i < 3; i++)
		{
			control.StarAnim[i] = Obj("Star_" + (i + 1), win).AddComponent<TweenScale>();
			control.StarAnim[i].enabled = false;
			control.StarAnim[i].duration = 0.3f;
			// Each star's tween also calls PlayStarAnim when it finishes, as the victory panel's
			// tween does.
			control.StarAnim[i].onFinished.Add(Call(control, "PlayStarAnim"));
		}
		control.IntegraLabel = Label("Score_Label", win);
		control.NextButton = Button("Next_btn", win, Call(control, "ClickNextLevel"), Call(control, "ClickLoadMainMenu"));
		Button("Win_Again_btn", win, Call(control, "AgainDetection"));
		Button("Win_Exit_btn", win, Call(control, "ClickLoadMainMenu"));
		GameObject stars = Obj("AllOverTheSkyStar", win);
		control.SkyStar = stars.AddComponent<AllOverTheSkyStar>();
		// Five falling stars share a column spacing with the item bar. For example, i = 4 falls at
		// x 200 from y 600 to y -600. Their holder starts inactive.
		for (int i = 0; i < 5; i++)
		{
			TweenPosition fall = Obj("Sky_Star_" + i, stars).AddComponent<TweenPosition>();
			fall.enabled = false;
			fall.from = new Vector3(-200 + 100 * i, 600, 0);
			fall.to = new Vector3(-200 + 100 * i, -600, 0);
		}
		stars.SetActive(false);

		GameObject fail = control.EndFPanel.gameObject;
		Button("Fail_Again_btn", fail, Call(control, "AgainDetection"));
		Button("Fail_Exit_btn", fail, Call(control, "ClickLoadMainMenu"));

		control.MoveOverPanel = Panel<TweenScale>("MoveOver_Panel", anchor, Call(control, "MoveOverEnd")).gameObject.AddComponent<UIPanel>();
		control.MoveOverUseBut = Button("MoveOver_Use", control.MoveOverPanel.gameObject, Call(control, "ClickMoveOverUse"));
		control.MoveOverBuyBut = Button("MoveOver_Buy", control.MoveOverPanel.gameObject, Call(control, "ClickMoveOverBuy"));
		Button("MoveOver_Close", control.MoveOverPanel.gameObject, Call(control, "ClickMoveOverClose"));
		control.CheckOutPanel = Panel<TweenPosition>("CheckOut_Panel", anchor);

		// Speed mode bar
		speed.SpeedTypeUIFather = Obj("Speed_UI", anchor);
		// Speed mode is handed the existing top bar, item bar and score label rather than copies.
		speed.UIUp = top;
		speed.UIDown = bar;
		speed.IntegralLabel = control.IntegralLabel;
		speed.TimeBar = Obj("Time_Bar", speed.SpeedTypeUIFather).AddComponent<UIProgressBar>();
		speed.CurTimeLabel = Label("Time_Label", speed.SpeedTypeUIFather);
		speed.SuperModelPlan = Obj("Super_Plan", speed.SpeedTypeUIFather).AddComponent<UIProgressBar>();
		speed.SuperTimeBar = Obj("Super_Time_Bar", speed.SpeedTypeUIFather).AddComponent<UIProgressBar>();
		speed.CurSuperTimeLabel = Label("Super_Time_Label", speed.SpeedTypeUIFather);
		speed.TimeUp = 60;
		speed.UseEleAdd = true;
		speed.SuperPlanUp = 40;
		speed.SuperTimeUp = 8;
		speed.EleAddTime = 0.1f;
		speed.PlusTime = 2;
		// The speed mode UI starts hidden.
		speed.SpeedTypeUIFather.SetActive(false);

		// Tutorial: arrow, hint with OK button, shades; fixed drops per level of UseFixDropLevel
		GameObject teachRoot = Obj("Teach", anchor);
		// The arrow and the hint start at x 800. ShowBoard treats a hint with x below 800 as on
		// screen.
		teach.Arrow = Obj("Arrow", teachRoot, 800, 0);
		teach.TWarn = Obj("TWarn", teachRoot, 800, 0);
		teach.TWarnLabel = Label("TWarn_Label", teach.TWarn);
		teach.TWarnButton = Button("TWarn_OK", teach.TWarn, Call(teach, "TeachClickOK"));
		// Four hint positions are given: left top, left bottom, right top and right bottom.
		teach.TWarnPos = new Vector3[] { new Vector3(-150, 300, 0), new Vector3(-150, -300, 0), new Vector3(150, 300, 0), new Vector3(150, -300, 0) };
		teach.TeachUIShadeF = Obj("Teach_Shade", teachRoot);
		teach.TeachUIShade = new GameObject[11];
		// Eleven shade objects are created under one parent, which is hidden at the end of Build.
		for (int i = 0; i < 11; i++) teach.TeachUIShade[i] = Obj("Teach_Shade_" + i, teach.TeachUIShadeF);
		teach.TouMingShade = Obj("TouMing_Shade", teachRoot);
		teach.UPTouMingShade = Obj("Up_Shade", teachRoot);
		teach.DownTouMingShade = Obj("Down_Shade", teachRoot);
		teach.TeachingLevel = new int[] { 2 };
		// Twelve level numbers are listed, each with a matching FixDrop_N field. All twelve fields
		// are set to the one shared empty array.
		teach.UseFixDropLevel = new int[] { 1, 2, 3, 4, 5, 7, 12, 17, 19, 21, 22, 23 };
		GAME_ELEMENT_TYPE[] none = new GAME_ELEMENT_TYPE[0];
		teach.FixDrop_1 = teach.FixDrop_2 = teach.FixDrop_3 = teach.FixDrop_4 = teach.FixDrop_5 = teach.FixDrop_7 = none;
		teach.FixDrop_12 = teach.FixDrop_17 = teach.FixDrop_19 = teach.FixDrop_21 = teach.FixDrop_22 = teach.FixDrop_23 = none;
		teach.TeachUIShadeF.SetActive(false);
		teach.TouMingShade.SetActive(false);
		teach.UPTouMingShade.SetActive(false);
		teach.DownTouMingShade.SetActive(false);
	}

	/// <summary>
	/// The answer depends on the tween type and the starting values Panel gives. A scale panel is
	/// open above 0.5. A position panel is open below y 1000, so one at 2000 reads "closed" and one
	/// at 0 reads "open".
	/// </summary>
	static string Open(UITweener tw)
	{
		TweenScale ts = tw as TweenScale;
		if (ts != null) return tw.transform.localScale.x > 0.5f ? "open" : "closed";
		return tw.transform.localPosition.y < 1000 ? "open" : "closed";
	}

	/// <summary>
	/// The board as a grid of element types by row and column, with the level's state. Each
	/// element is renamed Cell_ROW_COL so that `click Cell_3_4` or `drag Cell_3_4 70 0` reach it.
	/// Marks: * a special on the cell (5 FIVE, 4 FOUR, + TEN, 1 ONE), xN a stack of N, # no cell.
	/// </summary>
	public static string ShowBoard()
	{
		Map map = Map.GetInstance();
		GameControl control = GameControl.GetInstance();
		if (Player.CurrentScene != "Game" || map.MyElement == null) return "no board\n";
		// Every element is renamed to "Element" first, so a Cell_ name left on a cell that has
		// since moved cannot be reached by its old coordinates.
		foreach (Element e in map.root.GetComponentsInChildren<Element>()) e.gameObject.name = "Element";
		StringBuilder sb = new StringBuilder();
		sb.Append("level ").Append(control.LevelIndex).Append("  steps ").Append(control.GetResidueStep())
			.Append("  score ").Append(control.Integra).Append("  stars ").Append(control.JudgeStar())
			.Append("  state ").Append(control.GameState).Append('/').Append(PlayLogic.GetInstance().LState);
		// The cast truncates the remaining time, so 12.7 seconds prints as 12.
		if (control.isSpeedType) sb.Append("  time ").Append((int)SpeedType.GetInstance().CurTimeUp);
		if (GameBoss.GetInstance().isBossLevel) sb.Append("  boss ").Append(GameBoss.GetInstance().BossHP).Append('%');
		sb.AppendLine();
		sb.Append("goals");
		GAME_ELEMENT_TYPE[] need = control.GetNeedArray();
		for (int i = 0; need != null && i < need.Length; i++)
		{
			// Substring(5) drops the first five characters of each goal type's name.
			sb.Append(' ').Append(need[i].ToString().Substring(5));
			// A count is appended only when a display exists at the same index, since NeedDiaplay
			// may be null or shorter than the goal list.
			if (control.NeedDiaplay != null && i < control.NeedDiaplay.Length && control.NeedDiaplay[i] != null)
				sb.Append('=').Append(control.NeedDiaplay[i].GetComponentInChildren<UILabel>().text);
		}
		sb.AppendLine();
		sb.Append("panels");
		// The warning panel is found by name rather than through a held reference. Null entries
		// are skipped below.
		UITweener[] panels = { control.StarPanel, control.StopPanel, control.ReStartPanel, control.EndVPanel.GetComponent<TweenScale>(),
			control.EndFPanel.GetComponent<TweenScale>(), control.MoveOverPanel.GetComponent<TweenScale>(), Warning_Panel(), GameProp.GetInstance().PropPanel };
		foreach (UITweener p in panels)
			if (p != null && Open(p) == "open") sb.Append(' ').Append(p.gameObject.name);
		if (GameProp.GetInstance().ShopPanel.activeSelf) sb.Append(" Shop_Panel");
		if (Teaching.GetInstance().isTeaching && Teaching.GetInstance().TWarn.transform.localPosition.x < 800)
		{
			Teaching teach = Teaching.GetInstance();
			sb.Append("  teach: ").Append(teach.TWarnLabel.text);
			int[,] move = teach.TeachData[teach.CurTeachIndex].FixMove;
			// FixMove's first row is the first cell and its second row the cell it swaps with.
			// Both are printed in the Cell_ROW_COL form the grid below assigns.
			if (teach.TeachData[teach.CurTeachIndex].NextT == NEXT_TYPE.Move && move != null)
				sb.Append(" (Cell_").Append(move[0, 0]).Append('_').Append(move[0, 1]).Append(" with Cell_").Append(move[1, 0]).Append('_').Append(move[1, 1]).Append(')');
		}
		sb.AppendLine();
		sb.Append("    ");
		// Column headers and cells are both padded to seven characters, so the columns line up as
		// long as a cell's text stays under seven. PadRight never truncates.
		for (int j = 0; j < map.temporaryRank; j++) sb.Append(j.ToString().PadRight(7));
		sb.AppendLine();
		for (int i = 0; i < map.temporaryLine; i++)
		{
			sb.Append(i.ToString().PadRight(4));
			for (int j = 0; j < map.temporaryRank; j++)
			{
				// The base mark is "." where the map allows drops and "#" otherwise. An element's
				// text replaces it.
				string cell = map.GetBGisDrop(i, j) ? "." : "#";
				Element e = map.GetMyElement(i, j);
				if (e != null)
				{
					// Cell names use row then column, so the element at row 3, column 4 becomes
					// Cell_3_4.
					e.gameObject.name = "Cell_" + i + "_" + j;
					cell = e.EIndex.ToString().Substring(5);
					if (e.ElementNum > 1) cell += "x" + e.ElementNum;
					if (e.StateLevel > 0) cell += ":" + e.StateLevel;
					if (e.IsBK) cell += "~";
					if (e.isND) cell += "!";
				}
				if (map.MySpecialState[i, j] != null)
				{
					SPECIAL_TYPE t = map.MySpecialState[i, j].GetComponent<SpecialState>().index;
					// Any special type other than FIVE, FOUR or TEN prints as *1.
					cell += t == SPECIAL_TYPE.FIVE ? "*5" : t == SPECIAL_TYPE.FOUR ? "*4" : t == SPECIAL_TYPE.TEN ? "*+" : "*1";
				}
				sb.Append(cell.PadRight(7));
			}
			sb.AppendLine();
		}
		return sb.ToString();
	}

	static UITweener Warning_Panel()
	{
		// GameObject.Find only returns active objects, so this yields null while the panel is
		// inactive.
		GameObject go = GameObject.Find("Warning_Panel");
		return go != null ? go.GetComponent<TweenScale>() : null;
	}
}
