/*
 * Runs a spatial recognition memory test on a 5-by-10 grid. Flags appear one at a time on several
 * cells, then each cell is shown again beside a distractor, and a choice counts as correct when
 * choosed is 1. StartTest plays four blocks, building each with CreatQuestion just before
 * ShowQuestion presents the flags and calls ShowSingleQuestion once per choice. CreatQuestion
 * stores presentationmode in a field the other two methods read, so that order must hold. Results
 * are scored, uploaded and displayed after the last block.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems; 
using System.Collections;
using System.Collections.Generic;  
using LitJson;
using System;

public class SRMGameController : AssessmentTest
{
    /// <summary>
    /// Each flag is shown for this many ms in the presentation phase, matching ShowQuestion's
    /// three-second waits.
    /// </summary>
    const int displayduration = 3000;
    const int delayquestionshow = 5000;
    /// <summary>
    /// Matches the 2.1 s wait before each choice in ShowQuestion and feeds the
    /// timesincepresentation estimates.
    /// </summary>
    const int durationquestionshow = 2100;

    int problem;
    int choice;
    int presentationorder;
    string presentationmode;
    int correctlocation;
    int distractorlocation;
    string correct;
    int choiceduration;
    /// <summary>
    /// Running estimate, in ms, of how long ago the tested flag was shown; it carries over from one
    /// choice to the next within a block.
    /// </summary>
    int timesincepresentation;

    public RectTransform btnp, btnn;
    public Image btnpimg, btnnimg;
    public RectTransform star1, star2, star3;

    /// <summary>
    /// Used only in random mode: an offset for the current choice, computed from its presentation
    /// order and index.
    /// </summary>
    int diff;

    bool done;

    List<int> targetlocations = new List<int>();

    /// <summary>
    /// Every mode uses five choices and draws 13 cells. Pair (2i, 2i+1) becomes choice i's correct
    /// and distractor cells, and the last three cells hold the stars.
    /// </summary>
    public override JsonData CreatQuestion(int index, int mode)
    {
        JsonData question = new JsonData();

        question["problem"] = index;

        int choicenumber = 0;
        switch(mode)
        {
            case 1:
                choicenumber = 5;
                presentationmode = "order";
                break;
            case 2:
                choicenumber = 5;
                presentationmode = "reverse";
                break;
            case 3:
                choicenumber = 5;
                presentationmode = "random";
                break;
        }

        int clength = choicenumber * 2+3;
        question["stimulus"] = new JsonData();
        List<int> corners = new List<int>() { 0, 4, 45, 49 };
        List<int> locationslist = CreatRandomList(50, clength, corners);
        for (int i = 0; i < locationslist.Count;i++)
        {
            question["stimulus"].Add(locationslist[i]);
        }

        List<int> randomorder = CreatRandomList(choicenumber, choicenumber);
        question["order"] = new JsonData();
        for (int i = 0; i < randomorder.Count; i++)
        {
            question["order"].Add(randomorder[i]);
        }
        
        question["question"] = new JsonData();
        for (int i=0;i < choicenumber; i++)
        {
            JsonData choicedata = new JsonData();
            choicedata["choice"] = i + 1;

            choicedata["displayduration"] = displayduration;
            // presentationorder is the 1-based step at which choice i is shown. It is i+1 in order
            // mode, 5 - i in reverse mode, and i's position in randomorder plus 1 in random mode.
            // If randomorder were [3,0,4,1,2], choice 0 would get order 2.
            if (presentationmode=="order")
            {
                choicedata["presentationorder"] = i + 1;
            }
            else if (presentationmode=="reverse")
            {
                choicedata["presentationorder"] = choicenumber - i;
            }
            else if (presentationmode=="random")
            {
                choicedata["presentationorder"] = randomorder.IndexOf(i) + 1;
            }

            correctlocation = locationslist[i*2];
            choicedata["correctlocation"] = correctlocation;
            distractorlocation = locationslist[i*2+1];
            choicedata["distractorlocation"] = distractorlocation;

            question["question"].Add(choicedata);
        }

        return question;
    }

    public override void SpecialSceneInit()
    {
        SceneManager.GetInstance().curscenename = "SRMTest";

        AssessmentID = "1009";
        Assessmentname = "SRM空间识别记忆";
        uicontroller.assesst.text = "SRM 测试结果";

        // The modes play reverse, order, random and reverse in turn; 20 is four blocks of five
        // choices.
        questionlist = new List<int>() { 2,1,3,2 };
        totalquenumber = 20;

        btnpimg.sprite = Global.LoadSprite("Assessment/srmflag");
        btnnimg.sprite = Global.LoadSprite("Assessment/srmflag");

        star1.GetComponent<Image>().sprite = Global.LoadSprite("Assessment/srmstar1");
        star2.GetComponent<Image>().sprite = Global.LoadSprite("Assessment/srmstar2");
        star3.GetComponent<Image>().sprite = Global.LoadSprite("Assessment/srmstar3");

        // Each star is anchored ±dp2px(8) around Tran's centre, a 16 dp box expressed as fractions
        // of Tran's width and height.
        star1.anchorMax = new Vector2(0.5f + Global.dp2px(8) / Tran.rect.width, 0.5f + Global.dp2px(8) / Tran.rect.height);
        star1.anchorMin = new Vector2(0.5f - Global.dp2px(8) / Tran.rect.width, 0.5f - Global.dp2px(8) / Tran.rect.height);
        star2.anchorMax = new Vector2(0.5f + Global.dp2px(8) / Tran.rect.width, 0.5f + Global.dp2px(8) / Tran.rect.height);
        star2.anchorMin = new Vector2(0.5f - Global.dp2px(8) / Tran.rect.width, 0.5f - Global.dp2px(8) / Tran.rect.height);
        star3.anchorMax = new Vector2(0.5f + Global.dp2px(8) / Tran.rect.width, 0.5f + Global.dp2px(8) / Tran.rect.height);
        star3.anchorMin = new Vector2(0.5f - Global.dp2px(8) / Tran.rect.width, 0.5f - Global.dp2px(8) / Tran.rect.height);
    }

    public override IEnumerator StartTest()
    {
        teststarttime = Global.ComTime();

        uicontroller.qtext.gameObject.SetActive(false);
        for (int i = 0; i < questionlist.Count; i++)
        {
            blockindex = i + 1;

            uicontroller.qtext.gameObject.SetActive(true);
            switch (blockindex)
            {
                case 1:
                    uicontroller.qtext.text = "记住小旗的位置，点击之前出现过的小旗";
                    break;
                case 2:
                    uicontroller.qtext.text = "记住小旗的位置，点击之前出现过的小旗";
                    break;
                case 3:
                    uicontroller.qtext.text = "记住小旗的位置，点击之前出现过的小旗";
                    break;
                case 4:
                    uicontroller.qtext.text = "记住小旗的位置，点击之前出现过的小旗";
                    break;
            }

            if (blockindex == 1)
            {
                uicontroller.Result.gameObject.SetActive(true);
                uicontroller.Result.text = "即将开始，时间：3s";
                yield return new WaitForSeconds(1);
                uicontroller.Result.text = "即将开始，时间：2s";
                yield return new WaitForSeconds(1);
                uicontroller.Result.text = "即将开始，时间：1s";
                yield return new WaitForSeconds(1);
                uicontroller.Result.gameObject.SetActive(false);
            }
            else
            {
                uicontroller.Result.gameObject.SetActive(true);
                uicontroller.Result.text = "即将进入下一阶段，时间：3s";
                yield return new WaitForSeconds(1);
                uicontroller.Result.text = "即将进入下一阶段，时间：2s";
                yield return new WaitForSeconds(1);
                uicontroller.Result.text = "即将进入下一阶段，时间：1s";
                yield return new WaitForSeconds(1);
                uicontroller.Result.gameObject.SetActive(false);
            }

            uicontroller.qtext.gameObject.SetActive(false);

            GamePanel.SetActive(true);
            // presentationmode is set here for this block, so ShowQuestion must follow it
            // directly.
            CurrentQuestion = CreatQuestion(blockindex, questionlist[blockindex - 1]);
            yield return StartCoroutine(ShowQuestion(CurrentQuestion));
            GamePanel.SetActive(false);
        }

        testendtime = Global.ComTime();
        durationtime = testendtime - teststarttime;

        // assessquenumber grows by one per choice; 16 correct out of 20 give correctrate 0.8 and
        // score 120. averagetime converts summed milliseconds into seconds per correct choice and
        // is 0 when nothing was correct.
        correctrate = correctnumber * 1.0f / assessquenumber;
        score = 150f * correctrate;
        averagetime = correctnumber > 0 ? correcttime * 1.0f / 1000 / correctnumber : 0;

        JsonData payloaddata = new JsonData();
        payloaddata["assessmentid"] = AssessmentID;
        payloaddata["answerlist"] = new JsonData();
        for (int i=0;i<AnswerList.Count;i++)
        {
            payloaddata["answerlist"].Add(AnswerList[i]);
        }
        payloaddata["teststarttime"] = teststarttime;
        payloaddata["testendtime"] = testendtime;
        payloaddata["durationtime"] = durationtime;
        payloaddata["gender"] = PlayerPrefs.GetString("AssessTesterGender");
        payloaddata["age"] = PlayerPrefs.GetInt("AssessTesterAges");
        payloaddata["Assessmentname"] = Assessmentname;
        payloaddata["score"] = score;
        UploadAssessmentData(payloaddata);

        uicontroller.ResultShow(score, averagetime, correctrate, totalquenumber);

        yield return null;
    }

    public override IEnumerator ShowQuestion(JsonData data)
    {
        GamePanel.SetActive(true);

        problem = (int)data["problem"];

        CurrentAnswer = new JsonData();
        CurrentAnswer["problem"] = data["problem"];
        CurrentAnswer["question"] = new JsonData();

        int count = data["stimulus"].Count;

        star1.gameObject.SetActive(true);
        star2.gameObject.SetActive(true);
        star3.gameObject.SetActive(true);

        // The last three stimulus cells are the star positions, and the stars stay visible for the
        // whole block.
        SetPosition(star1, (int)data["stimulus"][count-3]);
        SetPosition(star2, (int)data["stimulus"][count - 2]);
        SetPosition(star3, (int)data["stimulus"][count - 1]);

        btnp.gameObject.SetActive(true);
        btnn.gameObject.SetActive(false);

        if (presentationmode == "reverse")
        {
            for (int i = data["question"].Count - 1; i >= 0; i--)
            {
                SetPosition(btnp, (int)data["question"][i]["correctlocation"]);
                yield return new WaitForSeconds(3);
            }
        }
        else if (presentationmode == "order")
        {
            for (int i = 0; i < data["question"].Count; i++)
            {
                SetPosition(btnp, (int)data["question"][i]["correctlocation"]);
                yield return new WaitForSeconds(3);
            }
        }
        else if (presentationmode == "random")
        {
            // Random mode shows choice order[i] at step i, which is consistent with
            // presentationorder = IndexOf + 1.
            for (int i = 0; i < data["order"].Count; i++)
            {
                SetPosition(btnp, (int)data["question"][(int)data["order"][i]]["correctlocation"]);
                yield return new WaitForSeconds(3);
            }
        }

        btnp.gameObject.SetActive(false);
        uicontroller.qtext.gameObject.SetActive(true);
        uicontroller.qtext.text = "点击之前出现过的小旗";

        yield return new WaitForSeconds(3);

        uicontroller.qtext.gameObject.SetActive(false);
        operatejson = new JsonData();

        // Starting values before the first choice are 5100 ms for reverse, 20100 ms for order and
        // 0 for random; ShowSingleQuestion adds to them per choice.
        if (presentationmode == "reverse")
        {
            timesincepresentation = displayduration + durationquestionshow;
        }
        else if (presentationmode == "order")
        {
            timesincepresentation = 6 * displayduration + durationquestionshow;
        }
        else if (presentationmode == "random")
        {
            timesincepresentation = 0;
        }

        bool finished = false;
        int questionindex = 0;
        diff = 0;
        // Choices are tested in choice order 1 to 5, whatever order they were shown in.
        while (!finished)
        {
            yield return new WaitForSeconds(2.1f);

            // For the first choice (questionindex 0) shown at step 2, diff is (5 - 1 + 1) * 3000 +
            // 0 = 15000 ms.
            diff = (data["order"].Count - ((int)data["question"][questionindex]["presentationorder"] - 1) + 1) * displayduration + questionindex * durationquestionshow;
            yield return StartCoroutine(ShowSingleQuestion(data["question"][questionindex]));

            questionindex++;
            if (questionindex >= data["question"].Count)
            {
                finished = true;
            }

            curquenumber++;
            uicontroller.ProcessImg.fillAmount = curquenumber * 1.0f / totalquenumber;

            yield return null;
        }

        for (int i = 0; i < operatejson.Count; i++)
        {
            CurrentAnswer["question"].Add(operatejson[i]);
        }

        star1.gameObject.SetActive(false);
        star2.gameObject.SetActive(false);
        star3.gameObject.SetActive(false);

        AnswerList.Add(CurrentAnswer);

        GamePanel.SetActive(false);
    }

    /// <summary>
    /// Shows the correct and distractor flags, times the wait in ms until choosed becomes nonzero,
    /// then records the result: 1 is correct and any other value is wrong.
    /// </summary>
    public override IEnumerator ShowSingleQuestion(JsonData data)
    {
        choice = (int)data["choice"];
        presentationorder = (int)data["presentationorder"];
        correctlocation = (int)data["correctlocation"];
        distractorlocation = (int)data["distractorlocation"];

        btnp.gameObject.SetActive(true);
        btnn.gameObject.SetActive(true);

        SetPosition(btnp, correctlocation);
        SetPosition(btnn, distractorlocation);

        correct = string.Empty;
        choosed = 0;

        reactiontime = 0;
        
        done = false;
        while (choosed == 0)
        {
            reactiontime += Time.deltaTime * 1000;
            yield return null;
        }

        btnp.gameObject.SetActive(false);
        btnn.gameObject.SetActive(false);

        choiceduration = (int)reactiontime;
        // Reverse mode adds the choice time plus 3000, order mode the choice time minus 900,
        // random mode the choice time plus diff. With 1000 ms choices, reverse records 9100 then
        // 13100, and order records 20200 then 20300.
        if (presentationmode == "reverse")
        {
            timesincepresentation += choiceduration + displayduration;
        }
        else if (presentationmode == "order")
        {
            timesincepresentation += choiceduration - 900;
        }
        else if (presentationmode == "random")
        {
            timesincepresentation += choiceduration + diff;
        }

        if (choosed == 1)
        {
            correct = "yes";
            correctnumber++;
            correcttime += reactiontime;
        }
        else
        {
            correct = "no";
        }

        assessquenumber++;

        data["correct"] = correct;
        data["choiceduration"] = choiceduration;
        data["timesincepresentation"] = timesincepresentation;
        // diff is removed after recording, so in random mode the carried value holds only the
        // summed choice times: a 1000 ms choice with diff 15000 records 16000 and keeps 1000.
        if (presentationmode == "random")
        {
            timesincepresentation -= diff;
        }

        RecordOperate(data);

        yield return null;
    }

    /// <summary>
    /// Maps cells 0 to 49 onto a 5-column, 10-row grid centred on Tran. Column pos % 5 sets x from
    /// -2 to 2 fifths of the width, and row pos / 5 (integer division) sets y from 4.5 tenths of
    /// the height at the top to -4.5 at the bottom. Cell 12 lands at x 0, y 2.5 tenths.
    /// </summary>
    void SetPosition(RectTransform tr, int pos)
    {
        tr.anchoredPosition = new Vector2((pos % 5 - 2) * Tran.rect.width / 5f, (4.5f - pos / 5) * Tran.rect.height / 10f );
    }
}
