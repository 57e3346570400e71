/*
 * Confirmation dialog for leaving or restarting a level. WarningAccess records the request type,
 * fills the two labels and plays the panel tween forward. YesClick later acts on that recorded
 * type, so it must follow a WarningAccess call. The penalty note about power appears only outside
 * speed mode and once the player has used some of the level's steps.
 */
using UnityEngine;

public class Warning : MonoBehaviour
{
    /// <summary>
    /// Set to the scene component in Awake.
    /// </summary>
    static Warning Instance;
    public TweenScale WarningPanel;
    /// <summary>
    /// Remembered between WarningAccess and YesClick to choose the action.
    /// </summary>
    WARN_TYPE CurType;
    public UILabel MainInfor;
    public UILabel SubInfor;

    public Warning GetInstance()
    {
        if (Instance == null)
        {
            Instance = new Warning();
        }
        return Instance;
    }
    void Awake()
    {
        Instance = this;
    }
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    public void ExitWarningAccess()
    {
        WarningAccess(WARN_TYPE.EXIT);
    }
    public void RePlayWarningAccess()
    {
        WarningAccess(WARN_TYPE.REPLAY);
    }
    public void WarningAccess(WARN_TYPE type)
    {
        CurType = type;
        switch (CurType)
        {
            case WARN_TYPE.EXIT:
                MainInfor.text = "是否退出游戏？";
                // The note shows only when remaining steps differ from the level's full Step
                // count. For example, 20 of 20 left shows none, while 18 shows it. lList is
                // indexed by LevelIndex - 1, so LevelIndex counts from 1.
                if (!GameControl.GetInstance().isSpeedType && GameControl.GetInstance().GetResidueStep() != GameData.lList[GameControl.GetInstance().LevelIndex - 1].Step)
                {
                    SubInfor.text = "（退出会扣除1点体力！！）";
                }
                else
                {
                    SubInfor.text = string.Empty;
                }
                break;
            case WARN_TYPE.REPLAY:
                MainInfor.text = "是否重新开始游戏？";
                if (!GameControl.GetInstance().isSpeedType && GameControl.GetInstance().GetResidueStep() != GameData.lList[GameControl.GetInstance().LevelIndex - 1].Step)
                {
                    SubInfor.text = "（重新开始会扣除1点体力！！）";
                }
                else
                {
                    SubInfor.text = string.Empty;
                }
                break;
        }
        WarningPanel.PlayForward();
    }
    public void YesClick()
    {
        switch (CurType)
        {
            case WARN_TYPE.EXIT:
                GameControl.GetInstance().ClickLoadMainMenu();
                break;
            case WARN_TYPE.REPLAY:
                // Speed mode and zero or negative power both go back to the main menu with a flag
                // set. Otherwise the game's stop state is toggled, the restart panel opens and
                // this dialog tweens away.
                if (GameControl.GetInstance().isSpeedType)
                {
                    GameData.isSpeedTypeRePlay = true;
                    GameControl.GetInstance().ClickLoadMainMenu();
                }
                else if (GameData._Power <= 0)
                {
                    GameData.isGamePowerIns = true;
                    GameControl.GetInstance().ClickLoadMainMenu();
                }
                else
                {
                    GameControl.GetInstance().ChangeStopState();
                    GameControl.GetInstance().ReStartPanel.PlayForward();
                    WarningPanel.PlayReverse();
                }
                break;
        }
    }
    public void Log()
    {
        Debug.Log("调用");
    }
}
