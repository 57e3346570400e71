/*
 * Holds static element layout sizes and path prefixes for element, special-state and boss images,
 * background music and sound effects.
 */
using UnityEngine;

public class GlobalData : MonoBehaviour
{
    public static float ElementDefaultW = 150.0f;//摆放每个元素的默认宽度
    public static float ElementDefaultH = 150.0f;//摆放每个元素的默认高度

    public static string ElementPath = "Element/";//摆放每个元素的默认图片路径
    public static string SpecialStatePath = "SpecialState/";//摆放每个组合元素的路径
    public static string Boss = "Boss/";//Boss图片存放路径
    public static string MBG = "Music/MBG/";//背景音乐
    public static string Sound = "Music/Sound/";//特效音效
    
}
