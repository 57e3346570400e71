using UnityEngine;

/// <summary>
/// The compound effect played where a match of four, five or crossing lines ends; it leaves the
/// matching special on the cell.
/// </summary>
public class EffectsSprite : MonoBehaviour
{
    public void SetCreateSpecialState(SPECIAL_TYPE type, int x, int y)
    {
        Map.GetInstance().CreateSpecialState(type, x, y, false);
    }
}
