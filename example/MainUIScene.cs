// The host's builder of the MainUI scene (the main menu): the level map, the start, no-power and
// rank panels, shop, bag, currencies, sign-in, star rewards, notices and settings, with the
// components and inspector values the menu scripts read and the callbacks the scene wires.
using System.Text;
using UnityEngine;
using static Scenes;

public static class MainUIScene
{
	static readonly string[] Panels = { "Panel_BlackBg", "Start_Panel", "NotPower_Panel", "SignIn_Panel", "Buy_Panel", "Mail_Panel", "StarReward_Panel",
		"GetMoreStar", "Setting_Panel", "Bag_Panel", "Shop_Panel", "Panel_Clipping", "Notice_Panel" };

	public static void Register()
	{
		Player.RegisterScene("MainUI", Build);
		Program.Shows["menu"] = ShowMenu;
	}

	static GameObject Obj(string name, GameObject parent)
	{
		return Scenes.Obj(name, parent);
	}

	static UISprite Sprite(string name, GameObject parent, bool on)
	{
		UISprite sprite = Obj(name, parent).AddComponent<UISprite>();
		sprite.enabled = on;
		return sprite;
	}

	// A panel that tweens its scale from 0 (closed) to 1 (open).
	static TweenScale Panel(string name, GameObject parent)
	{
		GameObject go = Obj(name, parent);
		go.transform.localScale = Vector3.zero;
		TweenScale tw = go.AddComponent<TweenScale>();
		tw.enabled = false;
		tw.duration = 0.3f;
		tw.from = Vector3.zero;
		return tw;
	}

	// A panel shown with SetActive and closed by its TestClose button.
	static GameObject Hidden(string name, GameObject parent, string close)
	{
		GameObject go = Obj(name, parent);
		Obj(close, go).AddComponent<TestClose>().go = go;
		return go;
	}

	static void Grid(UIGridView grid, string item, int count, Camera camera)
	{
		grid.Item_temp = (GameObject)Resources.Load(item);
		grid.TotalGame = grid.gameObject;
		grid.ItemCount = count;
		grid.Columns = 3;
		grid.TotalWidth = 480;
		grid.Distance = 120;
		grid.camera = camera;
	}

	static void Build()
	{
		GameObject uiRoot = Obj("UI Root", null);
		uiRoot.AddComponent<ViewInit>();
		Camera camera = Obj("Camera", uiRoot).AddComponent<Camera>();
		GameObject anchor = Obj("Anchor", uiRoot);

		GameMusic music = Manager();

		// Start order: LevelManage before MainUIManage (its no-power flag) and UibackPack (SetColor);
		// TimeManage after MainUIManage, whose InitUI it calls.
		GameObject ui = Obj("UIManager", null);
		LevelManage levels = ui.AddComponent<LevelManage>();
		MainUIManage main = ui.AddComponent<MainUIManage>();
		ui.AddComponent<TimeManage>();
		main._MainBtns = new GameObject[20];
		main._MainPanel = new GameObject[7];
		main.SignIn_Item = (GameObject)Resources.Load("SignIn_Item");

		// Top bar: power, peas, gold and the main buttons, by their index in _MainBtns
		GameObject top = Obj("Top", anchor);
		string[] stats = { "Power_State", "Pea_State", "Gold_State" };
		main._Player_State = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			main._Player_State[i] = Obj(stats[i], top);
			Label("Label", main._Player_State[i]);
		}
		string[] names = { "Main_btn_0", "SignIn_btn", null, "Mail_btn", "StarReward_btn", "BuyPea_btn", "BuyGold_btn", "SearchFriend_btn", "Info_btn",
			"Bag_btn", "Setting_btn", "Top_Left", "Top_Right", "Top_localleft", null, null, null, "Main_btn_17" };
		for (int i = 0; i < names.Length; i++)
		{
			if (names[i] != null) main._MainBtns[i] = Obj(names[i], top);
		}

