// The host's view of the screen: what changed since the last look (objects shown or hidden, texts, sprites, fills).
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class ScreenPrinter
{
    class Look
    {
        public bool active;
        public string text, sprite, fill;
    }

    Dictionary<GameObject, Look> last = new Dictionary<GameObject, Look>();

    public static string PathOf(GameObject go)
    {
        string path = go.name;
        for (var t = go.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
        return path;
    }

    public void Print()
    {
        var now = new Dictionary<GameObject, Look>();
        var toggled = new HashSet<GameObject>();
        foreach (var go in Engine.AllObjects())
        {
            var look = LookAt(go);
            now[go] = look;
            last.TryGetValue(go, out var before);
            string path = PathOf(go);
            bool was = before != null && before.active;
            var parent = go.transform.parent;
            // hidden: only the topmost object; shown: each one, but a Text only through its text line
            if (look.active != was)
            {
                toggled.Add(go);
                if (look.active ? string.IsNullOrEmpty(look.text) : parent == null || !toggled.Contains(parent.gameObject))
                    Console.WriteLine((look.active ? "shown " : "hidden ") + path);
            }
            if (!look.active) continue;
            if (look.text != null && look.text != (before?.text ?? "")) Console.WriteLine("text " + path + ": \"" + look.text + "\"");
            if (look.sprite != before?.sprite && (look.sprite != "none" || before?.sprite != null)) Console.WriteLine("image " + path + ": " + look.sprite);
            if (look.fill != null && look.fill != before?.fill) Console.WriteLine("fill " + path + ": " + look.fill);
        }
        last = now;
    }

    // What an object shows; nothing when it is not active.
    static Look LookAt(GameObject go)
    {
        var look = new Look { active = go.activeInHierarchy };
        if (!look.active) return look;
        var text = go.GetComponent<Text>();
        if (text != null) look.text = text.text;
        var image = go.GetComponent<Image>();
        if (image != null)
        {
            look.sprite = image.sprite != null ? image.sprite.name : "none";
            var c = (Color32)image.color;
            if (image.color != Color.white) look.sprite += $" #{c.r:X2}{c.g:X2}{c.b:X2}{c.a:X2}"; // a tint: its colour
            if (image.type == Image.Type.Filled) look.fill = image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture);
        }
        return look;
    }
}
