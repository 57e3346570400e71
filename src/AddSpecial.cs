using UnityEngine;

/// <summary>
/// Prize for a move left at a win: flies from the step label to an element, leaves a special of
/// the given type on its cell and reports to PlayLogic.
/// </summary>
public class AddSpecial : MonoBehaviour
{
    public float Speed = 1200;

    private bool isFly;
    private GameObject Tag;
    private SPECIAL_TYPE Type;

    void Update()
    {
        if (!isFly)
            return;
        //目标元素已经不在了
        if (Tag == null)
        {
            Over();
            return;
        }
        transform.localPosition = Vector3.MoveTowards(transform.localPosition, Tag.transform.localPosition, Speed * Time.deltaTime);
        if (Vector3.Distance(transform.localPosition, Tag.transform.localPosition) < 0.01f)
        {
            Element e = Tag.GetComponent<Element>();
            Map.GetInstance().CreateSpecialState(Type, e.EX, e.EY, false);
            Over();
        }
    }

    private void Over()
    {
        isFly = false;
        PlayLogic.GetInstance().SendMessageAddSpecial();
        Destroy(gameObject);
    }

    public void BeginAdd(GameObject tag, SPECIAL_TYPE type)
    {
        Tag = tag;
        Type = type;
        isFly = true;
    }
}
