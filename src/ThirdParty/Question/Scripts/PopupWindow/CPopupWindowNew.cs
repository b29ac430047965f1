/*
 * Routes a JSON popup message to pooled popup components by its "type" string alone, with no
 * poptype level and no stored keyword. Each PopUp overload looks among this object's children for
 * a component of its type whose used flag is false. When none is free it clones the given prefab
 * under this object, and it then moves the popup to the top of the draw order and calls its
 * SetShow with the data and callback. Unlike the single/special routing, this one also accepts
 * "notification" and logs unknown types.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class CPopupWindowNew : MonoBehaviour
{
    /// <summary>
    /// Prefabs, one per popup kind; each PopUp overload clones its own type only when no free child
    /// exists.
    /// </summary>
    public PW_Notification notification;
    public PW_NoReply noreply;
    public PW_Single single;
    public PW_Choice choice;
    public PopWindow multiple;
    public PW_Friend friend;
    public PW_Share share;
    public PW_Level level;
    public PW_Hodeon hodeon;

    /// <summary>
    /// Picks the prefab from the "type" value; the callback is passed on unchanged to the popup's
    /// SetShow.
    /// </summary>
    public void PopupMessage(JsonData data, PopCallback callback)
    {
        switch ((string)data["type"])
        {
            case "noreply":
                PopUp(data, noreply, callback);
                break;
            case "single":
                PopUp(data, single, callback);
                break;
            // "notification" has its own case here, so the notification prefab is in use.
            case "notification":
                PopUp(data, notification, callback);
                break;
            case "choice":
                PopUp(data, choice, callback);
                break;
            // "multiple" is accepted but shows nothing and writes no log.
            case "multiple":
                break;
            case "friend":
                PopUp(data, friend, callback);
                break;
            case "share":
                PopUp(data, share, callback);
                break;
            case "level":
                PopUp(data, level, callback);
                break;
            case "hodeon":
                PopUp(data, hodeon, callback);
                break;
            // Any other type shows nothing and writes an INFO log with the type; "未知弹窗类型" reads as
            // unknown popup type.
            default: Utils.print(LogLevel.INFO, "未知弹窗类型 : {0}", (string)data["type"]);break;
        }
        
    }

    /// <summary>
    /// Reuses the first active child whose used flag is false and clones the prefab only when every
    /// child is taken or none exists.
    /// </summary>
    public void PopUp(JsonData data, PW_Notification prefab, PopCallback callback)
    {
        // GetComponentsInChildren without includeInactive finds only active objects, so popups on
        // deactivated objects are not reused.
        if (transform.GetComponentsInChildren<PW_Notification>() != null)
        {
            bool overload = true;
            PW_Notification pop = null;
            foreach (PW_Notification item in transform.GetComponentsInChildren<PW_Notification>())
            {
                if (!item.used)
                {
                    overload = false;
                    pop = item;
                    break;
                }
            }
            // Still true here means no free popup was found, so a new one is made and parented
            // under this object.
            if (overload)
            {
                pop = Instantiate<PW_Notification>(prefab);
                pop.transform.SetParent(transform);
            }
            // Moving it to the last sibling draws it above the earlier popups before it is filled
            // in.
            pop.transform.SetAsLastSibling();
            pop.SetShow(data, callback);
        }
    }

    /// <summary>
    /// No-reply popup, pooled the same way as the notification popup.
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
    /// One-button popup for type "single".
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
    /// Choice popup for type "choice".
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
    /// Friend popup for type "friend".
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
    /// Share popup for type "share".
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
    /// Level popup for type "level".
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
    /// Hold-on popup for type "hodeon"; like every overload, it hands the callback to SetShow
    /// unchanged.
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
}
