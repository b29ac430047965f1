/*
 * Holds one page instance parented under this transform; SetNewPage overwrites the stored
 * reference, so DestroyPage must run first or the old page stays alive.
 */
using UnityEngine;

public class DynamicPageContainer : MonoBehaviour
{
    private GameObject mypage;

    /// <summary>
    /// 每次打开新界面都需要destroy原来的界面
    /// </summary>
    public void DestroyPage()
    {
        if (mypage != null)
        {
            Destroy(mypage);
        }
    }

    public void SetNewPage(GameObject prefab)
    {
        mypage = Instantiate(prefab);
        mypage.transform.SetParent(this.transform, false);
    }
}
