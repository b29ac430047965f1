// Plain stand-in for the ShareSDK sharing and sign-in service (cn.sharesdk.unity3d): a share is written to a file, no account is ever signed in.
using System.Collections;
using System.IO;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    public enum PlatformType { SinaWeibo = 1, QZone = 6, WeChat = 22, WeChatMoments = 23, QQ = 24 }

    public enum ResponseState { Success = 1, Fail = 2, Cancel = 3 }

    public class ContentType
    {
        public const int Image = 2;
    }

    public class ShareContent
    {
        internal string text, url, imagePath, title;

        public void SetText(string value) { text = value; }
        public void SetUrl(string value) { url = value; }
        public void SetImagePath(string value) { imagePath = value; }
        public void SetTitle(string value) { title = value; }
        /// <summary>
        /// SetTitleUrl, SetSite, SetSiteUrl, SetComment and SetShareType ignore their argument, so
        /// none of these values reaches the written file.
        /// </summary>
        public void SetTitleUrl(string value) { }
        public void SetSite(string value) { }
        public void SetSiteUrl(string value) { }
        public void SetComment(string value) { }
        public void SetShareType(int value) { }
    }

    public class ShareSDK : MonoBehaviour
    {
        public delegate void EventHandler(int reqID, ResponseState state, PlatformType type, Hashtable data);

        public EventHandler authHandler;
        public EventHandler shareHandler;
        public EventHandler showUserHandler;
        public EventHandler getFriendsHandler;
        public EventHandler followFriendHandler;

        int lastReqID;

        public int ShareContent(PlatformType type, ShareContent content)
        {
            int reqID = ++lastReqID;
            string file = "sharesdk-share-" + reqID + ".txt";
            File.WriteAllText(Path.Combine(Application.persistentDataPath, file),
                "platform: " + type + "\n" +
                "text: " + content.text + "\n" +
                "title: " + content.title + "\n" +
                "url: " + content.url + "\n" +
                "image: " + content.imagePath + "\n");
            Engine.Print("share: " + type + " -> " + file);
            // A share is always answered with Success and an empty table, so the handler never
            // sees a Fail or Cancel.
            StartCoroutine(Answer(shareHandler, reqID, ResponseState.Success, type, new Hashtable()));
            return reqID;
        }

        public int Authorize(PlatformType type)
        {
            int reqID = ++lastReqID;
            StartCoroutine(Answer(authHandler, reqID, ResponseState.Fail, type, NotSignedIn()));
            return reqID;
        }

        public int GetUserInfo(PlatformType type)
        {
            int reqID = ++lastReqID;
            StartCoroutine(Answer(showUserHandler, reqID, ResponseState.Fail, type, NotSignedIn()));
            return reqID;
        }

        public Hashtable GetAuthInfo(PlatformType type)
        {
            return new Hashtable();
        }

        public bool IsClientValid(PlatformType type)
        {
            // Returns true for every platform, unlike ShareSDK, which reports whether that
            // platform's client app is installed on the device.
            return true;
        }

        static Hashtable NotSignedIn()
        {
            Hashtable error = new Hashtable();
            error["error_msg"] = "no account is signed in";
            return error;
        }

        // the SDK answers asynchronously: the handler runs on a later frame
        IEnumerator Answer(EventHandler handler, int reqID, ResponseState state, PlatformType type, Hashtable data)
        {
            yield return null;
            if (handler != null) handler(reqID, state, type, data);
        }
    }

    public class MiniJSON
    {
        // only the encoder: the scripts log the handlers' tables with it
        public static string jsonEncode(object json)
        {
            return System.Text.Json.JsonSerializer.Serialize(json);
        }
    }
}
