/*
 * Drives a horizontal year picker whose four label slots and four tick slots scroll together
 * across ListArea. Each five-year label takes a third of the width, so one year spans a fifteenth
 * of it. SetShow, run from Start, reads the saved year (1990 if there is none), builds the label
 * table and places the slots at that year. Slide moves the slots by each drag delta and wraps any
 * slot that leaves the visible range to the far side with a new label; SlideEnd snaps to a whole
 * year and saves it. slideoffset is the shared scroll position, equal to years since 1900 times
 * the width over 15. oldslideoffset holds its value after the last move, so each step shifts the
 * slots only by the change.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using LitJson;
using UnityEngine.SceneManagement;
//Desc: 测试中选择用户的类的年龄输入下拉列表框选择
public class AgeSelecter : MonoBehaviour
{
    public List<Text> choices;//选项
    public List<RectTransform> choicelist;
    public List<RectTransform> gradeationlist;//滑动条
    public List<string> textstore;//选项内容
    public RectTransform ListArea;
    public GameObject BGArea;
    private float slidespeed;
    [HideInInspector]
    public int curindex;
    public int oldindex;
    public float slideoffset;
    public float oldslideoffset;
    [HideInInspector]
    public string choosedtext;
	// Use this for initialization
	void Start ()
    {
        //只需要进行比如初始化
        SetShow();
	}

    public void SetShow()
    {
        //PlayerPrefs读取年龄保存值，如果有，则显示，如果没有初始化为1990
        int defaultYear = 1990;
        if (PlayerPrefs.HasKey("AssessTesterAges"))
        {
            defaultYear = PlayerPrefs.GetInt("AssessTesterAges");
        }
        else
        {
            // Writing the default back means the ages key always exists after this call, so the
            // enter button check below depends only on the gender key.
            PlayerPrefs.SetInt("AssessTesterAges", defaultYear);
        }
        //进测试开始按钮的控制
        if (PlayerPrefs.HasKey("AssessTesterGender") && PlayerPrefs.HasKey("AssessTesterAges"))
        {
            AssessmentWindowNew.GetInstance().enterbtn.interactable = true;
        }
        else
        {
            AssessmentWindowNew.GetInstance().enterbtn.interactable = false;
        }
        //年龄选择下拉列表所使用数据初始化
        textstore = new List<string>();
        // Index i holds the label 1900 + (i+1)*5, so index 0 is "1905" and index 24 is "2025".
        for (int idx = 1; idx < 26; idx++)
        {
            textstore.Add((1900 + idx * 5) + string.Empty);
        }
        // Rounds the year to the nearest multiple of five: a remainder of 3 or 4 becomes -2 or -1
        // so the year rounds up. For example, 1992 gives 2 and 1990, while 1993 gives -2 and 1995.
        int yearOffset = defaultYear % 5;
        yearOffset = yearOffset > 2 ? (yearOffset - 5) : yearOffset;
        int roundedYear = defaultYear - yearOffset;
        // The slots are shifted by the leftover years, at a fifteenth of the width each, so the
        // rounded label sits off centre by exactly that many years.
        float offset = -1f * yearOffset * ListArea.rect.width / 15f;//滑动条偏移量
        slideoffset = (defaultYear - 1900) * 1f / 15f * ListArea.rect.width;//拖动的偏移-相对控制
        oldslideoffset = slideoffset;//拖动的偏移-相对控制2-相对拖动之前的值
        // For 1992 the rounded year 1990 gives (90/5)-1 = 17, and textstore[17] is "1990";
        // slideoffset is 92/15 of the width.
        curindex = (roundedYear - 1900) / 5 - 1;//当前size对应表里的index
        curindex = Mathf.Clamp(curindex, 1, textstore.Count - 1);
        //列表选项初始化
        for (int idx = 0; idx < choices.Count; idx++)
        {
            // Each slot is a third of ListArea wide and starts at 0, 1/3, 2/3 or 3/3 of the width,
            // giving four slots of which three are in view.
            choicelist[idx].anchorMax = new Vector2(1f / 3f, 0.47f);
            choicelist[idx].anchorMin = new Vector2(0f, 0f);
         choicelist[idx].anchoredPosition = new Vector2(1f*idx/3f*ListArea.rect.width,0f);
        }
        for (int idx = 0; idx < gradeationlist.Count; idx++)
        {
            gradeationlist[idx].anchorMax = new Vector2(1f / 3f, 1f);
            gradeationlist[idx].anchorMin = new Vector2(0f, 0.47f);
            gradeationlist[idx].anchoredPosition = new Vector2(1f*idx/3f*ListArea.rect.width, 0f);
        }
        //当前选项的内容赋值，模拟无限滑动
        for (int idx = 0; idx < choices.Count; idx++)
        {
            // Slot idx shows the label at curindex+idx-1, so slot 0 shows the one before curindex
            // and slot 1 shows curindex itself.
            choices[idx].text = textstore[curindex + idx-1];
            choicelist[idx].anchoredPosition += new Vector2(offset, 0f);
            // A slot pushed past the right edge, or left of minus a third of the width, moves 4/3
            // of the width to the other end, keeping the four slots in one loop.
            if (choicelist[idx].anchoredPosition.x > ListArea.rect.width)
            {
                choicelist[idx].anchoredPosition -= new Vector2(ListArea.rect.width * 4f / 3f, 0f);
            }
            else if (choicelist[idx].anchoredPosition.x < -ListArea.rect.width*1f / 3f)
            {
                choicelist[idx].anchoredPosition += new Vector2(ListArea.rect.width * 4f / 3f, 0f);
            }
           
        }
        for (int idx = 0; idx < gradeationlist.Count; idx++)
        {
            gradeationlist[idx].anchoredPosition += new Vector2(offset, 0f);
            if (gradeationlist[idx].anchoredPosition.x > ListArea.rect.width)
            {
                gradeationlist[idx].anchoredPosition -= new Vector2(ListArea.rect.width * 4f / 3f, 0f);
            }
            else if (gradeationlist[idx].anchoredPosition.x < -ListArea.rect.width * 1f / 3f)
            {
                gradeationlist[idx].anchoredPosition += new Vector2(ListArea.rect.width * 4f / 3f, 0f);
            }

        }
    }

    public void SetHide()
    {
        BGArea.SetActive(false);
    }

    public void Slide(BaseEventData e)
    {
        //拖动列表随之变化-对应Eventtrig里面每像素的事件
        PointerEventData pt = (PointerEventData)e;
        // A rightward drag (positive delta) lowers the offset, which moves toward earlier years.
        slideoffset -= pt.delta.x;
        // Maps the offset back to the table: at 1990 the offset is 6 widths, so 6*3-1 = 17, the
        // index of "1990".
        curindex = (int)((slideoffset / ListArea.rect.width)*3)-1;
        curindex = Mathf.Clamp(curindex, 1, textstore.Count-3);
        // The offset is clamped to between 1/3 and 23/3 widths, which covers 1905 to 2015 and
        // matches the clamp of curindex to 1..22.
        slideoffset = Mathf.Clamp(slideoffset, 1f / 3f * ListArea.rect.width, (textstore.Count-2) / 3f * ListArea.rect.width);
        float slideDelta = slideoffset - oldslideoffset;
        // The loops use four fixed slots, so choicelist, choices and gradeationlist need at least
        // four entries.
        for (int idx = 0; idx < 4; idx++)
        {
            choicelist[idx].anchoredPosition += new Vector2(-1 * slideDelta, 0f);
            if (choicelist[idx].anchoredPosition.x > ListArea.rect.width) 
            {
                choicelist[idx].anchoredPosition -= new Vector2(ListArea.rect.width * 4f / 3f, 0f);
                // A slot wrapping to the left end gets the label one before curindex; one wrapping
                // to the right end gets the label two after it.
                choices[idx].text = textstore[curindex-1];
            }
            else if (choicelist[idx].anchoredPosition.x < -(ListArea.rect.width * 1f / 3f)) 
            {
                choicelist[idx].anchoredPosition += new Vector2(ListArea.rect.width * 4f / 3f, 0f);
                choices[idx].text = textstore[curindex + 2];
            }
        }
        for (int idx = 0; idx < 4; idx++)
        {
            gradeationlist[idx].anchoredPosition += new Vector2(-1 * slideDelta, 0f);
            if (gradeationlist[idx].anchoredPosition.x > ListArea.rect.width)
            {
                gradeationlist[idx].anchoredPosition -= new Vector2(ListArea.rect.width * 4f / 3f, 0f);
            }
            else if (gradeationlist[idx].anchoredPosition.x < -(ListArea.rect.width * 1f / 3f))
            {
                gradeationlist[idx].anchoredPosition += new Vector2(ListArea.rect.width * 4f / 3f, 0f);
            }
        }
        oldslideoffset = slideoffset;

    }

    public void SlideEnd()
    {
        //拖动后定格到待定步长
        int years = (int)((slideoffset*15f / ListArea.rect.width) + 0.5f);
        float snapOffset = years * ListArea.rect.width / 15f - slideoffset;
        slideoffset = slideoffset + snapOffset ;
        oldslideoffset = slideoffset;
        // Only positions move here; labels and wrapping are left alone because the snap is at most
        // half a year, a thirtieth of the width.
        for (int idx = 0; idx < 4; idx++)
        {
            choicelist[idx].anchoredPosition += new Vector2(-1*snapOffset, 0f);
        }
        for (int idx = 0; idx < 4; idx++)
        {
            gradeationlist[idx].anchoredPosition += new Vector2(-1 * snapOffset, 0f);
        }
        PlayerPrefs.SetInt("AssessTesterAges", 1900 + years);
        //设置完当前年龄后，判断一下出现开始按钮
        if (PlayerPrefs.HasKey("AssessTesterGender") && PlayerPrefs.HasKey("AssessTesterAges"))
        {
            AssessmentWindowNew.GetInstance().enterbtn.interactable = true;
        }
        else
        {
            AssessmentWindowNew.GetInstance().enterbtn.interactable = false;
        }
    }
}
