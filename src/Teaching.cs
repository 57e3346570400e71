/*
 * Runs a level's tutorial. Init decides whether the current level teaches: it must be listed in
 * TeachingLevel and not be in speed mode. It then parses that level's steps from the Teach JSON
 * resource into TeachData, grants props for steps that highlight a prop slot, and sets the
 * fixed-drop flag. NextTeach moves CurTeachIndex and then calls SetArrow, SetWarn and
 * SetTeachShade, which all read TeachData[CurTeachIndex]. Init must therefore run before any of
 * them. Once the steps run out, the arrow, hint and shades are hidden and all elements are
 * unshaded.
 */
using UnityEngine;
using System.Collections.Generic;

public class Teaching : MonoBehaviour
{
    /// <summary>
    /// Set to the scene component in Awake; GetInstance returns it.
    /// </summary>
    static Teaching Instance;
    public bool isTeaching = false;
    public int CurTeachIndex = 0;
    public GameObject Arrow;
    public GameObject TWarn;
    public UILabel TWarnLabel;
    public UIButton TWarnButton;
    /// <summary>
    /// SetWarn indexes this by hint corner: 0 LeftUp, 1 LeftDown, 2 RightUp, 3 RightDown, so it
    /// needs four entries.
    /// </summary>
    public Vector3[] TWarnPos;
    /// <summary>
    /// Indexed by a step's numeric DisUI value; the entry at that index is the one left off.
    /// </summary>
    public GameObject[] TeachUIShade;
    public GameObject TeachUIShadeF;
    public GameObject TouMingShade;
    public GameObject UPTouMingShade;
    public GameObject DownTouMingShade;
    [HideInInspector]
    public int ArrayTeachingIndex;
    public int[] TeachingLevel;
    public TeachItem[] TeachData;
    [HideInInspector]
    public int ArrayFixIndex;
    public int[] UseFixDropLevel;
    public GAME_ELEMENT_TYPE[][] UseFixDropArray;
    public GAME_ELEMENT_TYPE[] FixDrop_1;
    public GAME_ELEMENT_TYPE[] FixDrop_2;
    public GAME_ELEMENT_TYPE[] FixDrop_3;
    public GAME_ELEMENT_TYPE[] FixDrop_4;
    public GAME_ELEMENT_TYPE[] FixDrop_5;
    public GAME_ELEMENT_TYPE[] FixDrop_7;
    public GAME_ELEMENT_TYPE[] FixDrop_12;
    public GAME_ELEMENT_TYPE[] FixDrop_17;
    public GAME_ELEMENT_TYPE[] FixDrop_19;
    public GAME_ELEMENT_TYPE[] FixDrop_21;
    public GAME_ELEMENT_TYPE[] FixDrop_22;
    public GAME_ELEMENT_TYPE[] FixDrop_23;

