/*
 * Runs a two-block picture recognition memory test. In each block, twelve pictures are shown one
 * at a time, and then each is tested as a forced choice between it and its unseen pair partner.
 * StartTest walks questionlist, builds each block with CreatQuestion and runs it through
 * ShowQuestion. ShowQuestion plays the study sequence and then drives ShowSingleQuestion once per
 * choice. Each choice waits for choosed to be set outside this class, scores the pick and adds to
 * the shared counters correctnumber, correcttime and assessquenumber. After the last block those
 * counters become a rate, a score of up to 150 and a mean time, passed to UploadAssessmentData
 * with every block's answers.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class PRMGameController : AssessmentTest
{
    /// <summary>
    /// Milliseconds each study picture stays up. It is written into each choice record and added to
    /// the elapsed-time estimate after each response, while the study wait itself is a separate 3.0
    /// second literal.
    /// </summary>
    private const int displayduration = 3000;
    private const int choicenumber = 12;
    /// <summary>
    /// Size of the pool given to CreatRandomList; a pool value p selects the stimulus pair p*2+1
    /// and p*2+2.
    /// </summary>
    private const int picturenumber = 18;

    int problem;
    int choice;
    int presentationorder;
    string correctlocation;
    int correctstimulus;
    int distractorstimulus;
    string correct;
    int choiceduration;
    int timesincepresentation;
    public Image centerimg;
    public Image centerpanel;
    public Image btn1, btn2;
    public GameObject btnobj1, btnobj2;
    public Image correctpanel;
    /// <summary>
    /// Two blocks of twelve choices; the progress bar divides by this.
    /// </summary>
    int totalquenumber = choicenumber*2;
    /// <summary>
    /// Running estimate, in ms, of the time since the picture now being tested was first displayed.
    /// </summary>
    float sincereactiontime = 0;
    /// <summary>
    /// One entry per block. The value is passed as mode, which CreatQuestion does not read, so both
    /// blocks are built the same way.
    /// </summary>
    List<int> questionlist = new List<int>() { 1, 1 };

    public override JsonData CreatQuestion(int index, int mode)
    {
        JsonData pagedata = new JsonData();
        pagedata["problem"] = index;
        pagedata["question"] = new JsonData();

        List<int> pictures= CreatRandomList(picturenumber, choicenumber);
        for (int i = 0; i < choicenumber; i++)
        {   
            JsonData choice_Data = new JsonData();
            choice_Data["choice"] = i + 1;
            choice_Data["displayduration"] = displayduration;
            // Choice 1 gets order 12 and choice 12 gets order 1, matching ShowQuestion, which
            // displays the list from its last entry backwards.
            choice_Data["presentationorder"] = choicenumber-i;
            // Random.Range with int bounds excludes the maximum, so this is 1 or 2. Example:
            // pictures[i] = 5 and tpcorrect = 2 give correct 12 and distractor 11, so the two
            // options are always different members of one pair.
            int tpcorrect = Random.Range(1, 3);
            choice_Data["correctstimulus"] = pictures[i] * 2 + tpcorrect;
            int tpdis = tpcorrect == 1 ? 2 : 1;
            choice_Data["distractorstimulus"] = pictures[i] * 2 + tpdis;
            int loc= Random.Range(1, 3);
            choice_Data["correctlocation"] = loc == 1 ? "left" : "right";
            pagedata["question"].Add(choice_Data);
        }
        return pagedata;
    }

    public override void SpecialSceneInit()
    {
        SceneManager.GetInstance().curscenename = "PRMTest";
        AssessmentID = "1006";
        Assessmentname = "PRM图案识别记忆";

        btnobj1.GetComponent<Image>().sprite = Global.LoadSprite("Assessment/prmframe");
        btnobj2.GetComponent<Image>().sprite = Global.LoadSprite("Assessment/prmframe");
        centerpanel.sprite = Global.LoadSprite("Assessment/prmframe");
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
                default:
                    uicontroller.qtext.text = "记住图片，选择出现过的图片";
                    break;
            }
            // Block 1 gets the start countdown and later blocks a next-stage countdown, each three
            // one-second steps.
            if (blockindex==1)
            {
                uicontroller.Result.gameObject.SetActive(true);
                uicontroller.Result.text = "即将开始，时间：3s";
                yield return new WaitForSeconds(1.0f);
                uicontroller.Result.text = "即将开始，时间：2s";
                yield return new WaitForSeconds(1.0f);
                uicontroller.Result.text = "即将开始，时间：1s";
                yield return new WaitForSeconds(1.0f);
                uicontroller.Result.gameObject.SetActive(false);
            }else
            {
                uicontroller.Result.gameObject.SetActive(true);
                uicontroller.Result.text = "即将进入下一阶段，时间：3s";
                yield return new WaitForSeconds(1.0f);
                uicontroller.Result.text = "即将进入下一阶段，时间：2s";
                yield return new WaitForSeconds(1.0f);
                uicontroller.Result.text = "即将进入下一阶段，时间：1s";
                yield return new WaitForSeconds(1.0f);
                uicontroller.Result.gameObject.SetActive(false);
            }
            uicontroller.qtext.gameObject.SetActive(false);
            GamePanel.SetActive(true);
            CurrentQuestion = CreatQuestion(blockindex, questionlist[blockindex - 1]);
            yield return StartCoroutine(ShowQuestion(CurrentQuestion));
            GamePanel.SetActive(false);
        }
        testendtime = Global.ComTime();
        durationtime = testendtime - teststarttime;
        // assessquenumber counts every answered choice across both blocks.
        correctrate = (float)correctnumber / (float)assessquenumber;
        score = 150 * correctrate;
        // correcttime sums reaction times in ms, so dividing by 1000 gives seconds per correct
        // answer; with no correct answers the result is 0 instead of a division by zero.
        averagetime = correctnumber > 0 ? correcttime / 1000 / correctnumber : 0;

        JsonData payloaddata = new JsonData();
        payloaddata["assessmentid"] = AssessmentID;
        payloaddata["answerlist"] = new JsonData();
        for (int i = 0; i < AnswerList.Count; i++)
        {
            payloaddata["answerlist"].Add(AnswerList[i]);
        }
        payloaddata["teststarttime"] = teststarttime;
        payloaddata["testendtime"] = testendtime;
        payloaddata["durationtime"] = durationtime;
        payloaddata["gender"] = PlayerPrefs.GetString("AssessTesterGender");
        payloaddata["age"] = PlayerPrefs.GetInt("AssessTesterAges");
        payloaddata["Assessmentname"] = Assessmentname;
        payloaddata["correctrate"] = correctrate;
        payloaddata["averagetime"] = averagetime;
        payloaddata["score"] = score;
        UploadAssessmentData(payloaddata);

        uicontroller.ResultShow(score, averagetime, correctrate, totalquenumber);
        yield return null;
    }

    IEnumerator ShowQuestion(JsonData data)
    {
        problem = (int)data["problem"];
        CurrentAnswer = new JsonData();
        CurrentAnswer["problem"] = data["problem"];
        CurrentAnswer["question"] = new JsonData();

        uicontroller.qtext.gameObject.SetActive(true);
        uicontroller.qtext.text = "记住图片";
        centerpanel.gameObject.SetActive(true);
        // Study phase: iterating from the last entry makes the display order equal each choice's
        // presentationorder.
        for (int i = data["question"].Count - 1; i >= 0; i--)
        {
            centerimg.sprite = Global.LoadSprite("Assessment/prm"+(int)data["question"][i]["correctstimulus"]);
            yield return new WaitForSeconds(3.0f);
        }
        centerpanel.gameObject.SetActive(false);
        uicontroller.qtext.text = "选择出现过的图片";
        yield return new WaitForSeconds(2.0f);

        // Reset per block; after the choices, whatever RecordOperate gathered here is copied into
        // CurrentAnswer.
        operatejson = new JsonData();
        bonus = 0;
        bool finished = false;
        int n = 0;
        // Starts at 2000 ms for the two-second pause above, already elapsed since the last study
        // picture.
        sincereactiontime = 2000;
        while (!finished)
        {
            // Choices are tested in list order, so choice 1, the last picture studied, comes
            // first.
            yield return StartCoroutine(ShowSingleQuestion(data["question"][n]));
            n++;
            if (n>=data["question"].Count)
            {
                finished = true;
            }
            curquenumber++;
            // curquenumber is not reset here between blocks, so the bar fills over all 24 choices.
            uicontroller.ProcessImg.fillAmount = curquenumber * 1.0f / totalquenumber;
            yield return null;
        }
        for (int i = 0; i < operatejson.Count; i++)
        {
            CurrentAnswer["question"].Add(operatejson[i]);
        }
        AnswerList.Add(CurrentAnswer);
        uicontroller.qtext.gameObject.SetActive(false);
    }

    public override IEnumerator ShowSingleQuestion(JsonData data)
    {
        choice = (int)data["choice"];
        presentationorder = (int)data["presentationorder"];
        correct = string.Empty;
        choiceduration = 0;
        correctlocation= data["correctlocation"].ToString();
        correctstimulus= (int)data["correctstimulus"];
        distractorstimulus= (int)data["distractorstimulus"];

        btnobj1.SetActive(true);
        btnobj2.SetActive(true);
        // btn1 is the left slot: it gets the correct picture when correctlocation is left,
        // otherwise the distractor.
        if (correctlocation== "left")
        {
            btn1.sprite = Global.LoadSprite("Assessment/prm"+correctstimulus);
            btn2.sprite = Global.LoadSprite("Assessment/prm"+distractorstimulus);
        }else
        {
            btn1.sprite = Global.LoadSprite("Assessment/prm" + distractorstimulus);
            btn2.sprite = Global.LoadSprite("Assessment/prm" + correctstimulus);
        }

        // choosed stays 0 until a press is recorded elsewhere; the scoring below reads 1 as the
        // left button and 2 as the right.
        choosed = 0;
        reactiontime = 0;
        while (choosed == 0)
        {
            reactiontime += Time.deltaTime * 1000;
            sincereactiontime += Time.deltaTime * 1000;
            yield return null;
        }
        choiceduration = (int)reactiontime;
        // Adds one display slot, because each later test item was studied 3000 ms earlier.
        // Example: a first response after 800 ms gives 2000 + 800 + 3000 = 5800; with the 100 ms
        // feedback and a 600 ms second response, the next item gets 5800 + 100 + 600 + 3000 =
        // 9500.
        sincereactiontime += displayduration;
        timesincepresentation = (int)sincereactiontime;
        // Any value of choosed other than 1 or 2 leaves correct empty, which is shown and counted
        // as wrong below.
        if (choosed==1)
        {
            if (correctlocation=="left")
            {
                correct = "yes";
            }else
            {
                correct = "no";
            }
        }else if (choosed == 2)
        {
            if (correctlocation == "right")
            {
                correct = "yes";
            }
            else
            {
                correct = "no";
            }
        }
        
        //correct 对错、choiceduration 反应时

        correctpanel.gameObject.SetActive(true);
        if (correct=="yes")
        {
            correctpanel.sprite = Global.LoadSprite("Assessment/dmsright");
            correctnumber++;
            correcttime+= reactiontime;
        }else
        {
            correctpanel.sprite = Global.LoadSprite("Assessment/dmswrong");
        }
        assessquenumber ++;

        // Results are added to the choice entry taken from the block's question data before
        // RecordOperate stores it.
        data["correct"] = correct;
        data["choiceduration"] = choiceduration;
        data["timesincepresentation"] = timesincepresentation;
        
        RecordOperate(data);

        yield return new WaitForSeconds(0.1f);
        // Accounts for the 0.1 second feedback wait in the elapsed-time estimate.
        sincereactiontime += 100;
        btnobj1.SetActive(false);
        btnobj2.SetActive(false);
        correctpanel.gameObject.SetActive(false);
        yield return null;
    }
}
