/*
 * On start, sets the local scale to one on every UIScrollView below this object and on each one's
 * grandparent. Each scroll view therefore needs at least two ancestors above it.
 */
using UnityEngine;

public class ViewInit : MonoBehaviour
{
    //全局视图大小调整器
    public ViewInit()
    {
    }
	// Use this for initialization
	void Start ()
    {
        if (transform.GetComponentsInChildren<UIScrollView>()!=null)
        {
            for (int i = 0; i < transform.GetComponentsInChildren<UIScrollView>().Length; i++)
            {
                transform.GetComponentsInChildren<UIScrollView>()[i].transform.localScale = Vector3.one;
                transform.GetComponentsInChildren<UIScrollView>()[i].transform.parent.parent.localScale = Vector3.one;
            }
        }
	}
}
