using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using LitJson;

public static class Global
{
    //! 服务器环境: Debug -> http://dev2.<host>, Release -> https://<host>
    public enum BuildTarget
    {
        Debug,
        Release,
    }

    public enum SysType
    {
        OS_ANDROID,
        OS_IOS,
        OS_MACOSX,
        OS_LINUX,
        OS_WINDOWS,
    }

    public static BuildTarget Target = BuildTarget.Debug;

    /// <summary>
    /// Any platform not matched above is treated as Linux.
    /// </summary>
    public static SysType SystemType = OperatingSystem.IsAndroid() ? SysType.OS_ANDROID
        : OperatingSystem.IsIOS() ? SysType.OS_IOS
        : OperatingSystem.IsWindows() ? SysType.OS_WINDOWS
        : OperatingSystem.IsMacOS() ? SysType.OS_MACOSX
        : SysType.OS_LINUX;

    public static bool EditorMode = false;

    //! 游戏 id -> 名称 (缩略图 Gamethunmbnials/slt<id>)
    public static Dictionary<string, string> GameList = new Dictionary<string, string>()
    {
        { "1001", "注意力切换任务" },
        { "1002", "大小圈" },
        { "1003", "延迟取样匹配" },
        { "1004", "信息采集任务" },
        { "1005", "配对联想学习" },
        { "1006", "模式识别记忆" },
        { "1007", "反应时间" },
        { "1008", "快速视觉信息加工" },
        { "1009", "空间识别记忆" },
        { "1010", "空间跨度" },
        { "1011", "空间工作记忆" },
        { "1013", "数字匹配测试" },
        { "1014", "表达性注意测试" },
        { "1015", "寻找数字" },
        { "1016", "接受性注意" },
    };

    public static string GetVersion()
    {
        return "1.0.0";
    }

    public static string getGameName(string key)
    {
        string name;
        // Unknown ids come back unchanged, so callers always get a displayable string.
        return GameList.TryGetValue(key, out name) ? name : key;
    }

    //! Resources 下的相对路径, 无扩展名
    public static Sprite LoadSprite(string path)
    {
        return Resources.Load<Sprite>(path);
    }

    //! px = dp * density, density = dpi / 160
    public static float dp2px(float dp)
    {
        // 10 dp at 320 dpi is 20 px; Screen.dpi is 0 when unknown, which gives 0.
        return dp * Screen.dpi / 160f;
    }

    //! Unix 时间, 毫秒
    public static long ComTime()
    {
        return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    }

    //! 从 0..length-1 中不重复地随机取 count 个数
    public static List<int> CreatRandomList(int length, int count)
    {
        List<int> total = new List<int>();
        for (int idx = 0; idx < length; idx++)
        {
            total.Add(idx);
        }
        List<int> returns = new List<int>();
        // count is capped at length, and a count of zero or below gives an empty list.
        count = count > length ? length : count;
        for (int idx = 0; idx < count; idx++)
        {
            int pick = UnityEngine.Random.Range(0, total.Count);
            returns.Add(total[pick]);
            // Values are unique, so Remove takes out exactly the picked entry.
            total.Remove(total[pick]);
        }
        return returns;
    }

    public static string ArrayToString<T>(List<T> list)
    {
        return string.Join(",", list);
    }

    public static List<string> StringToArray(string str)
    {
        return new List<string>(str.Split(','));
    }

    //! 服务器属性值 -> 0..1
    public static float convert(JsonData v, float max)
    {
        float value = float.Parse(v.ToString(), CultureInfo.InvariantCulture);
        // 30 with max 120 gives 0.25; values past max clamp to 1 and negatives to 0.
        return Mathf.Clamp01(value / max);
    }

    //! 把 \uXXXX 和 \UXXXXXXXX 转义还原成字符 (昵称中的 emoji)
    public static string StringToUTF32(string str)
    {
        return Regex.Replace(str, @"\\U([0-9a-fA-F]{8})|\\u([0-9a-fA-F]{4})", m =>
        {
            // The 8-digit form can exceed U+FFFF and needs ConvertFromUtf32. A 4-digit escape is
            // one UTF-16 unit, so two escaped surrogate halves rejoin into one character.
            if (m.Groups[1].Success)
            {
                return char.ConvertFromUtf32(int.Parse(m.Groups[1].Value, NumberStyles.HexNumber));
            }
            return ((char)int.Parse(m.Groups[2].Value, NumberStyles.HexNumber)).ToString();
        });
    }

    //! 去掉 emoji (基本平面以外的字符) 和首尾空白
    public static string Filter(string str)
    {
        StringBuilder sb = new StringBuilder();
        foreach (char c in str)
        {
            // This works per UTF-16 unit, so lone surrogates are dropped as well as pairs.
            if (!char.IsSurrogate(c))
            {
                sb.Append(c);
            }
        }
        return sb.ToString().Trim();
    }
}