    public static Teaching GetInstance()
    {
        if (Instance == null)
        {
            Instance = new Teaching();
        }
        return Instance;
    }
    void Awake()
    {
        Instance = this;
    }
    void Start()
    {
     
    }
    void Update()
    {
    }
    public void Init()
    {
		CurTeachIndex = 0;
        // A -1 result is read as "no tutorial"; any other index only means the level is listed.
        ArrayTeachingIndex = Map.GetInstance().GetArrayIntIndex(TeachingLevel, GameControl.GetInstance().LevelIndex);
        if (ArrayTeachingIndex == -1)
        {
            isTeaching = false;
        }
        else
        {
            isTeaching = true;
        }
        // Speed mode overrides the level list and always disables teaching.
        if (GameControl.GetInstance().isSpeedType)
        {
            isTeaching = false;
        }
        if (isTeaching)
        {
            TextAsset text = Resources.Load("Teach") as TextAsset;
            // The JSON is a list of level objects, each with a LevelId and a BZ list of step
            // objects whose keys are read below.
            List<object> levels = SpJson.Deserialize(text.text) as List<object>;
            for (int i = 0; i < levels.Count; i++)
            {
                Dictionary<string, object> level = levels[i] as Dictionary<string, object>;
                // Only the first level whose LevelId matches is parsed; the break below ignores
                // any later duplicates.
                if (int.Parse(level["LevelId"].ToString()) == GameControl.GetInstance().LevelIndex)
                {
                    List<object> steps = level["BZ"] as List<object>;
                    TeachData = new TeachItem[steps.Count];
                    for (int j = 0; j < TeachData.Length; j++)
                    {
                        Dictionary<string, object> step = steps[j] as Dictionary<string, object>;
                        Dictionary<string, object> fixMove = step["FixMove"] as Dictionary<string, object>;
                        int dir = int.Parse(step["Dir"].ToString());
                        int disUI = int.Parse(step["DisUI"].ToString());
                        Dictionary<string, object> disPos = step["DisPos"] as Dictionary<string, object>;
                        string teachWaring = step["TeachWaring"].ToString();
                        int tWarnPos = int.Parse(step["TWarnPos"].ToString());
                        int nextT = int.Parse(step["NextT"].ToString());
                        Debug.Log("aaaaa  " + j);
                        TeachData[j] = new TeachItem();
                        // An empty FixMove object means the step fixes no cells. Otherwise keys
                        // come in pairs x0,y0,x1,y1 and so on. For example, {x0:3,y0:4,x1:3,y1:5}
                        // has count 4, so num is 2 and cells become (3,4),(3,5). A missing key
                        // such as y1 throws.
                        if (fixMove.Count == 0)
                        {
                            TeachData[j].FixMove = null;
                        }
                        else
                        {
                            if (fixMove.Count % 2 != 0)
                            {
                                Debug.Log("FixMove数据异常，数据长度应为2的倍数！");
                            }
                            // With an odd count the message is logged but integer division drops
                            // the extra key; 5 keys yield 2 pairs.
                            int num = fixMove.Count / 2;
                            int[,] cells = new int[num, 2];
                            for (int k = 0; k < num; k++)
                            {
                                cells[k, 0] = int.Parse(fixMove["x" + k].ToString());
                                cells[k, 1] = int.Parse(fixMove["y" + k].ToString());
                            }
                            TeachData[j].FixMove = cells;
                        }
                        TeachData[j].Dir = (TEACH_DIR)dir;
                        TeachData[j].DisUI = (DIS_UI)disUI;
                        // DisPos uses the same paired x/y key format and null-on-empty rule as
                        // FixMove.
                        if (disPos.Count == 0)
                        {
                            TeachData[j].DisPos = null;
                        }
                        else
                        {
                            if (disPos.Count % 2 != 0)
                            {
                                Debug.Log("DisPos数据异常，数据长度应为2的倍数！");
                            }
                            int num = disPos.Count / 2;
                            int[,] cells = new int[num, 2];
                            for (int k = 0; k < num; k++)
                            {
                                cells[k, 0] = int.Parse(disPos["x" + k].ToString());
                                cells[k, 1] = int.Parse(disPos["y" + k].ToString());
                            }
                            TeachData[j].DisPos = cells;
                        }

                        TeachData[j].TeachWaring = teachWaring;
                        TeachData[j].TWarnPos = (TWARN_POS_TYPE)tWarnPos;
                        TeachData[j].NextT = (NEXT_TYPE)nextT;
                    }
                    break;
                }
            }
            // Stays null when no level entry matched, which turns teaching off.
            if (TeachData == null)
            {
                isTeaching = false;
            }
            if (isTeaching)
            {
                for (int i = 0; i < TeachData.Length; i++)
                {
                    // Steps whose DisUI lies in Prop1..Prop5 point at a prop slot. The slot offset
                    // picks the prop id from AllowUseProp, and that id minus 10 indexes PropNum.
                    // For example, DisUI = Prop1 + 2 with AllowUseProp[2] = 12 adds one to
                    // PropNum[2]. Each such step adds one, so two steps on the same slot add two.
                    if ((int)TeachData[i].DisUI >= (int)DIS_UI.Prop1 && (int)TeachData[i].DisUI <= (int)DIS_UI.Prop5)
                    {
                        Debug.Log("sssssssss" + ((int)TeachData[i].DisUI - (int)DIS_UI.Prop1));
                        int propId = (int)GameProp.GetInstance().AllowUseProp[(int)TeachData[i].DisUI - (int)DIS_UI.Prop1];
                        GameProp.GetInstance().PropNum[propId - 10]++;
                        GameProp.GetInstance().ReDisplayProp();
                    }
                }
            }
        }
        // Runs even when teaching is off, so the fixed-drop flag is set for every level.
        ArrayFixIndex = Map.GetInstance().GetArrayIntIndex(UseFixDropLevel, GameControl.GetInstance().LevelIndex);
        if (ArrayFixIndex == -1)
        {
            GameControl.GetInstance().isUseFixDrop = false;

        }
        else
        {
            GameControl.GetInstance().isUseFixDrop = true;

        }
        // Sized by UseFixDropLevel.Length, which must therefore hold at least twelve entries for
        // the twelve fixed assignments below.
        UseFixDropArray = new GAME_ELEMENT_TYPE[UseFixDropLevel.Length][];
        UseFixDropArray[0] = FixDrop_1;
        UseFixDropArray[1] = FixDrop_2;
        UseFixDropArray[2] = FixDrop_3;
        UseFixDropArray[3] = FixDrop_4;
        UseFixDropArray[4] = FixDrop_5;
        UseFixDropArray[5] = FixDrop_7;
        UseFixDropArray[6] = FixDrop_12;
        UseFixDropArray[7] = FixDrop_17;
        UseFixDropArray[8] = FixDrop_19;
        UseFixDropArray[9] = FixDrop_21;
        UseFixDropArray[10] = FixDrop_22;
        UseFixDropArray[11] = FixDrop_23;
    }
    /// <summary>
    /// The arrow is shown only for Move steps, which must therefore carry FixMove. It points
    /// at the first FixMove cell, offset by one element size plus 20.
    /// </summary>
    public void SetArrow(bool tf)
    {
        // Reads FixMove[0, …], so a Move step needs at least one FixMove pair.
        if (isTeaching && tf && TeachData[CurTeachIndex].NextT == NEXT_TYPE.Move)
        {
            Vector3 vArrowPos = Map.GetInstance().MyPos[TeachData[CurTeachIndex].FixMove[0, 0], TeachData[CurTeachIndex].FixMove[0, 1]].transform.localPosition;
            // Up and Down place the arrow left of the cell, shifted by EW plus 20; Left and Right
            // place it above, shifted by EH plus 20. Only the rotation tells each pair apart.
            switch (TeachData[CurTeachIndex].Dir)
            {
                case TEACH_DIR.NONE:
                    // NONE logs a warning and leaves the arrow where it was.
                    Debug.LogWarning("数据遗漏！！！");
                    break;
                case TEACH_DIR.Up:
                    Arrow.transform.localPosition = new Vector3(vArrowPos.x - Map.GetInstance().EW-20, vArrowPos.y, vArrowPos.z);
                    Arrow.transform.localRotation = Quaternion.Euler(0, 0, -90);
                    break;
                case TEACH_DIR.Down:
                    Arrow.transform.localPosition = new Vector3(vArrowPos.x - Map.GetInstance().EW - 20, vArrowPos.y, vArrowPos.z);
                    Arrow.transform.localRotation = Quaternion.Euler(0, 0, 90);
                    break;
                case TEACH_DIR.Left:
                    Arrow.transform.localPosition = new Vector3(vArrowPos.x, vArrowPos.y + Map.GetInstance().EH + 20, vArrowPos.z);
                    Arrow.transform.localRotation = Quaternion.Euler(0, 0, 0);
                    break;
                case TEACH_DIR.Right:
                    Arrow.transform.localPosition = new Vector3(vArrowPos.x, vArrowPos.y + Map.GetInstance().EH + 20, vArrowPos.z);
                    Arrow.transform.localRotation = Quaternion.Euler(0, 0, 180);
                    break;
            }
        }
        else
        {

            // Hides by parking the arrow at (800,0,0) rather than deactivating it.
            Arrow.transform.localPosition = new Vector3(800f, 0, 0);
        }
    }
    public void SetWarn(bool tf)
    {
        if (isTeaching && tf)
        {
            TWarnLabel.text = TeachData[CurTeachIndex].TeachWaring;
            // Any other TWarnPos value leaves the hint at its previous position.
            switch (TeachData[CurTeachIndex].TWarnPos)
            {
                case TWARN_POS_TYPE.LeftUp:
                    TWarn.transform.localPosition = TWarnPos[0];
                    break;
                case TWARN_POS_TYPE.LeftDown:
                    TWarn.transform.localPosition = TWarnPos[1];
                    break;
                case TWARN_POS_TYPE.RightUp:
                    TWarn.transform.localPosition = TWarnPos[2];
                    break;
                case TWARN_POS_TYPE.RightDown:
                    TWarn.transform.localPosition = TWarnPos[3];
                    break;
            }
            // The OK button shows only on ClickOK steps; other steps advance through moves or prop
            // use.
            if (TeachData[CurTeachIndex].NextT == NEXT_TYPE.ClickOK)
            {
                TWarnButton.gameObject.SetActive(true);
            }
            else
            {
                TWarnButton.gameObject.SetActive(false);
            }
        }
        else
        {
            // Parked at (800,0,0), like the arrow.
            TWarn.transform.localPosition = new Vector3(800, 0, 0);
        }
    }
    /// <summary>
    /// Shade modes are checked in priority order: a DisUI highlight, then the full transparent
    /// shade for ClickOK, then the up and down shades for Move and UseProp. Otherwise every
    /// shade is off.
    /// </summary>
    public void SetTeachShade(bool tf)
    {
        if (isTeaching && TeachData[CurTeachIndex].DisUI != DIS_UI.NONE && tf)
        {
            TeachUIShadeF.SetActive(true);
            TouMingShade.SetActive(false);
            UPTouMingShade.SetActive(false);
            DownTouMingShade.SetActive(false);
            // Turns on every TeachUIShade except the one whose index equals DisUI, leaving that UI
            // area uncovered. For example, DisUI value 3 switches TeachUIShade[3] off and all
            // others on.
            for (int i = 0; i < TeachUIShade.Length; i++)
            {
                if (i == (int)TeachData[CurTeachIndex].DisUI)
                {
                    TeachUIShade[i].SetActive(false);
                }
                else
                {
                    TeachUIShade[i].SetActive(true);
                }
            }
        }
        else if (isTeaching && TeachData[CurTeachIndex].NextT == NEXT_TYPE.ClickOK && tf)
        {
            TeachUIShadeF.SetActive(false);
            TouMingShade.SetActive(true);
            UPTouMingShade.SetActive(false);
            DownTouMingShade.SetActive(false);
        }
        else if (isTeaching && (TeachData[CurTeachIndex].NextT == NEXT_TYPE.Move || TeachData[CurTeachIndex].NextT == NEXT_TYPE.UseProp) && tf)
        {
            TeachUIShadeF.SetActive(false);
            TouMingShade.SetActive(false);
            UPTouMingShade.SetActive(true);
            DownTouMingShade.SetActive(true);
        }
        else
        {
            TeachUIShadeF.SetActive(false);
            TouMingShade.SetActive(false);
            UPTouMingShade.SetActive(false);
            DownTouMingShade.SetActive(false);
        }
    }
    public void TeachClickOK()
    {
        // Advances one step, exactly as NextTeach(false).
        NextTeach(false);
    }
    public void NextTeach(bool isFirst)
    {
        // With isFirst true the current step, index 0 after Init, is shown without advancing.
        if (!isFirst)
        {
            CurTeachIndex++;
        }
        // For example, with 3 steps at index 2, NextTeach(false) makes the index 3, which is at
        // least Length, so teaching ends and the cleanup branch runs.
        if (CurTeachIndex >= TeachData.Length)
        {
            isTeaching = false;
        }
        if (isTeaching)
        {
            if (TeachData[CurTeachIndex] == null)
            {
                Debug.Log("kong"+CurTeachIndex);
            }
            // PosInArray returns -1 for cells not in DisPos. Listed cells are unshaded and every
            // other element is shaded; a listed cell without an element is left alone.
            if (TeachData[CurTeachIndex].DisPos != null)
            {
                for (int i = 0; i < Map.GetInstance().MyElement.GetLength(0); i++)
                {
                    for (int j = 0; j < Map.GetInstance().MyElement.GetLength(1); j++)
                    {
                        if (Map.GetInstance().PosInArray(TeachData[CurTeachIndex].DisPos, i, j) != -1 && Map.GetInstance().MyElement[i, j] != null)
                        {
                            Map.GetInstance().MyElement[i, j].GetComponent<Element>().SetShade(false);
                        }
                        else if (Map.GetInstance().MyElement[i, j] != null)
                        {
                            Map.GetInstance().MyElement[i, j].GetComponent<Element>().SetShade(true);
                        }
                    }
                }
            }
            // These three must run after the index change, because each reads
            // TeachData[CurTeachIndex].
            SetArrow(true);
            SetWarn(true);
            SetTeachShade(true);
        }
        else
        {
            // Clears shading from every element on the map, since DisPos steps may have shaded any
            // of them.
            for (int i = 0; i < Map.GetInstance().MyElement.GetLength(0); i++)
            {
                for (int j = 0; j < Map.GetInstance().MyElement.GetLength(1); j++)
                {
                    if (Map.GetInstance().MyElement[i, j] != null)
                    {
                        Map.GetInstance().MyElement[i, j].GetComponent<Element>().SetShade(false);
                    }
                }
            }
            SetArrow(false);
            SetWarn(false);
            SetTeachShade(false);
        }
    }
}
