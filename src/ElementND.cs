using UnityEngine;

/// <summary>
/// On an element's ND child: the end of its FadeND clip reports to PlayLogic.
/// </summary>
public class ElementND : MonoBehaviour
{
    //FadeND播放结束
    public void FadeNDOver()
    {
        PlayLogic.GetInstance().SendNDAnimMessage();
    }
}
