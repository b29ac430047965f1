// The host's scenes for the attention and reaction tests: "ASTTest" (registered in Register()),
// "BLCTest", "ISTTest", "RTITest" and "RVPTest", each the shared test scene with its controller's objects under GamePanel.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    static void RegisterAttention()
    {
        Engine.RegisterScene("BLCTest", BuildBLC);
        Engine.RegisterScene("ISTTest", BuildIST);
        Engine.RegisterScene("RTITest", BuildRTI);
        Engine.RegisterScene("RVPTest", BuildRVP);
    }

    // An object whose press and release call target.PointDown(image) and target.PointUp(image) with its own Image.
    static Image Pressable(GameObject go, Object target)
    {
        var image = go.GetComponent<Image>() ?? Add<Image>(go);
        // Both events pass the same Image, so PointDown and PointUp get the same reference.
        On(go, EventTriggerType.PointerDown, target, "PointDown", image);
        On(go, EventTriggerType.PointerUp, target, "PointUp", image);
        return image;
    }

    /// <summary>
    /// Returns its argument, so it can wrap the Img call that made it.
    /// </summary>
    static Image Hidden(Image image)
    {
        image.gameObject.SetActive(false);
        return image;
    }

    // The arrow at the left, centre or right; the buttons "left" (Choose(1)) and "right" (Choose(2)) light up while pressed.
    static void BuildAST()
    {
        var test = TestScene<ASTGameController>("ASTTest");
        var game = test.GamePanel.transform;
        // All three arrows start hidden.
        test.leftimg = Hidden(Img("leftimg", game));
        test.centerimg = Hidden(Img("centerimg", game));
        test.rightimg = Hidden(Img("rightimg", game));
        test.btn1 = Btn("btn1", game, test, "Choose", 1).gameObject;
        test.btn2 = Btn("btn2", game, test, "Choose", 2).gameObject;
        // Btn already gave the button an Image. Pressable reuses it, so the button gets click,
        // press and release together.
        Pressable(test.btn1, test);
        Pressable(test.btn2, test);
    }

    // The two hexagons: left Choose(1), right Choose(2).
    static void BuildBLC()
    {
        var test = TestScene<BLCGameController>("BLCTest");
        var game = test.GamePanel.transform;
        test.btn1 = Btn("btn1", game, test, "Choose", 1).image;
        test.btn2 = Btn("btn2", game, test, "Choose", 2).image;
    }

    // 25 boxes (FlipTile(i)), each with its hidden ball; the two colour choices (DecisionChoice 0 and 1); the point texts.
    static void BuildIST()
    {
        var test = TestScene<ISTGameController>("ISTTest");
        var game = test.GamePanel.transform;
        for (int i = 0; i < 25; i++)
        {
            // The name's index matches the list index, and FlipTile gets that index, 0..24.
            var box = Btn("btnlist[" + i + "]", game, test, "FlipTile", i);
            // btnlist and imglist must already exist on the controller; nothing here creates them.
            test.btnlist.Add(box);
            // Each ball is a child of its box, and imglist[i] belongs to btnlist[i].
            test.imglist.Add(Hidden(Img("imglist[" + i + "]", box.transform)));
        }
        test.btn1 = Btn("btn1", game, test, "DecisionChoice", 0).gameObject;
        test.btn2 = Btn("btn2", game, test, "DecisionChoice", 1).gameObject;
        test.totals = Txt("totals", game);
        test.adds = Txt("adds", game);
        test.dels = Txt("dels", game);
    }

    // The five locations (Choose(1..5)) in btncontainer, the single target btn0 (Choose(0)), each with its hidden stimulus;
    // the hold pad; the right/wrong sign.
    static void BuildRTI()
    {
        var test = TestScene<RTIGameController>("RTITest");
        var game = test.GamePanel.transform;
        test.btncontainer = (RectTransform)Node("btncontainer", game).transform;
        for (int i = 0; i < 5; i++)
        {
            // Choose(i + 1) gives the locations 1..5 and leaves 0 for btn0.
            var location = Btn("locations[" + i + "]", test.btncontainer, test, "Choose", i + 1);
            test.locations.Add((RectTransform)location.transform);
            test.imglist.Add(Hidden(Img("imglist[" + i + "]", location.transform)));
        }
        var btn0 = Btn("btn0", game, test, "Choose", 0);
        test.btn0 = (RectTransform)btn0.transform;
        test.btn0img = Hidden(Img("btn0img", btn0.transform));
        // The hold pad has only press and release triggers, no Button.
        test.holdonbtn = Pressable(Node("holdonbtn", game), test).rectTransform;
        test.correctpanel = Hidden(Img("correctpanel", game));
    }

    // The target sequences (imglist1, imglist2; imglist3 for a third, never used), the digit btn and the press button.
    static void BuildRVP()
    {
        var test = TestScene<RVPGameController>("RVPTest");
        var game = test.GamePanel.transform;
        var lists = new Image[3][];
        for (int l = 0; l < 3; l++)
        {
            lists[l] = new Image[3];
            // These are named imglist1[0]..imglist3[2], three Images per list.
            for (int k = 0; k < 3; k++) lists[l][k] = Hidden(Img("imglist" + (l + 1) + "[" + k + "]", game));
        }
        (test.imglist1, test.imglist2, test.imglist3) = (lists[0], lists[1], lists[2]);
        test.btn = Img("btn", game);
        // No field keeps this object; only its triggers reach the controller.
        Pressable(Node("press", game), test);
    }
}
