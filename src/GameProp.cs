/*
 * Manages the in-level item slots. Init loads owned counts and carry limits from GameData into
 * arrays indexed by item id minus 10, reads which items the current level allows, and applies
 * speed-mode bonuses to other game singletons. ReDisplayProp paints each slot from those arrays.
 * PropButtonClick checks that the board is idle, then the limit and the count, before it either
 * consumes an item at once or shows the item panel and leaves PlayLogic in UsingProp. UseHammer,
 * UseRainbow, UseBomb and UseClearOneLine take a target element and hand the result to PlayLogic,
 * while the add-five-steps item is run by Update over several frames and returns PlayLogic to Idle
 * when done.
 */
using UnityEngine;

public class GameProp : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; GetInstance hands it out to other classes.
    /// </summary>
    static GameProp Instance;
    /// <summary>
    /// 道具数量
    /// </summary>
    [HideInInspector]
    public int[] PropNum;
    /// <summary>
    /// 道具携带数量上限
    /// </summary>
    [HideInInspector]
    public int[] PropLimit;
    /// <summary>
    /// 当前道具使用数量
    /// </summary>
    [HideInInspector]
    public int[] PropCurUseNum;
    /// <summary>
    /// 当前允许使用的道具数组
    /// </summary>
    [HideInInspector]
    public PROP_TYPE[] AllowUseProp;
    /// <summary>
    /// 道具描述
    /// </summary>
    [HideInInspector]
    public string[] PropInfor;
    /// <summary>
    /// 道具按钮显示
    /// </summary>
    public UISprite[] PropDisPlay;
    /// <summary>
    /// 道具按钮上的道具数量显示
    /// </summary>
    public UILabel[] PropDisPlayNum;
    /// <summary>
    /// Add 按钮
    /// </summary>
    public UISprite[] PropAdd;
    /// <summary>
    /// 禁用上限
    /// </summary>
    public GameObject[] PropDisLimt;
    /// <summary>
    /// 道具显示面板
    /// </summary>
    public TweenPosition PropPanel;
    /// <summary>
    /// 道具显示面板图标
    /// </summary>
    public UISprite PropPanelDis;
    /// <summary>
    /// 道具显示描述
    /// </summary>
    public UILabel PropPanelInfor;

    /// <summary>
    /// 商店购买面板
    /// </summary>
    public GameObject ShopPanel;
    /// <summary>
    /// 当前使用道具
    /// </summary>
    public PROP_TYPE CurUsingProp;
    /// <summary>
    /// 道具消灭特效
    /// </summary>
    public GameObject PropEff;
    /// <summary>
    /// ++5步是否在运行
    /// </summary>
    bool isAddFive;
    /// <summary>
    /// ++5步加步速度控制
    /// </summary>
    int AddFiveV;
    /// <summary>
    /// ++5步计帧
    /// </summary>
    int Frame;
    /// <summary>
    /// ++5步目标计数
    /// </summary>
    int TagStep;
    
    void Awake()
    {
        Instance = this;
    }
    /// <summary>
    /// Returns the instance that Awake registered.
    /// </summary>
    public static GameProp GetInstance()
    {
        if (Instance == null)
        {
            Instance = new GameProp();
        }
        return Instance;
    }
       void Update()
    {
        // Runs the add-five-steps animation once per frame; it does nothing while isAddFive is
        // false.
        AddFiveStepUpdate();
    }
    void Start()
    {

    }
    /// <summary>
    /// 通关开始时初始化
    /// </summary>
    public void Init()
    {
        // All three arrays hold 11 entries indexed by item id minus 10, so ids 10 to 20 map to
        // indexes 0 to 10; id 13, for example, lives at index 3. Recreating them here resets the
        // per-level use counts to zero.
        PropNum = new int[11];
        PropLimit = new int[11];
        PropCurUseNum = new int[11];
        // Only items listed in GameData.bList get a count and a limit; every other index stays 0,
        // which ReDisplayProp treats as none owned and no limit.
        for (int i = 0; i < GameData.bList.Count; i++)
        {
            PropNum[GameData.bList[i].PropId - 10] = GameData.bList[i].PropNum;
            // The limit is looked up in pList by the same id minus 10, so pList order must match
            // item ids starting at 10.
            PropLimit[GameData.bList[i].PropId - 10] = GameData.pList[GameData.bList[i].PropId - 10].PropLimit;
        }
        // LevelIndex is 1-based, hence the minus 1; there is one slot per entry of the level's
        // Item array.
        AllowUseProp = new PROP_TYPE[GameData.lList[GameControl.GetInstance().LevelIndex - 1].Item.Length];
        for (int i = 0; i < GameData.lList[GameControl.GetInstance().LevelIndex - 1].Item.Length; i++)
        {
            // A "#" entry sets AllowUseProp to null, which ReDisplayProp and PropButtonClick treat
            // as every slot locked.
            if (GameData.lList[GameControl.GetInstance().LevelIndex-1].Item[i] == "#")
            {
                AllowUseProp = null;
                continue;
            }
            // Other entries are parsed as the numeric PROP_TYPE value.
            AllowUseProp[i] = (PROP_TYPE)int.Parse(GameData.lList[GameControl.GetInstance().LevelIndex - 1].Item[i]);
        }
        // Paints the slots before PropInfor is filled; ReDisplayProp does not read PropInfor.
        ReDisplayProp();
        // Descriptions follow pList order, and PropButtonClick reads them by item id minus 10.
        PropInfor = new string[GameData.pList.Count];
        for (int i = 0; i < PropInfor.Length; i++)
        {
            PropInfor[i] = GameData.pList[i].PropInfo;
        }

        //游玩道具
        if (GameControl.GetInstance().isSpeedType)
        { 
            // Speed mode applies each chosen bonus once; cases using += add to whatever the target
            // already holds, so bonuses of one family stack.
            for (int i = 0; i < GameControl.GetInstance().SpeedUseProp.Length; i++)
            {
                switch (GameControl.GetInstance().SpeedUseProp[i])
                { 
                    case SPEED_PROP_TYPE.PlusWarnSpeed:
                        // Sets rather than adds: the remind interval becomes 2 whatever it was
                        // before.
                        PlayLogic.GetInstance().RemindSpaceTime = 2f;
                        break;
                    case SPEED_PROP_TYPE.DropPlusFive:
                        SpeedType.GetInstance().UsePlus = true;
                        break;
                    case SPEED_PROP_TYPE.AddRecoverTime:
                        SpeedType.GetInstance().EleAddTime = 0.3f;
                        break;
                    case SPEED_PROP_TYPE.SuperThanSuper:
                        // SuperPlanUp is set outright, while SuperTimeUp gains 2 on top of any
                        // other bonus.
                        SpeedType.GetInstance().SuperPlanUp = 80;
                        SpeedType.GetInstance().SuperTimeUp += 2;
                        break;
                    case SPEED_PROP_TYPE.IntegralAdd10Percent:
                        GameControl.GetInstance().IntegraMul += 0.1f;
                        break;
                    case SPEED_PROP_TYPE.IntegralAdd5:
                    case SPEED_PROP_TYPE.IntegralAdd6:
                    case SPEED_PROP_TYPE.IntegralAdd7:
                    case SPEED_PROP_TYPE.IntegralAdd8:
                    case SPEED_PROP_TYPE.IntegralAdd9:                                                
                    case SPEED_PROP_TYPE.IntegralAdd10:
                    case SPEED_PROP_TYPE.IntegralAdd11:
                    case SPEED_PROP_TYPE.IntegralAdd12:
                    case SPEED_PROP_TYPE.IntegralAdd13:
                    case SPEED_PROP_TYPE.IntegralAdd14:
                    case SPEED_PROP_TYPE.IntegralAdd15:
                        // The bonus is 5 plus the enum distance from IntegralAdd5, divided by 10:
                        // IntegralAdd5 gives 0.5, and a member three values after it gives 0.8.
                        // This relies on the members sitting in order after IntegralAdd5.
                        float mul = 5f + ((int)GameControl.GetInstance().SpeedUseProp[i] - (int)SPEED_PROP_TYPE.IntegralAdd5);
                        mul /= 10f;
                        Debug.Log("mul == " + mul);
                        GameControl.GetInstance().IntegraMul += mul;
                        break;
                    case SPEED_PROP_TYPE.SuperAdd1: 
                    case SPEED_PROP_TYPE.SuperAdd2:
                        // Same distance rule: SuperAdd1 adds 1 to SuperTimeUp and the next enum
                        // value adds 2.
                        float t = 1f + ((int)GameControl.GetInstance().SpeedUseProp[i] - (int)SPEED_PROP_TYPE.SuperAdd1);
                        Debug.Log("t == " + t);
                        SpeedType.GetInstance().SuperTimeUp +=t ;
                        break;
                    case SPEED_PROP_TYPE.StartFour1:
                    case SPEED_PROP_TYPE.StartFour2:
                         // StartFour1 adds 1 to the starting count and the next enum value adds 2;
                         // StartTen and StartFive below follow the same pattern.
                         int startfout = 1 + ((int)GameControl.GetInstance().SpeedUseProp[i] - (int)SPEED_PROP_TYPE.StartFour1);
                        Debug.Log("startfout == " + startfout);
                        Map.GetInstance().StartFour += startfout;
                        break;
                    case SPEED_PROP_TYPE.StartTen1:
                    case SPEED_PROP_TYPE.StartTen2:
                         int StartTen = 1 + ((int)GameControl.GetInstance().SpeedUseProp[i] - (int)SPEED_PROP_TYPE.StartTen1);
                         Debug.Log("StartTen == " + StartTen);
                         Map.GetInstance().StartTen += StartTen;
                        break;
                    case SPEED_PROP_TYPE.StartFive1:
                    case SPEED_PROP_TYPE.StartFive2:
                        int StartFive = 1 + ((int)GameControl.GetInstance().SpeedUseProp[i] - (int)SPEED_PROP_TYPE.StartFive1);
                        Debug.Log("StartFive == " + StartFive);
                        Map.GetInstance().StartFive += StartFive;
                        break;
                    case SPEED_PROP_TYPE.PlusTime2:
                    case SPEED_PROP_TYPE.PlusTime3:
                    case SPEED_PROP_TYPE.PlusTime4:
                    case SPEED_PROP_TYPE.PlusTime5:
                    case SPEED_PROP_TYPE.PlusTime6:
                    case SPEED_PROP_TYPE.PlusTime7:
                    case SPEED_PROP_TYPE.PlusTime8:
                    case SPEED_PROP_TYPE.PlusTime9:
                    case SPEED_PROP_TYPE.PlusTime10:
                        // PlusTime2 adds 2 to TimeUp and each later enum value adds one more, so a
                        // member eight values on adds 10.
                        float plust = 2f + ((int)GameControl.GetInstance().SpeedUseProp[i] - (int)SPEED_PROP_TYPE.PlusTime2);
                        Debug.Log("plust == " + plust);
                        SpeedType.GetInstance().TimeUp += plust;
                        break;
                }
            }
        }
    }
    /// <summary>
    /// 重新显示道具
    /// </summary>
    public void ReDisplayProp()
    {
        // PropDisPlayNum, PropAdd and PropDisLimt share this index, so each must be at least as
        // long as PropDisPlay.
        for (int i = 0; i < PropDisPlay.Length; i++)
        {
            // A slot is live only if the level allows an item at that position; slots beyond
            // AllowUseProp or set to NONE fall to the locked branch.
            if (AllowUseProp != null&&i<AllowUseProp.Length && AllowUseProp[i] != PROP_TYPE.NONE)
            {
                // The sprite name is the numeric item id, so the atlas needs one sprite per id.
                PropDisPlay[i].spriteName = ((int)AllowUseProp[i]).ToString();
                // With stock, the count is shown and the Add button hidden; at zero the label
                // clears and Add appears.
                if (PropNum[(int)AllowUseProp[i] - 10] > 0)
                {
                    PropDisPlayNum[i].text = PropNum[(int)AllowUseProp[i] - 10].ToString();
                    PropAdd[i].gameObject.SetActive(false);
                }
                else
                {
                    PropDisPlayNum[i].text = string.Empty;
                    PropAdd[i].gameObject.SetActive(true);
                }
                // A limit of 0 means unlimited; otherwise the disabled overlay shows once uses
                // this level reach the limit, for example after two uses with a limit of 2.
                if (PropCurUseNum[(int)AllowUseProp[i] - 10] >= PropLimit[(int)AllowUseProp[i] - 10]&& PropLimit[(int)AllowUseProp[i] - 10]!=0)
                {
                    PropDisLimt[i].SetActive(true);
                }
                else
                {
                    PropDisLimt[i].SetActive(false);
                }
            }
            else
            {
                // Locked slots show the Lock sprite and hide the count, the Add button and the
                // overlay.
                PropDisPlay[i].spriteName = "Lock";
                PropDisPlayNum[i].text = string.Empty;
                PropAdd[i].gameObject.SetActive(false);
                PropDisLimt[i].SetActive(false);
            }
        }
    }
    /// <summary>
    /// 购买
    /// </summary>
    public void BuyOnClick()
    {
        // Buying only shows a notice dialog.
        ClassTools.mInstance.FontDiaLog("购买功能暂未开启...");
    }
    /// <summary>
    ///数量加一
    /// </summary>
    public void Add( )
    {
        // Quantity is capped at 100. The label and total price are found by fixed child indexes
        // under ShopPanel, so reordering its children breaks this.
        if (UIGridView._BuyNum < 100)
        {
            UIGridView._BuyNum++;
            ShopPanel.transform.GetChild(3).GetChild(2).GetChild(0).GetComponent<UILabel>().text = UIGridView._BuyNum.ToString();
            // The total is the default item's unit price times the quantity; a price of 30 at
            // quantity 4 shows 120.
            ShopPanel.transform.GetChild(5).GetChild(0).GetComponent<UILabel>().text =string.Empty+ GameData._DefaultProp.Price * UIGridView._BuyNum;
            
            return;
        }
    }
    /// <summary>
    /// 数量减一
    /// </summary>
    public void SubPlace()
    {
        // Quantity never drops below 1.
        if (UIGridView._BuyNum >1)
        {
            UIGridView._BuyNum--;
            ShopPanel.transform.GetChild(3).GetChild(2).GetChild(0).GetComponent<UILabel>().text = UIGridView._BuyNum.ToString();
            ShopPanel.transform.GetChild(5).GetChild(0).GetComponent<UILabel>().text = string.Empty + GameData._DefaultProp.Price * UIGridView._BuyNum;
        }
    }



    /// <summary>
    /// 按钮事件接口
    /// </summary>
    /// <param name="id">按钮id</param>
    public void PropButtonClick(int id)
    {
        // Clicks are ignored on a locked slot and unless the board is idle, so an item cannot start
        // during a cascade or another item.
        if (AllowUseProp == null||id>=AllowUseProp.Length||AllowUseProp[id]==PROP_TYPE.NONE||PlayLogic.GetInstance().LState!=PlayLogic.LogicState.Idle)
        {
            return;
        }
        // Same limit rule as ReDisplayProp: once a nonzero limit is reached, the item cannot be
        // used again this level.
        if (PropCurUseNum[(int)AllowUseProp[id] - 10] >= PropLimit[(int)AllowUseProp[id] - 10] && PropLimit[(int)AllowUseProp[id] - 10] != 0)
        {
            return;
        }
        // With none owned, the click opens the buy panel for that item instead.
        if (PropNum[(int)AllowUseProp[id] - 10] <= 0)
        {
            UIGridView.ParseBuyPanel(ClassTools.GetPropItem(((int)AllowUseProp[id]).ToString()), 0);
            return;
        }
        // Recorded before the switch, so it is set even for the love items that return below.
        CurUsingProp = AllowUseProp[id];
        switch (AllowUseProp[id])
        { 
            // Love items return before the tutorial and redraw steps.
            case PROP_TYPE.LoveS:
            case PROP_TYPE.Love:
            case PROP_TYPE.LoveB:
                Debug.LogWarning("爱心道具不能在游戏中使用！！");
                return;
            // Targeted items consume nothing here. They show the effect, slide in the item panel
            // with icon and description, and set UsingProp, which blocks further clicks until
            // PlayLogic returns to Idle.
            case PROP_TYPE.Hammer:
            case PROP_TYPE.Rainbow:
            case PROP_TYPE.Bomb:
            case PROP_TYPE.ClearOneLine:
            case PROP_TYPE.ClearThreeLine:
                //播放道具选择遮罩特效
                PropEff = Map.GetInstance().CreateEffect(EffectEnum.UsingProp, 0, 0);
                PropPanel.PlayForward();                
                PropPanelDis.spriteName = ((int)AllowUseProp[id]).ToString();
                PropPanelInfor.text = PropInfor[(int)AllowUseProp[id] - 10];
                PlayLogic.GetInstance().LState = PlayLogic.LogicState.UsingProp;
                break;
            // Instant items are deducted at once: local stock minus one, use count plus one, and
            // the bag is updated unless the tutorial is running.
            case PROP_TYPE.F5:
                PropNum[(int)AllowUseProp[id] - 10]--;
                PropCurUseNum[(int)AllowUseProp[id] - 10]++;
                if(!Teaching.GetInstance().isTeaching)
                ClassTools.UpdateBagProp(((int)AllowUseProp[id]).ToString(), (-1).ToString());
                PlayLogic.GetInstance().BeginAllExchange();
                break;
            case PROP_TYPE.Capsule:
                PropNum[(int)AllowUseProp[id] - 10]--;
                PropCurUseNum[(int)AllowUseProp[id] - 10]++;
                if(!Teaching.GetInstance().isTeaching)
                ClassTools.UpdateBagProp(((int)AllowUseProp[id]).ToString(), (-1).ToString());
                UseCapsule();
                break;
            case PROP_TYPE.Add5Step:
                PropNum[(int)AllowUseProp[id] - 10]--;
                PropCurUseNum[(int)AllowUseProp[id] - 10]++;
                if(!Teaching.GetInstance().isTeaching)
                ClassTools.UpdateBagProp(((int)AllowUseProp[id]).ToString(), (-1).ToString());
                // Starts the frame-driven step gain handled in AddFiveStepUpdate.
                UseAddFiveStep();
                break;
     
        }
        // Advances the tutorial when its current step waits for a button click.
        Teaching T = Teaching.GetInstance();
        if (T.isTeaching && T.TeachData[T.CurTeachIndex].NextT == NEXT_TYPE.ClickButton)
        {
            T.NextTeach(false);
        }
        // Redraws so the new count and any limit overlay show.
        ReDisplayProp();
    }
    /// <summary>
    /// 使用锤子
    /// </summary>
    public void UseHammer(Element ele)
    {
        // Coordinates are read before the element can be removed, because the special-state lookup
        // below needs them.
        int X = ele.EX, Y = ele.EY;
        // Order matters: a BK state is cleared first, then normal elements are removed, then
        // compound ones are triggered; only the rest reach the type switch.
        if (ele.IsBK)
        {
            ele.CloseGameStateBK();
        }
        else if (Map.GetInstance().IsNormalElement(ele.EIndex))
        {
            ele.RemoveSelf(false, 0);
        }
        else if (Map.GetInstance().IsCompoundElement(ele.EIndex))
        {
            // These two compound types are left untouched, and the method returns before the drop
            // and the panel reversal.
            if (ele.EIndex == GAME_ELEMENT_TYPE.TYPE_JDOne || ele.EIndex == GAME_ELEMENT_TYPE.TYPE_YDTwo)
            { return; }
            Map.GetInstance().CreateEffect(EffectEnum.Compound, ele.EX, ele.EY);
            ele.SendCompoundMessage();
        }
        else 
        {
            switch (ele.EIndex)
            { 
                case GAME_ELEMENT_TYPE.TYPE_BZ:
                case GAME_ELEMENT_TYPE.TYPE_XG:
                case GAME_ELEMENT_TYPE.TYPE_ST:
                    ele.ActivateAround();
                    if (ele.EIndex == GAME_ELEMENT_TYPE.TYPE_ST || ele.EIndex == GAME_ELEMENT_TYPE.TYPE_BZ)
                    {
                        // ST and BZ switch PlayLogic into their animation state; XG only activates
                        // its neighbours.
                        PlayLogic.GetInstance().LState = PlayLogic.LogicState.STBZAnim;
                        PlayLogic.GetInstance().StartSTBZAnim();
                    }
                    break;
                case GAME_ELEMENT_TYPE.TYPE_CZZ:
                    ele.RemoveSelf(false,0);
                    break;
            }

        }
        // If a special state sits on the hit cell, it is queued and run; otherwise the board drops
        // to fill the gaps.
        if (Map.GetInstance().MySpecialState[X, Y] != null)
        {
            PlayLogic.GetInstance().SpecialStateArray.Add(Map.GetInstance().MySpecialState[X, Y]);
            PlayLogic.GetInstance().LState = PlayLogic.LogicState.Special;
            PlayLogic.GetInstance().StarSpecialState();
        }
        else
        {
            PlayLogic.GetInstance().ElementDrop();
        }
        // Slides the item panel back out.
        PropPanel.PlayReverse();
    }

    /// <summary>
    /// 胶囊
    /// </summary>
    public void UseCapsule()
    {
        //遍历整个地图
        for (int i = 0; i < Map.GetInstance().MyElement.GetLength(0); i++)
        {
            for (int j = 0; j < Map.GetInstance().MyElement.GetLength(1); j++)
            {
                // Only cells holding an element flagged isMove get AddNum(i, j, 1); empty cells
                // are skipped.
                if (Map.GetInstance().MyElement[i, j] != null && Map.GetInstance().MyElement[i, j].GetComponent<Element>().isMove)
                {
                    Map.GetInstance().AddNum(i, j, 1);
                }
            }
        }
    }





    /// <summary>
    /// 使用彩虹
    /// </summary>
    /// <param name="ele"></param>
    public void UseRainbow(Element ele)
    {

        // Places a FIVE special state on the target and ties it to the target's element type
        // through CurElementIndex, then queues it and starts special processing.
        Map.GetInstance().CreateSpecialState(SPECIAL_TYPE.FIVE, ele.EX, ele.EY,true);
        Map.GetInstance().MySpecialState[ele.EX, ele.EY].GetComponent<SpecialState>().CurElementIndex = ele.EIndex;
        PlayLogic.GetInstance().SpecialStateArray.Add(Map.GetInstance().MySpecialState[ele.EX, ele.EY]);
        PlayLogic.GetInstance().LState = PlayLogic.LogicState.Special;
        PlayLogic.GetInstance().StarSpecialState();
        PropPanel.PlayReverse();
    }
    /// <summary>
    /// 使用炸弹
    /// </summary>
    /// <param name="ele"></param>
    public void UseBomb(Element ele)
    {
        // Same flow as UseRainbow, with a TEN state and no element type set.
        Map.GetInstance().CreateSpecialState(SPECIAL_TYPE.TEN, ele.EX, ele.EY,true);
        PlayLogic.GetInstance().SpecialStateArray.Add(Map.GetInstance().MySpecialState[ele.EX, ele.EY]);
        PlayLogic.GetInstance().LState = PlayLogic.LogicState.Special;
        PlayLogic.GetInstance().StarSpecialState();
        PropPanel.PlayReverse();
    }
    /// <summary>
    /// 消除一行
    /// </summary>
    /// <param name="ele"></param>
    public void UseClearOneLine(Element ele)
    {
        // Same flow, with a ONE state.
        Map.GetInstance().CreateSpecialState(SPECIAL_TYPE.ONE, ele.EX, ele.EY, true);
        PlayLogic.GetInstance().SpecialStateArray.Add(Map.GetInstance().MySpecialState[ele.EX, ele.EY]);
        PlayLogic.GetInstance().LState = PlayLogic.LogicState.Special;
        PlayLogic.GetInstance().StarSpecialState();
        PropPanel.PlayReverse();
    }
    /// <summary>
    /// 初始化步数增加
    /// </summary>
    public void UseAddFiveStep()
    {
        // UsingProp makes PropButtonClick ignore clicks until AddFiveStepUpdate restores Idle.
        PlayLogic.GetInstance().LState = PlayLogic.LogicState.UsingProp;
        // The target is the remaining steps at the moment of use plus 5.
        TagStep = GameControl.GetInstance().GetResidueStep() + 5;
        isAddFive = true;
        // One step change every 10 frames.
        AddFiveV = 10;
    }
    /// <summary>
    /// 增加步数
    /// </summary>
    void AddFiveStepUpdate()
    {
        if (isAddFive)
        {
            // Frame counts up while active and is reset only when the run ends.
            Frame++;
            if (Frame % AddFiveV == 0)
            {
                // With a gap of 5, 5 times 0.08 truncates to 0, so FadeToInt returns 1. That gives
                // one step per 10 frames, or five steps over 50 frames.
                int step = FadeToInt(GameControl.GetInstance().GetResidueStep(), TagStep, 0.08f);
                if (step != 0)
                {
                    GameControl.GetInstance().SetResidueStep(GameControl.GetInstance().GetResidueStep() + step);
                }
                else
                {
                    // Once the target is reached, the next tick ends the run, resets the counter
                    // and returns PlayLogic to Idle.
                    isAddFive = false;
                    Frame = 0;
                    PlayLogic.GetInstance().LState = PlayLogic.LogicState.Idle;
                }
            }
        }
    }
    
    /// <summary>
    /// 数值平滑梯形变换(加/减步数和分数)
    /// </summary>
    /// <param name="cur"></param>
    /// <param name="tag"></param>
    /// <param name="FadeV"></param>
    /// <returns></returns>
    public int FadeToInt(int cur, int tag, float FadeV)
    {
        int v;
        // v is the gap times FadeV, truncated toward zero: cur 0, tag 100 and FadeV 0.08 give 8,
        // and cur 100, tag 0 give -8.
        if(cur!=tag)
            v = (int)((tag - cur) * FadeV);
        else
            v =0 ;
        // A nonzero gap too small to survive truncation still moves by 1 in its direction, so the
        // value always reaches tag; cur 98 and tag 100 give 1.
        if (v == 0)
        {
            if (tag > cur)
                v = 1;
            else if (tag < cur)
                v = -1;
            else
                v = 0;
        }
        // Returns 0 only when cur equals tag.
        return v;
    }
}