		// Level map: buttons "1" to "220" (background, star overlay, number) under "Offset"
		GameObject offset = Obj("Offset", Obj("Map", anchor));
		offset.AddComponent<IconManeger>();
		GameObject path = Obj("Levels", offset);
		for (int i = 1; i <= 220; i++)
		{
			GameObject b = Obj(i.ToString(), path);
			b.transform.localPosition = new Vector3(-200 + (i - 1) % 5 * 100, (i - 1) / 5 * 120, 0);
			b.AddComponent<UISprite>();
			b.AddComponent<UIPlayTween>();
			Sprite("Star", b, false);
			Label("Label", b).text = i.ToString();
			// LevelManage wires 1 to 150; the later buttons call its listener, which says they aren't open.
			if (i > 150) b.AddComponent<UIButton>().onClick.Add(new EventDelegate(levels, "LevelEventListener", b));
		}
		GameObject model = Obj("Model_btn", anchor);
		model.AddComponent<UIButton>().onClick.Add(Call(model.AddComponent<TempToSpeed>(), "OverSpeedGame"));
		TweenScale black = Panel("Panel_BlackBg", anchor);
		main._MainPanel[6] = black.gameObject;

		// Start panel: title, stars, goals, item slots, start button; SeeRank slides it up to show the rank
		TweenScale start = Panel("Start_Panel", anchor);
		GameObject slide = Obj("Start_Slide", start.gameObject);
		TweenPosition up = slide.AddComponent<TweenPosition>();
		up.enabled = false;
		up.duration = 0.3f;
		up.to = new Vector3(0, 247.3f, 0);
		Label("First_Lable", Obj("StartGame_Title", slide));
		for (int i = 1; i < 4; i++) Obj("Start_Star_" + i, slide);
		Sprite("Pass_Sprite", slide, true).width = 300;
		for (int i = 1; i < 6; i++) Obj("Start_Prop_" + i, slide);
		main._MainBtns[16] = Obj("Start_btn", slide);
		Button("Start_Close", slide, Call(start, "PlayReverse"), Call(black, "PlayReverse"), Call(main, "Panel_Close"));
		GameObject see = Obj("SeeRank", slide);
		see.AddComponent<UISprite>().spriteName = "14";
		see.AddComponent<UIButton>();
		TweenRotation arrow = Obj("SeeRank_sprite", see).AddComponent<TweenRotation>();
		arrow.enabled = false;
		arrow.duration = 0.3f;
		arrow.to = new Vector3(0, 0, 180);
		SeeRank seeRank = see.AddComponent<SeeRank>();
		seeRank.Start_Panel = slide;
		seeRank.ZheZhao = Obj("ZheZhao", start.gameObject);
		seeRank.ZheZhao.AddComponent<UISprite>().alpha = 0;
		TweenAlpha fade = seeRank.ZheZhao.AddComponent<TweenAlpha>();
		fade.enabled = false;
		fade.duration = 0.3f;
		fade.from = 0;
		GameObject rank = Obj("Rank_Panel", anchor);
		GameObject country = Obj("Country_Rank", rank);
		country.AddComponent<UIScrollView>();
		Obj("Country_Grid", country);
		Button("Country_btn", rank, Call(rank.AddComponent<StartGame>(), "ParseStartGame"));

		// No-power panel: help counts, the holders of the help buttons, the countdown, buy and friend buttons
		TweenScale noPower = Panel("NotPower_Panel", anchor);
		noPower.onFinished.Add(Call(levels, "InitNoPower_Panel"));
		GameObject np = noPower.gameObject;
		foreach (string help in new[] { "NotPower_Friend_Help", "NotPower_Power_Help", "NotPower_Buy_Help" })
		{
			GameObject h = Obj(help, np);
			Label("Help_Num", h);
			Sprite("Sprite", h, false);
		}
		Button("Friend_btn", np, Call(levels, "FriendHelp"));
		Obj("NotPower_Power_Button", np);
		Obj("NotPower_Buy_Button", np);
		Label("NotPower_Notice_Label", np);
		Obj("Buy_Btn", np).AddComponent<Help_OnClick>();
		Button("NotPower_Close", np, Call(noPower, "PlayReverse"), Call(black, "PlayReverse"), Call(levels, "Panel_Close"));

