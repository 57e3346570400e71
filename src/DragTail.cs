using UnityEngine;

/// <summary>
/// The travelling effect of the FIVE and FOUR specials: flies from the special to cell (x,y), then
/// removes (FIVE) or stacks (FOUR) the element there and reports to PlayLogic.
/// </summary>
public class DragTail : MonoBehaviour
{
    //每单位n的飞行速度
    public float SpeedUnit = 150;

    private bool isFly;
    private Vector3 Target;
    private float Speed;
    private int Mode;
    private int AddCount;
    private int EX;
    private int EY;

    void Update()
    {
        if (!isFly)
            return;
        transform.localPosition = Vector3.MoveTowards(transform.localPosition, Target, Speed * Time.deltaTime);
        if (Vector3.Distance(transform.localPosition, Target) < 0.01f)
        {
            isFly = false;
            Element e = Map.GetInstance().GetMyElement(EX, EY);
            if (e != null)
            {
                //0:五连 消除 1:四连 数量增加
                if (Mode == 0)
                    e.RemoveSelf(false, 0);
                else
                    Map.GetInstance().AddNum(EX, EY, AddCount);
            }
            PlayLogic.GetInstance().MessageSpecialStateNum();
            Destroy(gameObject);
        }
    }

    /// <param name="tag">目标位置</param>
    /// <param name="n">速度</param>
    /// <param name="mode">0 五连, 1 四连</param>
    /// <param name="addCount">四连增加的数量</param>
    public void BeginEffect(Vector3 tag, int n, int mode, int addCount, int x, int y)
    {
        Target = tag;
        Speed = n * SpeedUnit;
        Mode = mode;
        AddCount = addCount;
        EX = x;
        EY = y;
        isFly = true;
    }
}
