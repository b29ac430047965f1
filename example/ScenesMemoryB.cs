// The host's scenes for the memory tests SRM, SSP and SWM, each on the shared test scene.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    static void RegisterMemoryB()
    {
        Engine.RegisterScene("SRMTest", BuildSRM);
        Engine.RegisterScene("SSPTest", BuildSSP);
        Engine.RegisterScene("SWMTest", BuildSWM);
    }

    // SRM: the flag btnp (Choose(1), the place seen before) and btnn (Choose(-1)), each a cell of the 5×10 grid the code
    // places them on, and the three stars (sized by the code).
    static void BuildSRM()
    {
        var test = TestScene<SRMGameController>("SRMTest");
        var game = test.GamePanel.transform;
        test.star1 = Img("star1", game).rectTransform;
        test.star2 = Img("star2", game).rectTransform;
        test.star3 = Img("star3", game).rectTransform;
        test.btnp = GridCell(Btn("btnp", game, test, "Choose", 1));
        test.btnn = GridCell(Btn("btnn", game, test, "Choose", -1));
        test.btnpimg = test.btnp.GetComponent<Image>();
        test.btnnimg = test.btnn.GetComponent<Image>();
    }

    static RectTransform GridCell(Button button)
    {
        var rect = (RectTransform)button.transform;
        // The anchors span 0.2 × 0.1 of the panel, which is one cell of 5 columns by 10 rows. The
        // cell is centred on (0.5, 0.5) until the code moves it.
        rect.anchorMin = new Vector2(0.4f, 0.45f);
        rect.anchorMax = new Vector2(0.6f, 0.55f);
        return rect;
    }

    // SSP: 15 slots in a 3×5 grid, each holding its box "boxeslist2[i]" (Image, Button calling Choose(box); pressing swaps
    // its sprite and shows its icon) with the icon "imgeslist2[i]" inside.
    static void BuildSSP()
    {
        var test = TestScene<SSPGameController>("SSPTest");
        for (int i = 0; i < 15; i++)
        {
            var box = Add<Image>(SlotBox(i, test.GamePanel.transform, 0.1f, "boxeslist2[" + i + "]"));
            var icon = Img("imgeslist2[" + i + "]", box.transform);
            Add<Button>(box.gameObject).onClick.AddPersistentListener(test, "Choose", box.rectTransform);
            On(box.gameObject, EventTriggerType.PointerDown, test, "Press2", box);
            On(box.gameObject, EventTriggerType.PointerDown, test, "Press", icon);
            On(box.gameObject, EventTriggerType.PointerUp, test, "Release2", box);
            On(box.gameObject, EventTriggerType.PointerUp, test, "Release", icon);
            test.boxeslist2.Add(box.rectTransform);
            test.imgeslist2.Add(icon);
        }
    }

    // SWM: 15 slots in a 3×5 grid over the bottle, each holding its box "boxeslist2[i]" (pressing opens it: Press(drop),
    // Press2(box); releasing closes it) with its hidden drop "imglist[i]" (dragged with DragDrop, dropped with DragEnd);
    // the bottle over x 33-67 %, y 5-25 % of the screen, where a drop counts, with its water.
    static void BuildSWM()
    {
        var test = TestScene<SWMGameController>("SWMTest");
        var game = test.GamePanel.transform;
        for (int i = 0; i < 15; i++)
        {
            // A bottom of 0.3 keeps the grid above the bottle, which reaches y 0.25.
            var box = Add<Image>(SlotBox(i, game, 0.3f, "boxeslist2[" + i + "]"));
            var drop = Img("imglist[" + i + "]", box.transform);
            drop.gameObject.SetActive(false);
            On(box.gameObject, EventTriggerType.PointerDown, test, "Press", drop);
            On(box.gameObject, EventTriggerType.PointerDown, test, "Press2", box);
            On(box.gameObject, EventTriggerType.PointerUp, test, "Release", drop);
            On(box.gameObject, EventTriggerType.PointerUp, test, "Release2", box);
            // The drag handlers sit on the drop, not on its box, so they act only while the drop
            // is shown.
            On(drop.gameObject, EventTriggerType.Drag, test, "DragDrop");
            On(drop.gameObject, EventTriggerType.EndDrag, test, "DragEnd");
            test.boxeslist2.Add(box.rectTransform);
            test.imglist.Add(drop);
        }
        test.bottle = Add<Image>(Box("bottle", game, 0.33f, 0.05f, 0.67f, 0.25f));
        test.water = Ring("water", test.bottle.transform);
    }

    // Slot i of a 3×5 grid over y `bottom`-0.95 of the parent, with a box of 60 % of it in its middle.
    static GameObject SlotBox(int i, Transform parent, float bottom, string name)
    {
        // Rows count down from the top: i 0-2 is the top row (y 4) and i 12-14 the bottom. With
        // bottom 0.1, h is 0.17, so slot 4 spans x 1/3-2/3 and y 0.61-0.78.
        float x = i % 3, y = 4 - i / 3, h = (0.95f - bottom) / 5;
        var slot = Box("slot" + i, parent, x / 3, bottom + y * h, (x + 1) / 3, bottom + (y + 1) * h);
        // The inner box covers 0.2-0.8 of the slot each way, leaving a 20 % margin on every side.
        return Box(name, slot.transform, 0.2f, 0.2f, 0.8f, 0.8f);
    }
}
