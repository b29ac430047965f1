/*
 * Runs a five-block number-matching test: each question shows a row of numbers with one value
 * repeated, and the participant selects the two buttons holding it. StartTest walks the blocks;
 * CreatQuestion builds eight questions per block, with number length set by the mode. ShowQuestion
 * plays the questions with a two-second pause, and ShowSingleQuestion waits until two buttons are
 * selected before grading. Press toggles a button's selected colour, updates choicelist and logs
 * the action through RecordChoice into choicejson, which ShowSingleQuestion copies out. Counters
 * shared through the base class build up across blocks and feed the uploaded scores.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PassNumberMatchController : AssessmentTest {

    private const int spacetime = 2000;//每题间隔时间
    private int problemnumber;
    private string assessed;

    private int numberofnumber;
    private List<string> randomnumberlist;
    private string questring;
    private string answer;

    private int choiceduration;//选择一个选项的耗费时间
    private string choosedstring;
    private string correct;
    private string selecttype;//选中或者取消
    private int operateindex;
    public List<Button> btnlist = new List<Button>();

    private List<string> choicelist = new List<string>();//选择的数字

    /// <summary>
    /// Selection state lives in the button Image colour: the same blue, alpha 255 when selected and
    /// 0 when not. Press compares against these exact values.
    /// </summary>
    private Color32 colorshow = new Color32(0x3E, 0x7C, 0xDA, 255);
    private Color32 colorhide = new Color32(0x3E, 0x7C, 0xDA, 0);
    /// <summary>
    /// Log of Press actions for the current question; reset in ShowSingleQuestion and copied into
    /// its operation list once two numbers are chosen.
    /// </summary>
    [HideInInspector]
    public JsonData choicejson = new JsonData();

    /// <summary>
    /// Builds one block: index becomes problemnumber, and block 1 (index below 2) is marked
    /// assessed "no". mode sets the number length for each of the eight questions: mixed 2–5 for
    /// mode 1, or fixed at 2, 3, 4 or 5 for modes 2–5. Each question takes five numbers, copies one
    /// at random and inserts the copy at a random slot among the first five, so six entries result.
    /// For example, [12,45,78,30,99] with answerindex 2 and insertindex 0 becomes
    /// [78,12,45,78,30,99].
    /// </summary>
    public override JsonData CreatQuestion(int index, int mode)
    {
        JsonData que = new JsonData();
        que["problemnumber"] = index;
        if (index < 2)
        {
            assessed = "no";
        }
        else
        {
            assessed = "yes";
        }
        que["assessed"] = assessed;
        que["question"] = new JsonData();

        List<int> numberofnumberlist = new List<int>();
        switch (mode)
        {
            case 1:
                numberofnumberlist = new List<int>(){ 2, 2, 3, 3, 4, 4, 5, 5 };
                break;
            case 2:
                numberofnumberlist = new List<int>() { 2, 2, 2, 2, 2, 2, 2, 2 };
                break;
            case 3:
                numberofnumberlist = new List<int>() { 3, 3, 3, 3, 3, 3, 3, 3 };
                break;
            case 4:
                numberofnumberlist = new List<int>() { 4, 4, 4, 4, 4, 4, 4, 4 };
                break;
            case 5:
                numberofnumberlist = new List<int>() { 5, 5, 5, 5, 5, 5, 5, 5 };
                break;
        }

        for (int i = 0; i < numberofnumberlist.Count; i++)
        {
            JsonData singlequestion = new JsonData();
            numberofnumber = numberofnumberlist[i];
            singlequestion["numberofnumber"] = numberofnumber;
            randomnumberlist = CreatNumberMatchQuestion(numberofnumber);
            // Integer Random.Range excludes the upper bound, so both indexes fall in 0–4.
            int answerindex=UnityEngine.Random.Range(0,5);
            int insertindex = UnityEngine.Random.Range(0, 5);
            answer = randomnumberlist[answerindex];
            randomnumberlist.Insert(insertindex,answer);
            singlequestion["answer"] = answer;
            questring = Global.ArrayToString(randomnumberlist);
            singlequestion["questring"] = questring;
            que["question"].Add(singlequestion);
        }
        return que;
    }

    #region 生成题目接口
    /// <summary>
    /// Returns five number strings of grade digits. For grade below 3 it takes CreatRandomList(90,
    /// 5) and adds 10 to each value, so values 0–89 become 10–99. Otherwise it uses the
    /// permutations from GetRandomNumberList: with more than 10, it picks five from a random window
    /// of 10 consecutive entries, and otherwise from all of them.
    /// </summary>
    private List<string> CreatNumberMatchQuestion(int grade)
    {
        List<string> numberlistresult = new List<string>();
        List<string> alllist = new List<string>();

        if (grade < 3)//针对grade为2的题型
        {
            List<int> numberlist = CreatRandomList(90, 5);//在90种两位数中随机选取5个
            for(int i=0;i<numberlist.Count;i++)
            {
                numberlist[i] += 10;
                numberlistresult.Add(numberlist[i] + "");
            }
            return numberlistresult;
        }

        alllist.AddRange(GetRandomNumberList(grade));
        int start = 0;
        List<int> randomlist = new List<int>();
        if (alllist.Count > 10)//全排列个数
        {
            // start stays within 0 to Count - 11, so start + 9 never passes the end of the list;
            // 18 entries give a start of 0–7.
            start = UnityEngine.Random.Range(0, alllist.Count - 10);
            randomlist = CreatRandomList(10, 5);
        }
        else
        {
            // Grade 3 lands here with 6 permutations, or 5 when one digit is 0 and padding was
            // added.
            randomlist = CreatRandomList(alllist.Count, 5);
        }
        for (int i = 0; i < randomlist.Count; i++)
        {
            numberlistresult.Add(alllist[start + randomlist[i]]);//最终返回的随机数
        }

        return numberlistresult;
    }//生成题目，面板显示的数字，随机得到grade个数字，形成数字长度为grade的数字序列
    /// <summary>
    /// Joins the length digits from Global.CreatRandomList(10, length) into one string, lists all
    /// its permutations and drops those that start with 0. If fewer than five remain, it adds one
    /// more entry made from the first by replacing every 0 with that entry's leading digit. For
    /// example, digits 0, 3, 7 leave 307, 370, 703, 730 and add 337.
    /// </summary>
    private List<string> GetRandomNumberList(int length)
    {
        List<string> alllist = new List<string>();

        List<int> randomlist = Global.CreatRandomList(10, length);
        string digits = string.Empty;
        for (int i = 0; i < length; i++)
        {
            digits = digits + randomlist[i] + "";
        }

        alllist.AddRange(FindPermutations(digits));

        List<string> leadingzero = new List<string>();
        for(int i=0;i<alllist.Count;i++)
        {
            if (alllist[i].StartsWith("0"))
            {
                leadingzero.Add(alllist[i]);
            }
        }
        // Removal runs as a second pass so the first loop does not change the list while walking
        // it.
        for(int i=0;i<leadingzero.Count;i++)
        {
            alllist.Remove(leadingzero[i]);
        }

        if (alllist.Count < 5)
        {
            string newall = alllist[0];
            newall = newall.Replace("0", newall[0]+"");
            alllist.Add(newall);
        }

        return alllist;
    }//获得固定长度，固定不重复数字个数的随机数字
    /// <summary>
    /// Lists permutations recursively. It permutes word without its first character, then for each
    /// result places that character at every position by swapping it one step right at a time, so
    /// "abc" yields abc, bac, bca, acb, cab, cba. Distinct characters give length! entries. word
    /// needs at least two characters, because the recursion stops only at length 2.
    /// </summary>
    public string[] FindPermutations(string word)
    {
        if (word.Length == 2)//初始条件
        {
            char[] chars = word.ToCharArray();
            var swapped = new string(new[] { chars[1], chars[0] });
            return new[] { word, swapped };
        }

        var words = new List<string>();

        string[] permutations = FindPermutations(word.Substring(1));//word去除第一个字符所有的排列

        char letter = word[0];//word的第一个字符

        foreach (string perm in permutations)//对子串操作
        {
            string next = letter + perm;
            words.Add(next);

            char[] characters = next.ToCharArray();
            for (int i = 0; i < next.Length - 1; i++)
            {
                char temp = characters[i];
                characters[i] = characters[i + 1];
                characters[i + 1] = temp;

                var newWord = new string(characters);
                words.Add(newWord);//生成各种可能的数字

            }
        }
        return words.ToArray();
    }

    #endregion

    /// <summary>
    /// Sets the scene identity and 40 questions (five blocks of eight) for progress and scoring,
    /// and resets every button to the unselected colour with empty text.
    /// </summary>
    public override void SpecialSceneInit()
    {
        SceneManager.GetInstance().curscenename = "NumberMatchTest";
        AssessmentID = "1013";
        Assessmentname = "PASS数字匹配任务";
        uicontroller.assesst.text = "PNM 测试结果";

        totalquenumber = 40;//测试总题目数

        questionlist = new List<int>() { 1, 2, 3, 4, 5 };//测试时选取的题型

        for (int i = 0; i < btnlist.Count; i++)
        {
            btnlist[i].GetComponent<Image>().color = colorhide;
            btnlist[i].GetComponent<Image>().sprite = Global.LoadSprite("Textures/bgcircleframe");
            btnlist[i].GetComponentInChildren<Text>().fontSize = (int)Global.dp2px(36);
            btnlist[i].GetComponentInChildren<Text>().text = string.Empty;
        }
    }//初始化界面

    /// <summary>
    /// For each block it shows the instruction and a three-second countdown, then runs
    /// CreatQuestion and ShowQuestion; afterwards it scores and uploads. score is recomputed here
    /// as 150 × correctrate, which replaces the itemscore sums added in ShowSingleQuestion.
    /// </summary>
    public override IEnumerator StartTest()
    {
        teststarttime = Global.ComTime();
        uicontroller.qtext.gameObject.SetActive(false);
        for (int i = 0; i < questionlist.Count; i++)
        {
            blockindex = i + 1;//开始测试第几种类型题目
            uicontroller.qtext.gameObject.SetActive(true);
            uicontroller.qtext.text = "找到相同的两个数字";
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
            CurrentQuestion = CreatQuestion(blockindex, questionlist[blockindex - 1]);
            yield return StartCoroutine(ShowQuestion(CurrentQuestion));
            GamePanel.SetActive(false);
        }

        testendtime = Global.ComTime();
        durationtime = testendtime - teststarttime;

        // 30 of 40 correct gives 0.75 and a score of 112.5; averagetime is seconds per correct
        // question.
        correctrate = correctnumber / (float)totalquenumber;//测试准确率
        score = 150 * correctrate;//测试得分
        averagetime = correctnumber > 0 ? (correcttime / 1000f) / correctnumber : 0;//平均用时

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
    }//测试流程

    /// <summary>
    /// Runs one block: records the header in CurrentAnswer and plays every question with a
    /// two-second pause, advancing the progress bar after each. It then copies operatejson into
    /// CurrentAnswer and appends it to AnswerList.
    /// </summary>
    public override IEnumerator ShowQuestion(JsonData data)//可测试一种情况
    {
        assessed = data["assessed"].ToString();
        problemnumber = (int)data["problemnumber"];

        CurrentAnswer = new JsonData();
        CurrentAnswer["problemnumber"] = problemnumber;
        CurrentAnswer["assessed"] = assessed;
        CurrentAnswer["operation"] = new JsonData();

        operatejson = new JsonData();

        bool finished = false;
        int singlequeindex = 0;
        while (!finished)//继续测试一种情况直到结束，所有情况都进行一遍则完成测试
        {
            yield return StartCoroutine(ShowSingleQuestion(data["question"][singlequeindex]));

            yield return new WaitForSeconds(2);

            singlequeindex++;

            if (singlequeindex >= data["question"].Count)
            {
                finished = true;
            }

            curquenumber++;
            uicontroller.ProcessImg.fillAmount = curquenumber / (float)totalquenumber;

            yield return null;
        }


        for (int i = 0; i < operatejson.Count; i++)
        {
            CurrentAnswer["operation"].Add(operatejson[i]);
        }
        AnswerList.Add(CurrentAnswer);
    }//测试某种情况

    /// <summary>
    /// Toggles one button between unselected and selected by its Image colour, adds or removes its
    /// text in choicelist, and logs the action with operateindex and the current question's elapsed
    /// reactiontime. Removal takes the first equal string, so deselecting one of two buttons with
    /// the same number drops one copy.
    /// </summary>
    public void Press(Image img)
    {
        if (img.color == colorhide)
        {
            img.color = colorshow;
            choosedstring = img.GetComponentInChildren<Text>().text;
            selecttype = "select";
        }
        else if (img.color == colorshow)
        {
            img.color = colorhide;
            choosedstring = img.GetComponentInChildren<Text>().text;
            selecttype = "deselect";
        }

        JsonData data = new JsonData();
        data["operateindex"] = operateindex;
        data["inspections"] = new JsonData();
        JsonData choicedata = new JsonData();
        choiceduration = (int)reactiontime;
        if (selecttype == "select")
        {
            choicelist.Add(choosedstring);
        }
        else if (selecttype == "deselect")
        {
            choicelist.Remove(choosedstring);
        }
        choicedata["selecttype"] = selecttype;
        choicedata["choosedstring"] = choosedstring;
        choicedata["choiceduration"] = choiceduration;
        data["inspections"].Add(choicedata);
        RecordChoice(data);
        operateindex++;
    }//回答记录按钮记录和状态转换
    /// <summary>
    /// Fills the buttons from questring and waits frame by frame, counting reactiontime in
    /// milliseconds, until choicelist holds two numbers. A question counts as correct only when
    /// both selected strings equal answer, which the two buttons sharing the repeated value
    /// satisfy. The Press log then goes into data[operation], the result goes to RecordOperate, and
    /// the buttons are cleared and hidden.
    /// </summary>
    public override IEnumerator ShowSingleQuestion(JsonData data)
    {
        numberofnumber = (int)data["numberofnumber"];
        questring = data["questring"].ToString();
        randomnumberlist = Global.StringToArray(questring);
        answer = data["answer"].ToString();
        for (int i = 0; i < btnlist.Count; i++)
        {
            btnlist[i].gameObject.SetActive(true);
            // Indexes randomnumberlist by button, so btnlist must not have more entries than
            // questring holds.
            btnlist[i].GetComponentInChildren<Text>().text = randomnumberlist[i];
            btnlist[i].GetComponent<Image>().color = colorhide;
        }
        data["operation"] = new JsonData();
        List<string> aslist = Global.StringToArray(answer);

        choicejson = new JsonData();
        choicelist.Clear();
        // Per-question reset so presses from the previous question don't count toward this one.
        operateindex = 0;

        bool finished = false;
        reactiontime = 0;
        while (!finished)
        {
            reactiontime += Time.deltaTime * 1000;
            // Deselecting shrinks choicelist, so the question ends only when two buttons are
            // selected at once; finished stops the loop after this frame's yield.
            if (choicelist.Count >= 2)
            {
                finished = true;
                for (int i = 0; i < choicejson.Count; i++)
                {
                    data["operation"].Add(choicejson[i]);
                }

                if (choicelist[0] == answer && choicelist[1] == answer)
                {
                    correct = "correct";
                    score += itemscore;
                    correctnumber++;
                    // Only correct questions add their time up to the second selection.
                    correcttime += reactiontime;
                }
                else
                {
                    correct = "incorrect";
                }

                data["correct"] = correct;

            }

            yield return null;
        }
        RecordOperate(data);
        for (int i = 0; i < btnlist.Count; i++)
        {
            btnlist[i].GetComponent<Image>().color = colorhide;
            btnlist[i].GetComponentInChildren<Text>().text = string.Empty;
            btnlist[i].gameObject.SetActive(false);
        }

        yield return null;
    }//测试某题情况(随题数调用次数变化)

    /// <summary>
    /// Appends one Press entry to choicejson; ShowSingleQuestion resets that buffer for each
    /// question.
    /// </summary>
    public void RecordChoice(JsonData data)
    {
        choicejson.Add(data);
    }

}
