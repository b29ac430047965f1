/*
 * Gives two rolling groups the same list of the numbers 1 to 100 and stretches this object's rect
 * far past its parent along the chosen axis. It then sizes each entry of this object's own
 * RollingUIGroup and resets its angle to zero.
 */
using System.Collections.Generic;
using UnityEngine;

public class SetSizeAndPos : MonoBehaviour
{

    private RectTransform parenttrans;
    private RectTransform trans;

    public RollingUIGroup group1;
    public RollingUIGroup group2;


    public bool horizontal;


    List<string> showlist;

    // Use this for initialization
    void Start()
    {
        showlist = new List<string>();
        // showlist holds the strings "1" to "100", and both groups receive that same list object.
        for (int i = 1; i < 101; i++)
        {
            showlist.Add(i.ToString());
        }

        group1.SetShowList(showlist);
        group2.SetShowList(showlist);
        

        parenttrans = transform.parent.GetComponent<RectTransform>();
        trans = GetComponent<RectTransform>();
        if (horizontal)
        {
            // Pushes each edge out along the axis by 41/18 of the parent's size, measured from the
            // anchors; a parent 180 px wide gives offsets of -410 and +410.
            trans.offsetMin = new Vector2(-parenttrans.rect.width / 18f * 41, 0);
            trans.offsetMax = new Vector2(parenttrans.rect.width / 18f * 41, 0);
        }
        else
        {
            trans.offsetMin = new Vector2(0, -parenttrans.rect.height / 18f * 41);
            trans.offsetMax = new Vector2(0, parenttrans.rect.height / 18f * 41);
        }
        // Needs a RollingUIGroup on this same object; its rolluis are sized only after the rect
        // above has been resized.
        RollingUIGroup group = GetComponent<RollingUIGroup>();
        for (int i = 0; i < group.rolluis.Length; i++)
        {
            group.rolluis[i].SetSize();
            group.rolluis[i].SetAngle(0);
        }
    }

    /// <summary>
    /// Swaps in a new list and hands it to both groups, as Start does with the numeric list.
    /// </summary>
    private void InitList(List<string> list)
    {
        showlist = list;
        group1.SetShowList(showlist);
        group2.SetShowList(showlist);
    }

}
