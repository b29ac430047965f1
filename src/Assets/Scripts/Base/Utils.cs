/*
 * Static helpers shared across the scripts: logging through MonoBehaviour.print, typed reads from
 * JsonData, a counter for tokens, new GUIDs and a few file reads and writes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;

public static class Utils
{
    private static long _token = 0;

    //! 只有带参数时才 string.Format, 否则原样输出
    public static void print(LogLevel level, string fmt, params object[] args)
    {
        // Format is skipped when there are no arguments, so a message holding braces such as "{x}"
        // does not throw a FormatException.
        string msg = (args != null && args.Length > 0) ? string.Format(fmt, args) : fmt;
        MonoBehaviour.print(msg);
    }

    public static void warning(string msg)
    {
        print(LogLevel.WARNING, msg);
    }

    //! key 存在时返回其值 (bool/int/string), 否则返回 def
    public static T getKeyValue<T>(JsonData data, string key, T def)
    {
        if (!data.Keys.Contains(key))
        {
            return def;
        }
        // bool and int go through JsonData's casts; any other T gets v.ToString(), so the final
        // cast works only when T is string or object.
        JsonData v = data[key];
        object value;
        if (typeof(T) == typeof(bool))
        {
            value = (bool)v;
        }
        else if (typeof(T) == typeof(int))
        {
            value = (int)v;
        }
        else
        {
            value = v.ToString();
        }
        return (T)value;
    }

    public static long getToken()
    {
        // Pre-increment, so the first token is 1.
        return ++_token;
    }

    public static JsonData JSONToJsonData(string json)
    {
        return JsonMapper.ToObject(json);
    }

    public static string getGuid()
    {
        return Guid.NewGuid().ToString();
    }

    public static bool isFileExisting(string path)
    {
        return File.Exists(path);
    }

    //! name 相对于 StreamingAssets (也可以是完整路径)
    public static bool readStreamingAssets(string name, out byte[] data)
    {
        // Path.Combine returns name alone when it is a full path; data is null when the file is
        // missing.
        string path = Path.Combine(Application.streamingAssetsPath, name);
        data = File.Exists(path) ? File.ReadAllBytes(path) : null;
        return data != null;
    }

    public static void writeFile(string path, byte[] data)
    {
        File.WriteAllBytes(path, data);
    }

    public static string Join(List<int> list, string sep)
    {
        return string.Join(sep, list);
    }
}
