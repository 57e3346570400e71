/*
 * Base MonoBehaviour for sprite views. Subclasses override ReleaseSprite, and Release either
 * destroys the object and unloads unused assets or only hides it.
 */
using UnityEngine;
/// <summary>
/// Function:sprite基类 存储公共属性
/// </summary>
public class SpViewBase : MonoBehaviour
{
    public virtual void ReleaseSprite() //释放资源有3种：1、主要操作对象2、通过它的释放方法释放資源3、将该对象隐藏
    {
    }

    public void Release(bool IsDestroy)
    {
        if (IsDestroy == true)
        {
            Destroy(this.gameObject);
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
        }
        else
            this.gameObject.SetActive(false);
    }

}
