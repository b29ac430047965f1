/*
 * Shows the popups for one UI root in two ways: pooled popup objects chosen by the "poptype" and
 * "type" strings of a JSON message, and a fixed set of child windows that the SetShow family fills
 * in directly. PopupMessage reads the message and stores its keyword in singlekey or specialkey.
 * It then hands the message to the PopUp overload for the matching component, which reuses a free
 * child or clones the prefab and calls its SetShow with the callback. Each direct window follows
 * one order: set BgPanel, hide everything through HideAllWindows, then turn on a single window and
 * fill its texts. Error and message toasts close after two seconds through AutoChoose, and the
 * hold-on page closes after ten seconds through AutoClose.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using LitJson;
public class CPopupWindow : MonoBehaviour
{
    public PW_Notification notification;
    public PW_NoReply noreply;
    public PW_Single single;
    public PW_Choice choice;
    public PopWindow multiple;
    public PW_Friend friend;
    public PW_Share share;
    public PW_Level level;
    public PW_Hodeon hodeon;

    public GameObject BgPanel;

    /// <summary>
    /// Dialog slots are used by index: 1 is the one-button dialog, 2 the two-button dialog, 3 the
    /// friend card, 4 the share window and 5 the level change; HideAllWindows turns off every
    /// entry.
    /// </summary>
    public GameObject[] windows;

    public Text messagetext0;

    public Text messagetext1;
    public Text positiveb1;

    public Text messagetext2;
    public Text positiveb2;
    public Text negativeb2;

    public PictureFromUrl fportrait;
    public Text fnickname;
    public Text fgrade;
    public Text messagetext3;
    public Text positiveb3;
    public Text negativeb3;
    public RectTransform leftbutton;
    public Image split3;

    public Button[] sharebuttons;
    public InputField sharemessage;

    public Text titletext;
    public Text lastlevelt;
    public Text currentlevelt;
    public Image lastlevel;
    public Image currentlevel;


    /// <summary>
    /// Error toast, shown without BgPanel and turned off again by AutoChoose or HideAllWindows.
    /// </summary>
    public GameObject ErrorWin;
    public Text errortext;

    /// <summary>
    /// Message toast with a relative-time label; it closes the same way as ErrorWin.
    /// </summary>
    public GameObject MessageWin;
    public Text msgtext;
    public Text timetext;


    /// <summary>
    /// Keyword of the last "single" message that went through PopupMessage.
    /// </summary>
    public string singlekey;
    /// <summary>
    /// Keyword of the last "special" message that went through PopupMessage.
    /// </summary>
    public string specialkey;

    public GameObject HodeOnWin;
    public Text hodemsgtext;
    /// <summary>
    /// Handle of the running AutoClose coroutine, kept so that a new hold-on message or
    /// HideHodeOnPage can stop the old timer.
    /// </summary>
    IEnumerator autoclose;

    /// <summary>
    /// Routes a message on "poptype" first and "type" second; a combination that matches no branch,
    /// including "multiple", shows nothing.
    /// </summary>
    public void PopupMessage(JsonData data, PopCallback callback)
    {
        if ((string)data["poptype"] == "single")
        {
            // The keyword is stored before the type is checked, so it is overwritten even when no
            // popup follows.
            singlekey = data["keyword"].ToString();
            if ((string)data["type"] == "noreply")
            {
                PopUp(data, noreply, callback);
            }
            else if ((string)data["type"] == "single")
            {
                PopUp(data, single, callback);
            }
            else if ((string)data["type"] == "choice")
            {
                PopUp(data, choice, callback);
            }
            else if ((string)data["type"] == "multiple")
            {
            }
        }
        else if ((string)data["poptype"] == "special")
        {
            // Same as the single branch: specialkey changes even if the type matches none of the
            // four special windows.
            specialkey = data["keyword"].ToString();

            if ((string)data["type"] == "friend")
            {
                PopUp(data, friend, callback);
            }
            else if ((string)data["type"] == "share")
            {
                PopUp(data, share, callback);
            }
            else if ((string)data["type"] == "level")
            {
                PopUp(data, level, callback);
            }
            else if ((string)data["type"] == "hodeon")
            {
                PopUp(data, hodeon, callback);
            }
        }
    }
	/// <summary>
	/// Pools popups as children of this object: the first child whose used flag is false is shown
	/// again, and a new copy of the prefab is made only when none is free.
	/// </summary>
	public void PopUp (JsonData data, PW_Notification prefab, PopCallback callback)
	{
		// Without the includeInactive flag GetComponentsInChildren skips inactive objects, so only
		// popups on active objects can be reused.
		if (transform.GetComponentsInChildren<PW_Notification> () != null) {
			bool overload = true;
			PW_Notification pop = null;
			foreach (PW_Notification item in transform.GetComponentsInChildren<PW_Notification> ()) {
				if (!item.used) {
					overload = false;
					pop = item;
					break;
				}
			}
			// With no child, or with every child marked used, the loop leaves overload true and a
			// fresh clone is parented here.
			if (overload) {
				pop = Instantiate<PW_Notification> (prefab);
				pop.transform.SetParent (transform);
			}
			// In Unity UI the last sibling draws on top, so the chosen popup appears above the
			// others.
			pop.transform.SetAsLastSibling ();
			pop.SetShow (data, callback);
		}
	}
    /// <summary>
    /// Same pooling for the no-reply popup, reached from poptype "single", type "noreply".
    /// </summary>
    public void PopUp(JsonData data, PW_NoReply prefab, PopCallback callback)
    {
        if (transform.GetComponentsInChildren<PW_NoReply>() != null)
        {
            bool overload = true;
            PW_NoReply pop = null;
            foreach (PW_NoReply item in transform.GetComponentsInChildren<PW_NoReply>())
            {
                if (!item.used)
                {
                    overload = false;
                    pop = item;
                    break;
                }
            }
            if (overload)
            {
                pop = Instantiate<PW_NoReply>(prefab);
                pop.transform.SetParent(transform);
            }
            pop.transform.SetAsLastSibling();
            pop.SetShow(data, callback);
        }
    }
    /// <summary>
    /// Same pooling for the one-button popup (type "single").
    /// </summary>
    public void PopUp(JsonData data, PW_Single prefab, PopCallback callback)
    {
        if (transform.GetComponentsInChildren<PW_Single>() != null)
        {
            bool overload = true;
            PW_Single pop = null;
            foreach (PW_Single item in transform.GetComponentsInChildren<PW_Single>())
            {
                if (!item.used)
                {
                    overload = false;
                    pop = item;
                    break;
                }
            }
            if (overload)
            {
                pop = Instantiate<PW_Single>(prefab);
                pop.transform.SetParent(transform);
            }
            pop.transform.SetAsLastSibling();
            pop.SetShow(data, callback);
        }
    }
    /// <summary>
    /// Same pooling for the choice popup (type "choice").
    /// </summary>
    public void PopUp(JsonData data, PW_Choice prefab, PopCallback callback)
    {
        if (transform.GetComponentsInChildren<PW_Choice>() != null)
        {
            bool overload = true;
            PW_Choice pop = null;
            foreach (PW_Choice item in transform.GetComponentsInChildren<PW_Choice>())
            {
                if (!item.used)
                {
                    overload = false;
                    pop = item;
                    break;
                }
            }
            if (overload)
            {
                pop = Instantiate<PW_Choice>(prefab);
                pop.transform.SetParent(transform);
            }
            pop.transform.SetAsLastSibling();
            pop.SetShow(data, callback);
        }
    }
    /// <summary>
    /// Same pooling for the friend popup, reached from poptype "special", type "friend".
    /// </summary>
    public void PopUp(JsonData data, PW_Friend prefab, PopCallback callback)
    {
        if (transform.GetComponentsInChildren<PW_Friend>() != null)
        {
            bool overload = true;
            PW_Friend pop = null;
            foreach (PW_Friend item in transform.GetComponentsInChildren<PW_Friend>())
            {
                if (!item.used)
                {
                    overload = false;
                    pop = item;
                    break;
                }
            }
            if (overload)
            {
                pop = Instantiate<PW_Friend>(prefab);
                pop.transform.SetParent(transform);
            }
            pop.transform.SetAsLastSibling();
            pop.SetShow(data, callback);
        }
    }
    /// <summary>
    /// Same pooling for the share popup (type "share").
    /// </summary>
    public void PopUp(JsonData data, PW_Share prefab, PopCallback callback)
    {
        if (transform.GetComponentsInChildren<PW_Share>() != null)
        {
            bool overload = true;
            PW_Share pop = null;
            foreach (PW_Share item in transform.GetComponentsInChildren<PW_Share>())
            {
                if (!item.used)
                {
                    overload = false;
                    pop = item;
                    break;
                }
            }
            if (overload)
            {
                pop = Instantiate<PW_Share>(prefab);
                pop.transform.SetParent(transform);
            }
            pop.transform.SetAsLastSibling();
            pop.SetShow(data, callback);
        }
    }
    /// <summary>
    /// Same pooling for the level popup (type "level").
    /// </summary>
    public void PopUp(JsonData data, PW_Level prefab, PopCallback callback)
    {
        if (transform.GetComponentsInChildren<PW_Level>() != null)
        {
            bool overload = true;
            PW_Level pop = null;
            foreach (PW_Level item in transform.GetComponentsInChildren<PW_Level>())
            {
                if (!item.used)
                {
                    overload = false;
                    pop = item;
                    break;
                }
            }
            if (overload)
            {
                pop = Instantiate<PW_Level>(prefab);
                pop.transform.SetParent(transform);
            }
            pop.transform.SetAsLastSibling();
            pop.SetShow(data, callback);
        }
    }
    /// <summary>
    /// Same pooling for the hold-on popup (type "hodeon").
    /// </summary>
    public void PopUp(JsonData data, PW_Hodeon prefab, PopCallback callback)
    {
        if (transform.GetComponentsInChildren<PW_Hodeon>() != null)
        {
            bool overload = true;
            PW_Hodeon pop = null;
            foreach (PW_Hodeon item in transform.GetComponentsInChildren<PW_Hodeon>())
            {
                if (!item.used)
                {
                    overload = false;
                    pop = item;
                    break;
                }
            }
            if (overload)
            {
                pop = Instantiate<PW_Hodeon>(prefab);
                pop.transform.SetParent(transform);
            }
            pop.transform.SetAsLastSibling();
            pop.SetShow(data, callback);
        }
    }

    /// <summary>
    /// Button handler: closes the background and every window through SetHide.
    /// </summary>
    public void Choose(int val)
    {
        SetHide();
    }

    /// <summary>
    /// Share-window button handler; it closes everything the same way as Choose.
    /// </summary>
    public void ShareChoose(int val)
    {
        SetHide();
    }

    /// <summary>
    /// Error toast: the background panel stays off, so nothing behind it is dimmed or blocked, and
    /// AutoChoose hides it after two seconds.
    /// </summary>
    public void SetShow(string message)
    {
        BgPanel.SetActive(false);
        HideAllWindows();
        ErrorWin.SetActive(true);
        errortext.text = message;
        StartCoroutine(AutoChoose(2f));
    }
    /// <summary>
    /// Toast with an age label; spacetime is divided by 10,000,000, the number of 100-nanosecond
    /// .NET ticks in a second.
    /// </summary>
    public void SetShow(string message, long spacetime)
    {
        BgPanel.SetActive(false);
        HideAllWindows();
        MessageWin.SetActive(true);
        msgtext.text = message;

        long seconds = spacetime / 10000000;
        string time = string.Empty;
        // Anything under ten seconds, negative values included, reads "刚刚"; 45 seconds gives
        // "45秒钟前" and 150 seconds gives 150/60 = 2, "2分钟前".
        if (seconds < 10)
        {
            time = "刚刚";
        }
        else if (seconds >= 10 && seconds < 60)
        {
            time = seconds + "秒钟前";
        }
        else if (seconds >= 60 && seconds < 600)
        {
            time = seconds / 60 + "分钟前";
        }
        else if (seconds >= 600 && seconds < 3600)
        {
            // Between 10 and 60 minutes the count rounds down to tens: 1,500 seconds gives
            // 1500/600 = 2, and with the appended "0" this reads "20分钟前".
            time = seconds / 600 + "0分钟前";
        }
        else if (seconds >= 3600 && seconds < 86400)
        {
            time = seconds / 3600 + "小时前";
        }
        else if (seconds >= 86400)
        {
            // From one day up the label counts whole days: 200,000 seconds gives 2, "2天前".
            time = seconds / 86400 + "天前";
        }
        timetext.text = time;

        StartCoroutine(AutoChoose(2f));
    }
    /// <summary>
    /// One-button dialog in slot 1, with the dimming background on.
    /// </summary>
    public void SetShow(string message, string positivestr)
    {
        BgPanel.SetActive(true);
        HideAllWindows();
        windows[1].SetActive(true);
        messagetext1.text = message;
        positiveb1.text = positivestr;
    }
    /// <summary>
    /// Two-button dialog in slot 2.
    /// </summary>
    public void SetShow(string message, string positivestr, string negativestr)
    {
        BgPanel.SetActive(true);
        HideAllWindows();
        windows[2].SetActive(true);
        messagetext2.text = message;
        positiveb2.text = positivestr;
        negativeb2.text = negativestr;
    }
    /// <summary>
    /// Writes the button labels into the caller's JsonData before delegating, so the object passed
    /// in keeps them afterwards.
    /// </summary>
    public void SetShowFriendMessage(JsonData message, string positivestr, string negativestr)
    {
        message["positivestr"] = positivestr;
        message["negativestr"] = negativestr;
        SetShowFriendMessage(message);
    }
    /// <summary>
    /// Needs message["ext"]["info"] with headimguri, nickname, gender, province and country, plus
    /// content, positivestr and negativestr at the top level.
    /// </summary>
    public void SetShowFriendMessage(JsonData message)
    {
        BgPanel.SetActive(true);
        HideAllWindows();
        windows[3].SetActive(true);
        JsonData user = message["ext"]["info"];
        // The portrait is loaded only when its component is enabled and its object is active.
        if (fportrait != null && fportrait.enabled && fportrait.gameObject.activeSelf)
        {
            fportrait.SetPicture(user["headimguri"].ToString());
        }

        fnickname.text = Global.StringToUTF32(user["nickname"].ToString());
        string sex = user["gender"].ToString();
        // Gender codes "0", "1" and "2" become unknown, male and female; any other value is shown
        // as it is.
        if (sex.Equals("0"))
        {
            sex = "未知";
        }
        else if (sex.Equals("1"))
        {
            sex = "男";
        }
        else if (sex.Equals("2"))
        {
            sex = "女";
        }
        // The area falls back from province to country to "未知", so gender "2" with an empty
        // province and country "X" shows "女 X".
        string area = user["province"].ToString();
        if (string.IsNullOrEmpty(area))
        {
            area = user["country"].ToString();
        }
        if (string.IsNullOrEmpty(area))
        {
            area = "未知";
        }
        sex += " " + area;
        fgrade.text = sex;

        messagetext3.text = message["content"].ToString();
        positiveb3.text = message["positivestr"].ToString();
        negativeb3.text = message["negativestr"].ToString();
        // With no negative label the second button is hidden and the left button is stretched to
        // full width; otherwise it keeps the left half.
        if (string.IsNullOrEmpty(message["negativestr"].ToString()))
        {
            split3.enabled = false;
            negativeb3.enabled = false;
            leftbutton.anchorMax = Vector2.one;
        }
        else
        {
            split3.enabled = true;
            negativeb3.enabled = true;
            leftbutton.anchorMax = new Vector2(0.5f, 1f);
        }
    }
    /// <summary>
    /// Share window in slot 4: loads the logos for the four buttons and sets the first three
    /// buttons' sprite states.
    /// </summary>
    public void SetShowShareWindow(string message)
    {
        BgPanel.SetActive(true);
        HideAllWindows();
        windows[4].SetActive(true);

        sharebuttons[0].image.sprite = Global.LoadSprite("Textures/logowechatc");
        sharebuttons[1].image.sprite = Global.LoadSprite("Textures/logowechatq");
        sharebuttons[2].image.sprite = Global.LoadSprite("Textures/logotengxunc");
        sharebuttons[3].image.sprite = Global.LoadSprite("Textures/logoweiboc");
        // Highlighted and pressed states reuse the normal sprite; only the disabled state gets its
        // own texture.
        sharebuttons[0].spriteState = new SpriteState { highlightedSprite = sharebuttons[0].image.sprite, pressedSprite = sharebuttons[0].image.sprite, disabledSprite = Global.LoadSprite("Textures/logowechatg") };
        sharebuttons[1].spriteState = new SpriteState { highlightedSprite = sharebuttons[1].image.sprite, pressedSprite = sharebuttons[1].image.sprite, disabledSprite = Global.LoadSprite("Textures/logowechatqg") };
        sharebuttons[2].spriteState = new SpriteState { highlightedSprite = sharebuttons[2].image.sprite, pressedSprite = sharebuttons[2].image.sprite, disabledSprite = Global.LoadSprite("Textures/logotengxung") };

        // The share text is filled in only while the input field is active and enabled.
        if (sharemessage != null && sharemessage.isActiveAndEnabled)
        {
            sharemessage.text = message;
        }

        // Buttons 0 and 1 depend on the Wechat platform flag and button 2 on the QQ one; button
        // 3's interactable state is not changed here.
        sharebuttons[0].interactable = PlantformManager.GetInstance().WechatPlantform;
        sharebuttons[1].interactable = PlantformManager.GetInstance().WechatPlantform;
        sharebuttons[2].interactable = PlantformManager.GetInstance().QQPlantform;
    }
    /// <summary>
    /// Level-change window in slot 5; it reads ext.levelChange, ext.lastLevel and ext.currLevel.
    /// </summary>
    public void SetShowLevelChange(JsonData data)
    {
        BgPanel.SetActive(true);
        HideAllWindows();
        windows[5].SetActive(true);
        // Only 1 and -1 set the title, so any other value leaves the previous title text.
        if ((int)data["ext"]["levelChange"] == 1)
        {
            titletext.text = "恭喜您升级啦";
        }
        else if ((int)data["ext"]["levelChange"] == -1)
        {
            titletext.text = "很遗憾，您降级了";
        }
        // Icon index is the level minus one, floored at 0 and padded to two digits: level 7 loads
        // "GradeIcons/g06", and levels 0 and 1 both load "g00".
        int lastlv = Mathf.Max((int)data["ext"]["lastLevel"] - 1,0);
        int currlv = Mathf.Max((int)data["ext"]["currLevel"] - 1, 0);
        lastlevel.sprite = Global.LoadSprite("GradeIcons/g" + lastlv.ToString("D2"));
        currentlevel.sprite = Global.LoadSprite("GradeIcons/g" + currlv.ToString("D2"));
    }

    /// <summary>
    /// Closes the background and all dialogs and toasts; HodeOnWin is left as it is.
    /// </summary>
    public void SetHide()
    {
        BgPanel.SetActive(false);
        HideAllWindows();
    }

    /// <summary>
    /// Plays the click sound through the SoundManager singleton.
    /// </summary>
    public void Pressed()
    {
        SoundManager.GetInstance().Click();
    }

    /// <summary>
    /// Turns off every slot in windows plus both toasts; HodeOnWin has its own hide method.
    /// </summary>
    public void HideAllWindows()
    {
        foreach (var item in windows)
        {
            item.SetActive(false);
        }
        ErrorWin.SetActive(false);
        MessageWin.SetActive(false);
    }

    /// <summary>
    /// Waits t seconds, summing Time.deltaTime each frame, then hides both toasts. These timers are
    /// not tracked, and each one hides both windows when it ends.
    /// </summary>
    IEnumerator AutoChoose(float t)
    {
        float elapsed = 0f;
        while (elapsed < t)
        {
            yield return null;
            elapsed += Time.deltaTime;
        }
        ErrorWin.SetActive(false);
        MessageWin.SetActive(false);
    }
    /// <summary>
    /// Shows the hold-on page and restarts a 10-second timer; stopping the stored coroutine first
    /// means a repeated call extends the time instead of adding a second timer.
    /// </summary>
    public void ShowHodeOnPage(string message)
    {
        HodeOnWin.SetActive(true);
        hodemsgtext.text = message;
        if (autoclose != null)
        {
            StopCoroutine(autoclose);
        }
        autoclose = AutoClose(10);
        StartCoroutine(autoclose);
    }
    /// <summary>
    /// Hides the hold-on page and stops its timer; it also runs at the end of AutoClose itself.
    /// </summary>
    public void HideHodeOnPage()
    {
        HodeOnWin.SetActive(false);
        if (autoclose != null)
        {
            StopCoroutine(autoclose);
        }
    }
    /// <summary>
    /// Counts frame time like AutoChoose, then closes only the hold-on page.
    /// </summary>
    IEnumerator AutoClose(float t)
    {
        float elapsed = 0f;
        while (elapsed < t)
        {
            yield return null;
            elapsed += Time.deltaTime;
        }
        HideHodeOnPage();
    }
}
