/*
 * A lazily created singleton routes JsonData messages by key. register and unregister edit a table
 * of key to owner to callback, and BroadCast calls the callbacks under one key.
 */
using System.Collections.Generic;
using LitJson;

//! 按 key 广播消息; 每个 (owner, key) 只有一个监听, 重复注册会替换
public class BroadcastManager
{
    public delegate void Listener(JsonData data);

    private static BroadcastManager _instance = null;

    public static BroadcastManager GetInstance()
    {
        if (_instance == null)
        {
            _instance = new BroadcastManager();
        }
        return _instance;
    }

    //! key -> (owner -> listener)
    private Dictionary<string, Dictionary<string, Listener>> listeners = new Dictionary<string, Dictionary<string, Listener>>();

    private BroadcastManager()
    {
    }

    public void register(string owner, string key, Listener callback)
    {
        if (!listeners.ContainsKey(key))
        {
            listeners[key] = new Dictionary<string, Listener>();
        }
        listeners[key][owner] = callback;
    }

    public void unregister(string owner, string key)
    {
        if (listeners.ContainsKey(key))
        {
            // Unknown keys or owners are ignored; a key whose owners are all removed keeps its
            // empty inner dictionary.
            listeners[key].Remove(owner);
        }
    }

    public void BroadCast(string key)
    {
        BroadCast(key, null);
    }

    public void BroadCast(string key, JsonData data)
    {
        Dictionary<string, Listener> owners;
        if (!listeners.TryGetValue(key, out owners))
        {
            return;
        }
        // 监听可能在回调中注销自己或别人
        foreach (string owner in new List<string>(owners.Keys))
        {
            Listener callback;
            // The check skips owners removed by an earlier callback; owners added during the loop
            // are not called until the next broadcast.
            if (owners.TryGetValue(owner, out callback))
            {
                callback(data);
            }
        }
    }
}
