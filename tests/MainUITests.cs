/*
 * End-to-end tests of the main menu, driven through TestHost's command strings (click, wait, type,
 * quit) the way a player would. Menu enters MainUI from the Start scene and can seed the database
 * in between; passing freshData false keeps the data and preferences of the earlier run, which the
 * music and stamina tests use to check what survives a restart. The helpers read labels, sprites,
 * child objects and bag counts, and Reply feeds a handcrafted server reply into SpHttpProtocolMgr
 * to cover reply shapes that the test server does not produce. Tests that set static flags reset
 * them in finally blocks.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class MainUITests
{
	/// <summary>
	/// Start -> Loading -> MainUI, the way the player gets there; seed runs in the Start scene once
	/// its database is in place (the data a played level or the server would leave).
	/// </summary>
	static void Menu(Action seed = null, bool freshData = true)
	{
		// The seed runs after the Start scene's half-second wait, when its database is ready; the
		// 2.3 seconds after the click cover the Loading scene, and the scene must then be MainUI.
		TestHost.Start("Start", freshData);
		TestHost.Run("wait 0.5");
		if (seed != null) seed();
		TestHost.Run("click StartGame_btn", "wait 2.3");
		Assert.Equal("MainUI", Player.CurrentScene);
	}

	static void Run(params string[] commands)
	{
		TestHost.Run(commands);
	}

	static string Text(string name)
	{
		return TestHost.Find<UILabel>(name).text;
	}

	static string Sprite(string name)
	{
		return TestHost.Find<UISprite>(name).spriteName;
	}

	static Transform Child(string name, int i)
	{
		return Player.Find(name).transform.GetChild(i);
	}

	static bool Open(string name)
	{
		GameObject go = Player.Find(name);
		// A panel counts as open only when it is active and scaled above half, because the menu's
		// panels scale in and out with tweens and can be active while shrunk.
		return go.activeSelf && go.transform.localScale.x > 0.5f;
	}

	static int Bag(int id)
	{
		// An id absent from the bag returns 0, so a removed item and an item never owned look the
		// same.
		foreach (BagProp prop in ClassTools.GetBagDetail())
		{
			if (prop.PropId == id) return prop.PropNum;
		}
		return 0;
	}

	static void NoErrors()
	{
		Assert.DoesNotContain("Error:", TestHost.TakeLog());
	}

	/// <summary>
	/// A server reply whose data the stand-in does not send, handed on as SpGlobal does.
	/// </summary>
	static void Reply(int command, string data)
	{
		// The data is wrapped as {"data": ...} and parsed before dispatch, and one frame follows
		// so that the UI updated by the handler can be read straight away.
		SpHttpProtocolMgr.Process(new SpHttpMessage { Command = command, JsonData = SpJson.Deserialize("{\"data\":" + data + "}") });
		Player.Frame();
	}

	static string Reward(int id, int number)
	{
		// One reward entry as the sign-in and star-reward replies carry it: an item id, a count
		// and resource_type 2.
		return "{\"propId\":" + id + ",\"number\":" + number + ",\"resource_type\":2}";
	}

	[Fact]
	public void Job1_StatsComeFromThePlayerRow()
	{
		Menu(() => { ClassTools.ChangePersonState("Pea", "30"); ClassTools.ChangePersonState("Gold", "7"); });
		// Power is not seeded, so "5" is the value the player starts with.
		Assert.Equal("5", Text("Power_State/Label"));
		Assert.Equal("30", Text("Pea_State/Label"));
		Assert.Equal("7", Text("Gold_State/Label"));
		NoErrors();
	}

	[Fact]
	public void Job2_LevelMapShowsStarsAndOpensTheStartPanel()
	{
		// A replay of level 5 for one star keeps its three.
		Menu(() => { ClassTools.PassLevel(3, 2, 1700); ClassTools.PassLevel(5, 3, 3000); ClassTools.PassLevel(5, 1, 500); GameData.lList = ClassTools.InitLevelData(); });
		UISprite[] three = Player.Find("3").GetComponentsInChildren<UISprite>();
		Assert.Equal("main_level_pass|main_passlevel_2|True", three[0].spriteName + "|" + three[1].spriteName + "|" + three[1].enabled);
		UISprite[] boss = Player.Find("5").GetComponentsInChildren<UISprite>();
		// Level 5 was played for three stars and then one star, and it still shows three; as a
		// boss level its first sprite differs and is 75 wide.
		Assert.Equal("main_level_boss|main_passlevel_3|75", boss[0].spriteName + "|" + boss[1].spriteName + "|" + boss[0].width);
		Assert.False(Player.Find("4/Star").GetComponent<UISprite>().enabled);
		Assert.NotNull(Player.Find("3/JIaoXue(Clone)"));

		Run("click 3", "wait 0.4");
		Assert.True(Open("Start_Panel") && Open("Panel_BlackBg"));
		// The level number is shown with three digits, so level 3 reads "003"; two of the three
		// star slots are filled, matching the two stars earned.
		Assert.Equal("003", Text("First_Lable"));
		Assert.Equal("Star_Sprite(Clone)", Child("Start_Star_2", 0).name);
		Assert.Equal("UnPass_Star_Sprite(Clone)", Child("Start_Star_3", 0).name);
		Assert.Equal("TYPE_QZ_stay", Child("Pass_Sprite", 1).GetComponent<UISprite>().spriteName);
		Assert.Equal("14", Sprite("Start_Prop_2/Start_Prop_Item(Clone)/Prop_Icon"));
		Assert.Equal("Lock(Clone)", Child("Start_Prop_3", 0).name);

		Run("click Start_Prop_1/Start_Prop_Item(Clone)/Prop_btn");
		Assert.Equal("13", Sprite("Buy_Icon"));
		Run("click Buy_Close", "click Start_Close", "wait 0.4");
		Assert.False(Open("Start_Panel") || Open("Buy_Panel"));
		// After both panels close, the UIPlayTween on level button 3 and on "220" no longer has a
		// tween target.
		Assert.Null(Player.Find("220").GetComponent<UIPlayTween>().tweenTarget);
		Assert.Null(Player.Find("3").GetComponent<UIPlayTween>().tweenTarget);

		Run("click 8");
		Assert.Equal("关卡未开启..敬请期待...", Text("Tip_Label"));
		NoErrors();
	}

	[Fact]
	public void Job2_WithoutPowerTheNoPowerPanelShowsTheHelpCountsAndItsButtonsOpenTheBuyPanel()
	{
		// Power 5 minus 5 leaves 0, so clicking a level opens NotPower_Panel instead of the start
		// panel; 150 of item 12 is displayed as "99+".
		Menu(() => { ClassTools.ChangePersonState("Power", "-5"); ClassTools.UpdateBagProp("11", "2"); ClassTools.UpdateBagProp("12", "150"); });
		Run("click 1", "wait 0.4");
		Assert.True(Open("NotPower_Panel"));
		Assert.False(Open("Start_Panel"));
		Assert.Equal("2", Text("NotPower_Power_Help/Help_Num"));
		Assert.Equal("99+", Text("NotPower_Buy_Help/Help_Num"));
		Assert.True(TestHost.Find<UISprite>("NotPower_Buy_Help/Sprite").enabled);

		Run("click NotPower_Power_Button/Power_Btn(Clone)");
		Assert.Equal("11|中爱心", Sprite("Buy_Icon") + "|" + Text("Name_Label"));
		Run("click NotPower_Buy_Button/Power_Btn_Da(Clone)");
		Assert.Equal("12", Sprite("Buy_Icon"));
		// Closing the buy panel and clicking Buy_Btn reopens it still on item 12, the last item
		// chosen.
		Run("click Buy_Close", "click Buy_Btn");
		Assert.True(Open("Buy_Panel"));
		Assert.Equal("12", Sprite("Buy_Icon"));
		Run("click Friend_btn");
		Assert.Equal("由于平台原因好友功能暂未开启...", Text("Tip_Label"));
		NoErrors();
	}

	[Fact]
	public void Job3_GetMoreStarsListsTheOneAndTwoStarLevelsAndStartsOne()
	{
		using (Server server = new Server())
		{
			Menu(() =>
			{
				// Stars per level i are 2 - i % 2 except level 6, giving 1, 2, 1, 2, 1, 3 for
				// levels 1 to 6, so the five levels 1 to 5 are listed and level 6 with three stars
				// is not.
				for (int i = 1; i <= 6; i++) ClassTools.UpdateLevel(i, i == 6 ? 3 : 2 - i % 2, 0);
				GameData.lList = ClassTools.InitLevelData();
			});
			Run("click StarReward_btn", "wait 0.4", "click Get_Reward", "wait 0.4");
			Assert.True(Open("GetMoreStar"));
			Assert.False(Open("StarReward_Panel"));
			Transform more = Player.Find("MoreLevels").transform;
			Assert.Equal(5, more.childCount);
			// Items sit four to a row: the fourth is at x 122 on the first row and the fifth wraps
			// to x -118, 80 lower.
			Assert.Equal(new Vector3(122, 0, 0), more.GetChild(3).localPosition);
			Assert.Equal(new Vector3(-118, -80, 0), more.GetChild(4).localPosition);
			Assert.Equal("2|main_passlevel_2", more.GetChild(1).FindChild("Label").GetComponent<UILabel>().text + "|" + more.GetChild(1).FindChild("Star").GetComponent<UISprite>().spriteName);
			Assert.Equal("main_level_boss", more.GetChild(4).GetComponent<UISprite>().spriteName);

			Run("click MoreLevels/MoreLevels_Item(Clone)", "wait 0.4");
			Assert.False(Open("GetMoreStar"));
			Assert.True(Open("Start_Panel"));
			Assert.Equal("001", Text("First_Lable"));
			// Picking the first item, level 1, closes the list and opens the start panel for that
			// level.
			Assert.Equal(1, GameData.Level);
			NoErrors();
		}
	}

	[Fact]
	public void Job4_ShopSellsItemsForPeas()
	{
		Menu(() => ClassTools.ChangePersonState("Pea", "100"));
		Run("click Test1/Shop");
		Transform first = Child("Prop_Items", 0);
		Assert.Equal(11, first.parent.childCount);
		// Eleven items; the first costs 5 and has icon 10, the last costs 25.
		Assert.Equal("5|10|小爱心", first.FindChild("Label").GetComponent<UILabel>().text + "|" + first.FindChild("Sprite").GetComponent<UISprite>().spriteName + "|" + first.FindChild("Prop_name").GetComponent<UILabel>().text);
		Assert.Equal("25", Child("Prop_Items", 10).FindChild("Label").GetComponent<UILabel>().text);

		Run("click Prop_Items/Prop_Item(Clone)");
		Assert.True(Open("Buy_Panel"));
		Assert.True(first.FindChild("Select").GetComponent<UISprite>().enabled);
		Assert.Equal("5|小爱心|1", Text("Price_Label") + "|" + Text("Name_Label") + "|" + Text("Buy_Num/Label"));
		Run("click Add_btn", "click Add_btn", "click Sub_btn");
		// Two adds and one subtract from 1 give 2, and the price label shows the total, 2 × 5 =
		// 10.
		Assert.Equal("2|10", Text("Buy_Num/Label") + "|" + Text("Price_Label"));
		Run("click Buy_btn");
		Assert.Equal("购买成功...", Text("Tip_Label"));
		Assert.Equal(2, Bag(10));
		// 100 peas minus the 10 paid leaves 90, and the two items are in the bag.
		Assert.Equal("90", Text("Pea_State/Label"));

		Run("click Buy_Close");
		Assert.False(Open("Buy_Panel"));
		Assert.False(first.FindChild("Select").GetComponent<UISprite>().enabled);
		NoErrors();
	}

	[Fact]
	public void Job5_BagShowsItsItemsAndAHeartGivesPowerAndLeavesAtZero()
	{
		// Power 5 - 5 = 0, then one of item 12 and two of item 13 go into a bag of 24 cells,
		// filled in order of item id.
		Menu(() => { ClassTools.ChangePersonState("Power", "-5"); ClassTools.UpdateBagProp("12", "1"); ClassTools.UpdateBagProp("13", "2"); });
		Run("click Bag_btn");
		Transform cell = Child("Bag_Items", 1);
		Assert.Equal(24, cell.parent.childCount);
		Assert.Equal("13|2", cell.GetChild(1).GetComponent<UISprite>().spriteName + "|" + cell.GetChild(2).GetComponent<UILabel>().text);
		Assert.False(Child("Bag_Items", 2).GetChild(1).GetComponent<UISprite>().enabled);
		// "#3" picks the fourth cell, which is empty, and clicking it must not open the notice.
		Run("click Bag_Items/Bag_Item(Clone)#3/Icon");
		Assert.False(TestHost.Find<UISprite>("Bag_Notice").enabled);

		Run("click Bag_Items/Bag_Item(Clone)/Icon");
		Assert.Equal("恢复5点体力|大爱心", Text("Info_Label") + "|" + Text("Bag_Notice/Notice_Bg/Name_Label"));
		Assert.True(TestHost.Find<UISprite>("Bag_Use/Background").enabled);
		Assert.Equal("BGPropOrTag2", Child("Bag_Items", 0).GetChild(0).GetComponent<UISprite>().spriteName);

		Run("click Bag_Use");
		// Using item 12 raises power from 0 to 5; its count drops to 0, so it leaves the bag and
		// item 13 moves up to the first cell.
		Assert.Equal("5", Text("Power_State/Label"));
		Assert.Equal(0, Bag(12));
		Assert.Equal("13|2", Child("Bag_Items", 0).GetChild(1).GetComponent<UISprite>().spriteName + "|" + Child("Bag_Items", 0).GetChild(2).GetComponent<UILabel>().text);
		Run("click Bag_Notice");
		Assert.False(TestHost.Find<UISprite>("Bag_Notice").enabled || TestHost.Find<UILabel>("Info_Label").enabled || TestHost.Find<UISprite>("Bag_Use/Background").enabled);
		Assert.Equal("BGPropOrTag1", Child("Bag_Items", 0).GetChild(0).GetComponent<UISprite>().spriteName);
		// An item that is not used from the bag leaves the button off.
		Run("click Bag_Items/Bag_Item(Clone)/Icon", "click Bag_Use");
		Assert.False(TestHost.Find<UISprite>("Bag_Use/Background").enabled);
		Assert.Equal(2, Bag(13));
		Run("click Bag_Close");
		Assert.False(Open("Bag_Panel"));
		NoErrors();
	}

	[Fact]
	public void AHeartBelowFullPowerKeepsItsGainAndTheCountdownGoesOnFromIt()
	{
		// Power 5 - 4 = 1, and item 10 adds one, giving 2; the countdown to the next point is
		// expected to show 9:59 a second and a half later.
		Menu(() => { ClassTools.ChangePersonState("Power", "-4"); ClassTools.UpdateBagProp("10", "1"); });
		Run("click Bag_btn", "click Bag_Items/Bag_Item(Clone)/Icon", "click Bag_Use", "wait 1.5");
		Assert.Equal("2", Text("Power_State/Label"));
		Assert.Equal("9:59", Text("NotPower_Notice_Label"));
		NoErrors();
	}

	[Fact]
	public void Job6_PeaAndGoldPacksAreListedButNotSold()
	{
		Menu();
		Run("click BuyPea_btn");
		Assert.True(Open("Panel_Clipping") && Open("Pea_View"));
		Assert.False(Open("Gold_View"));
		Assert.True(TestHost.Find<UIToggle>("Pea_Tab").value);
		Transform pea = Child("BuyPea_Grid", 1);
		Assert.Equal(4, pea.parent.childCount);
		Assert.Equal("300|30|WD2|ChaoZhi", pea.FindChild("Gold_Num").GetComponent<UILabel>().text + "|" + pea.FindChild("Gold_Price").GetComponent<UILabel>().text
			+ "|" + pea.FindChild("Gold_Icon").GetComponent<UISprite>().spriteName + "|" + pea.FindChild("Gold_Type").GetComponent<UISprite>().spriteName);
		Run("click BuyPea_Grid/BuyGold_Item(Clone)/Gold_Buy");
		Assert.Equal("购买功能暂未开启...", Text("Tip_Label"));

		Run("click Gold_Tab");
		Assert.True(Open("Gold_View"));
		Assert.False(Open("Pea_View"));
		Transform gold = Child("BuyGold_Grid", 0);
		Assert.Equal(3, gold.parent.childCount);
		Assert.Equal("100|10.00|JB1", gold.FindChild("Gold_Num").GetComponent<UILabel>().text + "|" + gold.FindChild("Gold_Price").GetComponent<UILabel>().text
			+ "|" + gold.FindChild("Gold_Icon").GetComponent<UISprite>().spriteName);
		Assert.False(gold.FindChild("jb").gameObject.activeSelf);
		Run("click BuyGold_Grid/BuyGold_Item(Clone)/Gold_Buy", "click Clipping_Close");
		Assert.Equal("购买功能暂未开启...", Text("Tip_Label"));
		// No pack can be bought: both buttons show the same tip and peas and gold stay at 0.
		Assert.Equal("0|0", Text("Pea_State/Label") + "|" + Text("Gold_State/Label"));
		Assert.False(Open("Panel_Clipping"));
		NoErrors();
	}

	[Fact]
	public void Job7_SignInShowsTheNineDaysAndSignsOncePerDay()
	{
		using (Server server = new Server())
		{
			Menu();
			Run("click SignIn_btn", "wait 0.4");
			Assert.True(Open("SignIn_Panel"));
			Assert.Null(GameObject.Find("Loading(Clone)"));
			Transform days = Player.Find("Sign_In").transform;
			// Nine day cells; the ninth shows day 9, icon 16 and count x1, and day 1 is not yet
			// marked as signed.
			Assert.Equal(9, days.childCount);
			Assert.Equal("9|16|x1", days.GetChild(8).FindChild("Background/BGCornerNumber/Number").GetComponent<UILabel>().text + "|"
				+ days.GetChild(8).FindChild("Prop_Icon").GetComponent<UISprite>().spriteName + "|" + days.GetChild(8).FindChild("Prop_Count").GetComponent<UILabel>().text);
			Assert.False(days.GetChild(0).FindChild("ForHide").GetComponent<UISprite>().enabled);

			Run("click Sign_btn", "wait 0.2");
			Assert.True(days.GetChild(0).FindChild("ForHide").GetComponent<UISprite>().enabled);
			// Signing on day 1 marks the first cell and raises power from 5 to 10; signing again
			// the same day is refused with a tip.
			Assert.Equal("10", Text("Power_State/Label"));
			Run("click Sign_btn", "wait 0.2");
			Assert.Equal("您已经签过到了...", Text("Tip_Label"));

			// Moving the server's date forward one day lets the second day be signed, which gives
			// one item 13 and leaves power at 10.
			server.Game.Today = () => DateTime.Today.AddDays(1);
			Run("click SignIn_btn", "wait 0.2", "click Sign_btn", "wait 0.2");
			Assert.True(days.GetChild(1).FindChild("ForHide").GetComponent<UISprite>().enabled);
			Assert.Equal(1, Bag(13));
			Assert.Equal("10", Text("Power_State/Label"));

			// Days of two rewards: a cell shows its own day's first, and signing grants it.
			Reply(CommandConst.SignIn, "{\"sign_list\":[{\"sign_id\":1}],\"rewards_list\":[{\"reward_type\":[" + Reward(14, 1) + "," + Reward(17, 1)
				+ "]},{\"reward_type\":[" + Reward(16, 2) + "," + Reward(18, 1) + "]}]}");
			// Each day cell shows its own day's first reward, so day 2 shows 16 x2 and not day 1's
			// 14.
			Assert.Equal("16|x2", days.GetChild(1).FindChild("Prop_Icon").GetComponent<UISprite>().spriteName + "|" + days.GetChild(1).FindChild("Prop_Count").GetComponent<UILabel>().text);
			Reply(CommandConst.GetSignIn, "{}");
			// Confirming the sign-in grants only day 2's first reward: two of item 16 and none of
			// item 17.
			Assert.Equal("2|0", Bag(16) + "|" + Bag(17));
			NoErrors();
		}
	}

	[Fact]
	public void Job7_StarRewardShowsTheTierAndReceivingFillsTheBag()
	{
		using (Server server = new Server())
		{
			Menu(() => GameData.Star = 3);
			Run("click StarReward_btn", "wait 0.4");
			Assert.True(Open("StarReward_Panel"));
			// With 3 stars, tier 3 is shown with item 13 x1; once it is received, the panel moves
			// to tier 9 with item 14 x2.
			Assert.Equal("3|13|x1|锤子", Text("Num_Lable") + "|" + Sprite("StarReward_Icon") + "|" + Text("StarReward_Item_Num") + "|" + Text("StarReward_Item_Name"));
			Assert.Equal("8", Sprite("Get_Reward"));
			Run("click Get_Reward", "wait 0.2");
			Assert.Equal("领取星星奖励成功...", Text("Tip_Label"));
			Assert.Equal(1, Bag(13));
			Run("click StarReward_btn", "wait 0.2");
			Assert.Equal("9|14|x2|洗牌|7", Text("Num_Lable") + "|" + Sprite("StarReward_Icon") + "|" + Text("StarReward_Item_Num") + "|" + Text("StarReward_Item_Name") + "|" + Sprite("Get_Reward"));

			// A tier of two rewards shows each in its own item, and receiving it gives both.
			Reply(CommandConst.GetStarRewards, "{\"star_num\":3,\"reward_id\":2,\"rewards\":[" + Reward(16, 1) + "," + Reward(18, 2) + "]}");
			Transform items = Player.Find("StarReward_Items").transform;
			// A tier with two rewards builds one item per reward, and receiving it adds both to
			// the bag.
			Assert.Equal(2, items.childCount);
			Assert.Equal("18|x2", items.GetChild(1).FindChild("StarReward_Icon").GetComponent<UISprite>().spriteName + "|" + items.GetChild(1).FindChild("StarReward_Item_Num").GetComponent<UILabel>().text);
			Reply(CommandConst.GetStarRewardsSuccess, "{}");
			Assert.Equal("1|2", Bag(16) + "|" + Bag(18));
			NoErrors();
		}
	}

	[Fact]
	public void Job7_NoticesCdKeyFarmIdAndFriends()
	{
		// The server is given one CD key, GIFT1, worth 50 peas; a second redemption is reported as
		// used and an unknown key as failed, with peas staying at 50.
		using (Server server = new Server("GIFT1:pea_coin:50"))
		{
			Menu();
			Run("click Top_localleft", "wait 0.4");
			Assert.True(Open("Notice_Panel"));
			Transform second = Child("Notice_Grid", 1);
			Assert.Equal("2、|New levels", second.FindChild("Notice_Num").GetComponent<UILabel>().text + "|" + second.FindChild("Notice_Label").GetComponent<UILabel>().text);

			Run("click Setting_btn", "click FramId_btn");
			Assert.Equal("农场号:10006430", Text("FramId"));
			Run("type CDKey_Input GIFT1", "click CDKey_btn", "wait 0.2");
			Assert.Equal("兑换成功.", Text("Tip_Label"));
			Assert.Equal("50", Text("Pea_State/Label"));
			Run("click CDKey_btn", "wait 0.2");
			Assert.Equal("兑换码已被使用.", Text("Tip_Label"));
			Run("type CDKey_Input NOPE", "click CDKey_btn", "wait 0.2");
			Assert.Equal("兑换失败.", Text("Tip_Label"));
			Assert.Equal("50", Text("Pea_State/Label"));

			Run("click Top_Right");
			Assert.Equal("好友功能暂未开启...", Text("Tip_Label"));
			NoErrors();
		}
	}

	[Fact]
	public void Job8_SettingsSwitchMusicAndSoundAndThePanelsOpen()
	{
		Menu();
		Run("click Setting_btn");
		AudioSource bgm = GameMusic.GetInstance().MBGPlay;
		Assert.True(TestHost.Find<UIToggle>("MusicTog").value && bgm.isPlaying);
		Run("click MusicTog", "click SoundTog", "click Setting_Close");
		// Turning music and sound off stops the background music and sets NGUI's sound volume to
		// 0.
		Assert.False(bgm.isPlaying || Open("Setting_Panel"));
		Assert.Equal(0f, NGUITools.soundVolume);
		Run("click Mail_btn", "wait 0.4", "click Test1/Shop", "click Test1/Bag", "click Test1/Buy");
		Assert.True(Open("Mail_Panel") && Open("Shop_Panel") && Open("Bag_Panel"));
		Assert.Equal("购买功能暂未开启...", Text("Tip_Label"));
		NoErrors();

		// A restart that keeps the saved data must keep both toggles off and the music silent;
		// turning music back on plays the "Menu" clip.
		Menu(null, false);
		Assert.False(TestHost.Find<UIToggle>("MusicTog").value || TestHost.Find<UIToggle>("SoundTog").value);
		Assert.False(GameMusic.GetInstance().MBGPlay.isPlaying);
		Run("click Setting_btn", "click MusicTog");
		Assert.Equal("Menu", GameMusic.GetInstance().MBGPlay.clip.name);
		Assert.True(GameMusic.GetInstance().MBGPlay.isPlaying);
	}

	[Fact]
	public void Job9_StaminaCountsDownAndCountsTheTimeAway()
	{
		// Power 5 - 1 = 4, so the countdown starts at ten minutes and shows 9:59 after a second.
		Menu(() => ClassTools.ChangePersonState("Power", "-1"));
		Run("wait 1");
		Assert.Equal("9:59", Text("NotPower_Notice_Label"));
		Run("quit");
		// Quitting with 9:59 left is expected to store 9 whole minutes in LeaveMinute.
		Assert.Equal(9, PlayerPrefs.GetInt("LeaveMinute", 0));

		// Ten minutes away finishes the countdown, so the restart shows full power 5; reading Time
		// with default "1" gives "1", so the saved timestamp is gone once applied.
		PlayerPrefs.SetString("Time", DateTime.Now.AddMinutes(-10).ToString());
		Menu(null, false);
		Assert.Equal("5", Text("Power_State/Label"));
		Assert.Equal("1", PlayerPrefs.GetString("Time", "1"));
		NoErrors();
	}

	[Fact]
	public void StaminaAwayTwentyFiveMinutesFromNoneGivesTwoPower()
	{
		Menu(() => ClassTools.ChangePersonState("Power", "-5"));
		Run("wait 1", "quit");
		// Twenty-five minutes away from 0 power: two full ten-minute steps give 2 power, and the
		// third step is left with about 5 minutes, so the countdown starts with "4:5".
		PlayerPrefs.SetString("Time", DateTime.Now.AddMinutes(-25).ToString());
		Menu(null, false);
		// The label still shows 0 right after loading, and the gained power appears only after a
		// second of play.
		Assert.Equal("0", Text("Power_State/Label"));
		Run("wait 1");
		Assert.Equal("2", Text("Power_State/Label"));
		Assert.StartsWith("4:5", Text("NotPower_Notice_Label"));
		Assert.Equal(2, GameData._Power);
	}

	[Fact]
	public void SeeRankSlidesTheStartPanelUpAndBackWithItsTweens()
	{
		Menu();
		Run("click 1", "wait 0.4", "click SeeRank", "wait 0.8");
		Assert.Equal("15", Sprite("SeeRank"));
		// Sliding up moves Start_Slide to y 247.3, turns the arrow 180 degrees and makes ZheZhao
		// fully opaque; the second click puts all three back.
		Assert.Equal(247.3f, Player.Find("Start_Slide").transform.localPosition.y);
		Assert.Equal(180f, Player.Find("SeeRank_sprite").transform.localEulerAngles.z, 3);
		Assert.Equal(1f, TestHost.Find<UISprite>("ZheZhao").alpha);

		Run("click SeeRank", "wait 0.8");
		Assert.Equal("14", Sprite("SeeRank"));
		Assert.Equal(0f, Player.Find("Start_Slide").transform.localPosition.y);
		Assert.Equal(0f, Player.Find("SeeRank_sprite").transform.localEulerAngles.z, 3);
		Assert.Equal(0f, TestHost.Find<UISprite>("ZheZhao").alpha);
		NoErrors();
	}

	[Fact]
	public void PickupIconFliesFromLevel69ToLevel70()
	{
		Menu();
		Run("wait 1.1");
		Transform icon = Player.Find("Offset/Icon(Clone)").transform;
		// The icon starts at x 100 and moves to x 200 with y unchanged, the movement the test name
		// calls flying from level 69 to level 70.
		Assert.Equal(new Vector3(100, 1597.4f, 0), icon.localPosition);
		Run("wait 2.1");
		Assert.Equal(new Vector3(200, 1597.4f, 0), icon.localPosition);
		NoErrors();
	}

	[Fact]
	public void Job10_CountryRankFillsItsGridWithItsRows()
	{
		Menu();
		Run("click Country_btn");
		Transform grid = Player.Find("Country_Grid").transform;
		Assert.Equal(7, grid.childCount);
		UISprite[] second = grid.GetChild(1).GetComponentsInChildren<UISprite>();
		// In each row the second label is the name and the first is the score.
		Assert.Equal("TestPlayer1|78956987", grid.GetChild(1).GetComponentsInChildren<UILabel>()[1].text + "|" + grid.GetChild(1).GetComponentsInChildren<UILabel>()[0].text);
		Assert.Equal("1_amazing|Level_rank_2|Level_rank_bg3", second[0].spriteName + "|" + second[1].spriteName + "|" + second[2].spriteName);
		NoErrors();
	}

	[Fact]
	public void Job11_TheStartButtonAndSpeedModeGoThroughLoadingToTheGame()
	{
		try
		{
			Menu();
			Run("click 2", "wait 0.4", "click Start_btn");
			// The start button leaves MainUI for Loading, with the target scene "Game" and level
			// 2, outside speed mode.
			Assert.Equal("Loading|Game|2", Player.CurrentScene + "|" + GameData.SenceName + "|" + GameData.Level);
			Assert.False(PropUsingCount.IsSpeed);
			NoErrors();

			Menu();
			Run("click Model_btn");
			Assert.Equal("Loading|Game|0", Player.CurrentScene + "|" + GameData.SenceName + "|" + GameData.Level);
			// Speed mode starts level 0 with no speed props chosen.
			Assert.True(PropUsingCount.IsSpeed);
			Assert.Empty(PropUsingCount.Speed_PropType);
			// Sixty seconds without a move end the run through the victory panel.
			Run("wait 2.5", "wait 65");
			Assert.Equal(eGameState.End, GameControl.GetInstance().GameState);
			Assert.Equal("1", Text("Reward_Pass_Title/Label"));
			NoErrors();
		}
		finally
		{
			// IsSpeed is static, so it is reset even when an assert fails, to keep it from leaking
			// into other tests.
			PropUsingCount.IsSpeed = false;
		}
	}

	[Fact]
	public void MenuStartActsOnceOnTheNoPowerAndSpeedReplayFlags()
	{
		try
		{
			Menu(() => GameData.isGamePowerIns = true);
			Run("wait 0.4");
			// The isGamePowerIns flag makes the menu open the no-power panel by itself, and the
			// flag is cleared once acted on.
			Assert.True(Open("NotPower_Panel") && Open("Panel_BlackBg"));
			Assert.False(GameData.isGamePowerIns);

			TestHost.Start("Start");
			GameData.isSpeedTypeRePlay = true;
			// With isSpeedTypeRePlay set, the start button leads into Loading in speed mode and
			// the flag is cleared; the scene is checked after 2.1 seconds, before Menu's 2.3.
			Run("wait 0.5", "click StartGame_btn", "wait 2.1");
			Assert.Equal("Loading", Player.CurrentScene);
			Assert.True(PropUsingCount.IsSpeed);
			Assert.False(GameData.isSpeedTypeRePlay);
			NoErrors();
		}
		finally
		{
			PropUsingCount.IsSpeed = false;
		}
	}

	[Fact]
	public void BuyAmountStaysBetweenOneAndAHundredAndTheTotalMustBeCovered()
	{
		Menu(() => ClassTools.ChangePersonState("Pea", "20"));
		Run("click Test1/Shop", "click Prop_Items/Prop_Item(Clone)", "click Sub_btn");
		// Subtracting at 1 keeps 1; 120 adds stop at 100, priced 100 × 5 = 500, which 20 peas
		// cannot cover, so nothing is bought.
		Assert.Equal("1", Text("Buy_Num/Label"));
		Run(Enumerable.Repeat("click Add_btn", 120).ToArray());
		Assert.Equal("100|500", Text("Buy_Num/Label") + "|" + Text("Price_Label"));
		Run("click Buy_btn");
		Assert.Equal("您的豌豆币不足...", Text("Tip_Label"));
		Assert.Equal(0, Bag(10));

		// 96 subtracts bring 100 down to 4, costing 4 × 5 = 20, exactly the peas held, which
		// leaves 0.
		Run(Enumerable.Repeat("click Sub_btn", 96).ToArray());
		Run("click Buy_btn");
		Assert.Equal(4, Bag(10));
		Assert.Equal("0", Text("Pea_State/Label"));
	}

	[Fact]
	public void BagCountsAddUpAndAnItemLeavesAtZero()
	{
		TestHost.Start("Start");
		Run("wait 0.1");
		ClassTools.UpdateBagProp("13", "2");
		ClassTools.UpdateBagProp("13", "3");
		ClassTools.UpdateBagProp("16", "1");
		// Updates add to the existing count (2 + 3 = 5), and subtracting all 5 removes item 13,
		// leaving item 16 as the only entry.
		Assert.Equal(5, Bag(13));
		ClassTools.UpdateBagProp("13", "-5");
		Assert.Equal(0, Bag(13));
		Assert.Single(ClassTools.GetBagDetail());
	}
}
