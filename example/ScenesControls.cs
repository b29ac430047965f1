// The host's scenes for the UI controls, each control wired as the inspector would, and HostProbe,
// the app side around a control (what its missing callers do, the broadcasts heard, the values it reports).
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Maps each control scene's name to its builder, so the "scene NAME" command can load it with
    /// Engine.LoadSceneNow.
    /// </summary>
    static void RegisterControls()
    {
        Engine.RegisterScene("SlidePanel", BuildSlidePanel);
        Engine.RegisterScene("GradeSelecter", BuildGradeSelecter);
        Engine.RegisterScene("RollingUI", BuildRollingUI);
        Engine.RegisterScene("Selecter", BuildSelecter);
        Engine.RegisterScene("Animations", BuildAnimations);
        Engine.RegisterScene("SmallControls", BuildSmallControls);
    }

    // ---- helpers ----

    // An EventTrigger entry wired in the inspector: the event calls target.method(args), or target.method(BaseEventData).
    static void On(GameObject go, EventTriggerType type, Object target, string method, params object[] args)
    {
        // Reuses the object's EventTrigger when it already has one, so several On calls on the
        // same object append entries to a single trigger list.
        var trigger = go.GetComponent<EventTrigger>() ?? Add<EventTrigger>(go);
        var entry = new EventTrigger.Entry { eventID = type };
        entry.callback.AddPersistentListener(target, method, args);
        // Entries keep the order of the On calls that added them.
        trigger.triggers.Add(entry);
    }

    // A UI object over the part (x0,y0)-(x1,y1) of its parent.
    static GameObject Box(string name, Transform parent, float x0, float y0, float x1, float y1)
    {
        // Only the anchors are set, so the object covers that fraction of its parent; for example,
        // (0, 0.41, 0.5, 0.59) is the left half of an 18% band across the middle. When x0 equals
        // x1 and y0 equals y1, the rect shrinks to a point, and its size must come from sizeDelta,
        // as the toggle in BuildSmallControls does.
        var go = Node(name, parent);
        var rect = (RectTransform)go.transform;
        rect.anchorMin = new Vector2(x0, y0);
        rect.anchorMax = new Vector2(x1, y1);
        return go;
    }

    static HostProbe Probe(params string[] hear)
    {
        // Each probe is a new root object named "HostProbe", outside the canvas; its hear list
        // holds the broadcast keys that Awake registers.
        var probe = Add<HostProbe>(new GameObject("HostProbe"));
        probe.hear.AddRange(hear);
        return probe;
    }

    /// <summary>
    /// LateUpdate reads the watches in the order they were added, so this order is also the order
    /// of the printed lines.
    /// </summary>
    static void Watch(HostProbe probe, string label, System.Func<string> value) =>
        probe.watch.Add(new KeyValuePair<string, System.Func<string>>(label, value));

    /// <summary>
    /// Values within 0.005 of zero print as "0", so -0.004 does not come out as "-0". "0.##" keeps
    /// at most two decimals (1.256 gives "1.26", 3 gives "3"), and the invariant culture always
    /// uses a dot as the decimal point.
    /// </summary>
    static string Format(float v) => (System.Math.Abs(v) < 0.005f ? 0 : v).ToString("0.##", System.Globalization.CultureInfo.InvariantCulture);

    // ---- page carousel ----

    // Three pages (prefabs with a PageEvent) in DynamicPageContainers, the dots below; dragging moves the pages.
    static void BuildSlidePanel()
    {
        // The scene is built on a bare "Canvas" node rather than on Managers.
        var canvas = Node("Canvas", null).transform;
        var go = Node("SlidePanel", canvas);
        var panel = Add<SlidePanel>(go);
        panel.pagetrans = new RectTransform[3];
        panel.prefabs = new GameObject[3];
        // Container i is paired with prefab "page(i+1)", so the three arrays stay index-aligned.
        for (int i = 0; i < 3; i++)
        {
            var page = Node("pagetrans[" + i + "]", go.transform);
            Add<DynamicPageContainer>(page);
            panel.pagetrans[i] = (RectTransform)page.transform;
            panel.prefabs[i] = PagePrefab("page" + (i + 1));
        }
        // Drag and end-of-drag are wired on the SlidePanel object itself, so a "drag SlidePanel X
        // Y" command reaches it.
        On(go, EventTriggerType.Drag, panel, "draging");
        On(go, EventTriggerType.EndDrag, panel, "enddrag");

        // The dot strip is a sibling of the panel under the canvas. It gets its own rect and the
        // canvas rect, and its dot is a parentless Image turned into a prefab.
        var dots = Add<PointContainer>(Node("pointcontainer", canvas));
        dots.tran = (RectTransform)dots.transform;
        dots.parenttran = (RectTransform)canvas;
        var dot = Img("prefab", null);
        Engine.MakePrefab(dot.gameObject);
        dots.prefab = dot;
        panel.pointcontainer = dots;

        var probe = Probe();
        Watch(probe, "selectindex", () => panel.selectindex.ToString());
        // The colour of a lit dot (255,105,80). The watch prints the indexes of the Images that
        // have this colour, joined by commas, so "1" means only the second one found is lit.
        Color lit = new Color32(255, 105, 80, 255);
        Watch(probe, "lit dot", () => string.Join(",", dots.GetComponentsInChildren<Image>().Select((d, i) => d.color == lit ? i.ToString() : null).Where(s => s != null)));
    }

    static GameObject PagePrefab(string name)
    {
        var page = Node(name, null);
        // PageEvent is added before PageStayReport because PageStayReport's Awake looks it up with
        // GetComponent.
        Add<PageEvent>(page);
        Add<PageStayReport>(page);
        Txt("title", page.transform).text = name;
        Engine.MakePrefab(page);
        return page;
    }

    // ---- grade carousel ----

    // The strip of grade icons; the app's data (missing) is sent at start: seven levels, then the user's level 2.
    static void BuildGradeSelecter()
    {
        var canvas = Node("Canvas", null).transform;
        // A horizontal band from 40% to 60% of the screen height. The Image is added on the same
        // object that receives the drag entries.
        var go = Box("GradeSelecter", canvas, 0, 0.4f, 1, 0.6f);
        Add<Image>(go);
        var selecter = Add<GradeSelecter>(go);
        var prefab = Img("gradeuiprefab", null).gameObject;
        // GradeUI is added to the Image object before MakePrefab, so the prefab carries both.
        selecter.gradeuiprefab = Add<GradeUI>(prefab);
        Engine.MakePrefab(prefab);
        On(go, EventTriggerType.Drag, selecter, "Sliding");
        On(go, EventTriggerType.EndDrag, selecter, "EndSlide");

        // Any "GradeLevelUpdate" broadcast from the selecter is printed together with its JSON.
        var probe = Probe("GradeLevelUpdate");
        // The data goes out from the probe's Start, not at build time: first the level list, then
        // the user's level, in that order.
        probe.start = () =>
        {
            BroadcastManager.GetInstance().BroadCast("LevelData", JsonMapper.ToObject(LevelData));
            BroadcastManager.GetInstance().BroadCast("PropertyData", JsonMapper.ToObject("{\"level\":2}"));
        };
    }

    /// <summary>
    /// Seven levels in order: K, then G1 to G6.
    /// </summary>
    public const string LevelData = "{\"levels\":[{\"name\":\"K\"},{\"name\":\"G1\"},{\"name\":\"G2\"},{\"name\":\"G3\"},{\"name\":\"G4\"},{\"name\":\"G5\"},{\"name\":\"G6\"}]}";

    // ---- value wheels ----

    // Two drums over the whole screen height (a viewport of 18% of it, SetSizeAndPos adds 41/18 of that above and below),
    // group1 not cycling, group2 cycling; and the TextChoice number picker opened from the "field" button.
    static void BuildRollingUI()
    {
        var canvas = Node("Canvas", null).transform;
        // The 0.41–0.59 anchors give the 18% viewport, which is about 346 px of the 1920 px screen
        // height.
        var group1 = Wheel("group1", Box("wheel1", canvas, 0, 0.41f, 0.5f, 0.59f).transform);
        var group2 = Wheel("group2", Box("wheel2", canvas, 0.5f, 0.41f, 1, 0.59f).transform);
        // Each of the two SetSizeAndPos components gets references to both groups.
        foreach (var group in new[] { group1, group2 })
        {
            var size = Add<SetSizeAndPos>(group.gameObject);
            size.group1 = group1;
            size.group2 = group2;
        }
        // Nothing in the scripts calls Init: the screen holding the wheels would, before their Start.
        group1.Init(Numbers(), 0, false);
        // Both wheels get the same 100 values; the last argument alone decides whether a wheel
        // cycles.
        group2.Init(Numbers(), 0, true);

        var choice = Add<TextChoice>(Node("TextChoice", canvas));
        // The picker's background starts hidden; SetShow and SetHide toggle it.
        choice.BGArea = Node("BGArea", choice.transform, false);
        var area = Box("ListArea", choice.BGArea.transform, 0.2f, 0.4f, 0.8f, 0.6f);
        choice.ListArea = (RectTransform)area.transform;
        choice.choices = new List<Text>();
        // Three visible choice texts inside the 0.2–0.8 by 0.4–0.6 list area, which takes the
        // drags.
        for (int i = 0; i < 3; i++) choice.choices.Add(Txt("choices[" + i + "]", area.transform));
        On(area, EventTriggerType.Drag, choice, "Slide");
        Btn("Close", choice.BGArea.transform, choice, "SetHide");
        var field = Node("field", canvas);
        Add<Image>(field);
        var value = Txt("value", field.transform);
        value.text = "18";
        // Tapping "field" calls SetShow with the field's own Text, which starts at "18", so the
        // picker opens on that label.
        Add<Button>(field).onClick.AddPersistentListener(choice, "SetShow", value);

        var probe = Probe();
        Watch(probe, "group1", () => group1.Text);
        Watch(probe, "group2", () => group2.Text);
        Watch(probe, "choosedtext", () => choice.choosedtext);
    }

    /// <summary>
    /// Nine RollingUI texts per drum. The drag, end of drag and release are all wired on the group
    /// object, and a release without a drag reaches ClickSelect.
    /// </summary>
    static RollingUIGroup Wheel(string name, Transform viewport)
    {
        var go = Node(name, viewport);
        var group = Add<RollingUIGroup>(go);
        group.rolluis = new RollingUI[9];
        for (int i = 0; i < 9; i++) group.rolluis[i] = Add<RollingUI>(Txt("rolluis[" + i + "]", go.transform).gameObject);
        On(go, EventTriggerType.Drag, group, "Rolling");
        On(go, EventTriggerType.EndDrag, group, "EndRoll");
        On(go, EventTriggerType.PointerUp, group, "ClickSelect");
        return group;
    }

    /// <summary>
    /// The strings "1" through "100", a new list each call.
    /// </summary>
    static List<string> Numbers() => Enumerable.Range(1, 100).Select(i => i.ToString()).ToList();

    // ---- game carousel ----

    // Four items over Global.GameList, three in view; the screen showing it calls Init(0) at start.
    static void BuildSelecter()
    {
        var canvas = Node("Canvas", null).transform;
        var go = Box("Selecter", canvas, 0, 0.4f, 1, 0.6f);
        var selecter = Add<Selecter>(go);
        selecter.itemuis = new ItemForSelecter[4];
        for (int i = 0; i < 4; i++)
        {
            // Each item is given its own rect, the selecter it belongs to, and its frame, picture
            // and label.
            var item = Add<ItemForSelecter>(Node("itemuis[" + i + "]", go.transform));
            item.tran = (RectTransform)item.transform;
            item.group = selecter;
            item.myframe = Img("myframe", item.transform);
            item.myimage = Img("myimage", item.transform);
            item.mytext = Txt("mytext", item.transform);
            selecter.itemuis[i] = item;
        }
        On(go, EventTriggerType.Drag, selecter, "Sliding");
        On(go, EventTriggerType.EndDrag, selecter, "EndSlide");
        // All three entries are on the Selecter object, so a tap anywhere in the band calls
        // ClickSelect.
        On(go, EventTriggerType.PointerUp, selecter, "ClickSelect");

        var probe = Probe("GameSelecter");
        probe.start = () => selecter.Init(0);
        // A null Text is passed to getGameName as an empty string.
        Watch(probe, "Selecter", () => selecter.Text + " " + Global.getGameName(selecter.Text ?? ""));
    }

    // ---- frame animations ----

    // Sprite frames in a loop, a ping-pong and a rising one-shot; a 4-frame strip texture; the wave; a fill played by a button.
    static void BuildAnimations()
    {
        var canvas = Node("Canvas", null).transform;
        var clip = Add<SpriteAnimationClip>(Node("clip", canvas));
        clip.Sprites = new List<Sprite>();
        for (int i = 0; i < 4; i++)
        {
            // Each frame is a 1×1 texture sprite at 100 pixels per unit, named frame0 to frame3 so
            // that frame changes can be told apart.
            var sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f), 100);
            sprite.name = "frame" + i;
            clip.Sprites.Add(sprite);
        }
        // All three animations share one clip and differ only in loop type and in the rising
        // settings.
        Frames("SpriteAnimation", canvas, clip, SpriteAnimation.LoopType.Loop);
        Frames("PingPong", canvas, clip, SpriteAnimation.LoopType.PingPong);
        var rising = Frames("Raising", canvas, clip, SpriteAnimation.LoopType.Loop);
        rising.IsRaising = true;
        rising.timer = 0.5f;
        // The handler prints the name of the object that finished, here "Raising".
        rising.OnAnimationFinished += s => Engine.Print("animation finished: " + s.name);

        // One 256×64 texture is shared by the wrap animation and the wave, and each scrolls it
        // over 0.4 seconds.
        var strip = new Texture2D(256, 64) { name = "strip" };
        var wrap = Add<SpriteAnimationWrapTexture>(Add<RawImage>(Node("SpriteAnimationWrapTexture", canvas)).gameObject);
        wrap.texture = strip;
        wrap.length = 0.4f;
        var wave = Add<WaveAniation>(Add<RawImage>(Node("WaveAniation", canvas)).gameObject);
        wave.texture = strip;
        wave.length = 0.4f;
        wave.timer = 1;
        wave.loopType = WaveAniation.LoopType.Loop;
        wave.AutoRun = true;

        var fill = Add<FillSpriteAnimation>(Node("FillSpriteAnimation", canvas));
        fill.OnAnimationFinished += s => Engine.Print("animation finished: " + s.name);
        // The fill starts only when the "Fill" button calls Play.
        Btn("Fill", canvas, fill, "Play");

        var probe = Probe();
        Watch(probe, "SpriteAnimationWrapTexture uv", () => Uv(wrap.GetComponent<RawImage>()));
        Watch(probe, "WaveAniation uv", () => Uv(wave.GetComponent<RawImage>()));
    }

    static SpriteAnimation Frames(string name, Transform parent, SpriteAnimationClip clip, SpriteAnimation.LoopType loop)
    {
        // The SpriteAnimation sits on the same object as the Image it drives.
        var anim = Add<SpriteAnimation>(Img(name, parent).gameObject);
        anim.clip = clip;
        anim.loopType = loop;
        anim.length = 0.4f;
        anim.AutoRun = true;
        return anim;
    }

    /// <summary>
    /// Prints "x,y wxh"; for example, uvRect (0.25, 0, 0.25, 1) gives "0.25,0 0.25x1".
    /// </summary>
    static string Uv(RawImage image) => Format(image.uvRect.x) + "," + Format(image.uvRect.y) + " " + Format(image.uvRect.width) + "x" + Format(image.uvRect.height);

    // ---- small controls ----

    // The toggle (tap it, or set it with TurnOn/TurnOff), three items brought to the front when pressed, the stamina hearts.
    static void BuildSmallControls()
    {
        var canvas = Node("Canvas", null).transform;
        var toggle = Box("SlideButton", canvas, 0.5f, 0.8f, 0.5f, 0.8f);
        ((RectTransform)toggle.transform).sizeDelta = new Vector2(204, 124);
        var slide = Add<SlideButton>(toggle);
        slide.backcapsule = Img("backcapsule", toggle.transform);
        slide.midcapsule = Img("midcapsule", toggle.transform);
        slide.circleicon = Img("circleicon", toggle.transform).rectTransform;
        Add<Image>(toggle);
        Add<Button>(toggle).onClick.AddPersistentListener(slide, "Click");
        // The TurnOn and TurnOff buttons pass true and false to SetState, setting the toggle
        // without tapping it.
        Btn("TurnOn", canvas, slide, "SetState", true);
        Btn("TurnOff", canvas, slide, "SetState", false);

        var items = Box("items", canvas, 0, 0.5f, 1, 0.7f);
        // The watch on "items" lists the children in sibling order, so a press that moves an item
        // shows up as a reordering of names.
        for (int i = 0; i < 3; i++) Add<ItemButtonPressed>(Img("item" + i, items.transform).gameObject);

        var hearts = Add<HeartContainer>(Box("HeartContainer", canvas, 0.1f, 0.2f, 0.9f, 0.3f));
        var heart = Img("heartprefab", null).gameObject;
        Engine.MakePrefab(heart);
        hearts.heartprefab = heart;
        // The buttons Hearts0, Hearts3 and Hearts6 each pass their number to SetPhysicalShow.
        foreach (int n in new[] { 0, 3, 6 }) Btn("Hearts" + n, canvas, hearts, "SetPhysicalShow", n);

        var probe = Probe();
        Watch(probe, "SlideButton", () =>
        {
            // Converting to Color32 gives channels from 0 to 255, so the colour prints as whole
            // numbers.
            Color32 c = slide.backcapsule.color;
            return (slide.state ? "on" : "off") + " circle x=" + Format(slide.circleicon.anchoredPosition.x)
                + " midcapsule scale=" + Format(slide.midcapsule.transform.localScale.x) + " colour=" + c.r + "," + c.g + "," + c.b;
        });
        Watch(probe, "items", () => string.Join(",", Enumerable.Range(0, items.transform.childCount).Select(i => items.transform.GetChild(i).name)));
    }
}

