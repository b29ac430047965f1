/*
 * Runs a rapid visual processing test in which digits flash one at a time every 600 ms and a
 * button press counts as a hit when it lands just after a memorized digit sequence finishes.
 * StartTest plays four blocks. For each block it calls CreatQuestion to build alternating gap and
 * target trials, then ShowQuestion. ShowQuestion starts ShowRVP to flash the digits while
 * ShowSingleQuestion times each trial's response window in parallel. The two coroutines share
 * curcontext, curcontextindex, trialindex and reactiontime, and PointDown reads these to classify
 * and record each press. After the last block the code computes the scores and uploads the
 * answers.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems; 
using System.Collections;
using System.Collections.Generic;  
using LitJson;
using System;

public class RVPGameController : AssessmentTest
{
    /// <summary>
    /// PointDown counts a press as a miss when it comes sooner than this many milliseconds after
    /// the last target digit appears; the value is also copied into each question and answer.
    /// </summary>
    const int preemptdelay = 100;
    /// <summary>
    /// Milliseconds per digit used to size each response window; it matches ShowRVP's 0.6 s wait
    /// per digit, and the two must stay equal or the windows drift away from the display.
    /// </summary>
    const int spacetime = 600;
    
    int blocknumber;
    string assessmentblock;
    int numberofstimuli;
    int numberoftargets;
    string targetorgaps;
    string stimuli;
    /// <summary>
    /// Target sequences of the current block; CreatRepeatRandomList reads this field directly, so
    /// it must be filled before any gaps are generated.
    /// </summary>
    List<string> targetlist = new List<string>();
    
    int fastestresponse;
    int presscontext;
    int presscontextindex;
    string presstype;
    /// <summary>
    /// Last digit of the most recently chosen target; CreatRepeatRandomList compares the next gap's
    /// first digit against it.
    /// </summary>
    int lastnumber;

    Sprite normalbtn,lightbtn;
    public Image[] imglist1;
    public Image[] imglist2;
    public Image[] imglist3;
    public Image btn;

    int curcontext;
    int curcontextindex;
    int trialindex;

    /// <summary>
    /// Set after the first hit in a trial window, so later presses in the same window are logged as
    /// multi.
    /// </summary>
    bool hit;
    /// <summary>
    /// Presses counted in scored blocks; this is the denominator of correctrate.
    /// </summary>
    int operatenumber;

    /// <summary>
    /// Set by PointDown; it stops reactiontime from accumulating in ShowSingleQuestion, so
    /// fastestresponse is the time to the first press.
    /// </summary>
    bool done;

    JsonData pressjson = new JsonData();

    /// <summary>
    /// Builds one block: mode picks the stimulus count, the target count and how many distinct
    /// target sequences exist (two only for mode 4). Trials alternate gap, target, gap and so on,
    /// so numberoftargets targets need 2*numberoftargets+1 trials that start and end with a gap.
    /// </summary>
    public override JsonData CreatQuestion(int index, int mode)
    {
        JsonData question = new JsonData();

        question["blocknumber"] = index;
        // StartTest passes blockindex starting at 1, so every block it builds is marked as scored.
        if (index < 1)
        {
            assessmentblock = "no";
        }
        else
        {
            assessmentblock = "yes";
        }
        question["assessmentblock"] = assessmentblock;
        int targetnumber = 0;
        switch(mode)
        {
            case 1:
                numberofstimuli = 50;
                numberoftargets = 5;
                targetnumber = 1;
                break;
            case 2:
                numberofstimuli = 50;
                numberoftargets = 5;
                targetnumber = 1;
                break;
            case 3:
                numberofstimuli = 100;
                numberoftargets = 9;
                targetnumber = 1;
                break;
            case 4:
                numberofstimuli = 100;
                numberoftargets = 9;
                targetnumber = 2;
                break;
        }
        question["preemptdelay"] = preemptdelay;
        question["numberofstimuli"] = numberofstimuli;
        question["numberoftargets"] = numberoftargets;
        question["targetlist"] = new JsonData();

        targetlist.Clear();
        // i advances only when a new string is added, so the loop repeats until targetnumber
        // distinct sequences exist.
        for (int i=0;i<targetnumber;)
        {
            List<int> digits = CreatRandomList(10, 3);
            stimuli = string.Empty;
            for (int k = 0; k < digits.Count; k++)
            {
                stimuli += digits[k];
            }

            if (!targetlist.Contains(stimuli))
            {
                targetlist.Add(stimuli);
                i++;
                question["targetlist"].Add(stimuli);
            }
        }

        // Target positions are drawn after reserving five stimuli per target, then sorted so the
        // neighbour differences used as gap lengths below are never negative.
        List<int> locationlist = CreatRandomList(numberofstimuli - 5 * numberoftargets, numberoftargets);
        locationlist.Sort();

        int trialnumber = numberoftargets * 2 + 1;
        question["question"] = new JsonData();
        for (int i=0;i<trialnumber;i++)
        {
            JsonData trial = new JsonData();

            // Gap lengths are 2 + locationlist[0] for the first gap, 2 + the difference of
            // neighbouring positions for inner gaps, and 2 + the remainder up to numberofstimuli -
            // 5*numberoftargets for the last gap. With mode 1 (remainder 25) and locationlist
            // [3,7,12,18,20], the gaps are 5, 6, 7, 8, 4 and 7 digits long.
            if (i % 2 == 0)
            {
                trial["targetorgaps"] = "gaps";
                int len = 0;
                if (i==0)
                {
                    len = 2 + locationlist[0];
                }
                else if (i / 2 < locationlist.Count)
                {
                    len = 2 + locationlist[i / 2] - locationlist[i / 2 - 1];
                }
                else
                {
                    len = 2 + numberofstimuli - 5*numberoftargets - locationlist[locationlist.Count - 1];
                }
                // Gaps are generated in display order because each one reads lastnumber, which the
                // preceding target trial set.
                string gapstimuli = CreatRepeatRandomList(len, targetlist);
                trial["stimuli"] = gapstimuli;
            }
            else
            {
                trial["targetorgaps"] = "target";
                int targetindex = 0;
                // With a single target, index 0 is used; with two, each target trial picks one at
                // random, since the int overload of Random.Range excludes the upper bound.
                if (targetlist.Count > 1)
                {
                    targetindex = UnityEngine.Random.Range(0, targetlist.Count);
                }
                trial["stimuli"] = targetlist[targetindex];
                lastnumber = int.Parse(targetlist[targetindex][targetlist[targetindex].Length - 1].ToString());
            }
            question["question"].Add(trial);
        }

        return question;
    }

    /// <summary>
    /// Produces a gap of length random digits in which no digit equals the one before it (the first
    /// is compared with lastnumber), the last digit is not the first digit of any target, and no
    /// target appears as a substring. The whole string is regenerated until all three rules hold.
    /// </summary>
    string CreatRepeatRandomList(int length, List<string> target)
    {
        string res = string.Empty;
        int value;
        bool notarget = false;
        while(!notarget)
        {
            notarget = true;
            res = string.Empty;
            int lastn = lastnumber;
            for (int i = 0; i < length; i++)
            {
                value = UnityEngine.Random.Range(0, 10);
                if (lastn == value)
                {
                    // 9 - value never equals value for an integer, so this always breaks a repeat;
                    // a repeated 3 becomes 6.
                    value = 9 - value;
                }

                //避免第一个开头重复
                if (i == length - 1)
                {
                    bool setagain = false;
                    for (int k = 0; k < targetlist.Count; k++)
                    {
                        if (value.ToString() == targetlist[k][0].ToString())
                        {
                            setagain = true;
                        }
                    }

                    // Redraws until the digit avoids every target's first digit and the previous
                    // digit; with the one or two targets CreatQuestion builds, at least seven
                    // digits qualify, so the loop ends.
                    while (setagain)
                    {
                        setagain = false;
                        value = UnityEngine.Random.Range(0, 10);
                        for (int k = 0; k < targetlist.Count; k++)
                        {
                            if (value.ToString() == targetlist[k][0].ToString())
                            {
                                setagain = true;
                            }
                        }
                        if (value==lastn)
                        {
                            setagain = true;
                        }
                    }
                }

                lastn = value;
                res += value;
            }

            // Any target found inside this gap rejects the string and forces a full retry.
            for (int i=0;i<target.Count;i++)
            {
                if (res.Contains(target[i]))
                {
                    notarget = false;
                    break;
                }
            }
        }
        

        return res;
    }

    public override void SpecialSceneInit()
    {
        SceneManager.GetInstance().curscenename = "RVPTest";

        AssessmentID = "1008";
        Assessmentname = "RVP快速视觉信息加工";
        uicontroller.assesst.text = "RVP 测试结果";
        // Each entry is the mode passed to CreatQuestion for the block at that position;
        // totalquenumber is the divisor of the progress bar, which ShowRVP advances once per
        // digit.
        questionlist = new List<int>() { 1,2,3,4 };
        totalquenumber = 300;

        normalbtn = Global.LoadSprite("Assessment/rvpbtnbg");
        lightbtn = Global.LoadSprite("Assessment/rvpbtnbghl");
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
                    uicontroller.qtext.text = "单目标记忆阶段：测试开始时，在界面上方会呈现3个目标数字序列，你需要记住这个序列并在界面下方闪现的随机数字中点选目标序列出现时的最后一个数字";
                    break;
                case 2:
                    uicontroller.qtext.text = "单目标记忆阶段：测试开始时，在界面上方会呈现3个目标数字序列，你需要记住这个序列并在界面下方闪现的随机数字中点选目标序列出现时的最后一个数字";
                    break;
                case 3:
                    uicontroller.qtext.text = "单目标记忆阶段：测试开始时，在界面上方会呈现3个目标数字序列，你需要记住这个序列并在界面下方闪现的随机数字中点选目标序列出现时的最后一个数字";
                    break;
                case 4:
                    uicontroller.qtext.text = "双目标记忆阶段：接下来，需要你同时记住两个目标序列，其余规则与之前相同";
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
            
            // Each block is generated and then played; the yield waits until ShowQuestion has run
            // every trial.
            CurrentQuestion = CreatQuestion(blockindex, questionlist[blockindex - 1]);
            yield return StartCoroutine(ShowQuestion(CurrentQuestion));
            GamePanel.SetActive(false);
        }

        score = (int)score;
        testendtime = Global.ComTime();
        durationtime = testendtime - teststarttime;

        // The score multiplies press accuracy by hit fraction: 20 hits from 25 presses give
        // correctrate 0.8 and hitrate 20/28 ≈ 0.714, so the score is about 85.7. The ternaries
        // give 0 instead of dividing by zero, and averagetime converts summed milliseconds into
        // seconds per hit.
        float hitrate = correctnumber * 1.0f / 28;
        correctrate = operatenumber > 0 ? correctnumber * 1.0f / operatenumber : 0;
        score = 150f * correctrate* hitrate;
        averagetime = correctnumber > 0 ? correcttime * 1.0f / 1000f / correctnumber : 0;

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
        payloaddata["hitrate"] = hitrate.ToString("F3");
        UploadAssessmentData(payloaddata);

        uicontroller.ResultShow(score, averagetime, correctrate, totalquenumber);

        yield return null;
    }

    /// <summary>
    /// A press after a hit is multi, and any press in a gap window is a miss. In a target window a
    /// press is a hit only while the last target digit (index 3) or the next gap's first two digits
    /// (index -1) show, and at least preemptdelay ms after the last target digit appeared. Each
    /// miss halves bonus.
    /// </summary>
    public void PointDown(Image img)
    {
        done = true;
        img.sprite = lightbtn;

        JsonData press = new JsonData();
        if (hit)
        {
            presstype = "multi";
        }
        else if (targetorgaps=="gaps")
        {
            presstype = "miss";
            bonus /= 2f;
        }
        else if (targetorgaps=="target")
        {
            if (curcontextindex == 3 || curcontextindex == -1)
            {
                if (reactiontime < preemptdelay)
                {
                    presstype = "miss";
                    bonus /= 2f;
                }
                else
                {
                    hit = true;
                    presstype = "hit";
                    if (assessmentblock == "yes")
                    {
                        correctnumber++;
                        correcttime += reactiontime;
                    }
                }
            }
            else
            {
                presstype = "miss";
                bonus /= 2f;
            }
        }

        // Only scored blocks count toward operatenumber.
        if (assessmentblock == "yes")
        {
            operatenumber++;
        }

        press["presstype"] = presstype;

        presscontext = curcontext;
        press["presscontext"] = presscontext;

        presscontextindex = curcontextindex;
        if (trialindex!=1 && presscontextindex<3 && targetorgaps=="gaps")
        {
            presscontextindex = -1;
        }
        press["presscontextindex"] = presscontextindex;

        RecordPress(press);
    }

    public void PointUp(Image img)
    {
        img.sprite = normalbtn;
    }

    /// <summary>
    /// The first real press replaces the placeholder ShowSingleQuestion puts at index 0, since a
    /// real presscontext is a digit 0 to 9 and never -1. Later presses are appended, so a trial
    /// without presses keeps only the placeholder.
    /// </summary>
    private void RecordPress(JsonData data)
    {
        if ((int)pressjson[0]["presscontext"]==-1)
        {
            pressjson.Clear();
        }
        pressjson.Add(data);
    }

    /// <summary>
    /// Shows each target in its own image row, one sprite per digit, then runs the trials. ShowRVP
    /// is started without waiting so the digit display runs alongside the per-trial timing loop
    /// below. Both coroutines write trialindex.
    /// </summary>
    public override IEnumerator ShowQuestion(JsonData data)
    {
        GamePanel.SetActive(true);

        blocknumber = (int)data["blocknumber"];
        assessmentblock = data["assessmentblock"].ToString();
        numberofstimuli = (int)data["numberofstimuli"];
        numberoftargets = (int)data["numberoftargets"];

        int targetcount = data["targetlist"].Count;
        targetlist.Clear();
        for (int i=0;i<targetcount;i++)
        {
            targetlist.Add(data["targetlist"][i].ToString());
            if (i==0)
            {
                for (int k=0;k<data["targetlist"][i].ToString().Length;k++)
                {
                    imglist1[k].gameObject.SetActive(true);
                    imglist1[k].sprite = Global.LoadSprite("Assessment/rvp" + data["targetlist"][i].ToString()[k]);
                }
            }
            else if (i==1)
            {
                for (int k = 0; k < data["targetlist"][i].ToString().Length; k++)
                {
                    imglist2[k].gameObject.SetActive(true);
                    imglist2[k].sprite = Global.LoadSprite("Assessment/rvp" + data["targetlist"][i].ToString()[k]);
                }
            }
            else if (i == 2)
            {
                for (int k = 0; k < data["targetlist"][i].ToString().Length; k++)
                {
                    imglist3[k].gameObject.SetActive(true);
                    imglist3[k].sprite = Global.LoadSprite("Assessment/rvp" + data["targetlist"][i].ToString()[k]);
                }
            }
        }

        CurrentAnswer = new JsonData();
        CurrentAnswer["preemptdelay"] = data["preemptdelay"];
        CurrentAnswer["blocknumber"] = data["blocknumber"];
        CurrentAnswer["assessmentblock"] = data["assessmentblock"];
        CurrentAnswer["question"] = new JsonData();

        // RecordOperate collects trial records here, and they are copied into the answer after the
        // last trial.
        operatejson = new JsonData();

        StartCoroutine(ShowRVP(data));
        
        bool finished = false;
        int questionindex = 0;
        while (!finished)
        {
            trialindex = questionindex + 1;
            yield return StartCoroutine(ShowSingleQuestion(data["question"][questionindex]));

            questionindex++;
            if (questionindex >= data["question"].Count)
            {
                finished = true;
            }

            yield return null;
        }

        for (int i = 0; i < operatejson.Count; i++)
        {
            CurrentAnswer["question"].Add(operatejson[i]);
        }

        AnswerList.Add(CurrentAnswer);

        GamePanel.SetActive(false);
    }

    /// <summary>
    /// Holds one trial's response window open for a number of 600 ms steps: a first gap gets its
    /// full length, later gaps their length minus 2, targets their length plus 2. A target window
    /// thus covers the next gap's first two digits. Target 123 followed by a 6-digit gap gives
    /// windows of 3000 and 2400 ms, the 5400 ms those nine digits show.
    /// </summary>
    public override IEnumerator ShowSingleQuestion(JsonData data)
    {
        targetorgaps = (string)data["targetorgaps"];
        stimuli = (string)data["stimuli"];

        fastestresponse = -1;
        presscontext = -1;
        presscontextindex = -1;
        presstype = string.Empty;

        data["operate"] = new JsonData();

        for (int i = 0; i < stimuli.Length; i++)
        {
            curcontext = int.Parse(stimuli[i].ToString());
        }

        int targettime = 0;
        if (targetorgaps == "gaps" && trialindex == 1) targettime = spacetime * (stimuli.Length);
        else if (targetorgaps == "gaps") targettime = spacetime * (stimuli.Length - 2);
        else if (targetorgaps == "target") targettime = spacetime * (stimuli.Length + 2);

        // A placeholder no-press entry goes in first so that a trial without presses still logs
        // one entry.
        pressjson = new JsonData();
        JsonData nopress = new JsonData();
        nopress["presstype"] = presstype;
        nopress["presscontextindex"] = -1;
        nopress["presscontext"] = -1;
        pressjson.Add(nopress);

        hit = false;

        reactiontime = 0;
        done = false;

        // Frame deltas are summed in milliseconds; reactiontime stops at the first press, and
        // ShowRVP resets it to 0 as each target digit appears.
        float blocktime = 0f;
        while (blocktime < targettime)
        {
            blocktime += Time.deltaTime * 1000;

            if (!done)
            {
                reactiontime += Time.deltaTime * 1000;
            }

            yield return null;
        }

        // A response time is kept only for target windows that received a press; otherwise -1 is
        // stored.
        fastestresponse = (int)reactiontime;

        if (targetorgaps=="target" && done)
        {
            data["fastestresponse"] = fastestresponse;
        }
        else
        {
            data["fastestresponse"] = -1;
        }

        for (int i=0;i< pressjson.Count;i++)
        {
            data["operate"].Add(pressjson[i]);
        }

        RecordOperate(data);

        uicontroller.qtext.text = string.Empty;
        yield return null;
    }

    /// <summary>
    /// Flashes every digit of every trial for 0.6 s and publishes what is on screen. curcontext
    /// holds the digit. curcontextindex holds the 1-based position within a target, -1 for the
    /// first two digits of a gap, or the position for later gap digits.
    /// </summary>
    public IEnumerator ShowRVP(JsonData data)
    {
        bool finished = false;
        int questionindex = 0;
        while (!finished)
        {
            trialindex = questionindex + 1;
            string stimuli = data["question"][questionindex]["stimuli"].ToString();

            for (int i = 0; i < stimuli.Length; i++)
            {
                curcontext = int.Parse(stimuli[i].ToString());

                if (data["question"][questionindex]["targetorgaps"].ToString() == "target")
                {
                    // Resetting at each target digit makes reactiontime, at a press, count from
                    // the latest target digit, so after the third digit it measures time since the
                    // sequence completed.
                    reactiontime = 0;

                    curcontextindex = i + 1;
                }
                else
                {
                    if (i < 2)
                    {
                        curcontextindex = -1;
                    }
                    else
                    {
                        curcontextindex = i + 1;
                    }
                }

                btn.sprite = Global.LoadSprite("Assessment/rvp" + curcontext);
                
                yield return new WaitForSeconds(0.6f);

                curquenumber++;
                uicontroller.ProcessImg.fillAmount = curquenumber * 1.0f / totalquenumber;
            }

            questionindex++;
            if (questionindex >= data["question"].Count)
            {
                finished = true;
            }

            yield return null;
        }
    }
}
