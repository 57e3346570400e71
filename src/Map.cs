/*
 * Builds and owns the match board for the current level. Init reads the level's map text and
 * database row, cuts a bounding box of used cells out of a MaxLine by MaxRank grid, and centres
 * one anchor object per cell under root. It then fills the cells, redrawing until the board has no
 * ready line and at least one move. MyNode, MyElement, MyPos and MySpecialState share that box's
 * size, so Init must run before any query. The rest answers PlayLogic and the items: cell tests,
 * hints, shuffles, refills, element counts, ND, SD and HX scattering, effects and specials.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The board: reads the level's map and database row, places the elements on the cell anchors and
/// answers the questions PlayLogic and the items ask. Grids are indexed [row, column].
/// </summary>
public class Map : MonoBehaviour
{
    /// <summary>
    /// Awake stores the scene's board here, and the other classes reach it through GetInstance.
    /// </summary>
    private static Map Instance;
    public static Map GetInstance() { if (Instance == null) Instance = new Map(); return Instance; }

    void Awake()
    {
        Instance = this;
    }

    //棋盘根节点,元素和格子都在它下面
    public Transform root;
    //特效父节点
    public GameObject EffectsFather;
    //地图最大行列
    public int MaxLine = 9;
    public int MaxRank = 9;
    //元素宽高
    public float EW = 70;
    public float EH = 70;
    //滑动角度和最小滑动距离
    public float ElementSpace = 90;
    public float ControlSensitivity = 20;
    //特效存在时间
    public float EffectTime = 0.5f;

    public bool HaveFour = true;
    public bool HaveFive = true;
    public bool HaveTen = true;
    //速度模式开局特殊
    public int StartFour;
    public int StartTen;
    public int StartFive;

    /// <summary>
    /// Row count of the board: one more than the lowest row index that has any background. Columns
    /// use the same rule in temporaryRank.
    /// </summary>
    [HideInInspector]
    public int temporaryLine;
    [HideInInspector]
    public int temporaryRank;
    /// <summary>
    /// The element object in each cell, or null. AllExchange reassigns entries without moving the
    /// objects.
    /// </summary>
    [HideInInspector]
    public GameObject[,] MyElement;
    [HideInInspector]
    public GameObject[,] MyPos;
    /// <summary>
    /// At most one special per cell. CreateSpecialState and PlaceStartSpecial read this to avoid
    /// stacking them.
    /// </summary>
    [HideInInspector]
    public GameObject[,] MySpecialState;
    /// <summary>
    /// N by 2 list of cells. Row 0 is the element to move. It starts with zero rows, so there is no
    /// hint until IsRemove finds one.
    /// </summary>
    [HideInInspector]
    public int[,] RemindIndex = new int[0, 2];
    /// <summary>
    /// Per column: whether its topmost cell that is not pass-through can hold an element. A column
    /// made only of KTG cells stays false.
    /// </summary>
    [HideInInspector]
    public bool[] RankDrop;
    [HideInInspector]
    public GAME_ELEMENT_TYPE[] NormalRandomElementType;

    /// <summary>
    /// FirstType and FirstProbability drive the opening fill, and DropType and DropProbability
    /// drive refills. Each pair is matched by index. FixDropIndex counts the fixed drops already
    /// used.
    /// </summary>
    private Node[,] MyNode;
    private GAME_ELEMENT_TYPE[] FirstType;
    private int[] FirstProbability;
    private GAME_ELEMENT_TYPE[] DropType;
    private int[] DropProbability;
    private Level CurLevel;
    private int FixDropIndex;

    //关卡地图文本路径
    public static string MapPath = "Map/Level_";

    /// <summary>
    /// Builds the board of GameControl.LevelIndex. Called again on replay, so the old board goes first.
    /// </summary>
    public void Init()
    {
        // Init also runs on replay, so the previous board's objects are removed before new arrays
        // replace the references to them.
        ClearBoard();
        int level = GameControl.GetInstance().LevelIndex;
        // LevelIndex counts from 1, so level 1 reads lList[0].
        CurLevel = GameData.lList[level - 1];
        FirstType = ParseTypes(CurLevel.FirstRandomType);
        FirstProbability = ParseInts(CurLevel.FirstRandomProbability);
        DropType = ParseTypes(CurLevel.DropDownType);
        DropProbability = ParseInts(CurLevel.DownRandomProbability);
        // The plain types among the drop types, kept for callers that need a random plain colour.
        List<GAME_ELEMENT_TYPE> normal = new List<GAME_ELEMENT_TYPE>();
        for (int i = 0; i < DropType.Length; i++)
            if (IsNormalElement(DropType[i])) normal.Add(DropType[i]);
        NormalRandomElementType = normal.ToArray();
        FixDropIndex = 0;

        //读取地图
        Node[,] nodes = new Node[MaxLine, MaxRank];
        for (int i = 0; i < MaxLine; i++)
            for (int j = 0; j < MaxRank; j++)
                nodes[i, j] = new Node();
        // ReadMap fills the full MaxLine by MaxRank node grid from the text before the used area
        // is known.
        TextAsset text = Resources.Load(MapPath + level) as TextAsset;
        new ReadMap().ReadIndexMap(MaxRank, MaxLine, text.text, nodes);
        temporaryLine = 0;
        temporaryRank = 0;
        // Bounding box of cells with any background. Its top-left corner stays at row 0, column 0.
        // For example, a last used row of 6 and a last used column of 7 give a board of 7 rows by
        // 8 columns.
        for (int i = 0; i < MaxLine; i++)
            for (int j = 0; j < MaxRank; j++)
                if (nodes[i, j].bgLayerType != BG_LAYER_TYPE.TYPE_NONE)
                {
                    temporaryLine = System.Math.Max(temporaryLine, i + 1);
                    temporaryRank = System.Math.Max(temporaryRank, j + 1);
                }
        MyNode = new Node[temporaryLine, temporaryRank];
        MyElement = new GameObject[temporaryLine, temporaryRank];
        MyPos = new GameObject[temporaryLine, temporaryRank];
        MySpecialState = new GameObject[temporaryLine, temporaryRank];
        RankDrop = new bool[temporaryRank];

        //格子锚点,棋盘居中
        for (int i = 0; i < temporaryLine; i++)
            for (int j = 0; j < temporaryRank; j++)
            {
                MyNode[i, j] = nodes[i, j];
                MyPos[i, j] = new GameObject("Pos_" + i + "_" + j);
                MyPos[i, j].transform.parent = root;
                MyPos[i, j].transform.localScale = Vector3.one;
                // Centres the board on root, with row 0 at the top. With 7 columns and EW 70,
                // column 0 sits at x = -210 and column 6 at x = 210. With 7 rows and EH 70, row 0
                // sits at y = 210.
                MyPos[i, j].transform.localPosition = new Vector3((j - (temporaryRank - 1) / 2f) * EW, ((temporaryLine - 1) / 2f - i) * EH, 0);
            }
        //顶部能生成新元素的列:从上往下第一个不是可通过格的格子能放元素
        for (int j = 0; j < temporaryRank; j++)
        {
            // Pass-through cells at the top of a column are skipped. The first other cell decides
            // whether new elements can enter that column.
            for (int i = 0; i < temporaryLine; i++)
            {
                if (MyNode[i, j].bgLayerType == BG_LAYER_TYPE.TYPE_KTG)
                    continue;
                RankDrop[j] = GetBGisDrop(i, j);
                break;
            }
        }

        //放元素,随机的格子不生成现成的三消,且至少有一步可消
        for (int n = 0; n < 50; n++)
        {
            // At most 50 fills. If none passes both tests, the 50th fill stays as it is.
            FillBoard();
            if (!HasLine() && IsRemove())
                break;
        }

        //速度模式开局特殊
        if (GameControl.GetInstance().isSpeedType)
        {
            // Placed in the order FOUR, TEN, FIVE. A cell that already has a special is skipped,
            // so earlier types take their cells first.
            PlaceStartSpecial(SPECIAL_TYPE.FOUR, StartFour);
            PlaceStartSpecial(SPECIAL_TYPE.TEN, StartTen);
            PlaceStartSpecial(SPECIAL_TYPE.FIVE, StartFive);
        }
        StartFour = 0;
        StartTen = 0;
        StartFive = 0;
    }

    //清除上一局
    private void ClearBoard()
    {
        if (root == null)
            return;
        // Object.Destroy takes effect at the end of the frame, so childCount and the indexes stay
        // stable during this loop. EffectsFather may be a child of root, so it is kept and only
        // its children are destroyed.
        for (int i = 0; i < root.childCount; i++)
        {
            if (EffectsFather != null && root.GetChild(i) == EffectsFather.transform)
                continue;
            Destroy(root.GetChild(i).gameObject);
        }
        if (EffectsFather != null)
            for (int i = 0; i < EffectsFather.transform.childCount; i++)
                Destroy(EffectsFather.transform.GetChild(i).gameObject);
    }

    /// <summary>
    /// Any element already in a cell is destroyed first, so a retry in Init starts from an empty
    /// board. Cells are filled row by row from the left. The left and upper neighbours that the
    /// colour check reads are therefore already filled in this pass.
    /// </summary>
    private void FillBoard()
    {
        for (int i = 0; i < temporaryLine; i++)
            for (int j = 0; j < temporaryRank; j++)
            {
                if (MyElement[i, j] != null)
                {
                    Destroy(MyElement[i, j]);
                    MyElement[i, j] = null;
                }
                if (!GetBGisDrop(i, j))
                    continue;
                // A type fixed by the map is used as given, with no colour check. Only cells the
                // map leaves as TYPE_NONE are drawn at random.
                GAME_ELEMENT_TYPE t = MyNode[i, j].elementLayerType;
                if (t == GAME_ELEMENT_TYPE.TYPE_NONE)
                {
                    //避开和左边两个或上边两个同色
                    for (int k = 0; k < 20; k++)
                    {
                        t = RandomType(FirstType, FirstProbability);
                        if (!(SameType(i, j - 1, t) && SameType(i, j - 2, t)) && !(SameType(i - 1, j, t) && SameType(i - 2, j, t)))
                            break;
                    }
                }
                CreateElement(i, j, t, MyNode[i, j].gameLayerType, 0, 0);
            }
    }

    /// <summary>
    /// False for empty cells and for cells off the board, so the check near the edges needs no
    /// bounds test.
    /// </summary>
    private bool SameType(int x, int y, GAME_ELEMENT_TYPE t)
    {
        Element e = GetMyElement(x, y);
        return e != null && e.EIndex == t;
    }

    private void PlaceStartSpecial(SPECIAL_TYPE t, int num)
    {
        for (int n = 0; n < num; n++)
        {
            // Up to 100 random cells per special. The cell must hold a plain element and no
            // special. If every try misses, that special is not placed.
            for (int k = 0; k < 100; k++)
            {
                int x = Random.Range(0, temporaryLine);
                int y = Random.Range(0, temporaryRank);
                if (MyElement[x, y] != null && MySpecialState[x, y] == null && IsNormalElement(GetMyElement(x, y).EIndex))
                {
                    CreateSpecialState(t, x, y, false);
                    break;
                }
            }
        }
    }

    //在格子上方yOff处生成一个元素
    private Element CreateElement(int x, int y, GAME_ELEMENT_TYPE t, GAME_LAYER_TYPE layer, float yOff, int dropIndex)
    {
        // yOff raises the start position above the anchor, so a refilled element can fall into
        // place. It is registered in MyElement at once, before it arrives.
        GameObject go = (GameObject)Instantiate(Resources.Load(GlobalData.ElementPath + "Element"));
        go.transform.parent = root;
        Element e = go.GetComponent<Element>();
        e.Init(EW, EH, MyPos[x, y].transform.localPosition + new Vector3(0, yOff, 0), x, y, dropIndex, t, layer);
        MyElement[x, y] = go;
        return e;
    }

    /// <summary>
    /// Each string is the enum's integer value, for example "3" becomes (GAME_ELEMENT_TYPE)3.
    /// int.Parse throws on any text that is not a number.
    /// </summary>
    private static GAME_ELEMENT_TYPE[] ParseTypes(string[] s)
    {
        GAME_ELEMENT_TYPE[] r = new GAME_ELEMENT_TYPE[s.Length];
        for (int i = 0; i < s.Length; i++)
            r[i] = (GAME_ELEMENT_TYPE)int.Parse(s[i]);
        return r;
    }

    private static int[] ParseInts(string[] s)
    {
        int[] r = new int[s.Length];
        for (int i = 0; i < s.Length; i++)
            r[i] = int.Parse(s[i]);
        return r;
    }

    //按概率权重随机类型
    private static GAME_ELEMENT_TYPE RandomType(GAME_ELEMENT_TYPE[] types, int[] weight)
    {
        // Weights pair with types by index, and a type without a weight counts 0. With weights
        // {50,30,20} and r = 65: 65 - 50 = 15, then 15 - 30 < 0, so the second type is chosen. If
        // the total is 0, each type is equally likely.
        int all = 0;
        for (int i = 0; i < types.Length; i++)
            all += i < weight.Length ? weight[i] : 0;
        if (all <= 0)
            return types[Random.Range(0, types.Length)];
        int r = Random.Range(0, all);
        for (int i = 0; i < types.Length; i++)
        {
            r -= i < weight.Length ? weight[i] : 0;
            if (r < 0)
                return types[i];
        }
        return types[types.Length - 1];
    }

    //----------------------------------------
    //格子查询
    //----------------------------------------
    private bool InBoard(int x, int y)
    {
        // False before Init, when MyNode is null, and outside the bounding box. The other queries
        // go through it, so an off-board neighbour reads as empty.
        return MyNode != null && x >= 0 && y >= 0 && x < temporaryLine && y < temporaryRank;
    }

    /// <summary>
    /// The cell can hold an element. No cell, a closed cell (BNTG) and a pass-through cell (KTG) cannot.
    /// </summary>
    public bool GetBGisDrop(int x, int y)
    {
        if (!InBoard(x, y))
            return false;
        BG_LAYER_TYPE t = MyNode[x, y].bgLayerType;
        return t != BG_LAYER_TYPE.TYPE_NONE && t != BG_LAYER_TYPE.TYPE_BNTG && t != BG_LAYER_TYPE.TYPE_KTG;
    }

    /// <summary>
    /// Elements may fall through the cell: it is open and holds nothing that cannot move.
    /// </summary>
    public bool IsMove(int x, int y)
    {
        if (!InBoard(x, y))
            return false;
        BG_LAYER_TYPE t = MyNode[x, y].bgLayerType;
        // An open cell blocks falling only when its element cannot move. An empty open cell lets
        // elements through.
        if (t == BG_LAYER_TYPE.TYPE_NONE || t == BG_LAYER_TYPE.TYPE_BNTG)
            return false;
        return MyElement[x, y] == null || MyElement[x, y].GetComponent<Element>().isMove;
    }

    //斜落源格子
    public bool isATDorp(int x, int y)
    {
        return InBoard(x, y) && MyNode[x, y].bgLayerType == BG_LAYER_TYPE.TYPE_XD;
    }

    //草地格子
    private bool IsGrass(int x, int y)
    {
        return InBoard(x, y) && (MyNode[x, y].bgLayerType == BG_LAYER_TYPE.TYPE_CD || MyNode[x, y].bgLayerType == BG_LAYER_TYPE.TYPE_GCD);
    }

    public Element GetMyElement(int x, int y)
    {
        if (!InBoard(x, y) || MyElement[x, y] == null)
            return null;
        return MyElement[x, y].GetComponent<Element>();
    }

    //N×2数组中(x,y)所在行,没有则-1
    public int PosInArray(int[,] arr, int x, int y)
    {
        if (arr == null)
            return -1;
        for (int i = 0; i < arr.GetLength(0); i++)
            if (arr[i, 0] == x && arr[i, 1] == y)
                return i;
        return -1;
    }

    public int GetArrayIntIndex(int[] arr, int v)
    {
        if (arr == null)
            return -1;
        for (int i = 0; i < arr.Length; i++)
            if (arr[i] == v)
                return i;
        return -1;
    }

    public bool IsNormalElement(GAME_ELEMENT_TYPE t)
    {
        // Relies on the enum order: the plain colours are the contiguous range from KG to NHT.
        return t >= GAME_ELEMENT_TYPE.TYPE_KG && t <= GAME_ELEMENT_TYPE.TYPE_NHT;
    }

    public bool IsCompoundElement(GAME_ELEMENT_TYPE t)
    {
        switch (t)
        {
            case GAME_ELEMENT_TYPE.TYPE_JD:
            case GAME_ELEMENT_TYPE.TYPE_YD:
            case GAME_ELEMENT_TYPE.TYPE_JDOne:
            case GAME_ELEMENT_TYPE.TYPE_JDTwo:
            case GAME_ELEMENT_TYPE.TYPE_YDOne:
            case GAME_ELEMENT_TYPE.TYPE_YDTwo:
            case GAME_ELEMENT_TYPE.TYPE_YDThree:
                return true;
        }
        return false;
    }

    //不能参加三消的格子:空格或不可消的元素
    public bool NoSanXiao(GameObject cell)
    {
        // An empty cell cannot be part of a line. Compound elements count as matchable, just like
        // plain ones.
        if (cell == null)
            return true;
        GAME_ELEMENT_TYPE t = cell.GetComponent<Element>().EIndex;
        return !IsNormalElement(t) && !IsCompoundElement(t);
    }

    //----------------------------------------
    //提示与洗牌
    //----------------------------------------
    private bool CanSwap(int x, int y)
    {
        // Only a present, movable, non-BK and matchable element can take part in a hinted swap.
        Element e = GetMyElement(x, y);
        return e != null && e.isMove && !e.IsBK && !NoSanXiao(e.gameObject);
    }

    //t网格上(x,y)所在的横竖同色串(长度>=3),没有则null
    private List<int[]> LineAt(GAME_ELEMENT_TYPE[,] t, int x, int y)
    {
        GAME_ELEMENT_TYPE c = t[x, y];
        if (c == GAME_ELEMENT_TYPE.TYPE_NONE)
            return null;
        List<int[]> line = new List<int[]>();
        int l = y, r = y;
        while (l - 1 >= 0 && t[x, l - 1] == c) l--;
        while (r + 1 < temporaryRank && t[x, r + 1] == c) r++;
        // r - l >= 2 means at least three cells; for example, columns 2 through 4 give 4 - 2 = 2.
        if (r - l >= 2)
            for (int j = l; j <= r; j++) line.Add(new int[] { x, j });
        int u = x, d = x;
        while (u - 1 >= 0 && t[u - 1, y] == c) u--;
        while (d + 1 < temporaryLine && t[d + 1, y] == c) d++;
        bool hasRow = line.Count > 0;
        if (d - u >= 2)
            for (int i = u; i <= d; i++) if (i != x || !hasRow) line.Add(new int[] { i, y });
        return line.Count > 0 ? line : null;
    }

    /// <summary>
    /// A snapshot in which non-matchable cells read as TYPE_NONE. IsRemove can then try swaps on
    /// types without touching any object.
    /// </summary>
    private GAME_ELEMENT_TYPE[,] TypeGrid()
    {
        GAME_ELEMENT_TYPE[,] t = new GAME_ELEMENT_TYPE[temporaryLine, temporaryRank];
        for (int i = 0; i < temporaryLine; i++)
            for (int j = 0; j < temporaryRank; j++)
                t[i, j] = NoSanXiao(MyElement[i, j]) ? GAME_ELEMENT_TYPE.TYPE_NONE : MyElement[i, j].GetComponent<Element>().EIndex;
        return t;
    }

    //棋盘上是否有现成的三消
    public bool HasLine()
    {
        GAME_ELEMENT_TYPE[,] t = TypeGrid();
        for (int i = 0; i < temporaryLine; i++)
            for (int j = 0; j < temporaryRank; j++)
                if (LineAt(t, i, j) != null)
                    return true;
        return false;
    }

    /// <summary>
    /// True when one swap of two neighbours makes a line. RemindIndex then holds the element to
    /// move followed by the ones it lines up with.
    /// </summary>
    public bool IsRemove()
    {
        if (MyElement == null)
            return false;
        GAME_ELEMENT_TYPE[,] t = TypeGrid();
        // Only the right and lower neighbours are checked, so each adjacent pair is tried exactly
        // once.
        int[][] dir = new int[][] { new int[] { 0, 1 }, new int[] { 1, 0 } };
        for (int i = 0; i < temporaryLine; i++)
            for (int j = 0; j < temporaryRank; j++)
                for (int d = 0; d < 2; d++)
                {
                    int x = i + dir[d][0], y = j + dir[d][1];
                    // Two cells of the same type are skipped, since swapping them changes nothing.
                    if (!InBoard(x, y) || !CanSwap(i, j) || !CanSwap(x, y) || t[i, j] == t[x, y])
                        continue;
                    GAME_ELEMENT_TYPE a = t[i, j];
                    t[i, j] = t[x, y];
                    t[x, y] = a;
                    //(x,y)的元素来到(i,j),或(i,j)的元素来到(x,y)
                    List<int[]> line = LineAt(t, i, j);
                    int fx = x, fy = y, tx = i, ty = j;
                    if (line == null)
                    {
                        line = LineAt(t, x, y);
                        fx = i; fy = j; tx = x; ty = y;
                    }
                    // The grid is restored before returning or moving on, so later pairs see the
                    // real board.
                    t[x, y] = t[i, j];
                    t[i, j] = a;
                    if (line != null)
                    {
                        // The landing cell in the line is replaced by the mover's starting cell in
                        // row 0, so the count stays line.Count. Example: row 0 holds A A B and
                        // (1,2) holds A. Swapping (0,2) with (1,2) gives RemindIndex
                        // {(1,2),(0,0),(0,1)}.
                        RemindIndex = new int[line.Count, 2];
                        RemindIndex[0, 0] = fx;
                        RemindIndex[0, 1] = fy;
                        int n = 1;
                        for (int k = 0; k < line.Count; k++)
                        {
                            if (line[k][0] == tx && line[k][1] == ty)
                                continue;
                            RemindIndex[n, 0] = line[k][0];
                            RemindIndex[n, 1] = line[k][1];
                            n++;
                        }
                        return true;
                    }
                }
        return false;
    }

    /// <summary>
    /// Shuffles the movable plain elements among their cells until the board has no ready line and
    /// has a move. PlayLogic then moves them onto their anchors.
    /// </summary>
    public void AllExchange()
    {
        List<int[]> cells = new List<int[]>();
        List<GameObject> eles = new List<GameObject>();
        for (int i = 0; i < temporaryLine; i++)
            for (int j = 0; j < temporaryRank; j++)
            {
                Element e = GetMyElement(i, j);
                // Only movable, plain, non-BK elements are shuffled. Every other element keeps its
                // cell.
                if (e != null && e.isMove && !e.IsBK && IsNormalElement(e.EIndex))
                {
                    cells.Add(new int[] { i, j });
                    eles.Add(MyElement[i, j]);
                }
            }
        // Up to 100 shuffles. If none passes both tests, the last one stays.
        for (int n = 0; n < 100; n++)
        {
            // Fisher–Yates shuffle: each position k takes a random element from positions 0
            // through k.
            for (int k = eles.Count - 1; k > 0; k--)
            {
                int r = Random.Range(0, k + 1);
                GameObject tmp = eles[k];
                eles[k] = eles[r];
                eles[r] = tmp;
            }
            // Only MyElement and each element's EX and EY change here. The objects stay where they
            // are until PlayLogic moves them.
            for (int k = 0; k < cells.Count; k++)
            {
                MyElement[cells[k][0], cells[k][1]] = eles[k];
                eles[k].GetComponent<Element>().EX = cells[k][0];
                eles[k].GetComponent<Element>().EY = cells[k][1];
            }
            if (!HasLine() && IsRemove())
                break;
        }
    }

    //----------------------------------------
    //下落
    //----------------------------------------
    /// <summary>
    /// Spawns a new element for cell (x,y), yOff above it. Tutorial levels with fixed drops take the
    /// next type of their list; speed mode marks some with the time bonus.
    /// </summary>
    public void RandomOneOnTag(int x, int y, float yOff, int dropIndex)
    {
        GAME_ELEMENT_TYPE t;
        GAME_ELEMENT_TYPE[] fix = null;
        // On tutorial levels, the fixed drop list is the one Teaching selects with ArrayFixIndex.
        if (GameControl.GetInstance().isUseFixDrop && Teaching.GetInstance().UseFixDropArray != null)
            fix = Teaching.GetInstance().UseFixDropArray[Teaching.GetInstance().ArrayFixIndex];
        if (fix != null && fix.Length > 0)
        {
            // Cycles through the list. With 3 types, the 4th drop takes index 0 again. Init resets
            // the counter.
            t = fix[FixDropIndex % fix.Length];
            FixDropIndex++;
        }
        else
        {
            t = RandomType(DropType, DropProbability);
        }
        Element e = CreateElement(x, y, t, GAME_LAYER_TYPE.TYPE_NONE, yOff, dropIndex);
        //元素叠加:ElementUp 每行 类型|百分比
        if (CurLevel.ElementUp != null)
            for (int i = 0; i < CurLevel.ElementUp.GetLength(0); i++)
                if ((int)t == int.Parse(CurLevel.ElementUp[i, 0]) && Random.Range(0, 100) < int.Parse(CurLevel.ElementUp[i, 1]))
                    AddNum(x, y, 1);
        //速度模式奖励时间元素,概率RandomScale
        if (GameControl.GetInstance().isSpeedType && Random.Range(0, 100) < CurLevel.RandomScale * 100)
            e.SetPlus(true);
    }

    //----------------------------------------
    //元素数量
    //----------------------------------------
    public void AddNum(int x, int y, int n)
    {
        // Empty, off-board, non-plain and BK cells are ignored. This lets ActiveCZZ pass
        // neighbours over the edge without checking them.
        Element e = GetMyElement(x, y);
        if (e != null && IsNormalElement(e.EIndex) && !e.IsBK)
            e.SetElementNum(e.ElementNum + n);
    }

    //消除格子周围会被激活的元素:障碍元素和草地上的普通元素
    public void NeedAddNum(int x, int y, ArrayList outCells)
    {
        // Only the four orthogonal neighbours are checked. A qualifying cell is appended as an
        // int[] {x,y} only when PlayLogic.CastRepeat returns true for it against outCells.
        int[][] around = new int[][] { new int[] { x - 1, y }, new int[] { x + 1, y }, new int[] { x, y - 1 }, new int[] { x, y + 1 } };
        for (int k = 0; k < around.Length; k++)
        {
            Element e = GetMyElement(around[k][0], around[k][1]);
            if (e == null)
                continue;
            bool need = e.EIndex == GAME_ELEMENT_TYPE.TYPE_BZ || e.EIndex == GAME_ELEMENT_TYPE.TYPE_XG || e.EIndex == GAME_ELEMENT_TYPE.TYPE_ST
                || (IsNormalElement(e.EIndex) && !e.IsBK && IsGrass(around[k][0], around[k][1]));
            if (need && PlayLogic.GetInstance().CastRepeat(around[k], outCells))
                outCells.Add(around[k]);
        }
    }

    //每回合结束草地上的元素数量+1
    public void GrassAddNum()
    {
        // Every grass cell is included, both CD and GCD. AddNum skips cells whose element is
        // missing, not plain or BK.
        for (int i = 0; i < temporaryLine; i++)
            for (int j = 0; j < temporaryRank; j++)
                if (IsGrass(i, j))
                    AddNum(i, j, 1);
    }

    //生长元素被激活:周围的普通元素数量+1
    public void ActiveCZZ(int x, int y)
    {
        AddNum(x - 1, y, 1);
        AddNum(x + 1, y, 1);
        AddNum(x, y - 1, 1);
        AddNum(x, y + 1, 1);
    }

    /// <summary>
    /// RandomND rows are "type|percent": each plain element of that type turns ND with that chance.
    /// Returns how many FadeND animations started; each reports to PlayLogic when it ends.
    /// </summary>
    public int AddOrRemoveND()
    {
        // With no level loaded or no RandomND rows, no animation starts, and the caller waits for
        // no reports.
        if (CurLevel == null || CurLevel.RandomND == null)
            return 0;
        int num = 0;
        for (int i = 0; i < temporaryLine; i++)
            for (int j = 0; j < temporaryRank; j++)
            {
                Element e = GetMyElement(i, j);
                if (e == null || e.isND || e.IsBK || !IsNormalElement(e.EIndex))
                    continue;
                for (int k = 0; k < CurLevel.RandomND.GetLength(0); k++)
                {
                    if ((int)e.EIndex == int.Parse(CurLevel.RandomND[k, 0]) && Random.Range(0, 100) < int.Parse(CurLevel.RandomND[k, 1]))
                    {
                        e.SetND(true);
                        e.PlayAnim("boring", 1);
                        e.ND.GetComponent<Animator>().Play("FadeND");
                        num++;
                        // One success is enough, so an element that matches several rows turns ND
                        // once and is counted once.
                        break;
                    }
                }
            }
        return num;
    }

    //----------------------------------------
    //SD 和 HX
    //----------------------------------------
    //随机挑选num个普通元素格子(不含x,y)
    private List<int[]> RandomCells(int x, int y, int num)
    {
        // Candidates are every other plain, non-BK cell, drawn without repeats. The result is
        // shorter than num when there are not enough candidates.
        List<int[]> all = new List<int[]>();
        for (int i = 0; i < temporaryLine; i++)
            for (int j = 0; j < temporaryRank; j++)
            {
                Element e = GetMyElement(i, j);
                if ((i != x || j != y) && e != null && IsNormalElement(e.EIndex) && !e.IsBK)
                    all.Add(new int[] { i, j });
            }
        List<int[]> r = new List<int[]>();
        while (r.Count < num && all.Count > 0)
        {
            int k = Random.Range(0, all.Count);
            r.Add(all[k]);
            all.RemoveAt(k);
        }
        return r;
    }

    //球升起后飞出num个SD,落在随机元素上替换它
    public void CreateSDToRandomPos(int x, int y, int dropIndex, int num)
    {
        List<int[]> cells = RandomCells(x, y, num);
        for (int k = 0; k < cells.Count; k++)
        {
            GameObject go = (GameObject)Instantiate(Resources.Load(GlobalData.ElementPath + "SD"));
            go.transform.parent = root;
            Element e = go.GetComponent<Element>();
            // The SD starts at the source cell's anchor, but is given the target cell's
            // coordinates and then flies to that cell's anchor.
            e.Init(EW, EH, MyPos[x, y].transform.localPosition, cells[k][0], cells[k][1], dropIndex, GAME_ELEMENT_TYPE.TYPE_SD, GAME_LAYER_TYPE.TYPE_NONE);
            e.BeginToTagPos(MyPos[cells[k][0], cells[k][1]].transform.localPosition);
        }
        // A message is sent here at once for each SD that found no cell, so a shortfall still
        // produces its message.
        for (int k = cells.Count; k < num; k++)
            PlayLogic.GetInstance().SendSDMessage();
    }

    //爆竹爆炸飞出num个HX标记,打中随机元素
    public void CreateHXToRandomPos(int x, int y, int num)
    {
        List<int[]> cells = RandomCells(x, y, num);
        for (int k = 0; k < cells.Count; k++)
        {
            GameObject go = (GameObject)Instantiate(Resources.Load("HX"));
            go.transform.parent = EffectsFather.transform;
            go.GetComponent<HXInfor>().Init(MyPos[x, y].transform.localPosition, MyPos[cells[k][0], cells[k][1]].transform.localPosition, cells[k][0], cells[k][1]);
        }
        // Same as for SD: each HX that found no target sends its message here instead.
        for (int k = cells.Count; k < num; k++)
            PlayLogic.GetInstance().SendHXMessage();
    }

    //----------------------------------------
    //特效和特殊状态
    //----------------------------------------
    /// <summary>
    /// Spawns Effect/&lt;e&gt; on the cell. Effects other than the travelling one and the item shade
    /// go away after EffectTime.
    /// </summary>
    public GameObject CreateEffect(EffectEnum e, int x, int y)
    {
        // The prefab name is the enum name, for example Effect/FourAndFive.
        GameObject go = (GameObject)Instantiate(Resources.Load("Effect/" + e.ToString()));
        go.transform.parent = EffectsFather.transform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = MyPos[x, y].transform.localPosition;
        // FourAndFive and UsingProp are not timed. They stay until something else destroys them
        // through the returned object.
        if (e != EffectEnum.FourAndFive && e != EffectEnum.UsingProp)
            Destroy(go, EffectTime);
        return go;
    }

    /// <summary>
    /// Puts a special of type t on cell (x,y). An existing one is replaced when replace is true and
    /// kept otherwise.
    /// </summary>
    public void CreateSpecialState(SPECIAL_TYPE t, int x, int y, bool replace)
    {
        if (t == SPECIAL_TYPE.NONE)
            return;
        // With replace false, the existing special wins and the new one is dropped.
        if (MySpecialState[x, y] != null)
        {
            if (!replace)
                return;
            Destroy(MySpecialState[x, y]);
        }
        GameObject go = (GameObject)Instantiate(Resources.Load(GlobalData.SpecialStatePath + t.ToString()));
        go.transform.parent = EffectsFather.transform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = MyPos[x, y].transform.localPosition;
        SpecialState s = go.GetComponent<SpecialState>();
        s.EX = x;
        s.EY = y;
        s.index = t;
        // Registering the special here is what later CreateSpecialState and PlaceStartSpecial
        // calls check before adding another.
        MySpecialState[x, y] = go;
    }
}