// The app side around a control: what its missing callers do at start, the broadcasts it is heard on,
// and the values it reports, each printed when it changes.
public class HostProbe : MonoBehaviour
{
    /// <summary>
    /// Run once from Start; when it is null, Start does nothing.
    /// </summary>
    public System.Action start;
    public List<string> hear = new List<string>();
    public List<KeyValuePair<string, System.Func<string>>> watch = new List<KeyValuePair<string, System.Func<string>>>();
    /// <summary>
    /// The last value printed for each watch label, used to print changes only.
    /// </summary>
    readonly Dictionary<string, string> shown = new Dictionary<string, string>();

    void Awake()
    {
        // Each key gets its own callback under the name "HostProbe". The foreach variable is new
        // on each pass, so each callback prints its own key, and null data prints just the key.
        foreach (var key in hear)
            BroadcastManager.GetInstance().register("HostProbe", key, data => Engine.Print("broadcast " + key + (data == null ? "" : " " + data.ToJson())));
    }

    void Start() => start?.Invoke();

    /// <summary>
    /// On the first frame every watch prints, since nothing has been shown yet. After that a label
    /// prints only when its string changes: "0", "0", "1" prints "0" then "1".
    /// </summary>
    void LateUpdate()
    {
        foreach (var w in watch)
        {
            string value = w.Value();
            if (shown.TryGetValue(w.Key, out var old) && old == value) continue;
            shown[w.Key] = value;
            Engine.Print(w.Key + ": " + value);
        }
    }

    void OnDestroy()
    {
        // Unregisters with the same name and keys that Awake registered.
        foreach (var key in hear) BroadcastManager.GetInstance().unregister("HostProbe", key);
    }
}

// A page's own script (missing in src), listening to its PageEvent.
public class PageStayReport : MonoBehaviour
{
    /// <summary>
    /// Reports every OnPageStay of this page by printing its object's name.
    /// </summary>
    void Awake() => GetComponent<PageEvent>().OnPageStay += () => Engine.Print("page stay: " + name);
}
