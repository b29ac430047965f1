/*
 * Shows one carousel icon: SetShow loads sprite "GradeIcons/g" plus the two-digit index (5 gives
 * g05) and stores that index as Index.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
public class GradeUI : MonoBehaviour {

    private int gradeindex;
    public int Index
    {
        get { return gradeindex; }
        set { gradeindex = value; }
    }

    private Image myimage;

    void Awake()
    {
        myimage = GetComponent<Image>();
    }
    public void SetShow(JsonData data,int index)
    {
        myimage.sprite = Global.LoadSprite("GradeIcons/g"+index.ToString("D2"));
        gradeindex = index;
    }
}
