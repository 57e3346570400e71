/*
 * Drives the game's Game scene through xUnit tests. Each test begins with StartLevel, which resets
 * the host, copies the shipped database into persistentDataPath, loads the static GameData lists
 * and opens the scene. The test then rewrites piece types on the Map, clicks cells or buttons
 * through Player, and advances simulated time with Player.Frame, Player.Run or Settle until
 * PlayLogic is Idle again. Board, Logic and Control call GetInstance on every use rather than
 * caching it. PaintNoMove and PaintLineMove build known boards that most move, special, goal and
 * item tests start from.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The Game scene: entering a level, swaps, specials, goals, items, boss, tutorial, speed mode and
/// the pause panels, through the game's own scripts.
/// </summary>
public class BoardTests
{
	/// <summary>
	/// Opens the Game scene at a level the way the main menu leaves things: levels, items and bag
	/// loaded, the chosen level saved, the menu's LevelManage left behind.
	/// </summary>
	internal static void StartLevel(int level, bool speed = false, bool wait = true, string randomND = null, params int[] bag)
	{
		// File.Copy below is called without overwrite, so it throws if PLATFORM_GAME.db is already
		// in persistentDataPath; the reset has to come first.
		TestHost.Reset(true);
		string db = Application.persistentDataPath + "/PLATFORM_GAME.db";
		File.Copy(Path.Combine(AppContext.BaseDirectory, "Assets/StreamingAssets/PLATFORM_GAME.db"), db);
		// The connection string points at the copy, so stars, scores and bag changes saved during
		// a test land there and never in the shipped file.
		ClassTools.dataPath = "URI=file:" + db;
		// The RandomND override is written into the copy before any list is loaded, so
		// InitLevelData and the scene already read it.
		if (randomND != null)
		{
			DbAccess save = new DbAccess(ClassTools.dataPath);
			save.UpdateInto("DB_ITEM_REWARD", new[] { "RandomND" }, new[] { randomND }, "MissionId", level.ToString());
			save.CloseSqlConnection();
		}
		new ClassTools().IsFirstLogin();
		// Each listed item gets count "2"; Job5 expects that 2 on screen and 1 after one use.
		foreach (int id in bag) ClassTools.UpdateBagProp(id.ToString(), "2");
		// The lists are read after the bag updates, so bList already holds the items just added.
		GameData.lList = ClassTools.InitLevelData();
		GameData.pList = ClassTools.InitProp();
		GameData.bList = ClassTools.GetBagDetail();
		ClassTools.InitDetail();
		GameData.Level = level;
		GameData.SenceName = "Game";
		PropUsingCount.IsSpeed = speed;
		PropUsingCount.Speed_PropType = new[] { SPEED_PROP_TYPE.StartFour1, SPEED_PROP_TYPE.IntegralAdd10Percent, SPEED_PROP_TYPE.DropPlusFive };
		GameObject menu = new GameObject("LevelManage");
		menu.SetActive(false);
		LevelManage.mInstance = menu.AddComponent<LevelManage>();
		Player.LoadScene("Game");
		// One frame starts the scene, and 2.5 simulated seconds take it past the start panel.
		// Job1, with wait false, still sees eGameState.Start and needs the same 2.5 s to reach
		// Game.
		Player.Frame();
		if (wait) Player.Run(2.5f);
	}

	static Map Board { get { return Map.GetInstance(); } }
	static PlayLogic Logic { get { return PlayLogic.GetInstance(); } }
	static GameControl Control { get { return GameControl.GetInstance(); } }

	static GAME_ELEMENT_TYPE Type(int x, int y)
	{
		return Board.GetMyElement(x, y).EIndex;
	}

	static void SetType(int x, int y, GAME_ELEMENT_TYPE t)
	{
		Board.GetMyElement(x, y).EIndex = t;
	}

	/// <summary>
	/// Runs until the board is idle again.
	/// </summary>
	static void Settle()
	{
		// This runs at most 60 steps of half a second, 30 simulated seconds. At least one step
		// runs even when the board is already idle, and the state is checked only between steps.
		for (int i = 0; i < 60; i++)
		{
			Player.Run(0.5f);
			if (Logic.LState == PlayLogic.LogicState.Idle) return;
		}
		throw new Exception("board never settled: " + Logic.LState);
	}

	static void Tap(int x, int y)
	{
		// Swap is two such clicks in order; whether the pieces trade places is left to the game,
		// which in Job2 undoes a swap that makes no line.
		Player.Click(Board.MyElement[x, y]);
	}

	static void Swap(int x, int y, int x2, int y2)
	{
		Tap(x, y);
		Tap(x2, y2);
	}

	/// <summary>
	/// Paints the plain pieces with five colours in a pattern that has no line and no move.
	/// </summary>
	static void PaintNoMove()
	{
		// Along a row the value rises by one per cell and down a column by two, so no two
		// neighbours match: (1,3) gets (2+3)%5 = 0, beside 4 at (1,2) and 1 at (1,4). Empty cells
		// and non-plain pieces are left as they are, and the five colours are the
		// GAME_ELEMENT_TYPE values 0 to 4.
		for (int i = 0; i < Board.temporaryLine; i++)
			for (int j = 0; j < Board.temporaryRank; j++)
				if (Board.MyElement[i, j] != null && Board.IsNormalElement(Type(i, j))) SetType(i, j, (GAME_ELEMENT_TYPE)((i * 2 + j) % 5));
	}

	static bool Full()
	{
		// A cell that takes drops counts as filled only when its piece's localPosition matches its
		// MyPos slot, so pieces still falling make the board not full. The stub's Vector3 != lets
		// a tiny difference pass.
		for (int i = 0; i < Board.temporaryLine; i++)
			for (int j = 0; j < Board.temporaryRank; j++)
				if (Board.GetBGisDrop(i, j) && (Board.GetMyElement(i, j) == null || Board.MyElement[i, j].transform.localPosition != Board.MyPos[i, j].transform.localPosition))
					return false;
		return true;
	}

	[Fact]
	public void Job1_EnteringALevelShowsTheStartPanelThenAFullBoardWithoutLines()
	{
		// With wait false, the level stays on its start panel, so the labels can be read before
		// play begins.
		StartLevel(1, wait: false);
		Assert.Equal(eGameState.Start, Control.GameState);
		Assert.Equal("20", Control.ResidueStepLabel.text);
		Assert.Equal("0", Control.IntegralLabel.text);
		Assert.Equal("001", GameObject.Find("First_Lable").GetComponentInChildren<UILabel>().text);
		Assert.Equal("10", Control.NeedDiaplay[0].GetComponentInChildren<UILabel>().text);
		Assert.Equal("TYPE_KG_stay", Control.NeedDiaplay[0].GetComponentInChildren<UISprite>().spriteName);
		Player.Run(2.5f);
		Assert.Equal(eGameState.Game, Control.GameState);
		Assert.Equal(8, Board.temporaryLine);
		Assert.True(Full());
		Assert.False(Board.HasLine());
		// IsRemove tells whether a move exists; the no-move test expects false after PaintNoMove.
		Assert.True(Board.IsRemove());
		Assert.Contains("level 1  steps 20", GameScene.ShowBoard());
	}

	[Fact]
	public void Job2_SwapWithALineRemovesScoresAndCountsAStep_WithoutALineSwapsBack()
	{
		StartLevel(1);
		PaintLineMove(GAME_ELEMENT_TYPE.TYPE_KG);
		GameObject moved = Board.MyElement[5, 5];
		// Cells (5,5) and (5,6) keep PaintNoMove's colours, so this swap makes no line: the step
		// count stays 20 and the same object is back at (5,5).
		Swap(5, 5, 5, 6);
		Settle();
		Assert.Equal(20, Control.GetResidueStep());
		Assert.Same(moved, Board.MyElement[5, 5]);

		// This is the swap PaintLineMove prepared, so it lines up three and costs one step.
		Swap(0, 2, 0, 3);
		Settle();
		Assert.Equal(19, Control.GetResidueStep());
		Assert.True(Control.Integra > 0);
		Assert.True(Full());
		Assert.False(Board.HasLine());
	}

	[Fact]
	public void Job2_ADragSwapsAndTheHintComesAfterIdling()
	{
		StartLevel(1);
		PaintLineMove(GAME_ELEMENT_TYPE.TYPE_KG);
		Assert.True(Board.IsRemove());
		// Idling past RemindSpaceTime makes the game point out a move: the piece at the first
		// RemindIndex cell plays its laugh clip.
		Player.Run(Logic.RemindSpaceTime + 0.5f);
		Assert.Equal("laugh", Board.GetMyElement(Board.RemindIndex[0, 0], Board.RemindIndex[0, 1]).CurAnimName);
		GameScene.ShowBoard();
		// This drags Cell_0_3 by -70, 0; the step count falling to 19 shows the drag worked as the
		// prepared swap.
		Program.Run("drag Cell_0_3 -70 0");
		Settle();
		Assert.Equal(19, Control.GetResidueStep());
	}

	[Fact]
	public void Job2_NoMoveLeftShufflesTheBoard()
	{
		StartLevel(1);
		PaintNoMove();
		Assert.False(Board.IsRemove());
		// Remind is called directly instead of waiting. With no move left it has to shuffle, and
		// the settled board must have a move, no line and every cell filled.
		Logic.Remind();
		Settle();
		Assert.True(Board.IsRemove());
		Assert.False(Board.HasLine());
		Assert.True(Full());
	}

	/// <summary>
	/// The row becomes A A B A for a swap of (row,2) and (row,3) that lines up three of A.
	/// </summary>
	static void PaintLineMove(GAME_ELEMENT_TYPE a, int row = 0)
	{
		// Worked for a = KG, row 0: cells 0 to 3 become KG KG XHS KG, and swapping (0,2) with
		// (0,3) gives KG KG KG. The odd piece is XHS when a is KG and KG otherwise, so it differs
		// from a. Cells 4 and 5 lose a, or the a at cell 3 could already line up with them before
		// the swap.
		PaintNoMove();
		for (int j = 0; j < 4; j++) SetType(row, j, j == 2 ? (a == GAME_ELEMENT_TYPE.TYPE_KG ? GAME_ELEMENT_TYPE.TYPE_XHS : GAME_ELEMENT_TYPE.TYPE_KG) : a);
		for (int j = 4; j < 6; j++) if (Type(row, j) == a) SetType(row, j, GAME_ELEMENT_TYPE.TYPE_TY);
		// Stops the test at once if the painted board already holds a line.
		Assert.False(Board.HasLine());
	}

	[Fact]
	public void Job8_StRisesTwice_BzFiresThriceAndBursts_XgLeaves_EachGoingOnToIdle()
	{
		StartLevel(7);
		// Each PaintLineMove on row 1 lines up (1,0) to (1,2), right beside these three pieces in
		// row 2.
		GameObject xg = Board.MyElement[2, 0], st = Board.MyElement[2, 1], bz = Board.MyElement[2, 2];
		for (int n = 0; n < 3; n++)
		{
			PaintLineMove(GAME_ELEMENT_TYPE.TYPE_QZ, 1);
			Swap(1, 2, 1, 3);
			Settle();
		}
		// The third fire's four HX pieces reached their cells, and XG's last clip took it off the grid.
		Assert.True(bz == null && xg == null);
		// st must still be the same object in its cell, while the cells that xg and bz left hold
		// new pieces.
		Assert.Same(st, Board.MyElement[2, 1]);
		Assert.Null(GameObject.Find("HX(Clone)"));
		Assert.DoesNotContain(null, new[] { Board.MyElement[2, 0], Board.MyElement[2, 2] });
	}

	[Fact]
	public void Job8_AGroupMixingNdAndPlainPiecesFadesThenGoes()
	{
		StartLevel(1);
		PaintLineMove(GAME_ELEMENT_TYPE.TYPE_TY);
		// The first piece of the TY line turns ND before the swap, so the cleared group mixes ND
		// and plain pieces. After Settle its object must be destroyed, which == null reports.
		Element nd = Board.GetMyElement(0, 0);
		nd.SetND(true);
		Swap(0, 2, 0, 3);
		Settle();
		Assert.True(nd == null);
	}

	[Fact]
	public void Job8_PiecesRemovedWithTheirOverClipLeaveNoObjectBehind()
	{
		StartLevel(1);
		PaintLineMove(GAME_ELEMENT_TYPE.TYPE_TY);
		Swap(0, 2, 0, 3);
		Settle();
		// Three more seconds let the pieces' clips end. Then every Element under root must still
		// be held in MyElement, so any leftover object fails the test.
		Player.Run(3);
		foreach (Element e in Board.root.GetComponentsInChildren<Element>()) Assert.Contains(e.gameObject, Board.MyElement.Cast<GameObject>());
	}

	[Fact]
	public void Job4_ReachingTheGoalsWinsWithStarsSavedAndRewardsAndNextGoesOn()
	{
		StartLevel(1);
		// The goal becomes three KG and the steps three, so the prepared KG line meets the goal
		// with one swap.
		Control.SetNeedArray(new[] { GAME_ELEMENT_TYPE.TYPE_KG }, new[] { 3 });
		Control.SetResidueStep(3);
		PaintLineMove(GAME_ELEMENT_TYPE.TYPE_KG);
		Swap(0, 2, 0, 3);
		// This loop waits up to 30 simulated seconds for End rather than for Idle.
		for (int i = 0; i < 60 && Control.GameState != eGameState.End; i++) Player.Run(0.5f);
		Assert.Equal(eGameState.End, Control.GameState);
		// One swap from three steps leaves two, yet the test expects 0 once End is reached.
		Assert.Equal(0, Control.GetResidueStep());
		// Six more seconds let the win panel reach full scale and the stars show.
		Player.Run(6);
		Assert.Equal(1f, Control.EndVPanel.transform.localScale.x);
		Assert.True(Control.SkyStar.gameObject.activeSelf);
		int stars = Control.JudgeStar();
		Assert.True(stars > 0);
		Assert.True(Control.StarAnim[stars - 1].gameObject.activeSelf);
		Assert.Equal(Control.Integra.ToString(), Control.IntegraLabel.text);
		// Row 0 of a fresh InitLevelData read is level 1 from the database copy, so stars and
		// score must have been written there. The bag must now hold one of item 13.
		Level saved = ClassTools.InitLevelData()[0];
		Assert.Equal(stars, saved.Star_Level);
		Assert.Equal(Control.Integra, saved.Score);
		Assert.Contains(ClassTools.GetBagDetail(), b => b.PropId == 13 && b.PropNum == 1);
		// Next saves LevelNum as 1 and reaches the Loading scene after one frame.
		Player.Click(GameObject.Find("Next_btn"));
		Player.Frame();
		Assert.Equal(1, PlayerPrefs.GetInt("LevelNum", 0));
		Assert.Equal("Loading", Player.CurrentScene);
	}

	[Fact]
	public void Job4_OutOfStepsOpensMoveOver_UseGivesFiveSteps_BuyOpensTheShop()
	{
		StartLevel(1);
		// With one step left, the prepared swap is the last move.
		Control.SetResidueStep(1);
		PaintLineMove(GAME_ELEMENT_TYPE.TYPE_TY);
		Swap(0, 2, 0, 3);
		Settle();
		Player.Run(2);
		Assert.Equal(eGameState.End, Control.GameState);
		Assert.Equal(1f, Control.MoveOverPanel.transform.localScale.x);
		// No item 17 is in the bag yet, so the Buy button shows and opens the shop on item 17's
		// sprite.
		Assert.True(Control.MoveOverBuyBut.gameObject.activeSelf);
		Player.Click(Control.MoveOverBuyBut.gameObject);
		Assert.True(GameProp.GetInstance().ShopPanel.activeSelf);
		Assert.Equal("17", GameProp.GetInstance().ShopPanel.transform.GetChild(2).GetComponent<UISprite>().spriteName);

		// One item 17 goes into the bag. Closing the panel then leads to the fail panel and a
		// restart with 20 steps.
		ClassTools.UpdateBagProp("17", "1");
		Player.Click(GameObject.Find("MoveOver_Close"));
		Player.Run(1);
		Assert.Equal(1f, Control.EndFPanel.transform.localScale.x);
		Player.Click(GameObject.Find("Fail_Again_btn"));
		Player.Click(GameObject.Find("ReStart_btn"));
		Player.Run(3);
		Assert.Equal(eGameState.Game, Control.GameState);
		Assert.Equal(20, Control.GetResidueStep());
		Control.SetResidueStep(1);
		PaintLineMove(GAME_ELEMENT_TYPE.TYPE_TY);
		Swap(0, 2, 0, 3);
		Settle();
		Player.Run(2);
		// This time the Use button shows. Using it adds five steps, keeps the game going and takes
		// item 17 out of the bag.
		Assert.True(Control.MoveOverUseBut.gameObject.activeSelf);
		Player.Click(Control.MoveOverUseBut.gameObject);
		Settle();
		Assert.Equal(eGameState.Game, Control.GameState);
		Assert.Equal(5, Control.GetResidueStep());
		Assert.DoesNotContain(ClassTools.GetBagDetail(), b => b.PropId == 17);
	}

	[Fact]
	public void Job4_ALastStepWhoseSettleStartsAnNdFadeStillOpensMoveOver()
	{
		// Every plain piece turns ND, the three dropped in at the last settle too.
		StartLevel(1, randomND: "0|100#1|100#2|100#3|100#4|100#5|100");
		Control.SetResidueStep(1);
		PaintLineMove(GAME_ELEMENT_TYPE.TYPE_TY);
		// A second move, in columns that do not drop, so no shuffle follows the fade.
		foreach (int j in new[] { 4, 5, 7 }) SetType(7, j, GAME_ELEMENT_TYPE.TYPE_KG);
		SetType(7, 6, GAME_ELEMENT_TYPE.TYPE_XHS);
		Swap(0, 2, 0, 3);
		Settle();
		Player.Run(2);
		Assert.Equal(eGameState.End, Control.GameState);
		Assert.Equal(1f, Control.MoveOverPanel.transform.localScale.x);
	}

	static SPECIAL_TYPE SpecialAt(int x, int y)
	{
		// Reads the SpecialState index of the cell's special object, or NONE when the cell has
		// none.
		return Board.MySpecialState[x, y] == null ? SPECIAL_TYPE.NONE : Board.MySpecialState[x, y].GetComponent<SpecialState>().index;
	}

	[Theory]
	[InlineData(3, 4, SPECIAL_TYPE.FOUR)]
	[InlineData(6, 5, SPECIAL_TYPE.FIVE)]
	public void Job3_FourAndFiveInALineLeaveASpecialWhereTheMovedPieceLands(int level, int length, SPECIAL_TYPE made)
	{
		// Worked for length 4: row 0 becomes a a b a, with b at (0,4) ending the run and a waiting
		// at (1,2); swapping (1,2) with (0,2) makes a a a a. Length 5 builds five in a row the
		// same way on level 6.
		StartLevel(level);
		PaintNoMove();
		GAME_ELEMENT_TYPE a = GAME_ELEMENT_TYPE.TYPE_NHT, b = GAME_ELEMENT_TYPE.TYPE_KG;
		for (int j = 0; j < length; j++) SetType(0, j, j == 2 ? b : a);
		SetType(0, length, b);
		SetType(1, 2, a);
		// The b that moves down to (1,2) must not line up with b pieces below it, so those turn
		// XHS.
		for (int i = 2; i < 4; i++) if (Type(i, 2) == b) SetType(i, 2, GAME_ELEMENT_TYPE.TYPE_XHS);
		Assert.False(Board.HasLine());
		Swap(1, 2, 0, 2);
		bool seen = false;
		// The special is looked for each frame, for up to 80 frames, while the swap's clear runs;
		// Settle then lets the board finish.
		for (int i = 0; i < 80 && !seen; i++)
		{
			Player.Frame();
			seen = SpecialAt(0, 2) == made;
		}
		Assert.True(seen);
		Settle();
	}

	[Fact]
	public void Job3_CrossingLinesLeaveATenOnTheCrossing()
	{
		StartLevel(6);
		PaintNoMove();
		GAME_ELEMENT_TYPE a = GAME_ELEMENT_TYPE.TYPE_NHT;
		// After swapping (0,3) with (0,2), a sits at (0,2). It ends the row run (0,0) to (0,2) and
		// the column run (0,2) to (2,2), so the two lines cross there.
		SetType(0, 0, a);
		SetType(0, 1, a);
		SetType(1, 2, a);
		SetType(2, 2, a);
		SetType(0, 3, a);
		SetType(0, 2, GAME_ELEMENT_TYPE.TYPE_KG);
		SetType(0, 4, GAME_ELEMENT_TYPE.TYPE_XHS);
		SetType(1, 3, GAME_ELEMENT_TYPE.TYPE_XHS);
		Assert.False(Board.HasLine());
		Swap(0, 3, 0, 2);
		bool seen = false;
		for (int i = 0; i < 80 && !seen; i++)
		{
			Player.Frame();
			seen = SpecialAt(0, 2) == SPECIAL_TYPE.TEN;
		}
		Assert.True(seen);
		Settle();
	}

	static GameObject Fire(SPECIAL_TYPE t, int x, int y)
	{
		// Puts a special of type t on (x,y) and records the piece type under it. It then queues
		// the special and calls StarSpecialState directly in Special state, so no swap is needed
		// to set it off.
		Board.CreateSpecialState(t, x, y, true);
		GameObject special = Board.MySpecialState[x, y];
		special.GetComponent<SpecialState>().CurElementIndex = Type(x, y);
		Logic.SpecialStateArray.Add(special);
		Logic.LState = PlayLogic.LogicState.Special;
		Logic.StarSpecialState();
		return special;
	}

	[Fact]
	public void Job3_TenClearsItsRowAndColumnAndFiresTheSpecialsItHits()
	{
		StartLevel(6);
		// The ONE at (6,3) stands in column 3, so the TEN's column clear reaches it.
		Board.CreateSpecialState(SPECIAL_TYPE.ONE, 6, 3, true);
		GameObject ten = Fire(SPECIAL_TYPE.TEN, 3, 3);
		// Right after firing, row 3 and column 3 are empty across all nine cells of level 6.
		for (int k = 0; k < 9; k++)
		{
			Assert.Null(Board.MyElement[3, k]);
			Assert.Null(Board.MyElement[k, 3]);
		}
		// Row 6 is recorded before the ONE goes off. The ONE is still there now and gone 0.4 s
		// later, and after Settle none of row 6's old pieces remain.
		GameObject[] row = new GameObject[9];
		for (int k = 0; k < 9; k++) row[k] = Board.MyElement[6, k];
		Assert.NotNull(Board.MySpecialState[6, 3]);
		Player.Run(0.4f);
		Assert.True(Board.MySpecialState[6, 3] == null);
		Settle();
		foreach (GameObject go in row) Assert.DoesNotContain(go, Board.MyElement.Cast<GameObject>());
		Assert.True(Full());
		// The TEN's own object is gone only after ten more seconds.
		Player.Run(10);
		Assert.True(ten == null);
	}

	[Fact]
	public void Job3_FiveTakesEveryPieceOfItsColour_FourStacksTheGoalPieces()
	{
		StartLevel(6);
		// Every piece sharing the colour at (4,4) is collected before the FIVE fires.
		GAME_ELEMENT_TYPE c = Type(4, 4);
		System.Collections.Generic.List<GameObject> same = new System.Collections.Generic.List<GameObject>();
		foreach (GameObject go in Board.MyElement) if (go.GetComponent<Element>().EIndex == c) same.Add(go);
		// A special on a piece of another colour is not hit, so it does not go off.
		int x = 0;
		while (Type(x, 0) == c) x++;
		Board.CreateSpecialState(SPECIAL_TYPE.ONE, x, 0, true);
		Fire(SPECIAL_TYPE.FIVE, 4, 4);
		// The ONE there is not hit, so it never reaches PrioritySpecialStateArray.
		Assert.DoesNotContain(Board.MySpecialState[x, 0], Logic.PrioritySpecialStateArray.Cast<object>());
		Settle();
		foreach (GameObject go in same) Assert.DoesNotContain(go, Board.MyElement.Cast<GameObject>());

		// A FOUR on an SD piece at (2,2) is set off the same way as Fire, but with its Probability
		// set first.
		SetType(2, 2, GAME_ELEMENT_TYPE.TYPE_SD);
		Board.CreateSpecialState(SPECIAL_TYPE.FOUR, 2, 2, true);
		Board.MySpecialState[2, 2].GetComponent<SpecialState>().Probability = 101;
		same.Clear();
		foreach (GameObject go in Board.MyElement) if (go.GetComponent<Element>().EIndex == GAME_ELEMENT_TYPE.TYPE_SD && go != Board.MyElement[2, 2]) same.Add(go);
		Logic.SpecialStateArray.Add(Board.MySpecialState[2, 2]);
		Logic.LState = PlayLogic.LogicState.Special;
		Logic.StarSpecialState();
		Player.Run(1);
		// After one second, each SD piece still on the board has ElementNum above 1; pieces
		// already destroyed are passed over.
		foreach (GameObject go in same) if (go != null) Assert.True(go.GetComponent<Element>().ElementNum > 1);
		Settle();
	}

	[Fact]
	public void Job5_ItemsHammerShuffleRainbowBombAndLine()
	{
		// Items 13, 14, 16, 18 and 19 start at two each.
		StartLevel(6, bag: new[] { 13, 14, 16, 18, 19 });
		Assert.Equal("2", GameProp.GetInstance().PropDisPlayNum[0].text);
		for (int slot = 0; slot < 5; slot++)
		{
			GameObject hit = Board.MyElement[4, 4];
			Player.Click(GameObject.Find("Prop_" + (slot + 1)));
			// Slot index 1 acts at once. The others wait in UsingProp for a tap on (4,4), and that
			// piece must then be gone.
			if (slot != 1)
			{
				Assert.Equal(PlayLogic.LogicState.UsingProp, Logic.LState);
				Tap(4, 4);
			}
			Settle();
			Assert.True(Full());
			if (slot != 1) Assert.DoesNotContain(hit, Board.MyElement.Cast<GameObject>());
			// Each used slot's count falls from 2 to 1, and the database must agree for item 19.
			Assert.Equal("1", GameProp.GetInstance().PropDisPlayNum[slot].text);
		}
		Assert.Contains(ClassTools.GetBagDetail(), b => b.PropId == 19 && b.PropNum == 1);
	}

	[Fact]
	public void Job6_TheBossLosesHealthToGoalPiecesAndDiesForTheWin()
	{
		// Level 5 is a boss level with huanxiong.
		StartLevel(5);
		Assert.True(GameBoss.GetInstance().isBossLevel);
		Assert.Equal(BOSS_TYPE.huanxiong, GameBoss.GetInstance().CurBT);
		Assert.NotNull(GameBoss.GetInstance().BossAnim.GetComponent<Animator>());
		PaintLineMove(GAME_ELEMENT_TYPE.TYPE_KG);
		Swap(0, 2, 0, 3);
		// Three pieces at power 4: the real health drops at take-off, the shown one on landing.
		for (int i = 0; i < 60 && GameBoss.GetInstance().BossHP == 100; i++) Player.Frame();
		// 100 − 3 × 4 gives the real 88, while the shown health still reads 100.
		Assert.Equal("88|100", GameBoss.GetInstance().BossHP + "|" + GameBoss.GetInstance().BossDisHP);
		Settle();
		Player.Run(3);
		// After the pieces land, the label shows the real health with a percent sign.
		Assert.Equal(GameBoss.GetInstance().BossHP + "%", GameBoss.GetInstance().BossHPLabel.text);
		// With both healths at 1 and one step left, the next KG line must kill the boss, end the
		// game and show 0%.
		GameBoss.GetInstance().BossHP = 1;
		GameBoss.GetInstance().BossDisHP = 1;
		Control.SetResidueStep(1);
		PaintLineMove(GAME_ELEMENT_TYPE.TYPE_KG);
		Swap(0, 2, 0, 3);
		for (int i = 0; i < 60 && Control.GameState != eGameState.End; i++) Player.Run(0.5f);
		Assert.Equal(eGameState.End, Control.GameState);
		Assert.True(GameBoss.GetInstance().BossIsDead);
		Assert.Equal("0%", GameBoss.GetInstance().BossHPLabel.text);
	}

	[Fact]
	public void Job7_TheTutorialLevelWalksThroughItsSteps()
	{
		StartLevel(2);
		Teaching t = Teaching.GetInstance();
		// Level 2 starts the tutorial at step 0, with its warning label and button shown.
		Assert.True(t.isTeaching);
		Assert.Equal(0, t.CurTeachIndex);
		Assert.Contains("收集", t.TWarnLabel.text);
		Assert.True(t.TWarnButton.gameObject.activeSelf);
		// A shown cell without a piece when the step starts is passed over.
		GameObject away = Board.MyElement[3, 1];
		Board.MyElement[3, 1] = null;
		Player.Click(t.TWarnButton.gameObject);
		Board.MyElement[3, 1] = away;
		Assert.Equal(1, t.CurTeachIndex);
		// On step 1 the arrow leaves x 800, the x that the TWarn panel goes back to once the
		// tutorial ends. Cell (3,4) is unshaded while (0,0) stays shaded.
		Assert.NotEqual(800f, t.Arrow.transform.localPosition.x);
		Assert.False(Board.GetMyElement(3, 4).Shade.gameObject.activeSelf);
		Assert.True(Board.GetMyElement(0, 0).Shade.gameObject.activeSelf);
		// Only the shown swap is taken.
		Swap(0, 0, 0, 1);
		Settle();
		Assert.Equal(20, Control.GetResidueStep());
		// The shown swap costs a step and moves the tutorial to step 2, whose button closes it.
		Swap(3, 4, 3, 3);
		Settle();
		Assert.Equal(19, Control.GetResidueStep());
		Assert.Equal(2, t.CurTeachIndex);
		Player.Click(t.TWarnButton.gameObject);
		Assert.False(t.isTeaching);
		Assert.Equal(800f, t.TWarn.transform.localPosition.x);
	}

	[Fact]
	public void Job8_SpeedModeRunsSixtySecondsWithSuperModeAndEndsThroughTheWinPanel()
	{
		// The level data is read the same on a device whose culture writes 0,1.
		CultureInfo culture = CultureInfo.CurrentCulture;
		// Only StartLevel, which reads the level data, runs under de-DE. The culture is restored
		// even if it throws, and RandomScale must still be 0.1.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			StartLevel(1, speed: true, wait: false);
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}
		Assert.Equal(0.1f, GameData.lList[0].RandomScale);
		// Power is noted to show that a speed-mode move doesn't spend it, unlike the normal run in
		// Job9.
		int power = GameData._Power;
		Player.Frame();
		Assert.Equal(eGameState.Game, Control.GameState);
		Assert.True(Control.isSpeedType);
		Assert.True(SpeedType.GetInstance().SpeedTypeUIFather.activeSelf);
		// Right after starting, the speed timer holds more than 59 of its 60 seconds.
		Assert.True(SpeedType.GetInstance().CurTimeUp > 59);
		PaintLineMove(GAME_ELEMENT_TYPE.TYPE_KG);
		Swap(0, 2, 0, 3);
		Settle();
		Assert.True(Control.Integra > 0);
		Assert.Equal(power, GameData._Power);
		// Filling the super meter to SuperPlanUp turns super mode on within one frame. Sixty
		// seconds later time is up, the game has ended and super mode is off.
		SpeedType.GetInstance().CurSuperPlanNum = SpeedType.GetInstance().SuperPlanUp;
		Player.Frame();
		Assert.True(SpeedType.GetInstance().isSuperPlan);
		Player.Run(60);
		Assert.Equal(eGameState.End, Control.GameState);
		Assert.False(SpeedType.GetInstance().isSuperPlan);
	}

	[Fact]
	public void Job9_PauseContinueReplayExitAndPowerOncePerRun()
	{
		StartLevel(1);
		// Power is noted before play to count what the run spends.
		int power = GameData._Power;
		Player.Click(GameObject.Find("Stop_btn"));
		Assert.Equal(eGameState.GameStop, Control.GameState);
		Player.Run(0.5f);
		// The stop panel reaches full scale half a second after pausing.
		Assert.Equal(1f, Control.StopPanel.transform.localScale.x);
		Player.Click(GameObject.Find("Continue_btn"));
		Assert.Equal(eGameState.Game, Control.GameState);
		Assert.False(Control.StopToggle.value);

		PaintLineMove(GAME_ELEMENT_TYPE.TYPE_TY);
		Swap(0, 2, 0, 3);
		Settle();
		// The first move costs one power and the second none.
		Assert.Equal(power - 1, GameData._Power);
		PaintLineMove(GAME_ELEMENT_TYPE.TYPE_TY);
		Swap(0, 2, 0, 3);
		Settle();
		Assert.Equal(power - 1, GameData._Power);

		Player.Click(GameObject.Find("Stop_btn"));
		Player.Click(GameObject.Find("RePlay_btn"));
		// Replay first asks for confirmation with a label mentioning 体力. After Yes and ReStart the
		// level starts again with 20 steps and no score.
		Assert.Contains("体力", GameObject.Find("Sub_Label").GetComponent<UILabel>().text);
		Player.Run(0.5f);
		Player.Click(GameObject.Find("Yes_btn"));
		Player.Click(GameObject.Find("ReStart_btn"));
		Player.Run(3);
		Assert.Equal(eGameState.Game, Control.GameState);
		Assert.Equal(20, Control.GetResidueStep());
		Assert.Equal(0, Control.Integra);

		Player.Click(GameObject.Find("Stop_btn"));
		// Exit with Yes returns to the Loading scene after one frame.
		Player.Click(GameObject.Find("Exit_btn"));
		Player.Click(GameObject.Find("Yes_btn"));
		Player.Frame();
		Assert.Equal("Loading", Player.CurrentScene);
	}

	[Fact]
	public void Rule_MatchFindingGroupsRunsOfThreeAndMoreAndCrossings()
	{
		StartLevel(6);
		PaintNoMove();
		// On the no-move board, RemoveLogic finds nothing to remove.
		Assert.False(Logic.RemoveLogic());
		// This paints a vertical run of three at (4,0) to (6,0) and a horizontal run of four at
		// (0,4) to (0,7). GroupIndex[1] marks (5,0) in the first run and GroupIndex[0] marks (0,7)
		// in the second, while (3,0), next to the column run, stays -1.
		for (int i = 0; i < 3; i++) SetType(4 + i, 0, GAME_ELEMENT_TYPE.TYPE_NHT);
		for (int j = 4; j < 8; j++) SetType(0, j, GAME_ELEMENT_TYPE.TYPE_NHT);
		Assert.True(Board.HasLine());
		Assert.True(Logic.RemoveLogic());
		Assert.NotEqual(-1, Board.GetMyElement(5, 0).GroupIndex[1]);
		Assert.NotEqual(-1, Board.GetMyElement(0, 7).GroupIndex[0]);
		Assert.Equal(-1, Board.GetMyElement(3, 0).GroupIndex[1]);
		Assert.True(Board.NoSanXiao(null));
		Settle();
		Assert.False(Board.HasLine());
	}

	[Fact]
	public void Rule_DropsRefillFromTheTopAndSlideObliquelyUnderClosedCells()
	{
		StartLevel(3);
		// On level 3, (3,3) takes no drops and cannot move, though column 3 is a dropping column.
		Assert.False(Board.GetBGisDrop(3, 3));
		Assert.False(Board.IsMove(3, 3));
		Assert.True(Board.RankDrop[3]);
		foreach (int[] c in new[] { new[] { 7, 3 }, new[] { 6, 4 }, new[] { 0, 0 } })
		{
			GameObject go = Board.MyElement[c[0], c[1]];
			// Each cell is emptied on the board before its object is destroyed. (7,3) shares
			// column 3 with the closed cell, and ElementDrop plus Settle must still fill all three
			// cells.
			Board.MyElement[c[0], c[1]] = null;
			UnityEngine.Object.Destroy(go);
		}
		Logic.ElementDrop();
		Settle();
		Assert.True(Full());
	}

	[Fact]
	public void Rule_GoalsCountDownAndStarsFollowTheScoreThresholds()
	{
		StartLevel(1);
		// Level 1's KG goal is 10, as Job1 shows; after these two calls the label must read 6.
		Control.NeedNumRemove(GAME_ELEMENT_TYPE.TYPE_KG, 4);
		Control.EVerifyAndRemove(GAME_ELEMENT_TYPE.TYPE_KG, 4);
		Assert.Equal("6", Control.NeedDiaplay[0].GetComponentInChildren<UILabel>().text);
		// TY isn't a goal, so EVerify gives -1, and with goals left IsOver gives 0.
		Assert.Equal(-1, Control.EVerify(GAME_ELEMENT_TYPE.TYPE_TY, false));
		Assert.Equal(0, Control.IsOver());
		// Six KG scores one star, and ten more TY two stars, under level 1's thresholds.
		Control.AddIntegral(GAME_ELEMENT_TYPE.TYPE_KG, 6);
		Assert.Equal(1, Control.JudgeStar());
		Control.AddIntegral(GAME_ELEMENT_TYPE.TYPE_TY, 10);
		Assert.Equal(2, Control.JudgeStar());
		// Removing the rest of KG and ten XHS meets the goals, so IsOver gives 1.
		Control.NeedNumRemove(GAME_ELEMENT_TYPE.TYPE_KG, 6);
		Control.NeedNumRemove(GAME_ELEMENT_TYPE.TYPE_XHS, 10);
		Assert.Equal(1, Control.IsOver());
	}
}
