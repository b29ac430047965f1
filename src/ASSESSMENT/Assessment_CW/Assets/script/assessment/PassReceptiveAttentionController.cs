/*
 * Runs a four-block matching test: each item shows a two-character pair, and the tester picks one
 * of two buttons to say whether the pair matches. SpecialSceneInit sets up the buttons, the
 * sprites and the block plan. StartTest then loops over the blocks, showing an instruction and a
 * three-second countdown before each, and builds each block's 32 items with CreatQuestion.
 * ShowQuestion wraps a block into one answer record, while ShowSingleQuestion presents its items
 * one by one, times each response frame by frame and tallies overall and per-mode correct counts.
 * After the last block, StartTest derives rates, a score and average times, then uploads them.
 */
using System.Collections;
using System.Collections.Generic;

using LitJson;

using UnityEngine;
using UnityEngine.UI;

public class PassReceptiveAttentionController : AssessmentTest
{

    /// <summary>
    /// Seconds passed to WaitForSeconds between sub-questions in ShowQuestion.
    /// </summary>
    private const int spacetime = 0;
    /// <summary>
    /// Items per block; halfnumber folds random values into 0..15, the 16 ordered pairs from a
    /// four-character set, and singlelistnum is that set size, used as divisor and modulus.
    /// </summary>
    private const int quenumber = 32;
    private const int halfnumber = 16;
    private const int singlelistnum = 4;
    /// <summary>
    /// Splits the four name characters into two letter groups, and is also the number of blocks
    /// each mode runs, which is why the per-mode rates divide by it.
    /// </summary>
    private const int halflistnum = 2;
    private const int choicenumber = 2;

    private int problemnumber;
    private string assessed;
    private string assessmode;
    private string textorder;
    private string answerorder;
    private string questiontext;
    private string choicetext;
    private int choiceduration;
    private int choiceindex;
    private int durationtolastresponse;
    private string operatecorrect;
    /// <summary>
    /// Milliseconds of waiting summed over every item of one block.
    /// </summary>
    private float tolastresponse;

    public Image queImage;
    public Text queText;

    /// <summary>
    /// Four distinct characters, so a pair counts as the same only when both indices are equal.
    /// </summary>
    char[] exactlysamestore = { 'H', 'N', 'V', 'K' };
    /// <summary>
    /// Indices 0 and 1 share a letter name, as do 2 and 3.
    /// </summary>
    char[] namesamestore = { 'A', 'a', 'B', 'b' };

    /// <summary>
    /// Button labels; choosed and the answer values index this array, so answer 0 means the first
    /// button.
    /// </summary>
    private string[] textstore = {"是","否"};

    private List<int> textlist = new List<int>();
    private List<int> answerlist = new List<int>();
    private List<string> questringlist = new List<string>();

    public List<Text> btntext = new List<Text>();
    public List<Image> btnimg = new List<Image>();

    /// <summary>
    /// Per-mode tallies filled in ShowSingleQuestion: es for exactlysame, ns for namesame; times
    /// are in milliseconds.
    /// </summary>
    private float escorrectrate = 0;
    private int escorrectcount = 0;
    private int escorrecttime = 0;
    private int esaveragetime = 0;

