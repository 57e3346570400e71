/*
 * Tracks boss health on two scales from 0 to 100. The real health drops as cleared pieces take off
 * and sets the hit strength; the shown health and the bar drop as the pieces land. Awake registers
 * the singleton, and Init must run before any health or animation call because it creates the boss
 * Animator object. DropOverBoss runs once per round, comparing health with the previous round to
 * choose idle reactions.
 */
using UnityEngine;

public class GameBoss : MonoBehaviour {
    private static GameBoss Instance;
    public GameObject BossAnim;
    public GameObject BossF;
    public UILabel BossHPLabel;
    public UIProgressBar BossBar;
    public float BossHP;//单调递减Boss真实血量
    public float BossDisHP;//缓慢递增Boss显示血量
    public bool isBossLevel;
    public BOSS_TYPE CurBT;
    /// <summary>
    /// Real health at the end of the previous round; SetHp measures hit size from it and
    /// DropOverBoss updates it.
    /// </summary>
    public float LastHp;
    /// <summary>
    /// The number of consecutive rounds in which real health did not change.
    /// </summary>
    private int SafetyRound;
    //是否死亡
    public bool BossIsDead;
    public static GameBoss GetInstance() {
        if (Instance == null) {
            Instance = new GameBoss();
        }
        return Instance;
    }
    void Awake() {
        Instance = this;
    }

    void Start() {
    }

    void Update() {
        
    }
    //初始化Boss
    public void Init() {
        //如果是Boss关初始化顶部
        if (isBossLevel) {
            BossHPLabel.text = 100 + "%";
            BossBar.value = 1;
            BossHP = 100;
            BossDisHP = 100;
            LastHp = 100;
            SafetyRound = 0;
            BossIsDead = false;
            // LevelIndex counts from 1, so level 1 reads entry 0 of the level list.
            CurBT = (BOSS_TYPE)GameData.lList[GameControl.GetInstance().LevelIndex - 1].BossID;
        }
        //不是Boss关则隐藏顶部
        else {
            // Non-boss levels still show the Girl boss animation, but with the health label and
            // bar hidden.
            CurBT = BOSS_TYPE.Girl;
            BossHPLabel.gameObject.SetActive(false);
            BossBar.gameObject.SetActive(false);
        }

        // The boss object is created only once and reused; its prefab path is GlobalData.Boss plus
        // the enum name.
        if (BossAnim == null) {
            //创建动画
            BossAnim = Instantiate(Resources.Load(GlobalData.Boss + CurBT.ToString())) as GameObject;
            BossAnim.transform.parent = BossF.transform;
            BossAnim.transform.position = BossF.transform.position;
            if (isBossLevel) {
                BossAnim.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            }
            else {
                BossAnim.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
            }
        }

        //播放起始状态动画
        BossPlayAnim(BOSS_ANIM_TYPE.stay.ToString());
    }
    //更改BossHP
    public void SetHp(float hp) {
        if (hp >= 0) {
            BossHP = hp;
        } else {
            BossHP = 0;
        }
        // Loss since the last round sets the hit tier, e.g. LastHp 100 and BossHP 85 give a loss
        // of 15 and tier 1.
        if (LastHp - BossHP > 20) {
            BossAnim.GetComponent<Animator>().SetInteger("HitOver", 2);
        } else if (LastHp - BossHP > 10) {
            BossAnim.GetComponent<Animator>().SetInteger("HitOver", 1);
        } else {
            BossAnim.GetComponent<Animator>().SetInteger("HitOver", 0);
        }
    }
    //更改BossDisHP及血条显示
    public void SetDisHp(float hp) {
        if (hp > 0) {
            BossDisHP = hp;
            // Values between 0 and 1 show as 1%, so a boss that is still alive never reads 0%. The
            // label truncates, so 37.6 shows as 37%.
            if (BossDisHP > 0 && BossDisHP < 1) {
                BossDisHP = 1;
            }
            BossHPLabel.text = (int)BossDisHP + "%";
        } else {
            BossDisHP = 0;
            BossHPLabel.text = "0%";
        }
        BossBar.value = BossDisHP / 100.0f;
    }
    //根据当前消除消除的元素类型与数量精确扣除Boss血量
    public void BossHpReduce(GAME_ELEMENT_TYPE ele, int mul, bool isDis) {
        for (int i = 0; i < GameControl.GetInstance().NeedArray.Length; i++) {
            if (ele == GameControl.GetInstance().NeedArray[i]) {
                // Every matching need slot deducts BossPower[i] times the count, e.g. power 2 and
                // count 3 remove 6.
                // isDis lowers the shown health (on landing), otherwise the real one (at take-off).
                if (isDis) SetDisHp(BossDisHP - GameControl.GetInstance().BossPower[i] * mul);
                else SetHp(BossHP - GameControl.GetInstance().BossPower[i] * mul);
            }
        }
    }
    //每轮Boss动作
    //每轮执行,判断BossHp变化情况,设置动画状态
    public void DropOverBoss() {
        Debug.Log("Boss");
        // Two unchanged rounds in a row play proud and one plays stay; any change resets the count
        // and leaves the current animation playing.
        if (LastHp == BossHP) {
            SafetyRound++;
        } else {
            SafetyRound = 0;
        }
        if (SafetyRound >= 2) {
            BossPlayAnim(BOSS_ANIM_TYPE.proud.ToString());
        } else if (SafetyRound > 0) {
            BossPlayAnim(BOSS_ANIM_TYPE.stay.ToString());
        }
        LastHp = BossHP;
    }
    //Boss动画
    //播放动画
    public void BossPlayAnim(string animName) {
        // After dead has played, every later request is ignored. The state name uses the numeric
        // value of CurBT, as in boss_ plus that number, an underscore and the animation name.
        if (BossIsDead) {
            return;
        }
        if (animName == BOSS_ANIM_TYPE.dead.ToString()) {
            BossIsDead = true;
        }
        BossAnim.GetComponent<Animator>().Play("boss_" + (int)CurBT + "_" + animName, 0, 0);
    }
}
