/*
 * Tests the start flow by loading the logo, Start and Loading scenes through TestHost, driving
 * them with wait, click, type and send commands, then checking the current scene, UI state, the
 * saved player row, static game fields and the captured log. Tests that need the login service
 * wrap their steps in a Server on the configured port. Without a Server, the HTTP calls fail and
 * the error path runs. Restarting with freshData false keeps the data folder, so a second start
 * shows what the first one saved.
 */
using System;
using Mono.Data.Sqlite;
using UnityEngine;
using Xunit;

public class StartTests
{
	/// <summary>
	/// Reads only the first row of DB_PLAYFORM_PERSONDETAIL and joins Power, Farm, Name and Icon
	/// with "|". For example, "5|0||" means power 5, farm "0", and empty name and icon.
	/// </summary>
	static string PlayerRow()
	{
		DbAccess db = new DbAccess(ClassTools.dataPath);
		string row;
		using (SqliteDataReader reader = db.ReadFullTable("DB_PLAYFORM_PERSONDETAIL"))
		{
			reader.Read();
			row = reader.GetInt32(reader.GetOrdinal("Power")) + "|" + reader.GetString(reader.GetOrdinal("Farm")) + "|" + reader.GetString(reader.GetOrdinal("Name")) + "|" + reader.GetString(reader.GetOrdinal("Icon"));
		}
		// The using block has already disposed the reader before the connection is closed.
		db.CloseSqlConnection();
		return row;
	}

	static bool StartSpriteOn()
	{
		// The enabled flag of this sprite is what the tests take as the start button being ready.
		return TestHost.Find<UISprite>("StartGame_btn/ui_01_start/ui_01").enabled;
	}

	[Fact]
	public void LogoGivesWayToTheStartScreenAfterTwoSeconds()
	{
		TestHost.Start(Scenes.First);
		// Waits of 1.9 s and then 0.2 s fall on either side of the two-second switch.
		TestHost.Run("wait 1.9");
		Assert.Equal(Scenes.First, Player.CurrentScene);
		TestHost.Run("wait 0.2");
		Assert.Equal("Start", Player.CurrentScene);
	}

	[Fact]
	public void SettingsAreReadAtTheStart()
	{
		TestHost.Start("Start");
		TestHost.Run("wait 0.1");
		Assert.Equal(60, Application.targetFrameRate);
		Assert.Equal("http://127.0.0.1:8002/index/login", GameData.LoginHttp);
		Assert.Equal("http://127.0.0.1:8002/user/update_user_info", SpPlayer.uploadDataUrl);
	}

	[Fact]
	public void TitlePlaysItsStayAnimationsAndItsClick()
	{
		TestHost.Start("Start");
		Animator title = TestHost.Find<Animator>("Title");
		Assert.Equal("ui_11_stay", title.state);
		// After 5.1 s the title has moved on from its first stay animation to the second.
		TestHost.Run("wait 5.1");
		Assert.Equal("ui_11_stay2", title.state);
		TestHost.Run("click Title");
		Assert.Equal("ui_11_click", title.state);
	}

	[Fact]
	public void NewUserLogsInUploadsTheProfileAndKeepsItOnTheNextStart()
	{
		using (Server server = new Server())
		{
			TestHost.Start("Start");
			TestHost.Run("wait 0.5");
			// Half a second is enough for login and upload, so the row now holds the farm id and
			// name the server returned.
			Assert.Equal("5|10006430|Player10006430|1", PlayerRow());
			Assert.Contains("\"code\":2026", TestHost.TakeLog());
			Assert.True(StartSpriteOn());
			Assert.Equal("", TestHost.Find<UILabel>("Loading_label").text);

			// Keeping the data folder means this start reads the row the first run saved.
			TestHost.Start("Start", false);
			TestHost.Run("wait 0.5");
			Assert.Equal("5|10006430|Player10006430|1", PlayerRow());
		}
	}

	[Fact]
	public void WithTheServerDownTheErrorPathEnablesTheStartButton()
	{
		TestHost.Start("Start");
		Assert.False(StartSpriteOn());
		TestHost.Run("wait 0.5");
		Assert.Contains("HttpError>>", TestHost.TakeLog());
		Assert.True(StartSpriteOn());
		// With the login failed, the row keeps its defaults.
		Assert.Equal("5|0||", PlayerRow());
	}

