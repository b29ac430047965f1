// The host's scenes for three memory assessments: "DMSTest", "PALTest" and "PRMTest".
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Each name here is the key the engine uses to find the scene's builder.
    /// </summary>
    static void RegisterMemoryA()
    {
        Engine.RegisterScene("DMSTest", BuildDMS);
        Engine.RegisterScene("PALTest", BuildPAL);
        Engine.RegisterScene("PRMTest", BuildPRM);
    }

    // PAL: twelve hidden boxes, each a button calling Choose(box) and holding its hidden pattern image; the 6, 8 and 10
    // layouts are the first boxes of the 12 (the code hides and resets only boxes_12 and imges_12 between problems).
    static void BuildPAL()
    {
        var test = TestScene<PALGameController>("PALTest");
        var game = test.GamePanel.transform;
        for (int i = 0; i < 12; i++)
        {
            var box = Node("boxes_12[" + i + "]", game, false);
            Add<Image>(box);
            Add<Button>(box).onClick.AddPersistentListener(test, "Choose", box);
            var image = Img("imges_12[" + i + "]", box.transform);
            image.gameObject.SetActive(false);
            test.boxes_12.Add(box);
            test.imges_12.Add(image);
        }
        // GetRange copies the list but not the objects, so each smaller layout holds the same
        // boxes as boxes_12. It must come after the loop: GetRange throws when the list holds
        // fewer items than asked.
        test.boxes_6 = test.boxes_12.GetRange(0, 6);
        test.boxes_8 = test.boxes_12.GetRange(0, 8);
        test.boxes_10 = test.boxes_12.GetRange(0, 10);
        test.imges_6 = test.imges_12.GetRange(0, 6);
        test.imges_8 = test.imges_12.GetRange(0, 8);
        test.imges_10 = test.imges_12.GetRange(0, 10);
        test.qimg = Img("qimg", game);
        test.qimg.gameObject.SetActive(false);
    }

    // PRM: the centre frame with the picture, the two framed choices (Choose(1) left, Choose(2) right), the feedback panel.
    static void BuildPRM()
    {
        var test = TestScene<PRMGameController>("PRMTest");
        var game = test.GamePanel.transform;
        test.centerpanel = Img("centerpanel", game);
        test.centerimg = Img("centerimg", test.centerpanel.transform);
        // Hiding the panel also hides centerimg, its child.
        test.centerpanel.gameObject.SetActive(false);
        test.btnobj1 = Btn("btnobj1", game, test, "Choose", 1).gameObject;
        test.btn1 = Img("btn1", test.btnobj1.transform);
        test.btnobj2 = Btn("btnobj2", game, test, "Choose", 2).gameObject;
        test.btn2 = Img("btn2", test.btnobj2.transform);
        test.btnobj1.SetActive(false);
        test.btnobj2.SetActive(false);
        test.correctpanel = Img("correctpanel", game);
        test.correctpanel.gameObject.SetActive(false);
    }

    // DMS: the sample's four pictures in QuestionObj, four choice buttons (Choose(1..4)) with four pictures each, the feedback.
    static void BuildDMS()
    {
        var test = TestScene<DMSGameController>("DMSTest");
        var game = test.GamePanel.transform;
        test.QuestionObj = Node("QuestionObj", game, false);
        Pictures("qimgs", test.QuestionObj.transform, test.qimgs);
        var buttons = new Button[4];
        // These are the controller's own lists, so Pictures fills test.box1imgs and the rest
        // directly. They must already exist.
        var boxes = new[] { test.box1imgs, test.box2imgs, test.box3imgs, test.box4imgs };
        for (int k = 0; k < 4; k++)
        {
            buttons[k] = Btn("btn" + (k + 1), game, test, "Choose", k + 1);
            buttons[k].gameObject.SetActive(false);
            Pictures("box" + (k + 1) + "imgs", buttons[k].transform, boxes[k]);
        }
        (test.btn1, test.btn2, test.btn3, test.btn4) = (buttons[0], buttons[1], buttons[2], buttons[3]);
        test.correctpanel = Img("correctpanel", game);
        test.correctpanel.gameObject.SetActive(false);
    }

    // Four hidden images name[0..3] under parent, added to list.
    static void Pictures(string name, Transform parent, List<Image> list)
    {
        // Names run name[0] to name[3]; the list must already exist.
        for (int i = 0; i < 4; i++)
        {
            var image = Img(name + "[" + i + "]", parent);
            image.gameObject.SetActive(false);
            list.Add(image);
        }
    }
}
