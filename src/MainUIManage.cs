/*
 * Runs the main menu screen. Start sets the singleton and registers this object as an HTTP
 * protocol handler. It binds each button in _MainBtns to Main_EventListener with its array index
 * and draws the player's stats. Button clicks post requests through SpGlobal.m_Inst.m_Http, and
 * replies come back into HttpProcess, which switches on the command and passes the JSON data to
 * the Parse methods that build the sign-in grid, the star reward layout, the notices and the store
 * lists. State shared between a parse and a later reply lives in sList, starList, Reward_id and
 * the static GameData, so the GetSignIn and GetStarRewardsSuccess handlers read lists that an
 * earlier ParseSignIn or ParseStarReward filled.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System;

/// <summary>
/// Implements SpIHttpProtocol through HttpCommand and HttpProcess, so SpHttpProtocolMgr can route
/// replies here once Start has registered it.
/// </summary>
public class MainUIManage : MonoBehaviour, SpIHttpProtocol
{
    /// <summary>
    /// Each button's index in this array becomes its event parameter, so element n is handled by
    /// case n of Main_EventListener. Elements 0 and 8 do nothing. Elements 5 and 19 share one
    /// action, and so do 6 and 18.
    /// </summary>
    public GameObject[] _MainBtns;
    /// <summary>
    /// InitUI writes power, peas and gold into the first UILabel under elements 0, 1 and 2.
    /// </summary>
    public GameObject[] _Player_State;

    private string _Time_Power;
    /// <summary>
    /// Prefab that InitGrid clones for each of the nine sign-in cells.
    /// </summary>
    public GameObject SignIn_Item;

    /// <summary>
    /// Set in Start. Add and SubPlace reach the panels through it.
    /// </summary>
    public static MainUIManage mInstance;
    /// <summary>
    /// Indices in use: 0 sign-in, 1 buy quantity, 2 mail, 3 star reward, 4 settings, 5 bag. Index 6
    /// opens together with 0 and with 3.
    /// </summary>
    public GameObject[] _MainPanel;
    public class SignInReward
    {
        public string Id;
        public string num;
        public string type;
    }
    /// <summary>
    /// Holds one entry per day in rewards_list order and is rebuilt by each ParseSignIn. The
    /// GetSignIn reply reads the entry at GameData._SignInNum to grant that day's reward.
    /// </summary>
    public List<SignInReward> sList;
    public class StarReward
    {
        public string id;
        public string num;
        public string type;
    }
    /// <summary>
    /// Rebuilt by each ParseStarReward and read by the GetStarRewardsSuccess reply, so a claim
    /// reply relies on an earlier star reward reply having filled it.
    /// </summary>
    public List<StarReward> starList;
    /// <summary>
    /// Holds the last notice row that ParseNotice added.
    /// </summary>
    GameObject _NoticeItem;
    [HideInInspector]
    public string Reward_id;
    public UILabel FramId;
    public UIInput _Cdk_Input;
    public UIToggle MusicTog;
    public UIToggle SoundTog; 
    void Start()
    {
        // Assigned first so the static handle is ready for anything later in Start.
        mInstance = this;
        // Stored level count, defaulting to 1 when nothing is saved. GameTeaCh reads it below.
        GameData._LevelNum = PlayerPrefs.GetInt("LevelNum", 1);
        ClassTools.InitDetail();
        // Registration lets replies for the commands in HttpCommand reach HttpProcess.
        SpHttpProtocolMgr.Register(this);
        for (int i = 0; i < _MainBtns.Length; i++)
        {
            if (_MainBtns == null)
            {
                return;
            }
            // The index becomes the click parameter that Main_EventListener switches on.
            UIEventListener.Get(_MainBtns[i]).parameter = i;
            UIEventListener.Get(_MainBtns[i]).onClick = Main_EventListener;
        }
        InitUI();
        GameTeaCh();
        GameMusic.GetInstance().PlayBGM(MUSIC_BGM_TYPE.Menu);
        Debug.Log(GameMusic.GetInstance().IsMusic + "  game  " + GameMusic.GetInstance().IsSound);
        // Copies GameMusic's current flags onto the settings toggles so they match when the scene
        // opens.
        SetMusic(GameMusic.GetInstance().IsMusic, GameMusic.GetInstance().IsSound);
        // Each flag is cleared before it is acted on. This way the action runs once per load of
        // this scene, even though GameData keeps the value across scenes.
        if (GameData.isSpeedTypeRePlay)
        {
            GameData.isSpeedTypeRePlay = false;
            // Needs an object named Model_btn with a TempToSpeed component in the scene.
            GameObject.Find("Model_btn").GetComponent<TempToSpeed>().OverSpeedGame();
        }
        if (GameData.isGamePowerIns)
        {
            GameData.isGamePowerIns = false;
            LevelManage.mInstance.TweenP_NoPower(gameObject);
        }
    }
    /// <summary>
    /// Sets each toggle to its matching flag: true turns the toggle on and false turns it off.
    /// </summary>
    public void SetMusic(bool isMusic , bool isSound)
    {
        if (isMusic)
        {
            MusicTog.value = true;
        }
        else {
            MusicTog.value = false; 
        }

        if (isSound)
        {
            SoundTog.value = true;
        }
        else {
            SoundTog.value = false; 
        }
    }

    void Update()
    {

    }
    /// <summary>
    /// Commands this handler subscribes to. A new array is built on each read.
    /// </summary>
    public int[] HttpCommand
    {
        get
        {
            return new[] { CommandConst.GetSignIn, CommandConst.SignIn, CommandConst.GotSign, CommandConst.GetStarRewards, CommandConst.GetStarRewardsSuccess, CommandConst.GetStarRewardsFailued, CommandConst.GetNotice, CommandConst.GetNoticeSuccess, CommandConst.GetNoticeFail, CommandConst.GetNoticeJinHua, CommandConst.FarmIdNoExistsOrExpired, CommandConst.SearchFriend, CommandConst.SearchFriend, CommandConst.FriendExists, CommandConst.FriendExists, CommandConst.FarmIdNoExistsOrExpired, CommandConst.Msg_Reconnect, CommandConst.FriendFindFail };
        }
    }
    void OnApplicationQuit()
    {

    }

    public void TestOnclick()
    {
        Debug.Log(this.gameObject.name);
    }
    /// <summary>
    /// Reads the int parameter that Start set on the clicked button. A value with no matching case
    /// does nothing.
    /// </summary>
    public void Main_EventListener(GameObject go)
    {
        switch ((int)UIEventListener.Get(go.gameObject).parameter)
        {
            case 1://签到
                {
                    ClassTools.ShowLoading();
                    if (string.IsNullOrEmpty(GameData._FarmId.ToString()))
                    {
                        Debug.Log("Null");
                    }
                    // Posts the farm id. HttpProcess dispatches the reply and first removes the
                    // loading indicator that ShowLoading put up.
                    SpGlobal.m_Inst.m_Http.HttpPost(
                          GameData.GetSignInHttp
                          , new WWWParams("farm_id", GameData._FarmId.ToString())
                    );

                   
                }
                break;
            case 2://点击签到Item
                {
                 
                    ClassTools.ShowLoading();
                    // sign_id is the next day: with 3 days signed, _SignInNum is 3 and 4 is sent.
                    SpGlobal.m_Inst.m_Http.HttpPost(
                          GameData.SignInHttp
                          , new WWWParams("farm_id", GameData._FarmId.ToString())
                          , new WWWParams("sign_id", (GameData._SignInNum + 1).ToString())
                    );                 
                }
                break;
            case 3://邮箱
                {
                    _MainPanel[2].GetComponent<TweenScale>().PlayForward();
                }
                break;
            case 4://每日星星奖励
                {
                    ClassTools.ShowLoading();
                    // checkpoint_num is the count from ClassTools.QueryLevels. The reply is laid
                    // out by ParseStarReward.
                    SpGlobal.m_Inst.m_Http.HttpPost(
                             GameData.GetStarReward
                         , new WWWParams("farm_id", GameData._FarmId.ToString())
                         ,new WWWParams("checkpoint_num",ClassTools.QueryLevels().ToString())
                   );
                }
                break;
            case 5://购买豌豆
            case 19:
                {
                    // Both buttons open the pea list. Element 19's toggle is switched on, so it
                    // shows as selected whichever of the two was pressed.
                    _MainBtns[19].GetComponent<UIToggle>().value = true;
                    ParseBuyPea(ClassTools.InitMoney("DB_PLATFORM_PEA"));
                    Debug.Log("购买豌豆");
                }
                break;
            case 6://购买金砖
            case 18:
                {
                    _MainBtns[18].GetComponent<UIToggle>().value = true;
                    ParseBuyGold(ClassTools.InitMoney("DB_PLATFORM_GOLD"));
                    Debug.Log("购买金砖");
                }
                break;
            case 7://搜索好友
                {
                    ParseFriend();
                }
                break;
            case 8:
                {//info
                    break;              
                }
            case 9://道具
                {
                    _MainPanel[5].SetActive(true);
                    if (GameObject.Find("Bag_Items").transform.childCount > 0)
                    {
                        UIGridView.ParseBag();
                    }
                }
                break;
            case 10://设置
                {
                    _MainPanel[4].SetActive(true);
                }
                break;
            case 11://Top_Left     
                {
                    ClassTools.mInstance.FontDiaLog("好友功能暂未开启...");
                }
                break;
            case 12://Top_Right
                {
                    ClassTools.mInstance.FontDiaLog("好友功能暂未开启...");
                }
                break;
            case 13: //Top_localleft
                {
                    ClassTools.ShowLoading();

                    // Requests the notice list. HttpProcess splits the reply into rows.
                    SpGlobal.m_Inst.m_Http.HttpPost(
                         GameData.NoticeHttp,
                         new WWWParams("value", "1")
                         );
                }
                break;
            case 14://FramId
                {
                    FramId.text = "农场号:" + GameData._FarmId;
                }
                break;
            case 15:
                {
                    ClassTools.ShowLoading();
                    // Sends the text typed in _Cdk_Input as checkCode. Its outcome appears as a
                    // dialog in HttpProcess.
                    SpGlobal.m_Inst.m_Http.HttpPost(
                      GameData.CDKeyHttp,
                      new WWWParams("checkCode", _Cdk_Input.value)
                      );
                }
                break;
            case 16:
                {
                    // GameData is static, so the scene name set here outlives the change to the
                    // Loading scene.
                    GameData.SenceName = "Game";
                    Application.LoadLevel("Loading");
                }
                break;

        }
    }

    public void GameTeaCh()
    {
        // Players below level 5 get the marker prefab added under the object named after the next
        // level. For example, if QueryLevels returns 2, it goes under the object named 3.
        if (GameData._LevelNum < 5)
        {
            GameObject go = NGUITools.AddChild(GameObject.Find((ClassTools.QueryLevels() + 1).ToString()),
              (Resources.Load("JIaoXue") as GameObject));
            go.transform.localScale = Vector3.one;
        }
    }
    /// <summary>
    /// 界面初始化 
    /// </summary>
    public void InitUI()
    {
        // InitDetail runs first on every refresh, before the labels read GameData.
        ClassTools.InitDetail();
        // Adding string.Empty turns each number into its label text.
        _Player_State[0].GetComponentInChildren<UILabel>().text = GameData._Power + string.Empty;
        _Player_State[1].GetComponentInChildren<UILabel>().text = GameData._Peas + string.Empty;
        _Player_State[2].GetComponentInChildren<UILabel>().text = GameData._Gold + string.Empty;

    }

    /// <summary>
    /// 签到 网络解析
    /// </summary>
    /// <param name="message"></param>
    public void ParseSignIn(SpHttpMessage message)
    {
        // Cells are built only once but rewired on every reply. The loops below index Sign_In's
        // children by day, so the reward list must not be longer than the nine cells InitGrid
        // makes.
        InitGrid();
        InitSignInOnClick();
        // Expects data.sign_list, the days already signed, and data.rewards_list, one entry per
        // day, each with a reward_type list.
        Dictionary<string, object> _SignInData = (Dictionary<string, object>)((Dictionary<string, object>)message.JsonData)["data"];
        List<object> _SignedDays = _SignInData["sign_list"] as List<object>;
        List<object> _SignInRewardList = _SignInData["rewards_list"] as List<object>;
        sList = new List<SignInReward>();
        for (int i = 0; i < _SignInRewardList.Count; i++)
        {
            Dictionary<string, object> _SignInDay = (Dictionary<string, object>)_SignInRewardList[i];
            List<object> _DayRewards = _SignInDay["reward_type"] as List<object>;

            for (int k = 0; k < _DayRewards.Count; k++)
            {
                Dictionary<string, object> Reward = (Dictionary<string, object>)_DayRewards[k];
                SignInReward _SignInReward = new SignInReward();
                _SignInReward.Id = Reward["propId"].ToString();
                _SignInReward.num = Reward["number"].ToString();
                _SignInReward.type = Reward["resource_type"].ToString();
                // A cell shows and a sign-in grants one reward, so sList keeps each day's first.
                if (k == 0) sList.Add(_SignInReward);
            }
            // Cell i shows the icon and count of sList[i], day i's reward.
            GameObject.Find("Sign_In").transform.GetChild(i).transform.FindChild("Prop_Icon").GetComponent<UISprite>().spriteName = sList[i].Id;
            GameObject.Find("Sign_In").transform.GetChild(i).FindChild("Prop_Count").GetComponent<UILabel>().text = "x" + sList[i].num;
        }
        // The signed count decides which cells get marked and which sign_id the next request
        // sends. For example, three signed days mark cells 0 to 2.
        GameData._SignInNum = _SignedDays.Count;
        for (int i = 0; i < _SignedDays.Count; i++)
        {
            GameObject.Find("Sign_In").transform.GetChild(i).FindChild("ForHide").GetComponent<UISprite>().enabled = true;
        }
    }
    public void ParseNotice(List<string> _NoticeList)
    {
        // Rows are added under Notice_Grid after InitUIGrid has run on it.
        GameObject _Notice = GameObject.Find("Notice_Grid");
        ClassTools.InitUIGrid(_Notice);
        UIGrid grid = _Notice.GetComponent<UIGrid>();

        for (int i = 0; i < _NoticeList.Count; i++)
        {

            _NoticeItem = NGUITools.AddChild(_Notice, ((GameObject)Resources.Load("NoticePrefab_Item")));

            Transform[] trans = _NoticeItem.GetComponentsInChildren<Transform>();
            foreach (Transform son in trans)
            {

                // Fills the two named labels in the row. Other children stay as they are in the
                // prefab.
                if (son.gameObject.name == "Notice_Label")
                {
                    son.gameObject.GetComponent<UILabel>().text = _NoticeList[i];
                }
                else if (son.gameObject.name == "Notice_Num")
                {
                    // Rows are numbered from 1 with a trailing separator, so the third notice is
                    // prefixed 3、.
                    son.gameObject.GetComponent<UILabel>().text = (i + 1) + "、";
                }
            }
        }
        // Tells UIGrid to lay out the new rows.
        grid.repositionNow = true;
    }
    //签到列表Item点击
    public void InitSignInOnClick()
    {
        // Each cell's parameter is its index. SignInOnClick only plays the button sound; the
        // sign-in request itself is sent by case 2 of Main_EventListener.
        for (int i = 0; i < GameObject.Find("Sign_In").transform.childCount; i++)
        {
            UIEventListener.Get(GameObject.Find("Sign_In").transform.GetChild(i).gameObject).parameter = i;
            UIEventListener.Get(GameObject.Find("Sign_In").transform.GetChild(i).gameObject).onClick = SignInOnClick;
        }
    }
    public void SignInOnClick(GameObject go)
    {

        GameMusic.GetInstance().PlaySound("Button");
    }
    /// <summary>
    /// 每日奖励 客户端解析
    /// </summary>
    /// <param name="message"></param>
    public void ParseStarReward(SpHttpMessage message)
    {
        // InitUIGrid runs on StarReward_Items before this reply's items are added.
        ClassTools.InitUIGrid(GameObject.Find("StarReward_Items"));
        string _starnum = string.Empty;
        starList = new List<StarReward>();
        Dictionary<string, object> _StarReward = (Dictionary<string, object>)((Dictionary<string, object>)message.JsonData)["data"];

        // star_num is the star count this reward needs. reward_id is kept for the claim request.
        _starnum = _StarReward["star_num"].ToString();
        this.Reward_id = _StarReward["reward_id"].ToString();
        List<object> _RewardList = _StarReward["rewards"] as List<object>;
        for (int i = 0; i < _RewardList.Count; i++)
        {
            Dictionary<string, object> _Reward = (Dictionary<string, object>)_RewardList[i];
            StarReward _StarRewardinit = new StarReward();
            _StarRewardinit.id = _Reward["propId"].ToString();
            _StarRewardinit.num = _Reward["number"].ToString();
            _StarRewardinit.type = _Reward["resource_type"].ToString();
            starList.Add(_StarRewardinit);
        }

        GameObject Get_Reward = GameObject.Find("Get_Reward");
        // With enough stars (for example, Star 12 against star_num 10), the button gets one sprite
        // set and parameter 1. Otherwise it gets the other set and parameter 2. Int32.Parse throws
        // if star_num is not an integer.
        if (GameData.Star >= Int32.Parse(_starnum))
        {
            Get_Reward.GetComponent<UIButton>().normalSprite = "8";
            Get_Reward.GetComponent<UIButton>().hoverSprite = "8";
            Get_Reward.GetComponent<UIButton>().pressedSprite = "9";
            Get_Reward.GetComponent<UIButton>().disabledSprite = "9";
            UIEventListener.Get(Get_Reward).parameter = 1;
            UIEventListener.Get(Get_Reward).onClick = GetStarOrReward;


        }
        else
        {
            Get_Reward.GetComponent<UIButton>().normalSprite = "7";
            Get_Reward.GetComponent<UIButton>().hoverSprite = "7";
            Get_Reward.GetComponent<UIButton>().pressedSprite = "6";
            Get_Reward.GetComponent<UIButton>().disabledSprite = "6";
            UIEventListener.Get(Get_Reward).parameter = 2;
            UIEventListener.Get(Get_Reward).onClick = GetStarOrReward;
        }



        GameObject _StarReward_Item = (GameObject)Resources.Load("StarReward_Item");
        // The layout is chosen by reward count: one item at the prefab's default position, two at
        // 0.75 scale, or three or four at 0.55 scale. Any other count adds no items.
        if (_RewardList.Count == 1)
        {
            NGUITools.AddChild(GameObject.Find("StarReward_Items"), _StarReward_Item);
            UpdataStarReward(starList[0].id, starList[0].num, _starnum);
        }
        else if (_RewardList.Count == 2)
        {
            for (int i = 0; i < 2; i++)
            {
                // Each pass adds an item, then fills it with starList[i]: UpdataStarReward writes
                // into the last child of StarReward_Items.
                if (i == 0)
                {
                    GameObject Star_1 = NGUITools.AddChild(GameObject.Find("StarReward_Items"), _StarReward_Item);
                    // The two items sit on a diagonal: (-101.25, 43) and (101.25, -42).
                    Star_1.transform.localPosition = new Vector3(-101.25f, 43, 0);
                    Star_1.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
                }
                else if (i == 1)
                {
                    GameObject Star_2 = NGUITools.AddChild(GameObject.Find("StarReward_Items"), _StarReward_Item);
                    Star_2.transform.localPosition = new Vector3(101.25f, -42, 0);
                    Star_2.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
                }
                UpdataStarReward(starList[i].id, starList[i].num, _starnum);
            }
        }
        else if (_RewardList.Count == 3)
        {
            for (int i = 0; i < 3; i++)
            {
                if (i == 0)
                {
                    GameObject Star_1 = NGUITools.AddChild(GameObject.Find("StarReward_Items"), _StarReward_Item);
                    // One item on top at x 0, and two below at x -96.25 and 96.25, y -92.
                    Star_1.transform.localPosition = new Vector3(0, 73, 0);
                    Star_1.transform.localScale = new Vector3(0.55f, 0.55f, 0.55f);
                }
                else if (i == 1)
                {
                    GameObject Star_2 = NGUITools.AddChild(GameObject.Find("StarReward_Items"), _StarReward_Item);
                    Star_2.transform.localPosition = new Vector3(-96.25f, -92, 0);
                    Star_2.transform.localScale = new Vector3(0.55f, 0.55f, 0.55f);
                }
                else if (i == 2)
                {
                    GameObject Star_3 = NGUITools.AddChild(GameObject.Find("StarReward_Items"), _StarReward_Item);
                    Star_3.transform.localPosition = new Vector3(96.25f, -92, 0);
                    Star_3.transform.localScale = new Vector3(0.55f, 0.55f, 0.55f);
                }
                UpdataStarReward(starList[i].id, starList[i].num, _starnum);
            }
        }
        else if (_RewardList.Count == 4)
        {
            for (int i = 0; i < 4; i++)
            {
                if (i == 0)
                {
                    GameObject Star_1 = NGUITools.AddChild(GameObject.Find("StarReward_Items"), (GameObject)Resources.Load("StarReward_Item"));
                    // A 2 by 2 block with rows at y 73 and -92 and columns at x -96.25 and 96.25.
                    Star_1.transform.localPosition = new Vector3(-96.25f, 73, 0);
                    Star_1.transform.localScale = new Vector3(0.55f, 0.55f, 0.55f);
                }
                else if (i == 1)
                {
                    GameObject Star_2 = NGUITools.AddChild(GameObject.Find("StarReward_Items"), (GameObject)Resources.Load("StarReward_Item"));
                    Star_2.transform.localPosition = new Vector3(96.25f, 73, 0);
                    Star_2.transform.localScale = new Vector3(0.55f, 0.55f, 0.55f);
                }
                else if (i == 2)
                {
                    GameObject Star_3 = NGUITools.AddChild(GameObject.Find("StarReward_Items"), (GameObject)Resources.Load("StarReward_Item"));
                    Star_3.transform.localPosition = new Vector3(-96.25f, -92, 0);
                    Star_3.transform.localScale = new Vector3(0.55f, 0.55f, 0.55f);
                }
                else if (i == 3)
                {
                    GameObject Star_4 = NGUITools.AddChild(GameObject.Find("StarReward_Items"), (GameObject)Resources.Load("StarReward_Item"));
                    Star_4.transform.localPosition = new Vector3(96.25f, -92, 0);
                    Star_4.transform.localScale = new Vector3(0.55f, 0.55f, 0.55f);
                }
                UpdataStarReward(starList[i].id, starList[i].num, _starnum);
            }
        }

    }
    public void GetStarOrReward(GameObject go)
    {
        // ParseStarReward set parameter 1 or 2, depending on whether GameData.Star reached
        // star_num.
        switch ((int)UIEventListener.Get(go).parameter)
        {
            case 1://领取奖励
                {
                    ClassTools.ShowLoading();
                    // Sends reward_id from the last star reward reply and the player's current
                    // star count.
                    SpGlobal.m_Inst.m_Http.HttpPost(
                      GameData.ReceiveStarReward
                     , new WWWParams("farm_id", GameData._FarmId.ToString())
                     , new WWWParams("reward_id", Reward_id)
                     , new WWWParams("star_num", GameData.Star.ToString())
                   );
                }
                break;
            case 2://继续闯关
                {
                    Debug.Log(GameData.Star);
                    // Opens GetMoreStar and closes the star reward panel by playing its scale
                    // tween in reverse.
                    GameObject.Find("GetMoreStar").GetComponent<TweenScale>().PlayForward();
                    GameObject.Find("StarReward_Panel").GetComponent<TweenScale>().PlayReverse();
                }
                break;
        }
    }
    //更新每日奖励
    public void UpdataStarReward(string id, string num, string starnum)
    {

        // Only the newest item, the last child, is written: the one InitUIGrid replaced on a
        // reopen is destroyed at the end of the frame and would be found first by name.
        Transform items = GameObject.Find("StarReward_Items").transform;
        GameObject StarReward_Item = items.GetChild(items.childCount - 1).gameObject;
        // Every item call writes the same star_num into Num_Lable.
        GameObject.Find("Num_Lable").GetComponent<UILabel>().text = starnum;
        // The prop id serves as the icon's sprite name and as the key for its name text.
        StarReward_Item.transform.FindChild("StarReward_Icon").GetComponent<UISprite>().spriteName = id;
        StarReward_Item.transform.FindChild("StarReward_Item_Num").GetComponent<UILabel>().text = "x" + num;
        StarReward_Item.transform.FindChild("StarReward_Item_Name").GetComponent<UILabel>().text = ClassTools.GetPropDetail(id);
    }

    //购买豌豆 网络解析
    public void ParseBuyPea(List<Money> _BuyPeaList)
    {
        // The pea list's parent is set to full scale and the gold list's parent is shrunk to zero,
        // so only one list shows. ParseBuyGold does the reverse.
        GameObject.Find("Panel_Clipping").transform.localScale = Vector3.one;
        GameObject _BuyPea = GameObject.Find("BuyPea_Grid");
        _BuyPea.transform.parent.localScale = Vector3.one;
        GameObject.Find("BuyGold_Grid").transform.parent.localScale = Vector3.zero;
        ClassTools.InitUIGrid(_BuyPea);
        UIGrid _BuyPeagrid = _BuyPea.GetComponent<UIGrid>();

        for (int i = 0; i < _BuyPeaList.Count; i++)
        {
            GameObject _BuyPea_Item = (GameObject)(UnityEngine.Object.Instantiate(Resources.Load("BuyGold_Item")));
            // The buy button's parameter is the item index. BuyPea_OnClick, its handler, only
            // shows a dialog.
            UIEventListener.Get(_BuyPea_Item.transform.FindChild("Gold_Buy").gameObject).parameter = i;
            UIEventListener.Get(_BuyPea_Item.transform.FindChild("Gold_Buy").gameObject).onClick = BuyPea_OnClick;
            // Setting the parent keeps the world transform, so localScale is reset next to give
            // the item its prefab size under the grid.
            _BuyPea_Item.transform.parent = _BuyPea.transform;
            _BuyPea_Item.transform.localScale = Vector3.one;
            Transform[] trans = _BuyPea_Item.GetComponentsInChildren<Transform>();

            foreach (Transform son in trans)
            {
                if (son.gameObject.name == "Gold_Num")
                {
                    son.gameObject.GetComponent<UILabel>().text = _BuyPeaList[i].Quantity.ToString();
                }
                else if (son.gameObject.name == "Gold_Price")
                {
                    son.gameObject.GetComponent<UILabel>().text = _BuyPeaList[i].Price.ToString();
                }
                else if (son.gameObject.name == "Gold_Icon")
                {
                    // Icons are chosen by position: item 0 uses WD1, item 1 uses WD2, and so on.
                    son.gameObject.GetComponent<UISprite>().spriteName = "WD" + (i + 1);
                }
                else if (son.gameObject.name == "Gold_Type")
                {
                    // Types 1 and 2 pick a badge sprite. Any other type clears the sprite name.
                    if (_BuyPeaList[i].Type == 1)
                    {
                        son.gameObject.GetComponent<UISprite>().spriteName = "Hot";
                    }
                    else if (_BuyPeaList[i].Type == 2)
                    {
                        son.gameObject.GetComponent<UISprite>().spriteName = "ChaoZhi";
                    }
                    else
                    {
                        son.gameObject.GetComponent<UISprite>().spriteName = string.Empty;
                    }
                }
            }
        }
        _BuyPeagrid.repositionNow = true;
    }
    //道具 网络解析
    public void ParseProp(List<Prop> pList)
    {
    }
    //购买金砖 网络解析
    public void ParseBuyGold(List<Money> _BuyGoldList)
    {

        GameObject.Find("Panel_Clipping").transform.localScale = Vector3.one;
        GameObject _BuyGold = GameObject.Find("BuyGold_Grid");
        _BuyGold.transform.parent.localScale = Vector3.one;
        GameObject.Find("BuyPea_Grid").transform.parent.localScale = Vector3.zero;
        ClassTools.InitUIGrid(_BuyGold);
        UIGrid BuyGoldgrid = _BuyGold.GetComponent<UIGrid>();

        for (int i = 0; i < _BuyGoldList.Count; i++)
        {
            GameObject _BuyGold_Item = (GameObject)(UnityEngine.Object.Instantiate(Resources.Load("BuyGold_Item")));
            // The buy button is found as child 3 of the prefab, so the prefab's child order must
            // keep it there.
            UIEventListener.Get(_BuyGold_Item.transform.GetChild(3).gameObject).parameter = i;
            UIEventListener.Get(_BuyGold_Item.transform.GetChild(3).gameObject).onClick = BuyPea_OnClick;
            _BuyGold_Item.transform.parent = _BuyGold.transform;
            _BuyGold_Item.transform.localScale = Vector3.one;
            Transform[] trans = _BuyGold_Item.GetComponentsInChildren<Transform>();

            foreach (Transform son in trans)
            {
                if (son.gameObject.name == "Gold_Num")
                {
                    son.gameObject.GetComponent<UILabel>().text = _BuyGoldList[i].Quantity.ToString();
                }
                else if (son.gameObject.name == "Gold_Price")
                {
                    // Price gets a fixed .00 suffix, so a price of 6 shows as 6.00.
                    son.gameObject.GetComponent<UILabel>().text = _BuyGoldList[i].Price + ".00";
                }
                else if (son.gameObject.name == "Gold_Icon")
                {
                    son.gameObject.GetComponent<UISprite>().spriteName = "JB" + (i + 1);
                }
                else if (son.gameObject.name == "jb")
                {
                    // The jb child is hidden only in the gold list.
                    son.gameObject.SetActive(false);
                }
                else if (son.gameObject.name == "Gold_Type")
                {
                    if (_BuyGoldList[i].Type == 1)
                    {
                        son.gameObject.GetComponent<UISprite>().spriteName = "Gold_Type_1";
                    }
                    else if (_BuyGoldList[i].Type == 2)
                    {
                        son.gameObject.GetComponent<UISprite>().spriteName = "Gold_Type_2";
                    }
                    else
                    {
                        son.gameObject.GetComponent<UISprite>().spriteName = string.Empty;
                    }
                }
            }
        }
        BuyGoldgrid.repositionNow = true;
    }

    public void ParseFriend()
    {
    }
    public void ParseSearchFriend(Dictionary<string, object> message)
    {
    }
    public void HttpProcess(SpHttpMessage message)
    {
        // The loading indicator shown before each request is removed on any reply, whatever its
        // command.
        ClassTools.DestoryLoading();
        switch (message.Command)
        {
            case CommandConst.GetSignIn:
                {
                    // Marks the cell at index _SignInNum, the day just signed. With 3 days signed
                    // before, cell 3, the fourth, is marked. ParseSignIn must have built the cells
                    // and sList first.
                    GameObject.Find("Sign_In").transform.GetChild(GameData._SignInNum).FindChild("ForHide").GetComponent<UISprite>().enabled = true;

                    Dictionary<string, object> _Sign = (Dictionary<string, object>)((Dictionary<string, object>)message.JsonData)["data"];
                    // Reward ids below 10 go through UpdatePersonData with the reply data,
                    // followed by a stat redraw. Other ids are added to the bag by id and count.
                    // int.Parse throws on a non-numeric id.
                    if (int.Parse(sList[GameData._SignInNum].Id) < 10)
                    {
                        ClassTools.UpdatePersonData(_Sign);
                        InitUI();
                    }
                    else
                    {
                        ClassTools.UpdateBagProp(sList[GameData._SignInNum].Id, sList[GameData._SignInNum].num);
                    }
                }
                break;
            case CommandConst.SignIn:
                {
                    // Opens the sign-in panel together with _MainPanel[6], then builds the grid
                    // from the reply.
                    _MainPanel[0].GetComponent<TweenScale>().PlayForward();
                    _MainPanel[6].GetComponent<TweenScale>().PlayForward();
                    ParseSignIn(message);
                }
                break;
            case CommandConst.GotSign:
                {
                    ClassTools.mInstance.FontDiaLog("您已经签过到了...");
                }
                break;
            case CommandConst.FarmIdNoExistsOrExpired:
                ClassTools.mInstance.FontDiaLog("数据异常请重新登陆.");
                break;
            case CommandConst.GetStarRewards://每日星星奖励
                {
                    // Opens the star reward panel together with _MainPanel[6], then lays out the
                    // rewards from the reply.
                    _MainPanel[3].GetComponent<TweenScale>().PlayForward();
                    _MainPanel[6].GetComponent<TweenScale>().PlayForward();
                    ParseStarReward(message);
                }
                break;
            case CommandConst.GetStarRewardsSuccess:
                {

                    // Every entry of starList is added to the bag.
                    for (int i = 0; i < starList.Count; i++)
                        ClassTools.UpdateBagProp(starList[i].id, starList[i].num);
                    ClassTools.mInstance.FontDiaLog("领取星星奖励成功...");

                }
                break;
            case CommandConst.GetStarRewardsFailued:
                ClassTools.mInstance.FontDiaLog("领取星星奖励失败...");
                break;
            case CommandConst.GetNotice:
                {
                    Dictionary<string, object> _Notice = (Dictionary<string, object>)((Dictionary<string, object>)message.JsonData)["data"];

                    // The messages text goes through TransferEncoding from Unicode to UTF8. Each
                    // comma-separated piece then becomes one row: a,b,c gives three rows, and an
                    // empty text still gives one empty row.
                    string NoticeMsg = ClassTools.TransferEncoding(Encoding.Unicode, Encoding.UTF8, _Notice["messages"].ToString());
                    List<string> NoticeList = new List<string>();
                    string[] strArray = NoticeMsg.Split(',');
                    for (int i = 0; i < strArray.Length; i++)
                    {
                        NoticeList.Add(strArray[i]);
                    }
                    ParseNotice(NoticeList);
                }
                break;
            case CommandConst.GetNoticeSuccess:
                {
                    // The reply data is applied to the player's stats, the labels are redrawn, and
                    // a dialog follows. The two cases after this one only show a dialog.
                    Dictionary<string, object> _Exchange = (Dictionary<string, object>)((Dictionary<string, object>)message.JsonData)["data"];
                    ClassTools.UpdatePersonData(_Exchange);
                    InitUI();
                    ClassTools.mInstance.FontDiaLog("兑换成功.");
                }
                break;
            case CommandConst.GetNoticeFail:
                ClassTools.mInstance.FontDiaLog("兑换失败.");
                break;
            case CommandConst.GetNoticeJinHua://已使用
                ClassTools.mInstance.FontDiaLog("兑换码已被使用.");
                break;
            case CommandConst.SearchFriend:
                {
                    Dictionary<string, object> _SearchFriend = (Dictionary<string, object>)((Dictionary<string, object>)message.JsonData)["data"];
                    ParseSearchFriend(_SearchFriend);
                }
                break;
            case CommandConst.FriendExists:
                break;
            case CommandConst.Msg_Reconnect:
                {
                }
                break;
            case CommandConst.FriendFindFail:
                ClassTools.mInstance.FontDiaLog("没有此用户...");
                break;
        }
    }
    public void BuyPea_OnClick(GameObject go)
    {
        Debug.Log("123123123123123123123123123123213123123");
        ClassTools.mInstance.FontDiaLog("购买功能暂未开启...");
    }
    public void BuyGold_OnClick(GameObject go)
    {
        ClassTools.mInstance.FontDiaLog("购买功能暂未开启...");
    }
    public void InitGrid()
    {
        // Integer arithmetic: 392/2 is 196, 392/3 is 130 and 130/2 is 65.
        int _panelWidth = 392;//面板宽度
        // Cells are created only when Sign_In is empty, so later openings reuse the same nine
        // cells along with their marks.
        if (GameObject.Find("Sign_In").transform.childCount == 0)
        {
            for (int i = 0; i < 3; i++)//一排三个
            {
                for (int j = 0; j < 3; j++)
                {
                    GameObject go = NGUITools.AddChild(GameObject.Find("Sign_In"), SignIn_Item);
                    Transform trans = go.transform;
                    trans.localScale = Vector3.one;
                    // x = -196 + 65 + 130*j + 2 gives -129, 1 and 131 for the three columns. Rows
                    // are 120 apart going down: 0, -120, -240.
                    trans.localPosition = new Vector3(-(_panelWidth / 2) + _panelWidth / 3 / 2 + (_panelWidth / 3) * j + 2, -120 * i, 0);

                    // Cells are numbered 1 to 9 row by row: i 1 and j 1 give 5.
                    trans.FindChild("Background").FindChild("BGCornerNumber").FindChild("Number").GetComponent<UILabel>().text = (i * 3 + j + 1).ToString();

                }
            }
        }

    }
    public void BuyOnClick()
    {
        Debug.Log(GameData._DefaultProp.PropId);
        Debug.Log(GameData._DefaultProp.Price);
        Debug.Log(UIGridView._BuyNum);
        // Buys only while GameData.SenceName is MainUI, using the default prop, its price and the
        // count chosen with Add and SubPlace.
        if (GameData.SenceName == "MainUI")
        {
            ClassTools.Buy_Prop(GameData._DefaultProp.PropId, GameData._DefaultProp.Price, UIGridView._BuyNum);
        }
    }
    public void Add()
    {
        // Between Add and SubPlace, the count stays within 1 to 100.
        if (UIGridView._BuyNum < 100)
        {
            UIGridView._BuyNum++;
            // Both labels sit at fixed child paths under _MainPanel[1]. The total is price times
            // count: price 20 and count 3 give 60.
            mInstance._MainPanel[1].transform.GetChild(3).GetChild(2).GetChild(0).GetComponent<UILabel>().text = UIGridView._BuyNum.ToString();
            mInstance._MainPanel[1].transform.GetChild(5).GetChild(0).GetComponent<UILabel>().text = string.Empty + GameData._DefaultProp.Price * UIGridView._BuyNum;
        }
    }
    public void SubPlace()
    {
        if (UIGridView._BuyNum > 1)
        {
            UIGridView._BuyNum--;
            mInstance._MainPanel[1].transform.GetChild(3).GetChild(2).GetChild(0).GetComponent<UILabel>().text = UIGridView._BuyNum.ToString();
            mInstance._MainPanel[1].transform.GetChild(5).GetChild(0).GetComponent<UILabel>().text = string.Empty + GameData._DefaultProp.Price * UIGridView._BuyNum;
        }
    }
    public void Panel_Close()
    {
        // Clears the tween target on the objects named 1 to 220. Each of them must exist in the
        // scene and carry a UIPlayTween.
        for (int i = 1; i < 221; i++)
        {
            GameObject.Find(i.ToString()).GetComponent<UIPlayTween>().tweenTarget = null;
        }
    }
}
