/*
 * Runs a three-block colour-word test of forty items each: name the shown word, name a swatch's
 * colour, then name the ink of a word that never names its own ink. StartTest asks CreatQuestion
 * for each block's random index sequences, encoded as strings, and runs them through ShowQuestion.
 * ShowQuestion hands its single question entry to ShowSingleQuestion. That coroutine decodes the
 * strings, shows items one by one, waits for choosed to be set by a button elsewhere and updates
 * the overall and per-mode counters. The totals become rates and mean times passed to
 * UploadAssessmentData with all answers.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class PassExpressiveAttentionController : AssessmentTest
{
    /// <summary>
    /// Pause in seconds after each block's question entry; zero adds no timed delay.
    /// </summary>
    private const int spacetime = 0;
    /// <summary>
    /// Items per block; also the divisor for each per-mode correct rate.
    /// </summary>
    private const int quenumber = 40;
    /// <summary>
    /// Number of answer buttons; every index sequence is reduced modulo this into 0..3.
    /// </summary>
    private const int choicenumber = 4;
    int problemnumber;
    string assessed;
    string assessmode;
    string textorder;
    string colororder;
    string answerorder;
    string questiontext;
    string questioncolor;
    string choicetext;

    int choiceduration;
    int choiceindex;
    int durationtolastresponse;
    string operatecorrect;
    /// <summary>
    /// Milliseconds spent waiting for responses in the current block, summed over its items.
    /// </summary>
    float tolastresponse = 0;

    /// <summary>
    /// colorstore and textstore are paired by index, so index k is both a displayed ink and the
    /// button word naming it; answers are compared as these indices.
    /// </summary>
    Color32[] colorstore = new Color32[] { new Color32(236, 77, 94, 255), new Color32(247, 175, 33, 255), new Color32(34, 166, 222, 255), new Color32(58, 177, 75, 255) };
    string[] textstore = new string[] { "红", "黄", "蓝", "绿" };
    /// <summary>
    /// Labelled textstore[i] in order, so button i carries the word for index i.
    /// </summary>
    public List<Text> btntext = new List<Text>();
    public Image queImage;
    public Text queText;
    List<int> textlist = new List<int>();
    List<int> colorlist = new List<int>();
    /// <summary>
    /// Per-mode statistics count only correct answers; their times are whole milliseconds.
    /// </summary>
    float textcorrectrate;
    int textcorrectcount = 0;
    int textcorrecttime = 0;
    int textaveragetime;
    float colorcorrectrate;
    int colorcorrectcount = 0;
    int colorcorrecttime = 0;
    int coloraveragetime;
    float mixturecorrectrate;
    int mixturecorrectcount = 0;
    int mixturecorrecttime = 0;
    int mixtureaveragetime;


    public override JsonData CreatQuestion(int index,int mode)
    {
        JsonData data = new JsonData();
        data["problemnumber"] = index;
        // Only block index 3 and above is marked assessed yes; the flag is copied into the block's
        // answer record.
        if (index<3)
        {
            assessed = "no";
        }else
        {
            assessed = "yes";
        }
        data["assessed"] = assessed;
        switch (mode)
        {
            case 1:
                assessmode = "text";
                // Each of the 40 values is reduced to a word index 0..3; in text mode the answer
                // sequence is the word sequence itself.
                textlist = CreatRandomList(quenumber, quenumber);
                for (int i = 0; i < textlist.Count; i++)
                {
                    textlist[i] = textlist[i] % choicenumber;

                }
                textorder = Global.ArrayToString(textlist);
                // none marks the sequence a mode does not use; ShowSingleQuestion only indexes the
                // lists its mode reads.
                colororder = "none";
                answerorder = textorder;

                break;
            case 2:
                assessmode = "color";
                textorder = "none";
                colorlist = CreatRandomList(quenumber, quenumber);
                for (int i = 0; i < colorlist.Count; i++)
                {
                    colorlist[i] = colorlist[i] % choicenumber;
                }
                colororder = Global.ArrayToString(colorlist);
                answerorder = colororder;
                break;
            case 3:
                assessmode = "mixture";
                colorlist = CreatRandomList(quenumber, quenumber);
                // textlist is a field, so it is cleared of values left by an earlier text block
                // before being refilled.
                textlist.Clear();
                for (int i = 0; i < colorlist.Count; i++)
                {
                    colorlist[i] = colorlist[i] % choicenumber;
                    // Random.Range(0, 3) gives 0, 1 or 2; bumping values at or above the ink index
                    // skips it, so the word names one of the other three colours. Example: ink 1
                    // with draw 1 gives word 2, while draw 0 stays 0.
                    int textindex = Random.Range(0, 3);
                    if (textindex >= colorlist[i])
                    {
                        textindex++;
                    }
                    textlist.Add(textindex);
                }
                textorder = Global.ArrayToString(textlist);
                colororder = Global.ArrayToString(colorlist);
                // In mixture mode the expected answer is the ink, not the word.
                answerorder = colororder;
                break;
        }
        JsonData questiondata = new JsonData();
        questiondata["textorder"] = textorder;
        questiondata["colororder"] = colororder;
        questiondata["answerorder"] = answerorder;
        data["assessmode"] = assessmode;
        data["quenumber"] = quenumber;
        data["choicenumber"] = choicenumber;
        data["question"] = new JsonData();
        // The whole 40-item sequence is one entry, so ShowQuestion's loop runs once per block.
        data["question"].Add(questiondata);
        return data;
    }

    public override void SpecialSceneInit()
    {
        SceneManager.GetInstance().curscenename = "ExpressiveAttentionTest";
        AssessmentID = "1014";
        Assessmentname = "PASS表达性注意";
        for (int i = 0; i < btntext.Count; i++)
        {
            btntext[i].fontSize = (int)Global.dp2px(23);
            btntext[i].text = textstore[i];
        }
        queText.fontSize=(int)Global.dp2px(30);
        queImage.sprite = Global.LoadSprite("Assessment/passeastumuls");
        totalquenumber = 20 * 6;
        // Entry i is the mode for block i+1: text, colour, mixture.
        questionlist = new List<int>() { 1, 2, 3 };
    }

    public override IEnumerator StartTest()
    {
        teststarttime = Global.ComTime();
        uicontroller.qtext.gameObject.SetActive(false);
        for (int i = 0; i < questionlist.Count; i++)
        {
            blockindex = i + 1;
            uicontroller.qtext.gameObject.SetActive(true);
            if (blockindex == 1)
            {
                uicontroller.qtext.text = "选出与顶部文字相同的文字";
            }
            else if (blockindex == 2)
            {
                uicontroller.qtext.text = "选出能正确表达图片颜色的文字";
            }
            else if (blockindex == 3)
            {
                uicontroller.qtext.text = "选出与顶部字体颜色对应的文字";
            }
            if (blockindex == 1)
            {
                uicontroller.Result.gameObject.SetActive(true);
                uicontroller.Result.text = "即将开始，时间：3s";
                yield return new WaitForSeconds(1.0f);
                uicontroller.Result.text = "即将开始，时间：2s";
                yield return new WaitForSeconds(1.0f);
                uicontroller.Result.text = "即将开始，时间：1s";
                yield return new WaitForSeconds(1.0f);
                uicontroller.Result.gameObject.SetActive(false);
            }
            else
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
            CurrentQuestion = CreatQuestion( blockindex, questionlist[blockindex - 1]);
            yield return StartCoroutine(ShowQuestion(CurrentQuestion));
            GamePanel.SetActive(false);
        }
        testendtime = Global.ComTime();
        durationtime = testendtime - teststarttime;
        // The overall rate pools all three blocks, including those marked assessed no.
        correctrate = (float)correctnumber / (float)assessquenumber;
        score = 150 * correctrate;
        // The overall mean divides ms by 1000 and reports seconds, while the per-mode means below
        // stay in milliseconds.
        averagetime = correctnumber > 0 ? correcttime / 1000 / correctnumber : 0;
        // Per-mode rates divide by the fixed 40 items of a block, not by answers given.
        textcorrectrate = (float)textcorrectcount / (float)quenumber;
        colorcorrectrate = (float)colorcorrectcount / (float)quenumber;
        mixturecorrectrate = (float)mixturecorrectcount / (float)quenumber;
        textaveragetime = textcorrectcount > 0 ? textcorrecttime / textcorrectcount : 0;
        coloraveragetime = colorcorrectcount > 0 ? colorcorrecttime / colorcorrectcount : 0;
        mixtureaveragetime = mixturecorrectcount > 0 ? mixturecorrecttime / mixturecorrectcount : 0;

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
        payloaddata["textcorrectrate"] = textcorrectrate;
        payloaddata["textaveragetime"] = textaveragetime;
        payloaddata["colorcorrectrate"] = colorcorrectrate;
        payloaddata["coloraveragetime"] = coloraveragetime;
        payloaddata["mixturecorrectrate"] = mixturecorrectrate;
        payloaddata["mixtureaveragetime"] = mixtureaveragetime;
        UploadAssessmentData(payloaddata);

        uicontroller.ResultShow(score, averagetime, correctrate, totalquenumber);
        yield return null;
    }

    public override IEnumerator ShowQuestion(JsonData data)
    {
        assessed = data["assessed"].ToString();
        problemnumber = (int)data["problemnumber"];
        assessmode = data["assessmode"].ToString();
        CurrentAnswer = new JsonData();
        CurrentAnswer["problemnumber"] = problemnumber;
        CurrentAnswer["assessed"] = assessed;
        CurrentAnswer["assessmode"] = assessmode;
        CurrentAnswer["operation"] = new JsonData();
        operatejson = new JsonData();
        // Reset per block so durationtolastresponse covers only this block's waiting time.
        tolastresponse = 0;
        bool finished = false;
        int n = 0;
        while (!finished)
        {
            yield return StartCoroutine(ShowSingleQuestion(data["question"][n]));
            yield return new WaitForSeconds(spacetime);
            n++;
            if (n >= data["question"].Count)
            {
                finished = true;
            }
            yield return null;
        }
        durationtolastresponse =(int)tolastresponse;
        CurrentAnswer["durationtolastresponse"] = durationtolastresponse;
        // Copies what RecordOperate gathered in operatejson for this block into the answer record.
        for (int i = 0; i < operatejson.Count; i++)
        {
            CurrentAnswer["operation"].Add(operatejson[i]);
        }
        AnswerList.Add(CurrentAnswer);
    }

    public override IEnumerator ShowSingleQuestion(JsonData data)
    {
        textorder = data["textorder"].ToString();
        colororder = data["colororder"].ToString();
        answerorder = data["answerorder"].ToString();
        operatecorrect = "no";
        // The order strings are split back into lists that op indexes in step; aslist's length
        // sets how many items run.
        List<string> aslist = Global.StringToArray(answerorder);
        List<string> tslist = Global.StringToArray(textorder);
        List<string> cslist = Global.StringToArray(colororder);
        data["operation"] = new JsonData();
        bool finished = false;
        int op = 0;
        while (!finished)
        {
            
            // Text mode shows the word in a fixed neutral colour and makes the swatch fully
            // transparent.
            if (assessmode== "text")
            {
                int textindex = int.Parse(tslist[op]) % choicenumber;
                queText.text = textstore[textindex];
                queText.color = new Color32(50, 86, 91, 255);
                queImage.color = new Color32(255, 255, 255, 0);
                questiontext = textstore[textindex];
                questioncolor = "none";
            }
            else if (assessmode== "color")
            {
                int colorindex = int.Parse(cslist[op]) % choicenumber;
                queText.text = string.Empty;
                queImage.color = colorstore[colorindex];
                questiontext = "none";
                questioncolor = textstore[colorindex];
            }
            else if (assessmode== "mixture")
            {
                int textindex = int.Parse(tslist[op]) % choicenumber;
                int colorindex = int.Parse(cslist[op]) % choicenumber;
                queText.text = textstore[textindex];
                queText.color = colorstore[colorindex];
                queImage.color = new Color32(255, 255, 255, 0);
                questiontext = textstore[textindex];
                questioncolor = textstore[colorindex];
            }
            JsonData operate = new JsonData();
            operate["searchnumber"] = op + 1;
            operate["inspections"] = new JsonData();
            
            reactiontime = 0;
            // -1 means still waiting; a press elsewhere sets choosed to the pressed index.
            choosed = -1;
            JsonData choices = new JsonData();
            while (choosed == -1)
            {
                reactiontime += Time.deltaTime * 1000;
                tolastresponse += Time.deltaTime * 1000;
                yield return null;
            }
            choiceduration = (int)reactiontime;
            // Example: in mixture mode with ink 2 and word 0, only a press with index 2 counts as
            // correct.
            if (choosed == int.Parse(aslist[op]))
            {
                operatecorrect = "correct";
                correctnumber++;
                correcttime += reactiontime;
                if (assessmode== "text")
                {
                    textcorrectcount++;
                    textcorrecttime += (int)reactiontime;
                }else if (assessmode=="color")
                {
                    colorcorrectcount++;
                    colorcorrecttime += (int)reactiontime;
                }else if (assessmode=="mixture")
                {
                    mixturecorrectcount++;
                    mixturecorrecttime += (int)reactiontime;
                }
            }
            else
            {
                operatecorrect = "incorrect";
            }
            assessquenumber++;
            choiceindex = choosed;
            // choosed indexes textstore directly, so it must be 0..3 here.
            choicetext = textstore[choosed];
            choices["questiontext"] = questiontext;
            choices["questioncolor"] = questioncolor;
            choices["choicetext"] = choicetext;
            choices["choiceindex"] = choiceindex;
            choices["choiceduration"] = choiceduration;
            choices["operatecorrect"] = operatecorrect;

            // Each item becomes one operate entry with a single inspection, appended to this
            // entry's operation list.
            operate["inspections"].Add(choices);
            data["operation"].Add(operate);

            op++;
            if (op>=aslist.Count)
            {
                finished = true;
            }
            // The answered item stays visible for one more frame before it is cleared.
            // curquenumber is not reset here, so the bar fills over all 120 items.
            yield return null;

            queText.text = string.Empty;
            queImage.color = new Color32(255, 255, 255, 0);


            curquenumber++;
            uicontroller.ProcessImg.fillAmount = curquenumber * 1.0f / totalquenumber;
        }
        // RecordOperate receives this block's entry once, after all 40 items, with its operation
        // list attached.
        RecordOperate(data);
        yield return null;
    }
}
