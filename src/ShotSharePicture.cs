/*
 * Posts a share request when a "Share" broadcast for "ShareObj" arrives, using a single instance
 * stored in Awake. DoShare ignores results below 1. Otherwise sharing builds the content from the
 * message in the data and hands it to ShareManager, using the result value as the platform number.
 * The image is sharepicture.png in persistentDataPath, the file ScreenShot writes when asked to
 * replace, so that shot has to exist before a share.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using cn.sharesdk.unity3d;
using LitJson;
/// <summary>
/// 微信分享管理者
/// </summary>
public class ShotSharePicture : MonoBehaviour
{
    private static ShotSharePicture _instance;
    public static ShotSharePicture GetInstance()
    {
        return _instance;
    }

    public string ShareMessage
    {
        get
        {
            return storemessage;
        }

        set
        {
            storemessage = value;
        }
    }

    public string shareurl = string.Empty;

    private string storemessage;
    private void Awake()
    {
        _instance = this;
    }

    // Use this for initialization
    void Start()
    {
        // Registering in Start and removing in OnDestroy keep the handler bound only while this
        // object lives.
        BroadcastManager.GetInstance().register("ShareObj", "Share", DoShare);
    }

    private void OnDestroy()
    {
        BroadcastManager.GetInstance().unregister("ShareObj", "Share");
    }

    private void DoShare(JsonData data)
    {
        if ((int)data["result"] < 1)
            return;
        StartCoroutine(sharing(data));
    }

    private IEnumerator sharing(JsonData data)
    {
        ShareContent content = new ShareContent();
        storemessage = data["message"].ToString();
        // The message passes through Global.Filter, and an empty result falls back to a fixed
        // default text.
        storemessage = Global.Filter(storemessage);
        if (string.IsNullOrEmpty(storemessage))
        {
            storemessage = "BrainPK，欢迎大家一起PK锻炼自己";
        }
            
        // For result 4 the link is appended to the text rather than set as the content URL; every
        // other platform number gets it through SetUrl.
        if ((int)data["result"] == 4)
        {
            content.SetText(storemessage + " http://www.velbenix.example/");
        }
        else
        {
            content.SetText(storemessage);
            content.SetUrl("http://www.velbenix.example/");
        }
        content.SetImagePath(Application.persistentDataPath + "/sharepicture.png");
        content.SetTitle("BrainEV评估结果");
        content.SetTitleUrl("http://www.velbenix.example/");
        content.SetSite("Velbenix-BrainEV");
        content.SetSiteUrl("http://www.velbenix.example/");
        content.SetComment(storemessage);
        content.SetShareType(ContentType.Image);
        ShareManager.GetInstance().ShareToPlantform((int)data["result"], content);
        // All the work happens before this single yield, within the frame in which the broadcast
        // arrives.
        yield return null;
    }


}
