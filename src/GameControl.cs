/*
 * Runs one level of a match-three game. GameInit reads the level's step limit, goal types and
 * counts, boss power and star thresholds from GameData. It then builds the goal icons, resets the
 * score and initialises the boss, prop, teaching and map singletons. During play, other code
 * reports clears through AddIntegral, EVerifyAndRemove and NeedNumRemove and spends steps through
 * ResidueStepPlusOne. IsOver then weighs goals, boss HP and steps, and EndPanelOpen shows the
 * result. GameState, mostly changed through SetGameState, decides whether pausing, restarting and
 * showing special effects are allowed.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameControl : MonoBehaviour
{
    /// <summary>
    /// Set to the scene component in Awake; other classes and AgainDetection reach this controller
    /// through GetInstance.
    /// </summary>
    private static GameControl Instance;
    public static GameControl GetInstance() { if (Instance == null) Instance = new GameControl(); return Instance; }

    void Awake()
    {
        Instance = this;
    }


    // 当前游戏状态
    public eGameState GameState;

    // 主锁
    public TweenPosition LockPanel;
    // 暂停界面
    public TweenScale StopPanel;
    // 开始界面
    public TweenPosition StarPanel;

    /// <summary>
    /// Parent of the goal icons on the start panel; SetNeedArray empties it and refills it on every
    /// GameInit.
    /// </summary>
    public GameObject StarNeedF;

    // 成功结束界面
    public UIPanel EndVPanel;
    // 失败结束界面
    public UIPanel EndFPanel;

    // 步数下落界面
    public UIPanel MoveOverPanel;

    /// <summary>
    /// EndPanelOpen shows only one of these two buttons: Use when the bag holds an Add5Step prop,
    /// Buy otherwise.
    /// </summary>
    public UIButton MoveOverUseBut;
    public UIButton MoveOverBuyBut;

    public TweenPosition CheckOutPanel;
    public UIToggle MusicToggle;
    public UIToggle SoundToggle;
    public UIButton NextButton;
    private EventDelegate TemporaryDelegate;

    // 关卡序号
    public int LevelIndex;


    /// <summary>
    /// 速度模式
    /// </summary>
    public bool isSpeedType;

    /// <summary>
    /// 速度模式使用的道具
    /// </summary>
    public SPEED_PROP_TYPE[] SpeedUseProp;

    /// <summary>
    /// 速度模式使用定点下落
    /// </summary>
    public bool isUseFixDrop;

    /// <summary>
    /// 是否消耗普通模式体力
    /// </summary>
    [HideInInspector]
    public bool isMinusPower = false;

    // 关卡剩余步数
    public UILabel ResidueStepLabel;
    /// <summary>
    /// Can drop below zero through ResidueStepPlusOne; the label clamps to "0", and IsOver treats
    /// any value of 0 or less as out of steps.
    /// </summary>
    private int ResidueStep;

    /// <summary>
    /// This prefab is instantiated for both the in-game goal icons under NeedPos and the
    /// start-panel icons under StarNeedF.
    /// </summary>
    public GameObject NeedElement;
    public Transform NeedPos;

    // 过关所需要的物品<位置，图片>
    public Element[] NeedDiaplay;
    // 过关所需要的物品
    public GAME_ELEMENT_TYPE[] NeedArray;
    // 过关所需要的物品数量
    private int[] NeedNum;
    // 过关所需物品数量显示
    private int[] NeedNumDisplay;


    /// <summary>
    /// BOSS血量
    /// </summary>
    public float[] BossPower;
    
    /// <summary>
    /// 关卡结束要显示的动画
    /// </summary>
    public TweenScale[] StarAnim;

    /// <summary>
    /// Index of the next StarAnim that PlayStarAnim reveals; it goes back to 0 once every earned
    /// star has been shown.
    /// </summary>
    private int CurStarIndex = 0;

    public AllOverTheSkyStar SkyStar;

    /// <summary>
    /// 积分显示
    /// </summary>
    public UILabel IntegraLabel;

    /// <summary>
    /// Score count-up state: TagIntegra is the target, CurIntegra is the value shown so far, and
    /// isFadeAddIntegra keeps the count-up running in Update.
    /// </summary>
    private int TagIntegra = 0;

    private int CurIntegra = 0;

    private bool isFadeAddIntegra = false;

    //////////////////////////////////////////////////////////////////////////
    /// 复活界面

    public UIToggle StopToggle;
    /// <summary>
    /// Played forward by AgainDetection when the player still has power to start another run.
    /// </summary>
    public TweenScale ReStartPanel;
    //////////////////////////////////////////////////////////////////////////
    /// 顶部动画界面

    [HideInInspector]
    public int Integra;
    /// <summary>
    /// IntegralLabel shows the live score during play, IntegraMul scales every gain in AddIntegral,
    /// and each GameIntegralStar entry is the top-bar star for one star level.
    /// </summary>
    public UILabel IntegralLabel;
    public float IntegraMul;
    public TweenScale[] GameIntegralStar;

    public UILabel[] LevelDisplay;

    public UITexture texture;
    /// <summary>
    /// RanDom_Bg picks one of these four names under Resources/GameBG.
    /// </summary>
    private string[] textureStr = new string[4] { "bg_1", "bg_2", "bg_3", "bg_4" };
    // Use this for initialization
    void Start()
    {
        // Order matters: the background and music toggles are set first, then GameInit builds the
        // level, and only normal mode then fills the start panel through LevelManage.
        Application.targetFrameRate = 40;
        GameState = eGameState.Start;

        RanDom_Bg();
        SetMusic(GameMusic.GetInstance().IsMusic, GameMusic.GetInstance().IsSound);
        GameInit();

        if (!isSpeedType)
            LevelManage.mInstance.InitStart_Panel(GameData.Level);
    }

    void Update()
    {
        // The only work done each frame is the score count-up started by BeginFadeAddIntegra.
        IntegraFadeAddUpdate();
    }

    //////////////////////////////////////////////////////////////////////////
    /// 关卡配置 

    private int StarNeedSpace = 80;

    /// <summary>
    /// 关卡初始化
    /// </summary>
    public void GameInit()
    {
        // Cleared so that, in normal mode, the first step of a new or restarted run charges power
        // again in ResidueStepPlusOne.
        isMinusPower = false;
        isSpeedType = PropUsingCount.IsSpeed;
        SpeedType.GetInstance().Init(isSpeedType);

        // 速度模式使用的道具
        if (isSpeedType)
        {
            SpeedUseProp = PropUsingCount.Speed_PropType;
        }

        // 获取背包道具信息
        GameData.bList = ClassTools.GetBagDetail();

        // 获取关卡索引（如果速度模式取关卡1）
        LevelIndex = (GameData.Level < 1) ? 1 : GameData.Level;

        // 游戏最大步数
        SetResidueStep(isSpeedType ? 0 : GameData.lList[LevelIndex - 1].Step);

        // 关卡顶部显示
        SetLevelDisplay(LevelIndex);

        // 获取关卡数据
        GAME_ELEMENT_TYPE[] EgameArray;
        // Goal counts in the same order as EgameArray; a first entry of -1 marks a boss level.
        int[] needCounts;

        // 速度模式关卡素材配置
        if (isSpeedType)
        {
            // Speed mode uses six fixed goal types, each with count 1. SetNeedArray returns before
            // drawing icons in speed mode, so these entries mainly decide which clears EVerify
            // treats as goal clears for scoring.
            EgameArray = new GAME_ELEMENT_TYPE[6] { GAME_ELEMENT_TYPE.TYPE_KG, GAME_ELEMENT_TYPE.TYPE_XHS, GAME_ELEMENT_TYPE.TYPE_TY, GAME_ELEMENT_TYPE.TYPE_SD, GAME_ELEMENT_TYPE.TYPE_QZ, GAME_ELEMENT_TYPE.TYPE_NHT };
            needCounts = new int[6] { 1, 1, 1, 1, 1, 1 };

            // 速度模式消耗一个体力
            ClassTools.ChangePersonState("Power", "-1");

        }// 普通关卡素材配置
        else
        {
            // Level data stores goal types and counts as strings; each entry is parsed as an
            // integer and, for types, cast to the enum.
            EgameArray = new GAME_ELEMENT_TYPE[GameData.lList[LevelIndex - 1].LevelType.Length];
            for (int i = 0; i < EgameArray.Length; i++)
            {
                EgameArray[i] = (GAME_ELEMENT_TYPE)int.Parse(GameData.lList[LevelIndex - 1].LevelType[i]);
            }

            needCounts = new int[GameData.lList[LevelIndex - 1].Count.Length];
            for (int i = 0; i < needCounts.Length; i++)
            {
                needCounts[i] = int.Parse(GameData.lList[LevelIndex - 1].Count[i]);
            }

        }

        // Only levels 1 to 4 turn map features off. Levels 1 and 2 clear HaveFour, HaveFive and
        // HaveTen, level 3 clears HaveFive and HaveTen, and level 4 clears only HaveFive. No flag
        // is set to true here, so other levels keep whatever values the map already holds.
        switch (LevelIndex)
        {
            case 1:
                Map.GetInstance().HaveFour = false;
                Map.GetInstance().HaveFive = false;
                Map.GetInstance().HaveTen = false;
                break;
            case 2:
                Map.GetInstance().HaveFour = false;
                Map.GetInstance().HaveFive = false;
                Map.GetInstance().HaveTen = false;
                break;
            case 3:
                Map.GetInstance().HaveFive = false;
                Map.GetInstance().HaveTen = false;
                break;
            case 4:
                Map.GetInstance().HaveFive = false;
                break;
        }

        // Needs at least one goal count, because needCounts[0] is read without a length check.
        GameBoss.GetInstance().isBossLevel = needCounts[0] == -1;

        // 如是Boss关卡
        if (GameBoss.GetInstance().isBossLevel)
        {

            GameMusic.GetInstance().PlayBGM(MUSIC_BGM_TYPE.Boss);

            BossPower = new float[needCounts.Length];
            for (int i = 0; i < BossPower.Length; i++)
            {
                // Power strings are parsed with the invariant culture, so "1.5" reads as 1.5
                // whatever the device locale; one value is read for each goal entry.
                BossPower[i] = float.Parse(GameData.lList[LevelIndex - 1].Power[i], System.Globalization.CultureInfo.InvariantCulture);
            }
        }
        else
            GameMusic.GetInstance().PlayBGM(MUSIC_BGM_TYPE.Game);

        // Runs before the singletons' Init calls below, so they can read NeedArray and the counts
        // already in place.
        SetNeedArray(EgameArray, needCounts);

        PlayLogic.GetInstance().isOverPrize = false;


        // The boss, props, teaching and map are reset in this order on every start and restart.
        GameBoss.GetInstance().Init();
        GameProp.GetInstance().Init();
        Teaching.GetInstance().Init();
        Map.GetInstance().Init();
        ReSetIntegral();


        // Speed mode starts play at once by assigning GameState directly; normal mode goes through
        // the two-second start panel, which switches to Game in EndStarPanel.
        if (isSpeedType)
            GameState = eGameState.Game;
        else
            PlayStarPanel();

        // Hides the result-screen stars left over from a previous run.
        CheckOutInit();
    }


    /// <summary>
    /// 获取剩余步数
    /// </summary>
    /// <returns></returns>
    public int GetResidueStep() { return ResidueStep; }

    /// <summary>
    /// 设置剩余步数
    /// </summary>
    /// <param name="RS"></param>
    public void SetResidueStep(int RS) { ResidueStep = RS; ResidueStepLabel.text = RS > 0 ? RS.ToString() : "0"; }

    /// <summary>
    /// 剩余步数-1
    /// </summary>
    public void ResidueStepPlusOne()
    {
        // In normal mode power is deducted once per run, on the first step; speed mode deducts it
        // in GameInit instead.
        if (!isSpeedType && !isMinusPower)
        {
            ClassTools.ChangePersonState("Power", "-1");
            isMinusPower = true;
        }
        ResidueStep--;
        ResidueStepLabel.text = ResidueStep > 0 ? ResidueStep.ToString() : "0";
    }

    /// <summary>
    /// 设置过关需求数组
    /// </summary>
    /// <param name="array"></param>
    public void SetNeedArray(GAME_ELEMENT_TYPE[] array, int[] num)
    {
        // A length mismatch is only logged, and the method carries on with both arrays.
        if (array.Length != num.Length)
        {
            Debug.LogError("过关需求索引与过关数量长度不一样！！");
        }
        NeedArray = array;
        NeedNum = num;
        // A separate copy for display. EVerifyAndRemove lowers these shown counts, while
        // NeedNumRemove lowers NeedNum, which IsOver uses to decide a win.
        NeedNumDisplay = new int[num.Length];
        for (int i = 0; i < NeedNumDisplay.Length; i++)
        {
            NeedNumDisplay[i] = num[i];
        }


        // Destroys the icons from the previous run before building new ones, which keeps a restart
        // to one set.
        ClearObj(NeedDiaplay);

        // 速度模式没有过关显示
        if (isSpeedType)
        {
            return;
        }

        NeedDiaplay = new Element[array.Length];

        // Icon layout comes from GetNeedPosArray, which has positions only for 1 to 4 goals.
        Vector3[] pos = GetNeedPosArray(array.Length);
        for (int i = 0; i < NeedDiaplay.Length; i++)
        {
            NeedDiaplay[i] = ((GameObject)Instantiate(NeedElement)).GetComponent<Element>();
            NeedDiaplay[i].transform.parent = NeedPos.transform;
            NeedDiaplay[i].transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
            NeedDiaplay[i].transform.localPosition = pos[i];
            NeedDiaplay[i].transform.FindChild("BG").gameObject.SetActive(false);
            // A count of -1, the boss-level marker, shows no number.
            NeedDiaplay[i].GetComponentInChildren<UILabel>().text = num[i] == -1 ? string.Empty : num[i].ToString();


            // The icon sprite is named after the enum value plus "_stay".
            string spriteName = array[i].ToString();
            spriteName += "_stay";

            NeedDiaplay[i].EIndex = array[i];
            NeedDiaplay[i].GetComponentInChildren<UISprite>().spriteName = spriteName;
        }


        // Half the width of the icon row, used to centre it. For 3 icons with spacing 80:
        // (3-1)*80/2 = 80, so the icons sit at x-80, x and x+80 relative to StarNeedF.
        int length = (NeedDiaplay.Length - 1) * StarNeedSpace / 2;

        // The start-panel icons of the previous run go first, so a restart shows one row.
        ClassTools.InitUIGrid(StarNeedF);
        for (int i = 0; i < NeedDiaplay.Length; i++)
        {

            GameObject needIcon = (GameObject)Instantiate(NeedElement);
            needIcon.transform.GetComponentInChildren<UILabel>().gameObject.SetActive(false);

            needIcon.transform.parent = StarNeedF.transform;
            needIcon.transform.localPosition = new Vector3(StarNeedF.transform.localPosition.x - length + i * StarNeedSpace, 0, StarNeedF.transform.localPosition.z);
            needIcon.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);

            needIcon.GetComponentInChildren<UISprite>().spriteName = NeedDiaplay[i].EIndex.ToString() + "_stay";
        }
    }

    /// <summary>
    /// 获取过关需求数组
    /// </summary>
    /// <returns></returns>
    public GAME_ELEMENT_TYPE[] GetNeedArray() { return NeedArray; }

    /// <summary>
    /// 清楚数组元素ITEM
    /// </summary>
    /// <param name="obj"></param>
    public void ClearObj(MonoBehaviour[] obj)
    {
        // Null arrays and null entries are skipped; Unity's Destroy removes the objects at the end
        // of the frame.
        if (obj != null)
        {
            for (int i = 0; i < obj.Length; i++)
            {
                if (obj[i] != null)
                    Destroy(obj[i].gameObject);
            }
        }
    }
    /// <summary>
    /// Overload for a single component: destroys its whole GameObject if it is not null.
    /// </summary>
    public void ClearObj(MonoBehaviour obj)
    {
        if (obj != null)
            Destroy(obj.gameObject);
    }
    /// <summary>
    /// Overload for a 2D grid of components; every non-null cell's GameObject is destroyed.
    /// </summary>
    public void ClearObj(MonoBehaviour[,] obj)
    {
        if (obj != null)
        {
            for (int i = 0; i < obj.GetLength(0); i++)
            {
                for (int j = 0; j < obj.GetLength(1); j++)
                {
                    if (obj[i, j] != null)
                        Destroy(obj[i, j].gameObject);
                }
            }
        }
    }
    public void ClearObj(GameObject[,] obj)
    {
        if (obj != null)
        {
            for (int i = 0; i < obj.GetLength(0); i++)
            {
                for (int j = 0; j < obj.GetLength(1); j++)
                {
                    if (obj[i, j] != null)
                        Destroy(obj[i, j]);
                }
            }
        }
    }

    /// <summary>
    /// 过关需求摆放的位置
    /// </summary>
    /// <param name="length"></param>
    /// <returns></returns>
    public Vector3[] GetNeedPosArray(int length)
    {
        // A is the vertical and B the horizontal offset. One goal sits at the centre, two are
        // stacked, three form a triangle with one on top, and four form a 2x2 grid. Any other
        // length logs a warning and returns zero vectors, or an empty array for 0.
        float A = 20;
        float B = 22;
        Vector3[] P = new Vector3[length];
        switch (length)
        {
            case 1:
                P[0] = Vector3.zero;
                break;
            case 2:
                P[0] = new Vector3(0, A, 0);
                P[1] = new Vector3(0, -A, 0);
                break;
            case 3:
                P[0] = new Vector3(0, A, 0);
                P[1] = new Vector3(-B, -A, 0);
                P[2] = new Vector3(B, -A, 0);
                break;
            case 4:
                P[0] = new Vector3(-B, A, 0);
                P[1] = new Vector3(B, A, 0);
                P[2] = new Vector3(-B, -A, 0);
                P[3] = new Vector3(B, -A, 0);
                break;
            default:
                Debug.LogWarning("输入长度不正确应 > 0  && < 5");
                break;
        }

        return P;
    }

    /// <summary>
    /// 检查必要
    /// </summary>
    /// <returns></returns>
    public void EVerifyAndRemove(GAME_ELEMENT_TYPE index, int multiple)
    {
        // Every slot whose type matches is lowered by multiple, clamped at 0. For example, 3 left
        // minus multiple 5 gives 0. The slot's label is then updated and its click animation
        // plays.
        for (int i = 0; i < NeedArray.Length; i++)
        {
            if (index == NeedArray[i])
            {

                NeedNumDisplay[i] = NeedNumDisplay[i] - multiple < 0 ? 0 : NeedNumDisplay[i] - multiple;
                if (NeedDiaplay[i] != null)
                {
                    NeedDiaplay[i].GetComponentInChildren<UILabel>().text = NeedNumDisplay[i].ToString();
                    NeedDiaplay[i].PlayAnim("click", 1);
                }
            }
        }
    }

    /// <summary>
    /// Same clamped subtraction on the counts that IsOver checks; it touches no UI.
    /// </summary>
    public void NeedNumRemove(GAME_ELEMENT_TYPE index, int multiple)
    {
        for (int i = 0; i < NeedArray.Length; i++)
        {
            if (index == NeedArray[i])
            {
                NeedNum[i] = NeedNum[i] - multiple < 0 ? 0 : NeedNum[i] - multiple;
            }
        }
    }

    /// <summary>
    /// Returns the first slot index holding the type, or -1 if none does. Passing nd as true always
    /// gives -1.
    /// </summary>
    public int EVerify(GAME_ELEMENT_TYPE index, bool nd)
    {
        for (int i = 0; i < NeedArray.Length; i++)
        {
            if (index == NeedArray[i] && !nd)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// 判断游戏是否结束
    /// </summary>
    public int IsOver()
    {
        // 速度模式没有关卡判断结束
        if (isSpeedType)
        {
            // Speed mode never ends through this check and always reports 0, meaning still
            // running.
            return 0;
        }
        // 0为未结束、1成功、-1失败
        int overState = 1;

        // A boss level is won when BossHP reaches 0 or less; the HP display is then forced to 0
        // and the death animation plays.
        if (GameBoss.GetInstance().isBossLevel)
        {
            // 是Boss过关
            if (GameBoss.GetInstance().BossHP > 0)
            {
                overState = 0;
            }
            else
            {
                GameBoss.GetInstance().SetDisHp(0);

                GameBoss.GetInstance().BossPlayAnim("dead");
            }

        }
        else
        {
            // 是用户过关
            overState = 1;

            // Won only when every NeedNum is 0 or less. While scanning, each finished slot before
            // the first unfinished one has its shown count forced to 0, which lines the label up
            // with the real count.
            for (int i = 0; i < NeedNum.Length; i++)
            {
                if (NeedNum[i] > 0)
                {
                    overState = 0;
                    break;
                }
                NeedNumDisplay[i] = 0;
                if (NeedDiaplay[i] != null)
                {
                    NeedDiaplay[i].GetComponentInChildren<UILabel>().text = NeedNumDisplay[i].ToString();
                }
            }
            
        }

        // 如果没结束继续判断剩余步数
        if (overState != 1)
        {
            // If the level is not won, any remaining step means it carries on, otherwise it is
            // lost. For example, goals left with 0 steps gives -1.
            if (ResidueStep > 0)
            {
                overState = 0;
            }
            else
            {
                overState = -1;
            }
        }else
        {
            // The "win" animation is requested from GameBoss on normal levels as well as boss
            // levels.
            GameBoss.GetInstance().BossPlayAnim("win");
        }

        if (overState == -1)
        {
            if (GameBoss.GetInstance().isBossLevel)
            {
                GameBoss.GetInstance().BossPlayAnim("proud");
            }
            else
            {
                GameBoss.GetInstance().BossPlayAnim("lose");
            }
        }

        return overState;
    }


    /// <summary>
    /// Where cleared pieces are sent: the boss's position on boss levels, otherwise goal icon
    /// disID's position as the parent's local position plus the icon's local position. disID comes
    /// from EVerify.
    /// </summary>
    public Vector3 GetNeedPos(int disID)
    {
        Vector3 tagV3 = new Vector3();
        if (GameBoss.GetInstance().isBossLevel)
        {
            tagV3 = GameBoss.GetInstance().BossF.transform.localPosition;
        }
        else
        {
            tagV3 = NeedDiaplay[disID].transform.parent.localPosition + NeedDiaplay[disID].transform.localPosition;
        }
        return tagV3;
    }

    public void CheckOutInit()
    {
        for (int i = 0; i < StarAnim.Length; i++)
        {
            StarAnim[i].gameObject.SetActive(false);
        }

        IntegraLabel.text = "0";
    }

    /// <summary>
    /// Each call shows the next result star, up to the count from JudgeStar. A call after the last
    /// earned star only resets the index. With 2 stars, the calls show star 0, then star 1, then
    /// reset.
    /// </summary>
    public void PlayStarAnim()
    {
        if (CurStarIndex < JudgeStar())
        {
            StarAnim[CurStarIndex].gameObject.SetActive(true);
            StarAnim[CurStarIndex].ResetToBeginning();
            StarAnim[CurStarIndex].PlayForward();
            CurStarIndex++;
        }
        else
        {
            CurStarIndex = 0;
        }
    }


    /// <summary>
    /// 结束界面显示
    /// </summary>
	public void EndPanelOpen(bool isV)
    {
        // Entering End hides the special effects through SetGameState. The lock and panel tweens
        // get a 1-second delay, which LockEnd, VictoryEnd and MoveOverEnd set back to 0.
        SetGameState(eGameState.End);
        LockPanel.delay = 1;
        LockPanel.PlayForward();
        if (isV)
        {
            // 是否成功过关

            EndVPanel.GetComponent<TweenScale>().delay = 1;

            // 初始化过关界面
            InitPassLevel_Panel(JudgeStar(), Integra);
            EndVPanel.GetComponent<TweenScale>().PlayForward();

            // Records the pass with the star count and score; JudgeStar is recomputed here from
            // the same Integra.
            ClassTools.PassLevel(LevelIndex, JudgeStar(), Integra);

            GameMusic.GetInstance().PlayBGM(MUSIC_BGM_TYPE.Win);
            SkyStar.Begin();
        }
        else
        {
            // 是否失败过关

            MoveOverPanel.GetComponent<TweenScale>().delay = 1;

            MoveOverPanel.GetComponent<TweenScale>().PlayForward();

            // The bag is read fresh, so a prop bought during this level is counted.
            List<BagProp> bList = ClassTools.GetBagDetail();
            bool isHaveProp = false;
            for (int i = 0; i < bList.Count; i++)
            {
                if (bList[i].PropId == (int)PROP_TYPE.Add5Step)
                {
                    isHaveProp = true;
                }
            }

            if (isHaveProp)
            {
                MoveOverUseBut.gameObject.SetActive(true);
                MoveOverBuyBut.gameObject.SetActive(false);
            }
            else
            {
                MoveOverUseBut.gameObject.SetActive(false);
                MoveOverBuyBut.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Declining extra steps ends the run: the lose music plays, the fail panel opens and the
    /// extra-steps panel closes.
    /// </summary>
    public void ClickMoveOverClose()
    {
        CurStarIndex = 0;
        GameMusic.GetInstance().PlayBGM(MUSIC_BGM_TYPE.Lose);
        EndFPanel.GetComponent<TweenScale>().PlayForward();
        MoveOverPanel.GetComponent<TweenScale>().PlayReverse();
    }

    /// <summary>
    /// The prop is removed from both GameProp's count at index 7 and the stored bag before
    /// UseAddFiveStep applies it; play then resumes in the Game state.
    /// </summary>
    public void ClickMoveOverUse()
    {
        GameBoss.GetInstance().BossPlayAnim("stay");
        SetGameState(eGameState.Game);

        GameProp.GetInstance().PropNum[7]--;
        ClassTools.UpdateBagProp(((int)PROP_TYPE.Add5Step).ToString(), (-1).ToString());

        GameProp.GetInstance().UseAddFiveStep();

        MoveOverPanel.GetComponent<TweenScale>().PlayReverse();
        LockPanel.GetComponent<TweenPosition>().PlayReverse();


        GameProp.GetInstance().ReDisplayProp();
    }
    public void ClickMoveOverBuy()
    {
        // Opens the buy panel for the Add5Step prop item.
        UIGridView.ParseBuyPanel((ClassTools.GetPropItem(((int)PROP_TYPE.Add5Step).ToString())), 0);
    }


    /// <summary>
    /// 关闭主锁
    /// </summary>
    public void LockEnd()
    {
        // Resetting the delay to 0 keeps the 1-second delay from EndPanelOpen off the next play of
        // this tween, such as a pause.
        LockPanel.delay = 0;
    }
    /// <summary>
    /// 开启失败界面
    /// </summary>
    public void FailureEnd()
    {
        EndFPanel.GetComponent<TweenScale>().delay = 0;
    }
    /// <summary>
    /// 开启成功界面
    /// </summary>
    public void VictoryEnd()
    {
        EndVPanel.GetComponent<TweenScale>().delay = 0;
    }

    public void MoveOverEnd()
    {
        MoveOverPanel.GetComponent<TweenScale>().delay = 0;
    }


    //////////////////////////////////////////////////////////////////////////
    /// 复活配置 

    // 过关星级显示
    TweenScale[] GameEndShowStar;

    /// <summary>
    /// 初始化过关界面
    /// </summary>
    public void InitPassLevel_Panel(int starLevel, int score)
    {
        // Fills the victory panel with the level title and this level's reward items.
        InitStar(LevelIndex, starLevel);
        Pass_Prop(LevelIndex);
    }

    /// <summary>
    /// 设置过关星星数
    /// </summary>
    /// <param name="_Level">关卡标题</param>
    /// <param name="_StarLevel"></param>
    public void InitStar(int _Level, int _StarLevel)
    {
        // 设置标题
        GameObject.Find("Reward_Pass_Title").GetComponentInChildren<UILabel>().text = _Level.ToString();
    }

    /// <summary>
    /// 道具初始化
    /// </summary>
    /// <param name="_Level"></param>
    public void Pass_Prop(int _Level)
    {
        // The four slots Pass_Prop_1 to Pass_Prop_4 are emptied first and found by name, so they
        // must be active in the scene. A first RewardType of "#" means no rewards. Otherwise slot
        // i gets sprite RewardType[i-1] and label RewardCount[i-1].
        for (int i = 1; i < 5; i++)
        {

            ClassTools.InitUIGrid(GameObject.Find("Pass_Prop_" + i));
            GameObject.Find("Pass_Prop_" + i).transform.FindChild("Label").GetComponent<UILabel>().text = string.Empty;
        }
        if (GameData.lList[_Level - 1].RewardType[0] != "#")
        {
            for (int i = 1; i < GameData.lList[_Level - 1].RewardType.Length + 1; i++)
            {
                GameObject propItem = Instantiate(Resources.Load("Start_Prop_Item")) as GameObject;
                propItem.transform.parent = GameObject.Find("Pass_Prop_" + i).transform;
                propItem.transform.localScale = Vector3.one;
                propItem.transform.localPosition = Vector3.zero;

                propItem.transform.FindChild("Prop_Icon").GetComponent<UISprite>().spriteName = GameData.lList[_Level - 1].RewardType[i - 1];

                propItem.transform.FindChild("Prop_btn").gameObject.SetActive(false);
                GameObject.Find("Pass_Prop_" + i).transform.FindChild("Label").GetComponent<UILabel>().text = GameData.lList[_Level - 1].RewardCount[i - 1];
            }
        }
    }

    //////////////////////////////////////////////////////////////////////////
    public void BeginFadeAddIntegra()
    {
        // Starts a count-up of IntegraLabel from 0 to the current score, which
        // IntegraFadeAddUpdate carries out frame by frame.
        isFadeAddIntegra = true;
        TagIntegra = Integra;
        CurIntegra = 0;
    }

    private void IntegraFadeAddUpdate()
    {
        if (isFadeAddIntegra)
        {
            // FadeToInt gives this frame's increment; once it returns 0, the count-up stops and
            // resets.
            int endAdd = GameProp.GetInstance().FadeToInt(CurIntegra, TagIntegra, 0.08f);
            if (endAdd != 0)
            {
                IntegraLabel.text = (CurIntegra + endAdd).ToString();
                CurIntegra += endAdd;
            }
            else
            {
                isFadeAddIntegra = false;
                CurIntegra = 0;
            }
        }
    }

    /// <summary>
    /// 开始下一关按钮
    /// </summary>
    public void ClickNextLevel()
    {
        Debug.Log("LevelIndex" + LevelIndex);
        // Stores LevelIndex under "LevelNum" when it is at least the stored value. With 5 stored,
        // finishing level 6 writes 6 and finishing level 4 leaves 5. Level data is then reloaded.
        if (LevelIndex >= PlayerPrefs.GetInt("LevelNum", 0))
        {
            PlayerPrefs.SetInt("LevelNum", LevelIndex);
        }
        GameData.lList = ClassTools.InitLevelData();
    }
    /// <summary>
    /// 加载主运面
    /// </summary>
    public void ClickLoadMainMenu()
    {
        // Clearing IsSpeed keeps the next GameInit out of speed mode; the Loading scene is given
        // "MainUI" as the scene to load next.
        PropUsingCount.IsSpeed = false;
        GameData.SenceName = "MainUI";
        Application.LoadLevel("Loading");
    }

    /// <summary>
    /// 暂停按钮标志调整
    /// </summary>
    public void ChangeStopState()
    {

        // Flips the pause toggle and pushes the new value to its ReToggle.
        StopToggle.value = !StopToggle.value;
        StopToggle.GetComponent<ReToggle>().SetValue(StopToggle.value);
    }

    public void GameStop()
    {
        // Pausing happens only in the Game state; otherwise only the toggle is flipped back.
        if (GameState == eGameState.Game)
        {
            // Pausing is only allowed while the board is idle, not during drops or clears.
            if (PlayLogic.GetInstance().LState == PlayLogic.LogicState.Idle)
            {
                Debug.Log("暂停");
                SetGameState(eGameState.GameStop);
                LockPanel.PlayForward();

                StopPanel.PlayForward();
                GameMusic.GetInstance().PlaySound("UI_Appear");

                StopToggle.GetComponent<ReToggle>().SetValue(true);
            }
            else
            {
                ChangeStopState();
            }
        }
        else
        {
            ChangeStopState();
        }
    }

    public void ContinueGame()
    {
        // Only works from GameStop: it closes the pause and lock panels, returns to Game and flips
        // the toggle.
        if (GameState == eGameState.GameStop)
        {
            Debug.Log("继续游戏");
            GameMusic.GetInstance().PlaySound("UI_Appear");
            StopPanel.PlayReverse();
            LockPanel.PlayReverse();
            SetGameState(eGameState.Game);

            ChangeStopState();
        }
    }

    public void SetGameState(eGameState egs)
    {
        GameState = egs;
        switch (GameState)
        {
            case eGameState.Start:
            case eGameState.GameStop:
            case eGameState.End:
                // Entering a non-playing state hides the special-effect objects right away, unless
                // a re-show is still pending: they are hidden yet, so cancelling it is enough.
                if (IsInvoking("HideOrShowSpecial"))
                    CancelInvoke("HideOrShowSpecial");
                else
                    HideOrShowSpecial();
                break;
            case eGameState.Game:
                // Shows the special effects again after 0.6 s. HideOrShowSpecial flips their
                // visibility, so each hide must be matched by exactly one show.
                Invoke("HideOrShowSpecial", 0.6f);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 暂停时暂停消除动画，再次继续播放时继续播放动画
    /// </summary>
    public void HideOrShowSpecial()
    {
        // Has no target state: each non-null special object is made inactive if active and active
        // if inactive, so the outcome depends on the calls being paired.
        for (int i = 0; i < Map.GetInstance().MySpecialState.GetLength(0); i++)
        {
            for (int j = 0; j < Map.GetInstance().MySpecialState.GetLength(1); j++)
            {
                if (Map.GetInstance().MySpecialState[i, j] != null)
                {
                    if (Map.GetInstance().MySpecialState[i, j].gameObject.activeSelf)
                    {
                        Map.GetInstance().MySpecialState[i, j].gameObject.SetActive(false);
                    }
                    else
                    {
                        Map.GetInstance().MySpecialState[i, j].gameObject.SetActive(true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 重新开始本关
    /// </summary>
    public void RePlayGame()
    {
        // Allowed only outside the Game state. It reruns the whole GameInit; speed mode deducts
        // power again there, and normal mode charges on the first step.
        if (GameState != eGameState.Game)
        {
            Debug.Log("重开游戏");
            GameInit();
        }
    }

    // 再来一局的点击事件
    public void AgainDetection()
    {
        // With no power left, the player is sent to the main menu with isGamePowerIns set.
        // Otherwise the pause toggle is flipped and the restart panel opens.
        if (GameData._Power <= 0)
        {
            GameData.isGamePowerIns = true;
            GetInstance().ClickLoadMainMenu();
        }
        else
        {
            GetInstance().ChangeStopState();
            GetInstance().ReStartPanel.PlayForward();
        }
    }

    /// <summary>
    /// 播放游戏开始界面
    /// </summary>
    public void PlayStarPanel()
    {
        // Sets GameState directly rather than through SetGameState, so the special effects are not
        // toggled here. Two seconds later, EndStarPanel moves the game to Game.
        Debug.Log("播放开始界面");
        LockPanel.PlayForward();
        StarPanel.PlayForward();
        GameState = eGameState.Start;
        Invoke("EndStarPanel", 2);
    }

    private void EndStarPanel()
    {
        LockPanel.PlayReverse();
        StarPanel.PlayReverse();
        GameState = eGameState.Game;
        GameMusic.GetInstance().PlaySound("Start");

        // 看是否引导
        if (Teaching.GetInstance().isTeaching) { Teaching.GetInstance().NextTeach(true); }
    }

    //////////////////////////////////////////////////////////////////////////
    /// 积分评星系统

    // 消除数*100积分 + 连击数*消除数*50积分
    public void AddIntegral(GAME_ELEMENT_TYPE ele, int mul)
    {
        // Variant pieces are counted as their family's last stage (TYPE_JDTwo, TYPE_YDThree), so
        // they score against that goal.
        switch (ele)
        {
            // Maps variant pieces onto their family's last stage, TYPE_JDTwo or TYPE_YDThree, so
            // they score as that goal.
            case GAME_ELEMENT_TYPE.TYPE_JDOne:
            case GAME_ELEMENT_TYPE.TYPE_JD:
                ele = GAME_ELEMENT_TYPE.TYPE_JDTwo;
                break;
            case GAME_ELEMENT_TYPE.TYPE_YDOne:
            case GAME_ELEMENT_TYPE.TYPE_YDTwo:
            case GAME_ELEMENT_TYPE.TYPE_YD:
                ele = GAME_ELEMENT_TYPE.TYPE_YDThree;
                break;
        }

        // A goal type earns 100*mul, doubled during the super plan, times IntegraMul; any other
        // type earns 50*mul*IntegraMul, truncated to an int. With mul 3 and IntegraMul 1 that is
        // 300 or 150.
        if (EVerify(ele, false) != -1)
        {
            Integra += (int)(100 * mul * (SpeedType.GetInstance().isSuperPlan ? 2 : 1) * IntegraMul);
            IntegralLabel.text = Integra.ToString();

            // In speed mode, goal clears outside the super plan add mul to the super plan charge.
            if (isSpeedType && !SpeedType.GetInstance().isSuperPlan)
            {
                SpeedType.GetInstance().CurSuperPlanNum += mul;
            }
        }
        else
        {
            Integra += (int)(50 * mul * IntegraMul);
            IntegralLabel.text = Integra.ToString();
        }

        // Only the star for the current level is activated. A jump from 0 straight to 2 stars
        // shows the second star but not the first.
        int starLevel = JudgeStar();
        if (starLevel > 0)
        {
            PlayGameStar(GameIntegralStar[starLevel - 1]);
        }
    }

    /// <summary>
    /// 游戏开始时的重置积分
    /// </summary>
    public void ReSetIntegral()
    {
        Integra = 0;
        IntegralLabel.text = Integra.ToString();
        for (int i = 0; i < GameIntegralStar.Length; i++)
        {
            GameIntegralStar[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Returns the highest threshold the score strictly exceeds, up to 3. With thresholds 1000,
    /// 2000 and 3000, a score of 2500 gives 2 and exactly 2000 gives 1. The thresholds are parsed
    /// on every call.
    /// </summary>
    public int JudgeStar()
    {
        int CurStar = 0;
        for (int i = 0; i < 3; i++)
        {
            if (Integra > int.Parse(GameData.lList[LevelIndex - 1].Star[i]))
            {
                CurStar = i + 1;
            }
        }

        return CurStar;
    }

    private void PlayGameStar(TweenScale gis)
    {
        // A star that is already shown is not replayed.
        if (gis.gameObject.activeSelf) return;

        gis.gameObject.SetActive(true);
        gis.ResetToBeginning();
        gis.PlayForward();
    }

    public void SetLevelDisplay(int level)
    {
        for (int i = 0; i < LevelDisplay.Length; i++)
        {
            LevelDisplay[i].text = level.ToString();
        }
    }

    public void SetMusic(bool isM, bool isS)
    {
        Debug.Log(isM + "   " + isS);
        // Only updates this panel's toggles; GameMusic keeps its own flags.
        if (isM) { MusicToggle.value = true; } else { MusicToggle.value = false; }
        if (isS) { SoundToggle.value = true; } else { SoundToggle.value = false; }
    }
    public void RanDom_Bg()
    {
        // The integer Random.Range excludes its upper bound, so the index is 0 to 3, matching
        // textureStr.
        int index = Random.Range(0, 4);
        texture.mainTexture = Resources.Load("GameBG/" + textureStr[index]) as Texture;
    }
}
