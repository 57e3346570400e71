using UnityEngine;
//游戏中状态机方法
public enum eGameState
{
    Start = 0, //游戏开始
    Game, //游戏开始了
    GameStop, //游戏暂停
    End, //游戏结束
}
//游戏关卡类型
public enum GAME_LAYER_TYPE
{
    /// <summary>
    /// NONE is -100 so it never clashes with a real layer counted up from 0.
    /// </summary>
    TYPE_NONE=-100,
    TYPE_BK=0, //底层背景图
    TYPE_ZW, //中间障碍物
    TYPE_WN, //围栏
    TYPE_XQ, //小球等前景物体
    TYPE_ZD, //镜头前的最底部的多功能层
}
//游戏Element类型  
public enum GAME_ELEMENT_TYPE
{
    /// <summary>
    /// Values count up from TYPE_KG = 0, so inserting a member shifts every later value.
    /// </summary>
    TYPE_NONE=-100,
    TYPE_KG=0, //普通可交换元素
    TYPE_XHS,//消耗性的一次性交换元素
    TYPE_SD,//永久性使用
    TYPE_TY,//永久性特殊道具1
    TYPE_QZ,//永久性特殊道具2 鞭子
    TYPE_NHT,//特殊的一次性使用的图形     
    TYPE_JD,//可消除一次性元素1
    TYPE_YD, //可消除多次性元素 
    TYPE_CZZ, //生长性元素
    TYPE_CHC,//生成方块
    TYPE_BZ, //爆炸性物体 相邻的交换时消失并使周围的物体变成空白
    TYPE_XG, //会产生磁场的物体 交换时可以交换一组的
    TYPE_ST, //特殊变换 变成炸弹
    TYPE_TZ, //特殊物体 可跳跃物体
    TYPE_MJ,//特殊物体 铁锁住的目标
    TYPE_ZZ,//特殊物体 阻碍性物体 不可通过的
    TYPE_CC, //可叠加物体
    TYPE_MY, //模仿元素
    TYPE_JDOne, //基底元素1
    TYPE_JDTwo, //基底元素2
    TYPE_YDOne, //移动元素1
    TYPE_YDTwo, //移动元素2
    TYPE_YDThree, //移动元素3
}
//方块图层层级 也是代表方块中图片的平行范围
public enum LAYER_TYPE
{
    BG = 0,
    ELEMENT,
    GAME,
}

public enum TEACH_DIR
{
    NONE=0,
    Up,
    Down,
    Left,
    Right,
}
public enum NEXT_TYPE
{
    Move,  //引导手指移动
    ClickOK,    //步骤之间需要玩家点击OK
    UseProp, //引导手指等待玩家使用道具
    ClickButton, //等待直到玩家是否点击按钮
}

public enum E_PROPERTY_TYPE
{
    ID = 0,
    PROPERTY_ID,
    PROPERTY_NUM,
    GRID_ID
}
/// <summary>
/// These members appear to be column positions in stored rows, so their order must match the stored
/// data.
/// </summary>
public enum E_BASIC_TYPE
{
    FARM_ID = 0,
    GAME_CENTER,
    POWERS,
    PEA_COIN,
    GOLDS,
    STARS,
    ICON,
    CHECKPOINT_NUM
}
/// <summary>
/// Column order for a checkpoint record; reordering changes which field gets read.
/// </summary>
public enum E_CHECKPOIMT_TYPE
{
    FARM_ID = 0,
    CHECK_POINT_ID,
    STAR,
    SCORE,
    IS_FINISH
}

public enum E_SERIALIZE_TYPE
{
    PROPERTY = 0,
    CHECKPOINT,
}
public enum BG_LAYER_TYPE
{
    TYPE_NONE = -100,
    TYPE_BNTG=0,
    TYPE_KTG,
    TYPE_ZC,
    TYPE_DZ,
    TYPE_CD,
    TYPE_GCD,
    TYPE_XD,
}

public enum MUSIC_BGM_TYPE
{
    NONE = 0,
    Menu,
    Game,
    Boss,
    Lose,
    Win,
}
//BOSS名字枚举
public enum BOSS_TYPE
{
    Girl = 0,
    gou = 1,
    huanxiong = 2,
    huli = 3,
    liebao = 4,
    mao = 5,
    maotouying = 6,
    xiongmao = 7,
}

/// <summary>
/// NONE is -1, so the counted types start at 0, as the trailing comments note.
/// </summary>
public enum SPECIAL_TYPE
{
    NONE = -1,
    FIVE, //0
    FOUR, //1
    TEN, //2
    ONE, //3
}

//Logic状态的枚举
public enum LogicState
{
    Idle = 0,//逻辑空闲状态
    Exchange = 1,//逻辑正在交换
    Drop = 2,//逻辑正在掉落
    Special = 3,//逻辑正在处理特殊
    Remove = 4,//Remove状态（可以和SPECIAL_DROP合并）
    AllExchange = 5,//AllExchange状态
    OverPrize = 6,
    UsingProp = 7,//状态道具使用中
    STBZAnim=8, //四个并且5个重叠时的动画状态
    NDAnim=9, //10消动画
}
public enum SpecialStateAppearType
{
    first = 0,
    last = 1,
    middle = 2,
}

//道具类型
public enum PROP_TYPE
{
    NONE = 0,
    LoveS = 10, //小爱心
    Love = 11, ///中爱心
    LoveB = 12, //大爱心
    Hammer = 13, //锤子
    F5 = 14, ///洗牌
    Capsule = 15, //胶囊
    Rainbow = 16, //彩虹
    Add5Step = 17, //加五步
    Bomb = 18, //炸弹
    ClearOneLine = 19, ///消除一行炸弹
    ClearThreeLine = 20, //消除三行炸弹
}

