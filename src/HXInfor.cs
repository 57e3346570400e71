using UnityEngine;

/// <summary>
/// Marker that flies to a board cell, then hits the element there.
/// </summary>
public class HXInfor : MonoBehaviour
{
    /// <summary>
    /// 回旋标记的XY信息
    /// </summary>

    int EX;
    int EY;
    /// <summary>
    ///TweenPosition 的应用
    /// </summary>
    public TweenPosition ETP;
    /// <summary>
    /// Tweenscale 的应用
    /// </summary>
    public TweenScale ETS;
    void Start()
    {

    }

    void Update()
    {

    }
    /// <summary>
    /// 初始化数据
    /// </summary>
    /// <param name="Pos">初始位置</param>
    /// <param name="tag">目标位置</param>
    /// <param name="ex">X</param>
    /// <param name="ey">Y</param>
    public void Init(Vector3 Pos, Vector3 tag, int ex, int ey)
    {
        transform.localScale = Vector3.one;
        transform.localPosition = Pos;
        EX = ex;
        EY = ey;
        //tp
        ETP.from = transform.localPosition;
        ETP.to = tag;
        ETS.from = transform.localScale;
        // Grows to 1.5x while flying.
        ETS.to = transform.localScale * 1.5f;
        ETP.PlayForward();
        ETS.PlayForward();
    }
    /// <summary>
    /// tp 结束时调用的函数
    /// </summary>
    public void SendHXMessage()
    {
        if (Map.GetInstance().IsNormalElement(Map.GetInstance().MyElement[EX, EY].GetComponent<Element>().EIndex))
            Map.GetInstance().MyElement[EX, EY].GetComponent<Element>().RemoveSelf(false, 0);
        else
            Map.GetInstance().MyElement[EX, EY].GetComponent<Element>().ActivateAround();
        PlayLogic.GetInstance().SendHXMessage();
        // Marker is one-shot and destroys itself after reporting.
        Destroy(gameObject);
    }
}