    private float nscorrectrate = 0;
    private int nscorrectcount = 0;
    private int nscorrecttime = 0;
    private int nsaveragetime = 0;
    public override JsonData CreatQuestion(int index, int mode)
    {
        JsonData que = new JsonData();
        que["problemnumber"] = index;
        assessed = "yes";
        que["assessed"] = assessed;
        textlist.Clear();
        answerlist.Clear();
        questringlist.Clear();

        switch (mode)
        {
            case 1:
                assessmode = "exactlysame";
                // Values at or above 16 lose 16, so each value v names row v/4 and column v%4 of a
                // 4x4 grid of character pairs.
                textlist = CreatRandomList(quenumber, quenumber);

                for (int i = 0; i < textlist.Count; i++)
                {
                    if (textlist[i] >= halfnumber)
                    {
                        textlist[i] -= halfnumber;
                    }
                    // Example: v=5 gives row 1, column 1, so "NN" with answer 0; v=6 gives "NV"
                    // with answer 1.
                    if (textlist[i] / singlelistnum == textlist[i] % singlelistnum)
                    {
                        answerlist.Add(0);
                    }
                    else
                    {
                        answerlist.Add(1);
                    }
                    questringlist.Add(exactlysamestore[textlist[i] / singlelistnum].ToString() + exactlysamestore[textlist[i] % singlelistnum].ToString());
                }
                // Both lists are stored as strings and parsed back in ShowSingleQuestion, so their
                // positions must stay aligned item for item.
                textorder = Global.ArrayToString(questringlist);
                answerorder = Global.ArrayToString(answerlist);
                break;
            case 2:
                assessmode = "namesame";
                textlist = CreatRandomList(quenumber, quenumber);

                for (int i = 0; i < textlist.Count; i++)
                {
                    if (textlist[i] >= halfnumber)
                    {
                        textlist[i] -= halfnumber;
                    }
                    // Same letter name means both indices fall in the same half. Example: v=1
                    // gives "Aa" with answer 0; v=2 gives "AB" with answer 1.
                    if (textlist[i] / singlelistnum < halflistnum && textlist[i] % singlelistnum < halflistnum || textlist[i] / singlelistnum >= halflistnum && textlist[i] % singlelistnum >= halflistnum)
                    {
                        answerlist.Add(0);
                    }
                    else
                    {
                        answerlist.Add(1);
                    }
                    questringlist.Add(namesamestore[textlist[i] / singlelistnum].ToString() + namesamestore[textlist[i] % singlelistnum].ToString());
                }
                textorder = Global.ArrayToString(questringlist);
                answerorder = Global.ArrayToString(answerlist);
                break;
        }
        // One question object per block, so ShowQuestion runs ShowSingleQuestion once per block,
        // over all 32 items.
        JsonData question = new JsonData();
        question["textorder"] = textorder;
        question["answerorder"] = answerorder;

        que["assessmode"] = assessmode;
        que["quenumber"] = quenumber;
        que["choicenumber"] = choicenumber;
        que["question"] = new JsonData();
        que["question"].Add(question);
        return que;
    }


    public override void SpecialSceneInit()
    {
        SceneManager.GetInstance().curscenename = "ReceptiveAttentionTest";
        AssessmentID = "1016";
        Assessmentname = "PASS接受性注意";
        uicontroller.assesst.text = "PRA 测试结果";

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

        // Four blocks of 32 items; this is also the denominator of the progress bar.
        totalquenumber = 128;

        //单个mode为32次，一共128
        questionlist = new List<int> { 1, 1, 2, 2 };
    }


    public override IEnumerator StartTest()
    {
        teststarttime = Global.ComTime();
        uicontroller.qtext.gameObject.SetActive(false);
        for (int i = 0; i < questionlist.Count; i++)
        {
            blockindex = i + 1;
            uicontroller.qtext.gameObject.SetActive(true);

            // The instruction text is picked by block number, not by mode, so it only matches
            // while questionlist keeps this order.
            if (blockindex == 1)
            {
                uicontroller.qtext.text = "标记完全相同的字符，根据题目选择是否标记";
            }
            else if (blockindex == 2)
            {
                uicontroller.qtext.text = "标记完全相同的字符，根据题目选择是否标记";
            }
            else if (blockindex == 3)
            {
                uicontroller.qtext.text = "标记名字相同的字符，根据题目选择是否标记";
            }
            else if (blockindex == 4)
            {
                uicontroller.qtext.text = "标记名字相同的字符，根据题目选择是否标记";
            }

            // Three one-second waits make the countdown; the first block says the test is
            // starting, later blocks announce the next stage.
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

            // blockindex is 1-based, hence the minus one; the coroutine returns only after every
            // item of the block has been answered.
            CurrentQuestion = CreatQuestion(blockindex, questionlist[blockindex - 1]);
            yield return StartCoroutine(ShowQuestion(CurrentQuestion));

            GamePanel.SetActive(false);

        }
        testendtime = Global.ComTime();
        durationtime = testendtime - teststarttime;

        // assessquenumber counts every answered item. Example: 96 right out of 128 gives 0.75, and
        // a score of 112.5.
        correctrate = (float)correctnumber / (float)assessquenumber;
        score = correctrate * 150;

        // correcttime sums millisecond reaction times, so it is divided by 1000 before averaging;
        // the guard gives 0 when nothing was correct.
        averagetime = correctnumber > 0 ? (correcttime / 1000) / correctnumber : 0;


        // Divides by 32 and then by 2, because each mode runs in two blocks: 48 correct gives
        // 48/64 = 0.75. This depends on questionlist holding each mode twice.
        escorrectrate = escorrectcount / (float)quenumber / halflistnum;
        nscorrectrate = nscorrectcount / (float)quenumber / halflistnum;

        // Per-mode averages stay in milliseconds, unlike averagetime.
        esaveragetime = escorrectcount > 0 ? escorrecttime / escorrectcount : 0;
        nsaveragetime = nscorrectcount > 0 ? nscorrecttime / nscorrectcount : 0;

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
        // If the key is absent, PlayerPrefs returns an empty string for GetString and 0 for
        // GetInt.
        payloaddata["gender"] = PlayerPrefs.GetString("AssessTesterGender");
        payloaddata["age"] = PlayerPrefs.GetInt("AssessTesterAges");
        payloaddata["Assessmentname"] = Assessmentname;
        payloaddata["correctrate"] = correctrate;
        payloaddata["averagetime"] = averagetime;
        payloaddata["score"] = score;
        payloaddata["exactlysamecorrectrate"] = escorrectrate;
        payloaddata["exactlysameaveragetime"] = esaveragetime;
        payloaddata["namesamecorrectrate"] = nscorrectrate;
        payloaddata["namesameaveragetime"] = nsaveragetime;
        UploadAssessmentData(payloaddata);
        uicontroller.ResultShow(score, averagetime, correctrate, totalquenumber);
        yield return null;
    }