public enum TWARN_POS_TYPE
{
    LeftUp,//左上角文字提示
    LeftDown,//左下角文字
    RightUp,//右上角文字
    RightDown,//右下角文字
}

//提示框类型 退出和重玩
public enum WARN_TYPE
{
    EXIT=0, //退出
    REPLAY, ///重玩  
}

/// <summary>
/// The trailing numbers are one-based positions, one more than each value.
/// </summary>
public enum SPEED_PROP_TYPE
{
    PlusWarnSpeed = 0,  //1 降低HP条出现的频率

    DropPlusFive = 1, //2 Drop5个以上提升%5

    AddRecoverTime = 2,  //3微量回复时间

    SuperThanSuper = 3, //4 魔法强化的3倍是5倍(10%概率)
    IntegralAdd10Percent = 4,  //5 分数10%UP

    IntegralAdd5 = 5,  //6
    IntegralAdd6 = 6,  //7
    IntegralAdd7 = 7,  //8
    IntegralAdd8 = 8,  //9
    IntegralAdd9 = 9,   //10

    IntegralAdd10 = 10, //11 分数获得+1%

    IntegralAdd11 = 11,  //12
    IntegralAdd12 = 12,  //13
    IntegralAdd13 = 13,  //14
    IntegralAdd14 = 14,  //15

    IntegralAdd15 = 15,  //16 Add15%分数

    SuperAdd1 = 16,  //17 四十:确率50% 十:概率50%,魔法强化2倍

    SuperAdd2 = 17,  //18 四十:确率33%,十:概率33% 魔法强化2倍
    StartFour1 = 18,  //19 开始40;1分钟持续

    StartFour2 = 19,  //20 开始开始40;2分钟持续
    StartTen1 = 20,  //21 开始开始十,1分钟的持续时间

    StartTen2 = 21,  //22 开始开始十,2分钟的持续时间
    StartFive1 = 22,  //23 开始开始五,持续1分钟

    StartFive2 = 23,  //24 开始开始五,持续2分钟
    PlusTime2 = 24,  //25 加入预先增加时间短的道具 提升0.1%的加入概率

    PlusTime3 = 25,  //26

    PlusTime4 = 26,  //27

    PlusTime5 = 27,  //28

    PlusTime6 = 28,  //29

    PlusTime7 = 29,  //30

    PlusTime8 = 30,  //31

    PlusTime9 = 31,  //32 时间添加的基本道具(中)提升1%

    PlusTime10 = 32, //33 时间添加的基本道具(绿)提升2%

    /// <summary>
    /// Marks the count of entries, 33, and should stay last so it can size arrays or loops.
    /// </summary>
    LengthEnd = 33,
}

public enum SPEED_PROP_NAME
{
    Prop0 = 0, //1 加速HP显示间隔的Speed
    Prop1 = 1,  //2 drop5快
    Prop2 = 2,  //3 时间放慢
    Prop3 = 3,  //4 差速强化
    Prop4 = 4,  //5 10倍魔法强化
    Prop5 = 5,  //6 20倍魔法强化
}

public enum SP_PATH_TYPE
{
    LOCAL = 0, //本地
    SERVER, //服务器
}

public enum DIS_UI
{
    NONE = 0,
    Need=1,
    Boss=2,
    Integral=3,
    Stop=4,
    Prop1=5,
    Prop2=6,
    Prop3=7,
    Prop4=8,
    Prop5=9,
    ResidueStep=10,
}
public enum EffectEnum
{
    Exchange=0,
    Remove=1,
    NoExchange=2,
    FourAndFive=3,
    FourAndFivePlace=4,
    TenLine=5,
    TenRank=6,
    Compound=7,
    TenFirst=8,
    BKCrush=9,
    XG_Boom=10,
    UsingProp=11,
}

/// <summary>
/// NGUI 动画的 三种状态
/// </summary>
namespace AnimationOrTween
{
    public enum Trigger
    {
        OnClick,        //按下 UIButton   显示 UIToolTip   UIPlayTween
        OnHover,        //UIButton        UIToolTip        UIPlayTween
        OnPress,        //UIButton        UIToolTip        UIPlayTween
        OnHoverTrue,    //                UIToolTip        UIPlayTween
        OnHoverFalse,   //                UIToolTip        UIPlayTween
        OnPressTrue,    //                                 UIPlayTween
        OnPressFalse,   //                                 UIPlayTween
        OnActivate,     //UICheckBox      UIPopupList      UIPlayTween
        OnActivateTrue, //                                 UIPlayTween
        OnActivateFalse,//                                 UIPlayTween
        OnDoubleClick,  //UIButton                         UIPlayTween
        OnSelect,       //UIButton                         UIPlayTween
        OnSelectTrue,   //                                 UIPlayTween
        OnSelectFalse,  //                                 UIPlayTween
    }
    /// <summary>
    /// The signs give the play direction: -1 plays in reverse and 1 plays forward.
    /// </summary>
    public enum Direction
    {
        Reverse = -1, //逆向 <----
        Toggle = 0,   //切换 --->  <----
        Forward = 1,  //正向 --->
    }
    public enum EnableCondition
    {
        DoNothing = 0,  //啥也不做
        EnableThenPlay  //可用了！ 播放！
    }
    public enum DisableCondition
    {
        DisableAfterReverse = -1,  //逆向不可用
        DoNotDisable = 0,          //不可用
        DisableAfterForward = 1,   //正向不可用
    }
}
