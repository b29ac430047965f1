// The host's scenes for the PASS assessments: the test scene with each controller's objects under GamePanel.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void RegisterPass()
    {
        Engine.RegisterScene("PassNumberMatchTest", BuildPassNumberMatch);
        Engine.RegisterScene("PassExpressiveAttentionTest", BuildPassExpressiveAttention);
        Engine.RegisterScene("PassNumberDetectionTest", BuildPassNumberDetection);
        Engine.RegisterScene("PassReceptiveAttentionTest", BuildPassReceptiveAttention);
    }

    // PNM: six number buttons, each an Image with a child Text; a click calls Press(its Image). GamePanel starts shown:
    // SpecialSceneInit reaches the Texts through GetComponentInChildren, which finds only active objects.
    static void BuildPassNumberMatch()
    {
        var test = TestScene<PassNumberMatchController>("PassNumberMatchTest");
        test.GamePanel.SetActive(true);
        for (int i = 0; i < 6; i++)
        {
            var image = Img("btnlist[" + i + "]", test.GamePanel.transform);
            var button = Add<Button>(image.gameObject);
            // Press gets the button's Image, not the Button kept in btnlist.
            button.onClick.AddPersistentListener(test, "Press", image);
            // No field keeps this label, so it is reached only through the button's children.
            Txt("Text", image.transform);
            test.btnlist.Add(button);
        }
    }

    // PEA: the question image (the colour patch) and text, the four colour-name buttons calling Choose(0..3).
    static void BuildPassExpressiveAttention()
    {
        var test = TestScene<PassExpressiveAttentionController>("PassExpressiveAttentionTest");
        var game = test.GamePanel.transform;
        test.queImage = Img("queImage", game);
        test.queText = Txt("queText", test.queImage.transform);
        // Choose gets 0 to 3, the index of the button; btntext[i] is that button's label.
        for (int i = 0; i < 4; i++)
            test.btntext.Add(Txt("btntext[" + i + "]", Btn("btn[" + i + "]", game, test, "Choose", i).transform));
    }

    // PFN: the question image and text (in the bold or the normal font), the yes/no buttons.
    static void BuildPassNumberDetection()
    {
        var test = TestScene<PassNumberDetectionController>("PassNumberDetectionTest");
        (test.queImage, test.queText) = YesNoQuestion(test, test.btnimg, test.btntext);
        test.fontbold = new Font { name = "fontbold" };
        test.fontnormal = new Font { name = "fontnormal" };
    }

    // PRA: the question image and the letter pair, the yes/no buttons.
    static void BuildPassReceptiveAttention()
    {
        var test = TestScene<PassReceptiveAttentionController>("PassReceptiveAttentionTest");
        (test.queImage, test.queText) = YesNoQuestion(test, test.btnimg, test.btntext);
    }

    // The question image with its text, and two buttons (btnimg[i] holding btntext[i]) calling Choose(0) yes and Choose(1) no.
    static (Image, Text) YesNoQuestion(AssessmentTest test, List<Image> btnimg, List<Text> btntext)
    {
        // btnimg and btntext are filled in place, so the caller's lists must already exist. Index
        // 0 is yes and 1 is no.
        var game = test.GamePanel.transform;
        // queImage is made before the buttons, so it precedes them among GamePanel's children.
        var image = Img("queImage", game);
        for (int i = 0; i < 2; i++)
        {
            var button = Btn("btnimg[" + i + "]", game, test, "Choose", i);
            btnimg.Add(button.image);
            btntext.Add(Txt("btntext[" + i + "]", button.transform));
        }
        return (image, Txt("queText", image.transform));
    }
}