    public override IEnumerator ShowQuestion(JsonData data)
    {
        // The block header is copied from the question JSON into the answer record.
        assessed = data["assessed"].ToString();
        problemnumber = (int)data["problemnumber"];
        assessmode = data["assessmode"].ToString();

        CurrentAnswer = new JsonData();
        CurrentAnswer["problemnumber"] = problemnumber;
        CurrentAnswer["assessed"] = assessed;
        CurrentAnswer["assessmode"] = assessmode;


        CurrentAnswer["operation"] = new JsonData();
        // Reset for each block; its entries are copied into CurrentAnswer after all sub-questions
        // run.
        operatejson = new JsonData();
        tolastresponse = 0;

        bool finished = false;
        int n = 0;
        while (!finished)
        {
            // n walks the question array, and the loop ends after its last entry.
            yield return StartCoroutine(ShowSingleQuestion(data["question"][n]));
            yield return new WaitForSeconds(spacetime);

            n++;
            if (n >= data["question"].Count)
            {
                finished = true;
            }
            yield return null;
        }

        // Total response waiting time for the block, truncated to whole milliseconds.
        durationtolastresponse = (int)tolastresponse;
        CurrentAnswer["durationtolastresponse"] = durationtolastresponse;
        for (int i = 0; i < operatejson.Count; i++)
        {
            CurrentAnswer["operation"].Add(operatejson[i]);
        }

        AnswerList.Add(CurrentAnswer);
    }


    public override IEnumerator ShowSingleQuestion(JsonData data)
    {
        textorder = data["textorder"].ToString();
        answerorder = data["answerorder"].ToString();
        operatecorrect = "no";

        List<string> aslist = Global.StringToArray(answerorder);
        List<string> tslist = Global.StringToArray(textorder);

        // Per-item records are appended to data itself, which is then handed to RecordOperate.
        data["operation"] = new JsonData();

        bool finished = false;
        int op = 0;
        while (!finished)
        {

            queText.text = tslist[op];
            questiontext = tslist[op];

            JsonData operate = new JsonData();
            operate["searchnumber"] = op + 1;

            operate["inspections"] = new JsonData();

            // The wait loop below exits only when choosed changes from -1, which this method never
            // does inside the loop. Each frame adds deltaTime in milliseconds, so the measured
            // time is rounded to frames.
            reactiontime = 0;
            choosed = -1;
            JsonData choices = new JsonData();
            while (choosed == -1)   //行为过程
            {
                reactiontime += Time.deltaTime * 1000;
                tolastresponse += Time.deltaTime * 1000;
                yield return null;
            }
            choiceduration = (int)reactiontime;

            // The answer string is parsed to an int, so a choice counts as correct only when the
            // button index equals the expected value.
            if (choosed == int.Parse(aslist[op]))
            {
                operatecorrect = "correct";
                correctnumber++;
                correcttime += reactiontime;


                // The per-mode tally follows assessmode, which ShowQuestion set from the block
                // data.
                if (assessmode == "exactlysame")
                {
                    escorrectcount++;
                    escorrecttime += (int)reactiontime;
                }
                else if (assessmode == "namesame")
                {
                    nscorrectcount++;
                    nscorrecttime += (int)reactiontime;
                }
            }
            else
            {
                operatecorrect = "incorrect";
            }
            

            // Counted whether right or wrong; this is the denominator of correctrate.
            assessquenumber++;

            choiceindex = choosed;
            // textstore has two entries, so choosed must be 0 or 1 here.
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
            // After a one-frame yield the text is cleared, but the next pass sets new text in the
            // same frame, so the blank stays visible only after the last item.
            yield return null;
            queText.text = string.Empty;

            curquenumber++;
            // Example: after the first block the bar shows 32/128 = 0.25.
            uicontroller.ProcessImg.fillAmount = (float)curquenumber / (float)totalquenumber;
        }
        RecordOperate(data);
        yield return null;
    }

}
