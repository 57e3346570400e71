/*
 * Runs the timed speed mode. Init sets up its UI, and each frame, while GameControl reports speed
 * mode and the game state is Game, the main timer and the super-mode state are advanced. The main
 * countdown starts at 60 s, can be refilled by CurTimeUpAdd up to TimeUp, and ends the round
 * through PlayLogic.BeginOverPrize once it reaches zero while PlayLogic is idle and super mode is
 * off. Super mode starts when CurSuperPlanNum reaches SuperPlanUp and lasts SuperTimeUp seconds.
 */
using UnityEngine;

public class SpeedType : MonoBehaviour
{
    private static SpeedType Instance;
    public GameObject SpeedTypeUIFather;
    public GameObject UIUp;
    public GameObject UIDown;
    public UILabel IntegralLabel;
    public UIProgressBar TimeBar;
    public UILabel CurTimeLabel;

    public UIProgressBar SuperModelPlan;
    public UIProgressBar SuperTimeBar;
    public UILabel CurSuperTimeLabel;
    public float TimeUp; //最大时间
    [HideInInspector]
    public float CurTimeUp; //当前时间
    public bool UsePlus; //是否奖励时间
    public bool UseEleAdd; //是否素材递加时间
    public int SuperPlanUp; //超级模式计划

    [HideInInspector]
    public int CurSuperPlanNum; //当前超级模式计划值

    private float one;
    public bool isSuperPlan;
    public float SuperTimeUp; //超级模式持续时间
    [HideInInspector]
    public float CurSuperTime; //当前超级模式时间

    private GameObject SpeedEff; //超级模式特效

    private Color SuperC = new Color(0, 181f / 255, 1);
    public float EleAddTime;//递加时间
    public float PlusTime;//奖励时间

    public static SpeedType GetInstance()
    {
        if (Instance == null)
        {
            Instance = new SpeedType();
        }
        return Instance;
    }

    void Awake()
    {
        // Awake records the scene instance, which GetInstance then returns.
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        SpeedTypeUpdate();
    }

    public void Init(bool isSpeedType)
    {
        if (isSpeedType)
        {
            SpeedTypeUIFather.SetActive(true);
            // The score label is reparented under the speed-mode panel and moved onto its
            // position.
            IntegralLabel.transform.parent = SpeedTypeUIFather.transform;
            IntegralLabel.transform.position = SpeedTypeUIFather.transform.position;
            IntegralLabel.fontSize = 36;
            UIUp.SetActive(false);
            UIDown.SetActive(false);

            // The countdown starts at 60 s whatever TimeUp is. With TimeUp 60 the bar starts full;
            // with TimeUp 120 it starts at half.
            CurTimeUp = 60;
            TimeBar.value = CurTimeUp / TimeUp;
            CurTimeLabel.text = "60";

            SuperModelPlan.value = 0;
            SuperModelPlan.gameObject.SetActive(true);
            CurSuperTimeLabel.gameObject.SetActive(false);
            SuperTimeBar.gameObject.SetActive(false);

            CurSuperPlanNum = 0;
            // For a non-zero SuperPlanUp this reduces to 1/8, e.g. 40 / 8 / 40 = 0.125.
            one = SuperPlanUp / 8f / SuperPlanUp;
            CurSuperTime = 8;
        }
        else
        {
            
        }
    }

    private void SpeedTypeUpdate()
    {
        if (GameControl.GetInstance().isSpeedType)
        {
            if (GameControl.GetInstance().GameState != eGameState.Game)
                return;
            // The timer is clamped at zero so the bar and label do not go negative. The label
            // truncates, so 12.7 s shows "12".
            CurTimeUp -= Time.deltaTime;

            if (CurTimeUp < 0)
                CurTimeUp = 0;

            TimeBar.value = CurTimeUp / TimeUp;

            CurTimeLabel.text = ((int)CurTimeUp).ToString();

            // The round ends only when time is out, PlayLogic is idle and super mode is off. A
            // running super mode or a non-idle PlayLogic therefore holds the end past zero.
            if (CurTimeUp <= 0 && PlayLogic.GetInstance().LState == PlayLogic.LogicState.Idle && isSuperPlan == false)
            {
                Debug.Log("Time Up");
                PlayLogic.GetInstance().BeginOverPrize();
                GameMusic.GetInstance().PlayBGM(MUSIC_BGM_TYPE.Win);
            }

            if (isSuperPlan == false) //不是超级模式
            {
                SuperModelPlan.value = CurSuperPlanNum / (float)SuperPlanUp;

                // E.g. with SuperPlanUp 50 and CurSuperPlanNum 50, the counter resets, the
                // progress bar is hidden, and the super timer, label and effect appear with
                // SuperTimeUp seconds.
                if (CurSuperPlanNum >= SuperPlanUp)
                {
                    CurSuperPlanNum = 0;
                    isSuperPlan = true;
                    SuperModelPlan.gameObject.SetActive(false);
                    SuperModelPlan.value = 0;
                    CurSuperTimeLabel.gameObject.SetActive(true);
                    CurSuperTimeLabel.text = ((int)SuperTimeUp).ToString();
                    CurSuperTime = SuperTimeUp;
                    SuperTimeBar.gameObject.SetActive(true);
                    SuperTimeBar.value = 1;
                    SpeedEff = Map.GetInstance().CreateEffect(EffectEnum.UsingProp, 0, 0);
                }
            }
            else
            {
                CurSuperTime -= Time.deltaTime;

                if (CurSuperTime <= 0)
                    CurSuperTime = 0;

                SuperTimeBar.value = CurSuperTime / SuperTimeUp;

                CurSuperTimeLabel.text = ((int)CurSuperTime).ToString();

                // When super mode runs out, the effect saved in SpeedEff is destroyed and the
                // progress bar returns, filling again from the reset counter.
                if (CurSuperTime <= 0)
                {
                    isSuperPlan = false;
                    GameObject.Destroy(SpeedEff);
                    SuperTimeBar.gameObject.SetActive(false);
                    CurSuperTimeLabel.gameObject.SetActive(false);
                    SuperModelPlan.gameObject.SetActive(true);
                }
            }
        }
    }
    /// <summary>
    /// 根据元素数量增加时间
    /// </summary>
    public void CurTimeUpAdd(int mul)
    {
        // E.g. EleAddTime 0.5 and mul 4 add 2 s. From 59 with TimeUp 60, the result is capped at
        // 60.
        CurTimeUp += EleAddTime*mul;
        if (CurTimeUp > TimeUp)
        {
            CurTimeUp = TimeUp;
        }
    }
    /// <summary>
    /// 增加时间
    /// </summary>
    public void CurTimeUpAdd()
    {
        // Adds the fixed PlusTime, with the same cap at TimeUp.
        CurTimeUp += PlusTime;

        Debug.Log("aaaaaaaaaaaa == " + CurTimeUp);
        if (CurTimeUp > TimeUp)
        {
            CurTimeUp = TimeUp;
        }
    }
}
