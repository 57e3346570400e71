/*
 * Builds a grid of level buttons under the MoreLevels object for levels that have some stars but
 * not all of them, then styles each button and wires its click. Start takes the filtered list from
 * GetStarLevel and spawns one Item child per entry in rows of four. Only after that does it call
 * Initlevel, which reads those children by index. Each child's UIEventListener parameter holds its
 * index into mlist, and GetMoreStarOnClick and TweenP_Start use it to look up the level number.
 * The click handler then points every child's tween at the start panel or the no-power panel,
 * depending on GameData._Power.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// Function:关卡界面控制类
/// </summary>
public class UibackPack : MonoBehaviour
{
    public float _PicWidth;    //未获得星星项目view 中一个块宽度
    public int Columns; //未获得星星项目view 列数

    public GameObject Item; //预制体
    List<Level> mlist;//数据集合
    void Start()
    {
        // Column x positions use integer division on this width: -160 + 40 + 80*j + 2 gives -118,
        // -38, 42 and 122 for columns 0 to 3, and rows sit 80 units apart going down.
        int _bgWidth = 320;
        mlist = GetStarLevel();
        // Full rows come first: with 10 levels, 10 / 4 = 2 rows of four are placed at y 0 and y
        // -80.
        for (int i = 0; i < mlist.Count / 4; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                GameObject levelItem = NGUITools.AddChild(GameObject.Find("MoreLevels"), Item);
                Transform levelItem_tran = levelItem.transform;
                levelItem_tran.localScale = new Vector3(0.8f, 0.8f, 0.8f);
                levelItem_tran.localPosition = new Vector3(-1 * (_bgWidth / 2) + (_bgWidth / 4) / 2 + (_bgWidth / 4) * j + 2, -80 * i, 0);
            }
        }
        // The leftover items then go in one last row; for 10 levels, 10 % 4 = 2 items sit at y
        // -160 in columns 0 and 1. Children are added in list order, so each child's index matches
        // its mlist index.
        for (int k = 0; k < mlist.Count % 4; k++)
        {
            GameObject levelItem = NGUITools.AddChild(GameObject.Find("MoreLevels"), Item);
            Transform levelItem_tran = levelItem.transform;
            levelItem_tran.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            Debug.Log(mlist.Count / 4);
            levelItem_tran.localPosition = new Vector3(-1 * (_bgWidth / 2) + (_bgWidth / 4) / 2 + (_bgWidth / 4) * k + 2, -80 * (mlist.Count / 4), 0);
        }
        // Must run after the children are spawned, since Initlevel finds them by child index.
        Initlevel();
    }
    void Update()
    {
    }
    public void Initlevel()
    {
        GameObject CheckPoint = GameObject.Find("MoreLevels");
        // Assumes child i of MoreLevels is the item for mlist[i]; any extra child placed before
        // them would shift that pairing.
        for (int i = 0; i < mlist.Count; i++)
        {
            UIEventListener.Get(CheckPoint.transform.GetChild(i).gameObject).parameter = i;
            UIEventListener.Get(CheckPoint.transform.GetChild(i).gameObject).onClick = this.GetMoreStarOnClick;
            // A level whose first Count entry is the string "-1" gets the boss icon, resized to 75
            // by 78, and orange tones passed to SetColor; other levels get the pass icon and blue
            // tones.
            if (mlist[i].Count[0] == "-1")
            {
                // For 1 to 3 stars, the second UISprite in the item's hierarchy is turned on to
                // show that many star marks, and the Label shows the level number; a Star_Level of
                // 0 or any value outside 1 to 3 leaves the item as spawned.
                switch (mlist[i].Star_Level)
                {
                    case 0: 
                        break;
                    case 1:
                        CheckPoint.transform.GetChild(i).GetComponentsInChildren<UISprite>()[1].enabled = true;
                        CheckPoint.transform.GetChild(i).GetComponentsInChildren<UISprite>()[1].spriteName = "main_passlevel_1";
                        CheckPoint.transform.GetChild(i).GetComponentsInChildren<UISprite>()[0].spriteName = "main_level_boss";
                        CheckPoint.transform.GetChild(i).GetComponentsInChildren<UISprite>()[0].SetDimensions(75, 78);
                        LevelManage.mInstance.SetColor(i, new Color(255 / 255f, 255 / 255f, 255 / 255f, 255 / 255f), new Color(250 / 255f, 100 / 255f, 0 / 255f, 255 / 255f), new Color(250 / 255f, 150 / 255f, 0 / 255f, 255 / 255f), new Color(255 / 255f, 255 / 255f, 255 / 255f, 255 / 255f));
                        CheckPoint.transform.GetChild(i).FindChild("Label").GetComponent<UILabel>().text = mlist[i].Level_num.ToString();
                        break;
                    case 2:
                        CheckPoint.transform.GetChild(i).GetComponentsInChildren<UISprite>()[1].enabled = true;
                        CheckPoint.transform.GetChild(i).GetComponentsInChildren<UISprite>()[1].spriteName = "main_passlevel_2";
                        CheckPoint.transform.GetChild(i).GetComponentsInChildren<UISprite>()[0].spriteName = "main_level_boss";
                        CheckPoint.transform.GetChild(i).GetComponentsInChildren<UISprite>()[0].SetDimensions(75, 78);
                        LevelManage.mInstance.SetColor(i, new Color(255 / 255f, 255 / 255f, 255 / 255f, 255 / 255f), new Color(250 / 255f, 100 / 255f, 0 / 255f, 255 / 255f), new Color(250 / 255f, 150 / 255f, 0 / 255f, 255 / 255f), new Color(255 / 255f, 255 / 255f, 255 / 255f, 255 / 255f));
                        CheckPoint.transform.GetChild(i).FindChild("Label").GetComponent<UILabel>().text = mlist[i].Level_num.ToString();
                        break;
                    case 3:
                        CheckPoint.transform.GetChild(i).GetComponentsInChildren<UISprite>()[1].enabled = true;
                        CheckPoint.transform.GetChild(i).GetComponentsInChildren<UISprite>()[1].spriteName = "main_passlevel_3";
                        CheckPoint.transform.GetChild(i).GetComponentsInChildren<UISprite>()[0].spriteName = "main_level_boss";
                        CheckPoint.transform.GetChild(i).GetComponentsInChildren<UISprite>()[0].SetDimensions(75, 78);
                        LevelManage.mInstance.SetColor(i, new Color(255 / 255f, 255 / 255f, 255 / 255f, 255 / 255f), new Color(250 / 255f, 100 / 255f, 0 / 255f, 255 / 255f), new Color(250 / 255f, 150 / 255f, 0 / 255f, 255 / 255f), new Color(255 / 255f, 255 / 255f, 255 / 255f, 255 / 255f));
                        CheckPoint.transform.GetChild(i).FindChild("Label").GetComponent<UILabel>().text = mlist[i].Level_num.ToString();
                        break;
                }
            }
            else
            {
                // Same star display as the branch above, but the base sprite keeps its size.
                switch (mlist[i].Star_Level)
                {
                    case 0: break;
                    case 1:
                        LevelManage.mInstance.SetColor(i, new Color(255 / 255f, 255 / 255f, 255 / 255f, 255 / 255f), new Color(0 / 255f, 50 / 255f, 100 / 255f, 255 / 255f), new Color(0 / 255f, 150 / 255f, 200 / 255f, 255 / 255f), new Color(255 / 255f, 255 / 255f, 255 / 255f, 255 / 255f));
                        CheckPoint.transform.GetChild(i).GetComponentsInChildren<UISprite>()[1].enabled = true;
                        CheckPoint.transform.GetChild(i).GetComponentsInChildren<UISprite>()[1].spriteName = "main_passlevel_1";
                        CheckPoint.transform.GetChild(i).GetComponentsInChildren<UISprite>()[0].spriteName = "main_level_pass";
                        CheckPoint.transform.GetChild(i).FindChild("Label").GetComponent<UILabel>().text = mlist[i].Level_num.ToString();
                        break;
                    case 2:
                        LevelManage.mInstance.SetColor(i, new Color(255 / 255f, 255 / 255f, 255 / 255f, 255 / 255f), new Color(0 / 255f, 50 / 255f, 100 / 255f, 255 / 255f), new Color(0 / 255f, 150 / 255f, 200 / 255f, 255 / 255f), new Color(255 / 255f, 255 / 255f, 255 / 255f, 255 / 255f));
                        CheckPoint.transform.GetChild(i).GetComponentsInChildren<UISprite>()[1].enabled = true;
                        CheckPoint.transform.GetChild(i).GetComponentsInChildren<UISprite>()[1].spriteName = "main_passlevel_2";
                        CheckPoint.transform.GetChild(i).GetComponentsInChildren<UISprite>()[0].spriteName = "main_level_pass";
                        CheckPoint.transform.GetChild(i).FindChild("Label").GetComponent<UILabel>().text = mlist[i].Level_num.ToString();
                        break;
                    case 3:
                        LevelManage.mInstance.SetColor(i, new Color(255 / 255f, 255 / 255f, 255 / 255f, 255 / 255f), new Color(0 / 255f, 50 / 255f, 100 / 255f, 255 / 255f), new Color(0 / 255f, 150 / 255f, 200 / 255f, 255 / 255f), new Color(255 / 255f, 255 / 255f, 255 / 255f, 255 / 255f));
                        CheckPoint.transform.GetChild(i).GetComponentsInChildren<UISprite>()[1].enabled = true;
                        CheckPoint.transform.GetChild(i).GetComponentsInChildren<UISprite>()[1].spriteName = "main_passlevel_3";
                        CheckPoint.transform.GetChild(i).GetComponentsInChildren<UISprite>()[0].spriteName = "main_level_pass";
                        CheckPoint.transform.GetChild(i).FindChild("Label").GetComponent<UILabel>().text = mlist[i].Level_num.ToString();
                        break;
                }
            }
        }
    }
    /// <summary>
    /// The clicked object's parameter is the mlist index set in Initlevel; it selects the level,
    /// and the GetMoreStar panel closes with a reversed scale tween.
    /// </summary>
    public void GetMoreStarOnClick(GameObject go)
    {
        GameData.Level = mlist[(int)UIEventListener.Get(go).parameter].Level_num; //获取选中level值
        GameObject.Find("GetMoreStar").GetComponent<TweenScale>().PlayReverse(); //获取更多星星 关闭动画执行
        GameObject CheckPoint = GameObject.Find("MoreLevels");
        // Every tween target is cleared first, so no child keeps pointing at the panel chosen on
        // an earlier click.
        for (int i = 0; i < CheckPoint.transform.childCount; i++)
        {
            CheckPoint.transform.GetChild(i).GetComponent<UIPlayTween>().tweenTarget = null;
        }
        // With power left, all items target the start panel and it opens for this level; at zero
        // or below, they target the no-power panel and LevelManage handles the rest.
        if (GameData._Power > 0)
        {
            for (int i = 0; i < CheckPoint.transform.childCount; i++)
            {
                CheckPoint.transform.GetChild(i).GetComponent<UIPlayTween>().tweenTarget = GameObject.Find("Start_Panel");
            }
            TweenP_Start(go);
        }
        else
        {
            for (int i = 0; i < CheckPoint.transform.childCount; i++)
            {
                CheckPoint.transform.GetChild(i).GetComponent<UIPlayTween>().tweenTarget = GameObject.Find("NotPower_Panel");
            }
            LevelManage.mInstance.TweenP_NoPower(go);
        }
    }

    // 开始游戏面板出现动画
    public void TweenP_Start(GameObject go)
    {
        GameObject.Find("Start_Panel").GetComponent<TweenScale>().PlayForward();
        // Passes the level number, not the list index, so the start panel is set up for the real
        // level.
        LevelManage.mInstance.InitStart_Panel(mlist[(int)UIEventListener.Get(go).parameter].Level_num);
    }
    /// <summary>
    /// Filters GameData.lList in its own order, keeping any level whose Star_Level is neither 0 nor
    /// 3, so levels with no stars or full stars are left out; an empty source gives an empty list
    /// and no buttons.
    /// </summary>
    public List<Level> GetStarLevel()
    {
        List<Level> ls = new List<Level>();
        for (int i = 0; i < GameData.lList.Count; i++)
        {
            if (GameData.lList[i].Star_Level != 3 && GameData.lList[i].Star_Level != 0)
            {
                ls.Add(GameData.lList[i]);
            }
        }
        return ls;
    }
    }