		// Sign-in (_MainPanel[0]): the nine days are added under Sign_In; button 2 signs today
		TweenScale signIn = Panel("SignIn_Panel", anchor);
		main._MainPanel[0] = signIn.gameObject;
		Obj("Sign_In", signIn.gameObject);
		main._MainBtns[2] = Obj("Sign_btn", signIn.gameObject);
		Button("SignIn_Close", signIn.gameObject, Call(signIn, "PlayReverse"), Call(black, "PlayReverse"));

		// Buy panel (_MainPanel[1]), children found by index: 2 icon, 3/2/0 amount, 5/0 price, 5/1 name
		GameObject buy = Hidden("Buy_Panel", anchor, "Buy_Close");
		main._MainPanel[1] = buy;
		Obj("Buy_Bg", buy);
		Sprite("Buy_Icon", buy, true);
		GameObject amount = Obj("Buy_Amount", buy);
		Button("Sub_btn", amount, Call(main, "SubPlace"));
		Button("Add_btn", amount, Call(main, "Add"));
		Label("Label", Obj("Buy_Num", amount));
		Button("Buy_btn", buy, Call(main, "BuyOnClick"));
		GameObject price = Obj("Buy_Price", buy);
		Label("Price_Label", price);
		Label("Name_Label", price);

		// Mail (_MainPanel[2]), star reward (_MainPanel[3]) and "get more stars"
		TweenScale mail = Panel("Mail_Panel", anchor);
		main._MainPanel[2] = mail.gameObject;
		Button("Mail_Close", mail.gameObject, Call(mail, "PlayReverse"));
		TweenScale star = Panel("StarReward_Panel", anchor);
		main._MainPanel[3] = star.gameObject;
		Obj("StarReward_Items", star.gameObject);
		Label("Num_Lable", star.gameObject);
		GameObject reward = Obj("Get_Reward", star.gameObject);
		reward.AddComponent<UISprite>();
		reward.AddComponent<UIButton>();
		Button("StarReward_Close", star.gameObject, Call(star, "PlayReverse"), Call(black, "PlayReverse"));
		TweenScale more = Panel("GetMoreStar", anchor);
		Obj("MoreLevels", more.gameObject).AddComponent<UibackPack>().Item = (GameObject)Resources.Load("MoreLevels_Item");
		Button("GetMoreStar_Close", more.gameObject, Call(more, "PlayReverse"), Call(black, "PlayReverse"));

		// Settings (_MainPanel[4]): music and sound, farm id (button 14), CD key (button 15)
		GameObject setting = Hidden("Setting_Panel", anchor, "Setting_Close");
		main._MainPanel[4] = setting;
		main.MusicTog = music.MusicToggle = Toggle("MusicTog", setting, Call(music, "MusicClick"));
		main.SoundTog = music.SoundToggle = Toggle("SoundTog", setting, Call(music, "SoundClick"));
		main.FramId = Label("FramId", setting);
		main._MainBtns[14] = Obj("FramId_btn", setting);
		main._Cdk_Input = Obj("CDKey_Input", setting).AddComponent<UIInput>();
		main._MainBtns[15] = Obj("CDKey_btn", setting);

		// Bag (_MainPanel[5]): 24 cells, the item notice, the use button
		GameObject bag = Hidden("Bag_Panel", anchor, "Bag_Close");
		main._MainPanel[5] = bag;
		GameObject scroll = Obj("Bag_ScrollView", bag);
		scroll.AddComponent<UIPanel>();
		Grid(Obj("Bag_Items", scroll).AddComponent<UIGridView>(), "Bag_Item", 24, camera);
		GameObject notice = Obj("Bag_Notice", bag);
		notice.AddComponent<UISprite>().enabled = false;
		GameObject info = Sprite("Notice_Bg", notice, false).gameObject;
		Label("Info_Label", info).enabled = false;
		Label("Name_Label", info).enabled = false;
		Obj("JugdeTheNotice", bag).transform.localPosition = new Vector3(0, -200, 0);
		notice.AddComponent<BagNotice>().Bag_Use_Bg = Sprite("Background", Obj("Bag_Use", bag), false).gameObject;

