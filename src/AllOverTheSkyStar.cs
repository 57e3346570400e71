using UnityEngine;

/// <summary>
/// The victory star shower: shows itself and plays every tween under it from the start.
/// </summary>
public class AllOverTheSkyStar : MonoBehaviour
{
    public void Begin()
    {
        gameObject.SetActive(true);
        UITweener[] tws = GetComponentsInChildren<UITweener>();
        for (int i = 0; i < tws.Length; i++)
        {
            tws[i].ResetToBeginning();
            tws[i].PlayForward();
        }
    }
}
