/*
 * Runs a four-block digit-marking test. Each block shows a stream of digits in a bold or regular
 * font, and for each digit the participant picks one of two buttons to say whether the block's
 * rule marks it. StartTest walks the blocks in order: CreatQuestion builds each block's item order
 * and expected answers as JSON, and ShowQuestion and ShowSingleQuestion present the items one at a
 * time and record each choice. Counters kept in the base class (correctnumber, correcttime,
 * curquenumber) and the single/multiple tallies here build up across blocks and feed the scores
 * uploaded at the end.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;
using LitJson;
using UnityEngine.UI;

public class PassNumberDetectionController : AssessmentTest
{
    private const int spacetime = 0;//每题间隔时间
    /// <summary>
    /// Items per block; four blocks give the 192 that SpecialSceneInit sets as totalquenumber.
    /// </summary>
    private const int quenumber = 48;
    /// <summary>
    /// Splits item values by font: a value above 23 is shown bold, and 23 or below is shown
    /// regular.
    /// </summary>
    private const int halfnumber = 23;
    private const int singlelistnum = quenumber / 8;
    private const int halflistnum = 2;
    private const int choicenumber = 2;

    private int problemnumber;
    private string assessed;

    private string assessmode;
    private string textorder;
    private string answerorder;

    /// <summary>
    /// Button captions indexed by choice: index 0 is the first button and matches answer code 0
    /// (mark), index 1 matches code 1.
    /// </summary>
    private string[] textstore = new string[] {"是","否"};
    private List<int> textlist = new List<int>();
    private List<int> answerlist = new List<int>();
    public List<Text> btntext = new List<Text>();
    public List<Image> btnimg = new List<Image>();
    public Image queImage;
    public Text queText;
    public Font fontbold;
    public Font fontnormal;

    private string questiontext;//问题文本
    private string choicetext;//选项文本 
    private int choiceduration;//选择一个选项的耗费时间
    private int choiceindex;//所选选项的下标
    private int durationtolastresponse;//本组的最后一次响应时间
    private string operatecorrect;//每种情况的结果，correct、incorrect
    /// <summary>
    /// Milliseconds spent waiting for answers across a whole block; reset at the start of
    /// ShowQuestion and stored, truncated, as durationtolastresponse.
    /// </summary>
    private float tolastresponse;

    #region 测试结果
    /// <summary>
    /// Blocks 1–3 feed the single tallies and block 4 the multiple ones; ShowSingleQuestion adds
    /// counts and times, and StartTest turns them into rates and whole-millisecond averages.
    /// </summary>
    private float singlecorrectrate;//单种数字的准确率
    private int singlecorrectcount;//单种数字答案正确的个数
    private int singlecorrecttime;//单种数字答案正确的总耗时
    private int singleaveragetime;//单种数字的平均耗时
    private float multiplecorrectrate;//复合数字的准确率
    private int multiplecorrectcount;//复合数字答案正确的个数
    private int multiplecorrecttime;//复合数字答案正确的总耗时
    private int multipleaveragetime;//复合数字的平均耗时
    #endregion

    /// <summary>
    /// Builds one block's question JSON: index becomes problemnumber and mode picks the marking
    /// rule. Each item value n is shown as digit n % 6 + 1, bold when n &gt; 23, and gets answer
    /// code 0 (mark) when it fits the rule, otherwise 1. For example, n = 30 is a bold 1, so mode 1
    /// gives 0 while modes 2, 3 and 4 give 1.
    /// </summary>
    public override JsonData CreatQuestion(int index, int mode)
    {
        JsonData que = new JsonData();
        que["problemnumber"] = index;
        assessed = "yes";
        que["assessed"] = assessed;
        textlist.Clear();
        answerlist.Clear();
        // A mode outside 1–4 runs no case, so textorder and answerorder keep the values from the
        // previous call.
        switch (mode)
        {
            case 1:
                assessmode = "bold123";
                // Mode 1 marks bold digits 1–3 (n % 6 of 0–2).
                textlist = CreatRandomList(quenumber, quenumber);
                for (int i = 0; i < textlist.Count; i++)
                {
                    answerlist.Add((textlist[i] > halfnumber) && (textlist[i] % 6 <= 2) ? 0 : 1);
                }
                textorder = Global.ArrayToString(textlist);
                answerorder = Global.ArrayToString(answerlist);
                break;
            case 2:
                // Mode 2 marks bold digits 4–6.
                assessmode = "bold456";
                textlist = CreatRandomList(quenumber, quenumber);
                for (int i = 0; i < textlist.Count; i++)
                {
                    answerlist.Add((textlist[i] > halfnumber) && (textlist[i] % 6 > 2) ? 0 : 1);
                }
                textorder = Global.ArrayToString(textlist);
                answerorder = Global.ArrayToString(answerlist);
                break;
            case 3:
                // Mode 3 marks regular digits 1–3.
                assessmode = "normal123";
                textlist = CreatRandomList(quenumber, quenumber);
                for (int i = 0; i < textlist.Count; i++)
                {
                    answerlist.Add((textlist[i] <= halfnumber) && (textlist[i] % 6 <= 2) ? 0 : 1);
                }
                textorder = Global.ArrayToString(textlist);
                answerorder = Global.ArrayToString(answerlist);
                break;
            case 4:
                assessmode = "normal123andbold456";
                textlist = CreatRandomList(quenumber, quenumber);
                for (int i = 0; i < textlist.Count; i++)
                {
                    // Mode 4 marks bold 4–6 or regular 1–3; n = 5 is a regular 6, so it gets 1.
                    if ((textlist[i] > halfnumber && textlist[i] % 6 > 2) || (textlist[i] <= halfnumber && textlist[i] % 6 <= 2))
                    {
                        answerlist.Add(0);
                    }
                    else
                    {
                        answerlist.Add(1);
                    }
                }
                textorder = Global.ArrayToString(textlist);
                answerorder = Global.ArrayToString(answerlist);
                break;
        }

        JsonData singlequestion = new JsonData();
        singlequestion["textorder"] = textorder;
        singlequestion["answerorder"] = answerorder;

        que["assessmode"] = assessmode;               
        que["quenumber"] = quenumber;
        que["choicenumber"] = choicenumber;
        // question is an array with one entry, so ShowQuestion calls ShowSingleQuestion once per
        // block.
        que["question"] = new JsonData();
        que["question"].Add(singlequestion);

        return que;
    }

    /// <summary>
    /// Sets the scene identity and styles the UI before StartTest runs. The caption loop indexes
    /// textstore, so btntext may hold at most two entries.
    /// </summary>
    public override void SpecialSceneInit()
    {
        SceneManager.GetInstance().curscenename = "FindNumberTest";
        AssessmentID = "1015";
        Assessmentname = "PASS寻找数字";
        uicontroller.assesst.text = "PFN 测试结果";
        for (int i = 0; i < btntext.Count; i++)
        {
            btntext[i].fontSize = (int)Global.dp2px(23);
            btntext[i].text = textstore[i];
        }

        for (int i = 0; i < btnimg.Count; i++)
        {
            btnimg[i].sprite = Global.LoadSprite("Assessment/pfnbgsmall");
        }

        queText.fontSize = (int)Global.dp2px(60);
        
        queImage.sprite = Global.LoadSprite("Assessment/pfnbgbig");

        // 48 × 4 = 192; ShowSingleQuestion divides curquenumber by this for the progress bar.
        totalquenumber = quenumber * 4;//测试总题目数
        // Block i runs mode questionlist[i - 1].
        questionlist = new List<int>() { 1, 2, 3, 4 };//测试时选取的题型
    }

    /// <summary>
    /// Coroutine for the whole test. For each block it shows the instruction and a three-second
    /// countdown, then builds and runs the block on GamePanel. After the last block it computes the
    /// scores and uploads them together with every block answer in AnswerList.
    /// </summary>
    public override IEnumerator StartTest()
    {
        teststarttime = Global.ComTime();
        uicontroller.qtext.gameObject.SetActive(false);
        for (int i = 0; i < questionlist.Count; i++)
        {
            blockindex = i + 1;//开始测试第几种类型题目
            uicontroller.qtext.gameObject.SetActive(true);
            if (blockindex == 1)
            {
                uicontroller.qtext.text = "标记粗体123，根据题目选择是否标记";
            }
            else if (blockindex == 2)
            {
                uicontroller.qtext.text = "标记粗体456，根据题目选择是否标记";
            }
            else if (blockindex == 3)
            {
                uicontroller.qtext.text = "标记常规123，根据题目选择是否标记";
            }
            else if (blockindex == 4)
            {
                uicontroller.qtext.text = "标记常规123和粗体456，根据题目选择是否标记";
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
            GamePanel.SetActive(true);//显示测试面板
            // blockindex serves as both problemnumber and the mode selector. ShowSingleQuestion
            // also reads it to choose which tally a correct answer goes to, so it must be set
            // before this call.
            CurrentQuestion = CreatQuestion(blockindex, questionlist[blockindex - 1]);
            yield return StartCoroutine(ShowQuestion(CurrentQuestion));
            GamePanel.SetActive(false);
        }

        testendtime = Global.ComTime();
        durationtime = testendtime - teststarttime;

        // Rates divide by all 192 items; 96 correct gives 0.5 and a score of 75. averagetime
        // converts the millisecond total to seconds per correct answer.
        correctrate = correctnumber / (float)totalquenumber;//测试准确率
        score = 150 * correctrate;//测试得分
        averagetime = correctnumber > 0 ? (correcttime / 1000f) / correctnumber : 0;//总平均用时

        // Blocks 1–3 share the single tally, so the count is divided by 48 × 3 = 144 items; block
        // 4 alone has 48.
        singlecorrectrate = singlecorrectcount / (float)quenumber / 3;//单种数字准确率
        multiplecorrectrate = multiplecorrectcount / (float)quenumber;//多种数字准确率

        // Integer division gives whole milliseconds; with zero correct the average is 0 instead of
        // a division by zero.
        singleaveragetime = singlecorrectcount > 0 ? singlecorrecttime / singlecorrectcount : 0;//单种数字平均用时
        multipleaveragetime = multiplecorrectcount > 0 ? multiplecorrecttime / multiplecorrectcount : 0;//多种数字平均用时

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
        payloaddata["singlecorrectrate"] = singlecorrectrate;
        payloaddata["singleaveragetime"] = singleaveragetime;
        payloaddata["multiplecorrectrate"] = multiplecorrectrate;
        payloaddata["multipleaveragetime"] = multipleaveragetime;
        UploadAssessmentData(payloaddata);
        uicontroller.ResultShow(score, averagetime, correctrate, totalquenumber);

        yield return null;
    }

    /// <summary>
    /// Runs one block. It copies the block header into CurrentAnswer, resets operatejson and the
    /// block timer, and plays each question entry through ShowSingleQuestion with a
    /// spacetime-second pause (zero here). It then moves every operatejson entry into CurrentAnswer
    /// and appends it to AnswerList.
    /// </summary>
    public override IEnumerator ShowQuestion(JsonData data)//可测试一种情况，由mode决定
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
        tolastresponse = 0;

        bool finished = false;
        int singlequeindex = 0;
        while (!finished)//继续测试一种情况直到结束，所有情况都进行一遍则完成测试
        {
            yield return StartCoroutine(ShowSingleQuestion(data["question"][singlequeindex]));


            yield return new WaitForSeconds(spacetime);

            singlequeindex++;

            if (singlequeindex >= data["question"].Count)
            {
                finished = true;
            }

            yield return null;
        }

        durationtolastresponse = (int)(tolastresponse);
        CurrentAnswer["durationtolastresponse"] = durationtolastresponse;

        for (int i = 0; i < operatejson.Count; i++)
        {
            CurrentAnswer["operation"].Add(operatejson[i]);
        }
        AnswerList.Add(CurrentAnswer);
    }

    /// <summary>
    /// Shows each item of one question in turn and waits for a choice before moving on.
    /// reactiontime counts milliseconds per frame for the current item, and tolastresponse does so
    /// for the whole block. A choice equal to the expected code adds to correctnumber, correcttime
    /// and, by blockindex, the single or multiple tally. Each item adds one operate entry with one
    /// inspection to data[operation], which goes to RecordOperate after the last item.
    /// </summary>
    public override IEnumerator ShowSingleQuestion(JsonData data)
    {
        textorder = data["textorder"].ToString();
        answerorder = data["answerorder"].ToString();
        operatecorrect = "no";


        List<string> aslist = Global.StringToArray(answerorder);//回答顺序
        List<string> tslist = Global.StringToArray(textorder);//文字顺序


        data["operation"] = new JsonData();

        bool finished = false;
        int op = 0;
        
        while (!finished)
        {
            int number = int.Parse(tslist[op]);
            int digit = number % 6 + 1;
            if (number > halfnumber)
            {
                queText.font = fontbold;
            }
            else
            {
                queText.font = fontnormal;
            }
            queText.text = digit + "";

            questiontext = digit + "";
            JsonData operate = new JsonData();

            operate["searchnumber"] = op + 1;

            operate["inspections"] = new JsonData();

            reactiontime = 0;
            // choosed must be changed outside this coroutine to end the wait; resetting it to -1
            // keeps the previous item's choice from ending the wait at once.
            choosed = -1;

            JsonData choices = new JsonData();
            while (choosed == -1)
            {
                reactiontime += Time.deltaTime * 1000;
                tolastresponse += Time.deltaTime * 1000;

                yield return null;
            }

            choiceduration = (int)reactiontime;

            // Answer codes are stored as strings, so the expected value is parsed before the
            // comparison.
            if (choosed == int.Parse(aslist[op]))
            {
                operatecorrect = "correct";
                correctnumber++;
                correcttime += reactiontime;
                if (blockindex < 4)//组合一种数字
                {
                    singlecorrectcount++;
                    singlecorrecttime += ((int)reactiontime);
                }
                else if (blockindex == 4)//组合两种数字
                {
                    multiplecorrectcount++;
                    multiplecorrecttime += ((int)reactiontime);
                }
            }
            else
            {
                operatecorrect = "incorrect";
            }

            choiceindex = choosed;
            // Indexes textstore by the choice, so choosed must be 0 or 1 here.
            choicetext = textstore[choosed];

            choices["questiontext"] = questiontext;
            choices["choicetext"] = choicetext;
            choices["choiceindex"] = choiceindex;
            choices["choiceduration"] = choiceduration;
            choices["operatecorrect"] = operatecorrect;
            operate["inspections"].Add(choices);

            data["operation"].Add(operate);

            op++;
            if (op >= aslist.Count)
            {
                finished = true;
            }

            // The digit stays visible for one more frame before it is cleared and the progress bar
            // advances by one item.
            yield return null;
            queText.text = string.Empty;
            curquenumber++;
            uicontroller.ProcessImg.fillAmount = curquenumber / (float)totalquenumber;
        }

        RecordOperate(data);
        yield return null;
    }//测试某种情况
}
