// The host's view of the screen: what changed since the last look (objects shown or hidden, texts, sprites, fills, colours
// as RRGGBBAA, fonts).
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class ScreenPrinter
{
    /// <summary>
    /// An object's state at one Print. For an inactive object only active is set, and the rest
    /// stays null.
    /// </summary>
    class Look
    {
        public bool active;
        public string text, sprite, fill, color, font;
    }

    /// <summary>
    /// The looks from the previous Print, keyed by object; Print compares against them and then
    /// replaces them.
    /// </summary>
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
            // An object not seen before counts as having been inactive, so everything active is
            // reported the first time.
            bool was = before != null && before.active;
            var parent = go.transform.parent;
            // hidden: only the topmost object; shown: each one, but a Text only through its text line
            if (look.active != was)
            {
                toggled.Add(go);
                // A shown object is printed only when it has no text, since a Text is reported by
                // its text line. A hidden one is printed only when its parent was not also toggled
                // earlier in this pass, so hiding a panel prints the panel alone.
                if (look.active ? string.IsNullOrEmpty(look.text) : parent == null || !toggled.Contains(parent.gameObject))
                    Console.WriteLine((look.active ? "shown " : "hidden ") + path);
            }
            if (!look.active) continue;
            // A missing earlier text counts as empty, so a new empty Text prints nothing;
            // likewise, sprite "none" and colour FFFFFFFF print only as a change from a known
            // value.
            if (look.text != null && look.text != (before?.text ?? "")) Console.WriteLine("text " + path + ": \"" + look.text + "\"");
            if (look.sprite != before?.sprite && (look.sprite != "none" || before?.sprite != null)) Console.WriteLine("image " + path + ": " + look.sprite);
            if (look.fill != null && look.fill != before?.fill) Console.WriteLine("fill " + path + ": " + look.fill);
            if (look.color != before?.color && (look.color != "FFFFFFFF" || before?.color != null)) Console.WriteLine("color " + path + ": " + look.color);
            if (look.font != null && look.font != before?.font) Console.WriteLine("font " + path + ": " + look.font);
        }
        // Objects no longer listed drop out here. An inactive object's look has no text, so
        // showing it again reprints its text.
        last = now;
    }

    // What an object shows; nothing when it is not active.
    static Look LookAt(GameObject go)
    {
        var look = new Look { active = go.activeInHierarchy };
        if (!look.active) return look;
        var text = go.GetComponent<Text>();
        if (text != null) (look.text, look.font) = (text.text, text.font?.name);
        var graphic = go.GetComponent<Graphic>();
        if (graphic != null)
        {
            Color32 c = graphic.color;
            // Color32 turns the 0..1 channels into bytes, so opaque white prints as FFFFFFFF.
            look.color = c.r.ToString("X2") + c.g.ToString("X2") + c.b.ToString("X2") + c.a.ToString("X2");
        }
        var image = go.GetComponent<Image>();
        if (image != null)
        {
            look.sprite = image.sprite != null ? image.sprite.name : "none";
            if (image.type == Image.Type.Filled) look.fill = image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture);
        }
        return look;
    }
}
