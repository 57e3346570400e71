/*
 * Forwards a click to LevelManage based on this object's name. Either power button clone calls the
 * use handler, Buy_Btn calls the buy handler, and any other name does nothing.
 */
using UnityEngine;

public class Help_OnClick : MonoBehaviour
{
    void OnClick()
    {


        if (gameObject.name == "Power_Btn(Clone)")
        {
            LevelManage.mInstance.NotPower_Use_OnClick(gameObject);
        }
        else if (gameObject.name == "Power_Btn_Da(Clone)")
        {
            LevelManage.mInstance.NotPower_Use_OnClick(gameObject);
        }
        else if (gameObject.name == "Buy_Btn")
        {
            LevelManage.mInstance.NotPower_Buy_OnClick(gameObject);
        }
    }
}
