using UnityEngine;

public class ReToggle : MonoBehaviour
{
    public GameObject Back;
    public GameObject Front;

    //用以设置ToggleUI的外观，当フ真时，フ面可见；相反时，背面可见【Back and Front must exist at the same time】
    public void SetValue(bool isOn)
    {
        if (isOn)
        {
            Front.SetActive(true);
            Back.SetActive(false);
        }
        else
        {
            Front.SetActive(false);
            Back.SetActive(true);
        }
    }
}