	[Fact]
	public void CdKeyOnTheStartScreenCreditsItsRewardAndSaysSo()
	{
		// The server accepts the single code GIFT1, whose reward shows as 50 on the pea label.
		using (Server server = new Server("GIFT1:pea_coin:50"))
		{
			TestHost.Start("Start");
			TestHost.Run("wait 0.5", "type CDKey_Input GIFT1", "click CDKey_btn", "wait 0.2");
			Assert.Equal("兑换成功.", TestHost.Find<UILabel>("Tip_Label").text);
			TestHost.Run("click CDKey_btn", "wait 0.2");
			Assert.Equal("兑换码已被使用.", TestHost.Find<UILabel>("Tip_Label").text);
			// 2.3 s covers the loading scene, which gives way to MainUI between 1.9 s and 2.2 s.
			TestHost.Run("click StartGame_btn", "wait 2.3");
			Assert.Equal("50", TestHost.Find<UILabel>("Pea_State/Label").text);
		}
	}

	[Fact]
	public void StartButtonGoesThroughLoadingToTheMainMenu()
	{
		TestHost.Start("Start");
		TestHost.Run("wait 0.5", "click StartGame_btn");
		Assert.Equal("Loading", Player.CurrentScene);
		TestHost.Run("wait 1.9");
		Assert.Equal("Loading", Player.CurrentScene);
		TestHost.Run("wait 0.3");
		Assert.Equal("MainUI", Player.CurrentScene);
	}

	[Fact]
	public void LoadingIconAndCloudTurnAboutTheCenter()
	{
		TestHost.Start("Loading");
		Transform icon = Player.Find("Loading_Icon").transform;
		Transform cloud = Player.Find("Cloud").transform;
		Vector3 iconFrom = icon.position, cloudFrom = cloud.position;
		TestHost.Run("wait 0.5");
		Assert.NotEqual(iconFrom, icon.position);
		Assert.NotEqual(cloudFrom, cloud.position);
		// Positions change while their distances from the origin stay at 40 and 120, checked to
		// three decimals, so both objects circle the centre.
		Assert.Equal(40f, Vector3.Distance(Vector3.zero, icon.position), 3);
		Assert.Equal(120f, Vector3.Distance(Vector3.zero, cloud.position), 3);
	}

	[Fact]
	public void LoginPluginCallbackStoresItsKeysAndLogsInAgain()
	{
		using (Server server = new Server())
		{
			TestHost.Start("Start");
			// The JSON callback stores its keys and logs in again, giving farm 10006431. The
			// AutoLogin callback then gives 10006430 again.
			TestHost.Run("wait 0.5", "send StartUI LoginSucc {\"open_id\":\"o1\",\"pf\":\"qq\",\"pf_key\":\"k1\"}", "wait 0.2");
			Assert.Equal("o1", MSDKDate.Open_Id);
			Assert.Equal("k1", MSDKDate.Pf_key);
			Assert.Equal(10006431, GameData._FarmId);
			TestHost.Run("send StartUI LoginSucc AutoLogin", "wait 0.2");
			Assert.Equal(10006430, GameData._FarmId);
		}
	}

	[Fact]
	public void MusicAndSoundTogglesSwitchAndAreKept()
	{
		// Reset is used instead of Start so the track can be chosen before the first frame runs.
		TestHost.Reset(true);
		Player.LoadScene("Start");
		// The scene may set CurMBG to the first track asked for; that track still loads.
		GameMusic.GetInstance().CurMBG = MUSIC_BGM_TYPE.Menu;
		TestHost.Run("wait 0.1");
		AudioSource bgm = GameMusic.GetInstance().MBGPlay;
		Assert.True(bgm.isPlaying);
		Assert.Equal("Menu", bgm.clip?.name);

		TestHost.Run("click Music_Toggle", "click Sound_Toggle");
		Assert.False(bgm.isPlaying);
		Assert.Equal(0, PlayerPrefs.GetInt("Game_IsMusic", 1));
		Assert.Equal(0f, NGUITools.soundVolume);

		// The toggles' saved off state survives a restart with the same data.
		TestHost.Start("Start", false);
		TestHost.Run("wait 0.1");
		bgm = GameMusic.GetInstance().MBGPlay;
		Assert.False(bgm.isPlaying);
		// The Start scene's toggles start on whatever was saved, so the first tap switches them off.
		TestHost.Run("click Music_Toggle", "click Sound_Toggle", "click Music_Toggle", "click Sound_Toggle");
		Assert.True(bgm.isPlaying);
		Assert.Equal("Menu", bgm.clip.name);
		Assert.Equal(1, PlayerPrefs.GetInt("Game_IsSound", 0));
		Assert.Equal(2f, NGUITools.soundVolume);
	}
}