		// Shop, opened by Test1.Shop
		GameObject shop = Hidden("Shop_Panel", anchor, "Shop_Close");
		Grid(Obj("Prop_Items", shop).AddComponent<UIGridView>(), "Prop_Item", 0, camera);

		// Pea and gold packs: shown by scaling Panel_Clipping, with tabs 19 (peas) and 18 (gold)
		GameObject clip = Obj("Panel_Clipping", anchor);
		clip.transform.localScale = Vector3.zero;
		main._MainBtns[19] = Obj("Pea_Tab", clip);
		main._MainBtns[19].AddComponent<UIToggle>();
		main._MainBtns[19].AddComponent<UIToggleBug>();
		main._MainBtns[18] = Obj("Gold_Tab", clip);
		main._MainBtns[18].AddComponent<UIToggle>();
		Obj("BuyPea_Grid", Obj("Pea_View", clip)).AddComponent<UIGrid>();
		Obj("BuyGold_Grid", Obj("Gold_View", clip)).AddComponent<UIGrid>();
		Button("Clipping_Close", clip, new EventDelegate(() => clip.transform.localScale = Vector3.zero));

		// Notices: button 13 opens the panel; the reply fills Notice_Grid
		TweenScale notices = Panel("Notice_Panel", anchor);
		Obj("Notice_Grid", notices.gameObject).AddComponent<UIGrid>();
		Button("Notice_Close", notices.gameObject, Call(notices, "PlayReverse"));
		main._MainBtns[13].AddComponent<UIPlayTween>().tweenTarget = notices.gameObject;

		// Test1's panel openers
		Test1 test = Obj("Test1", anchor).AddComponent<Test1>();
		test._Sign_in = signIn.gameObject;
		test._Email = mail.gameObject;
		test._Shop = shop;
		test._Bag = bag;
		test._StarReward = star.gameObject;
		foreach (string method in new[] { "SignIn", "Email", "Shop", "Bag", "StarReward", "Buy" }) Button(method, test.gameObject, Call(test, method));

		buy.SetActive(false);
		setting.SetActive(false);
		bag.SetActive(false);
		shop.SetActive(false);
	}

	/// <summary>
	/// The menu at a glance, for `show menu`: the stats, the open panels, the stamina countdown,
	/// the floating notice and whether a reply is awaited.
	/// </summary>
	public static string ShowMenu()
	{
		if (Player.CurrentScene != "MainUI") return "no menu\n";
		StringBuilder sb = new StringBuilder();
		string[] stats = { "power ", "  peas ", "  gold " };
		for (int i = 0; i < 3; i++) sb.Append(stats[i]).Append(MainUIManage.mInstance._Player_State[i].GetComponentInChildren<UILabel>().text);
		sb.Append("  stamina ").Append(Player.Find("NotPower_Notice_Label").GetComponent<UILabel>().text).AppendLine();
		sb.Append("open");
		foreach (string name in Panels)
		{
			GameObject go = Player.Find(name);
			if (go.activeSelf && go.transform.localScale.x > 0.5f) sb.Append(' ').Append(name);
		}
		if (Player.Find("Start_Slide").transform.localPosition.y > 1) sb.Append(" rank");
		sb.AppendLine();
		GameObject tip = GameObject.Find("Tip_Label");
		if (tip != null) sb.Append("notice: ").Append(tip.GetComponent<UILabel>().text).AppendLine();
		if (GameObject.Find("Loading(Clone)") != null) sb.AppendLine("waiting for the server");
		return sb.ToString();
	}
}
