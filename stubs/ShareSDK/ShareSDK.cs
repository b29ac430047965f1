// Plain stand-in for the ShareSDK sharing and sign-in service (cn.sharesdk.unity3d): a share is written to a file, no account is ever signed in.
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    public enum PlatformType { SinaWeibo = 1, QZone = 6, WeChat = 22, WeChatMoments = 23, QQ = 24 }

    public enum ResponseState { Begin = 0, Success = 1, Fail = 2, Cancel = 3 }

    public class ContentType
    {
        public const int Auto = 0;
        public const int Text = 1;
        public const int Image = 2;
        public const int Webpage = 4;
    }

    public class ShareContent
    {
        internal string text, url, imagePath, title, titleUrl, site, siteUrl, comment;
        internal int shareType;

        public void SetText(string value) { text = value; }
        public void SetUrl(string value) { url = value; }
        public void SetImagePath(string value) { imagePath = value; }
        public void SetTitle(string value) { title = value; }
        public void SetTitleUrl(string value) { titleUrl = value; }
        public void SetSite(string value) { site = value; }
        public void SetSiteUrl(string value) { siteUrl = value; }
        public void SetComment(string value) { comment = value; }
        public void SetShareType(int value) { shareType = value; }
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
        public static string jsonEncode(object json)
        {
            StringBuilder sb = new StringBuilder();
            Write(sb, json);
            return sb.ToString();
        }

        static void Write(StringBuilder sb, object value)
        {
            if (value == null)
            {
                sb.Append("null");
            }
            else if (value is string s)
            {
                WriteString(sb, s);
            }
            else if (value is bool b)
            {
                sb.Append(b ? "true" : "false");
            }
            else if (value is IDictionary dict)
            {
                sb.Append('{');
                bool first = true;
                foreach (DictionaryEntry entry in dict)
                {
                    if (!first) sb.Append(',');
                    first = false;
                    WriteString(sb, entry.Key.ToString());
                    sb.Append(':');
                    Write(sb, entry.Value);
                }
                sb.Append('}');
            }
            else if (value is IList list)
            {
                sb.Append('[');
                for (int i = 0; i < list.Count; i++)
                {
                    if (i > 0) sb.Append(',');
                    Write(sb, list[i]);
                }
                sb.Append(']');
            }
            else if (value is float f)
            {
                sb.Append(f.ToString("R", CultureInfo.InvariantCulture));
            }
            else if (value is double d)
            {
                sb.Append(d.ToString("R", CultureInfo.InvariantCulture));
            }
            else if (value is int || value is long || value is short || value is byte || value is uint || value is ulong || value is ushort || value is sbyte || value is decimal)
            {
                sb.Append(((System.IConvertible)value).ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                WriteString(sb, value.ToString());
            }
        }

        static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c >= 32 && c <= 126) sb.Append(c);
                        else sb.Append("\\u").Append(((int)c).ToString("x4"));
                        break;
                }
            }
            sb.Append('"');
        }
    }
}
