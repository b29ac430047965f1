/*
 * Runs a seven-block touch reaction-time assessment. StartTest walks the fixed block list and
 * shows each block's instruction and a three-second countdown, then builds the block's trials with
 * CreatQuestion and plays them with ShowQuestion. ShowQuestion sets up the hold button and either
 * the single or the five-target layout, and waits for a press when the block needs one. Each trial
 * then runs through ShowSingleQuestion, which times hold, release and touch frame by frame while
 * DelayShowStimulus flashes the target. The pressed and choosed flags are shared between these
 * coroutines and the pointer handlers. Outcomes are written back into each trial's JSON and
 * gathered per block into AnswerList. Only assessed blocks feed the counts behind the uploaded
 * score.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class RTIGameController : AssessmentTest {

    /// <summary>
    /// Flash length in milliseconds, copied into every generated trial record.
    /// </summary>
    const int stimulusdelayduration = 250;
    /// <summary>
    /// Response window in milliseconds. In automatic blocks it is added to the pre-stimulus delay
    /// to give the trial timeout; in padrelease blocks it also caps the time from release to touch.
    /// </summary>
    const int responsedurationallowed = 5100;

    int levelnumber;//1,2,3,4,5
    string assessed;//"yes","no"
    string feedback;//"yes","no"
    int numlocation;//1,5
    string prestimulusdelaystart;//"automatic","padpress"
    string movementstartaction;//"N/A","padrelease"
    string finalresponseaction;//"touchtarget","padrelease"

    //each question
    int trialnumber;//1,2,3
    /// <summary>
    /// 0 selects the single target btn0 and 1 to 5 select imglist[loc - 1]. It is overwritten with
    /// -1 when the stimulus was never shown or the trial timed out.
    /// </summary>
    int stimuluslocation;
    int prestimulusdelay;//750-2250
    string responsetype;//"premature","mature","correct","invalidrelease","none","incorrect"
    /// <summary>
    /// -1 in this and the next two fields marks a value that was not measured for the trial's
    /// outcome.
    /// </summary>
    int reactionduration;
    int movementduration;
    int touchedlocation;
    /// <summary>
    /// Milliseconds summed from Time.deltaTime each frame. In padrelease blocks it is reset at
    /// release and then times the movement.
    /// </summary>
    float reactiontime;

    //for each block 
    int trialcount;//10,30

    /// <summary>
    /// Five target frames positioned in SpecialSceneInit; the code indexes 0 to 4 directly.
    /// </summary>
    public List<RectTransform> locations = new List<RectTransform>();
    /// <summary>
    /// Stimulus images for the five targets, indexed by stimuluslocation - 1.
    /// </summary>
    public List<Image> imglist = new List<Image>();
    /// <summary>
    /// Block i + 1 runs the mode at index i, so the blocks run modes 1 to 7 in order.
    /// </summary>
    List<int> questionlist = new List<int>() { 1, 2, 3, 4, 5, 6, 7 };
    /// <summary>
    /// Equals the trials over all modes: five modes of 10 plus two of 30 gives 110. It drives the
    /// progress bar and the result display.
    /// </summary>
    int totalquenumber = 110;

    Sprite normalbtn;
    Sprite lightbtn;
    Sprite bgcontainer;
    Sprite stimulusimg;
    Sprite rightimg;
    Sprite wrongimg;

    public RectTransform holdonbtn;
    public Image correctpanel;
    public RectTransform btn0;
    public Image btn0img;
    public RectTransform btncontainer;

    /// <summary>
    /// True when each trial must wait for the hold button to be pressed before it starts.
    /// </summary>
    bool needoperate = true;
    /// <summary>
    /// Set and cleared by PointDown and PointUp. It gates the trial start and ends the hold-timing
    /// loops; the timeout in the "N/A" branch also clears it.
    /// </summary>
    bool pressed;
    /// <summary>
    /// Kept so that a premature response can stop the stimulus before it appears.
    /// </summary>
    IEnumerator coroutine;

    /// <summary>
    /// Builds one block as JSON: a header with the mode's settings and a "question" list of trials,
    /// each with a random location and delay.
    /// </summary>
    public override JsonData CreatQuestion(int levelnum, int levelmode) {

        levelnumber = levelnum;
        trialcount = 0;
        // Modes 1 and 2 start automatically and need only a touch. Mode 3 is hold then release,
        // and modes 4 to 7 are hold, release, then touch. Only modes 5 and 7 are assessed, with 30
        // trials each and no feedback. A mode outside 1 to 7 leaves trialcount at 0 and keeps the
        // settings from the previous block.
        switch (levelmode) {
            case 1:
                prestimulusdelaystart = "automatic";
                movementstartaction = "N/A";
                finalresponseaction = "touchtarget";
                numlocation = 1;
                trialcount = 10;
                feedback = "yes";
                assessed = "no";
                break;
            case 2:
                prestimulusdelaystart = "automatic";
                movementstartaction = "N/A";
                finalresponseaction = "touchtarget";
                numlocation = 5;
                trialcount = 10;
                feedback = "yes";
                assessed = "no";
                break;
            case 3:
                prestimulusdelaystart = "padpress";
                movementstartaction = "N/A";
                finalresponseaction = "padrelease";
                numlocation = 1;
                trialcount = 10;
                feedback = "yes";
                assessed = "no";
                break;
            case 4:
                prestimulusdelaystart = "padpress";
                movementstartaction = "padrelease";
                finalresponseaction = "touchtarget";
                numlocation = 1;
                trialcount = 10;
                feedback = "yes";
                assessed = "no";
                break;
            case 5:
                prestimulusdelaystart = "padpress";
                movementstartaction = "padrelease";
                finalresponseaction = "touchtarget";
                numlocation = 1;
                trialcount = 30;
                feedback = "no";
                assessed = "yes";
                break;
            case 6:
                prestimulusdelaystart = "padpress";
                movementstartaction = "padrelease";
                finalresponseaction = "touchtarget";
                numlocation = 5;
                trialcount = 10;
                feedback = "yes";
                assessed = "no";
                break;
            case 7:

                prestimulusdelaystart = "padpress";
                movementstartaction = "padrelease";
                finalresponseaction = "touchtarget";
                numlocation = 5;
                trialcount = 30;
                feedback = "no";
                assessed = "yes";

                break;
        }
        //头
        JsonData data = new JsonData();
        data["levelnumber"] = levelnumber;
        data["assessed"] = assessed;
        data["feedback"] = feedback;
        data["numlocation"] = numlocation;
        data["prestimulusdelaystart"] = prestimulusdelaystart;
        data["movementstartaction"] = movementstartaction;
        data["finalresponseaction"] = finalresponseaction;
        // Each added trial record is appended to this entry as a JSON array element.
        data["question"] = new JsonData();
        for (int i = 0; i < trialcount; i++) {
            JsonData tempdata = new JsonData();
            tempdata["trialnumber"] = i + 1;
            if (numlocation == 1) {
                stimuluslocation = 0;
            } else {
                // Integer Random.Range excludes its upper bound, so this yields 1 to 5.
                stimuluslocation = UnityEngine.Random.Range(1, 6);
            }
            tempdata["stimuluslocation"] = stimuluslocation;
            // Yields 750 to 2249 ms, since the upper bound is excluded.
            prestimulusdelay = UnityEngine.Random.Range(750, 2250);
            tempdata["prestimulusdelay"] = prestimulusdelay;
            tempdata["stimulusdelayduration"] = stimulusdelayduration;
            tempdata["responsedurationallowed"] = responsedurationallowed;

            data["question"].Add(tempdata);
        }

        return data;
    }

    /// <summary>
    /// Sets the scene and assessment identity, loads the sprites, and lays out every element with
    /// anchors.
    /// </summary>
    public override void SpecialSceneInit() {


        SceneManager.GetInstance().curscenename = "RTITest";
        AssessmentID = "1007";
        Assessmentname = "RTI反应时间";
        uicontroller.assesst.text = "RTI 测试结果";

        normalbtn = Global.LoadSprite("Assessment/abgbtn");
        lightbtn = Global.LoadSprite("Assessment/abgbtnl");
        bgcontainer = Global.LoadSprite("Assessment/prmframe");
        stimulusimg = Global.LoadSprite("Assessment/rtistimulus");
        rightimg = Global.LoadSprite("Assessment/dmsright");
        wrongimg = Global.LoadSprite("Assessment/dmswrong");

        // Anchors are fractions of the parent rect, so a dp offset converted to px and divided by
        // the parent size gives an offset from the centre. This panel is 64 dp wide and spans 38
        // to 102 dp above the centre of GamePanel. The parent rects must already have their final
        // size here.
        correctpanel.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f + Global.dp2px(32) / GamePanel.GetComponent<RectTransform>().rect.width, 0.5f + Global.dp2px(102) / GamePanel.GetComponent<RectTransform>().rect.height);
        correctpanel.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f - Global.dp2px(32) / GamePanel.GetComponent<RectTransform>().rect.width, 0.5f + Global.dp2px(38) / GamePanel.GetComponent<RectTransform>().rect.height);

        // The single target is 128 dp square, spanning -93 to +35 dp around the container centre.
        btn0.anchorMax = new Vector2(0.5f + Global.dp2px(64) / btncontainer.rect.width, 0.5f + Global.dp2px(35) / btncontainer.rect.height);
        btn0.anchorMin = new Vector2(0.5f - Global.dp2px(64) / btncontainer.rect.width, 0.5f - Global.dp2px(93) / btncontainer.rect.height);

        // Top target, straight above the centre from 106 to 234 dp.
        locations[0].anchorMax = new Vector2(0.5f + Global.dp2px(64) / btncontainer.rect.width, 0.5f + Global.dp2px(234) / btncontainer.rect.height);
        locations[0].anchorMin = new Vector2(0.5f - Global.dp2px(64) / btncontainer.rect.width, 0.5f + Global.dp2px(106) / btncontainer.rect.height);

        // Upper right target, 38 to 166 dp right and 28 to 156 dp up; locations[4] mirrors it on
        // the left.
        locations[1].anchorMax = new Vector2(0.5f + Global.dp2px(166) / btncontainer.rect.width, 0.5f + Global.dp2px(156) / btncontainer.rect.height);
        locations[1].anchorMin = new Vector2(0.5f + Global.dp2px(38) / btncontainer.rect.width, 0.5f + Global.dp2px(28) / btncontainer.rect.height);

        // Targets 2 and 3 are the lower right and lower left squares, meeting at the vertical
        // centre line and spanning -92 to 36 dp.
        locations[2].anchorMax = new Vector2(0.5f + Global.dp2px(128) / btncontainer.rect.width, 0.5f + Global.dp2px(36) / btncontainer.rect.height);
        locations[2].anchorMin = new Vector2(0.5f, 0.5f - Global.dp2px(92) / btncontainer.rect.height);

        locations[3].anchorMax = new Vector2(0.5f, 0.5f + Global.dp2px(36) / btncontainer.rect.height);
        locations[3].anchorMin = new Vector2(0.5f - Global.dp2px(128) / btncontainer.rect.width, 0.5f - Global.dp2px(92) / btncontainer.rect.height);

        locations[4].anchorMax = new Vector2(0.5f - Global.dp2px(38) / btncontainer.rect.width, 0.5f + Global.dp2px(156) / btncontainer.rect.height);
        locations[4].anchorMin = new Vector2(0.5f - Global.dp2px(166) / btncontainer.rect.width, 0.5f + Global.dp2px(28) / btncontainer.rect.height);

        // The hold button sits below the targets, from -262 to -134 dp.
        holdonbtn.anchorMax = new Vector2(0.5f + Global.dp2px(64) / btncontainer.rect.width, 0.5f - Global.dp2px(134) / btncontainer.rect.height);
        holdonbtn.anchorMin = new Vector2(0.5f - Global.dp2px(64) / btncontainer.rect.width, 0.5f - Global.dp2px(262) / btncontainer.rect.height);

        holdonbtn.GetComponent<Image>().sprite = normalbtn;

        for (int i = 0; i < locations.Count; i++) {
            locations[i].GetComponent<Image>().sprite = bgcontainer;
        }

        btn0.GetComponent<Image>().sprite = bgcontainer;
        for (int i = 0; i < imglist.Count; i++) {
            imglist[i].sprite = stimulusimg;
        }
        btn0img.sprite = stimulusimg;
        correctpanel.sprite = rightimg;

    }


    /// <summary>
    /// Runs every block in order, then computes the results, uploads them and shows them.
    /// </summary>
    public override IEnumerator StartTest() {
        teststarttime = Global.ComTime();
        uicontroller.qtext.gameObject.SetActive(false);
        for (int i = 0; i < questionlist.Count; i++) {
            blockindex = i + 1;
            uicontroller.qtext.gameObject.SetActive(true);
            // The instruction text follows the mode groups: touch only, hold and release, or hold,
            // release and touch.
            switch (blockindex) {
                case 1:
                case 2:
                    uicontroller.qtext.text = "出现草莓，点击草莓";
                    break;
                case 3:
                    uicontroller.qtext.text = "按住按钮，出现草莓，松开按钮";
                    break;
                case 4:
                case 5:
                case 6:
                case 7:
                    uicontroller.qtext.text = "按住按钮，出现草莓，松开按钮，点击草莓";
                    break;
            }

            // The first block gets a "starting" countdown and later blocks a "next stage"
            // countdown; each lasts three one-second steps.
            if (blockindex == 1) {

                uicontroller.Result.gameObject.SetActive(true);
                uicontroller.Result.text = "即将开始，时间：3s";
                yield return new WaitForSeconds(1);
                uicontroller.Result.text = "即将开始，时间：2s";
                yield return new WaitForSeconds(1);
                uicontroller.Result.text = "即将开始，时间：1s";
                yield return new WaitForSeconds(1);
                uicontroller.Result.gameObject.SetActive(false);
            } else {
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
            // The block index doubles as the level number, and the mode comes from questionlist.
            CurrentQuestion = CreatQuestion(blockindex, questionlist[blockindex - 1]);
            // Waits until every trial of the block is finished before the panel is hidden.
            yield return StartCoroutine(ShowQuestion(CurrentQuestion));
            GamePanel.SetActive(false);

        }

        testendtime = Global.ComTime();
        durationtime = testendtime - teststarttime;
        // The ratio is computed in float. For example, 45 correct out of the 60 assessed trials
        // (blocks 5 and 7) gives 0.75, and a score of 112.5.
        correctrate = 1.0f * correctnumber / assessquenumber;
        score = 150 * correctrate;
        // Seconds per correct assessed trial. For example, 18000 ms over 45 correct gives 0.4 s;
        // with no correct trials it is 0.
        averagetime = correctnumber > 0 ? 1.0f * correcttime / 1000 / correctnumber : 0;

        JsonData payloaddata = new JsonData();
        payloaddata["assessmentid"] = AssessmentID;
        payloaddata["answerlist"] = new JsonData();
        for (int i = 0; i < AnswerList.Count; i++) {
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

    /// <summary>
    /// Highlights the pressed button and raises the shared pressed flag.
    /// </summary>
    public void PointDown(Image img) {
        img.sprite = lightbtn;
        pressed = true;
    }

    public void PointUp(Image img) {
        img.sprite = normalbtn;
        pressed = false;
    }
    /// <summary>
    /// Plays one block's trials in sequence and stores the block's answer in AnswerList.
    /// </summary>
    public override IEnumerator ShowQuestion(JsonData data) {

        levelnumber = (int)data["levelnumber"];
        assessed = data["assessed"].ToString();
        feedback = data["feedback"].ToString();
        numlocation = (int)data["numlocation"];
        prestimulusdelaystart = data["prestimulusdelaystart"].ToString();
        movementstartaction = data["movementstartaction"].ToString();
        finalresponseaction = data["finalresponseaction"].ToString();

        CurrentAnswer = new JsonData();
        CurrentAnswer["assessed"] = assessed;
        CurrentAnswer["levelnumber"] = levelnumber;
        CurrentAnswer["feedback"] = feedback;
        CurrentAnswer["numlocation"] = numlocation;
        CurrentAnswer["prestimulusdelaystart"] = prestimulusdelaystart;
        CurrentAnswer["movementstartaction"] = movementstartaction;
        CurrentAnswer["finalresponseaction"] = finalresponseaction;
        CurrentAnswer["question"] = new JsonData();

        // Cleared per block; its entries become this block's answer "question" list after the last
        // trial.
        operatejson = new JsonData();

        bool finished = false;
        int n = 0;

        // Automatic blocks hide the hold button. Padpress blocks show it and clear pressed, so the
        // first trial waits for a fresh press.
        if (prestimulusdelaystart == "automatic") {
            needoperate = false;
            holdonbtn.gameObject.SetActive(false);
        } else if (prestimulusdelaystart == "padpress") {
            needoperate = true;
            pressed = false;
            holdonbtn.gameObject.SetActive(true);
        }
        // One location uses only btn0; five locations use the target container instead.
        if (numlocation == 1) {
            btncontainer.gameObject.SetActive(false);
            btn0.gameObject.SetActive(true);
        } else if (numlocation == 5) {
            btncontainer.gameObject.SetActive(true);
            btn0.gameObject.SetActive(false);
        }



        while (!finished) {

            // In padpress blocks, a trial does not start until the button is held.
            while (needoperate && !pressed) {
                yield return null;
            }

            yield return StartCoroutine(ShowSingleQuestion(data["question"][n]));


            n++;
            if (n >= data["question"].Count) {
                finished = true;
            }

            // The progress fill counts trials over the whole test, e.g. 55 of 110 fills half.
            curquenumber++;
            uicontroller.ProcessImg.fillAmount = curquenumber * 1.0f / totalquenumber;
            yield return null;
        }

        for (int i = 0; i < operatejson.Count; i++) {
            CurrentAnswer["question"].Add(operatejson[i]);
        }

        AnswerList.Add(CurrentAnswer);
    }


    /// <summary>
    /// Times one trial, classifies the response, counts assessed results and records the outcome
    /// into the trial JSON.
    /// </summary>
    public override IEnumerator ShowSingleQuestion(JsonData data) {

        stimuluslocation = (int)data["stimuluslocation"];
        prestimulusdelay = (int)data["prestimulusdelay"];
        // 999 means nothing has been touched yet. The waits below run until choosed changes, and
        // they set -1 themselves on timeout.
        choosed = 999;

        reactiontime = 0;
        // The flash starts in parallel, so the timing loops below run while the delay elapses.
        coroutine = DelayShowStimulus(prestimulusdelay, stimuluslocation);
        StartCoroutine(coroutine);

        if (needoperate) {
            // Release-only mode: the reaction is timed from the start of the hold to the release.
            if (movementstartaction == "N/A") {
                while (pressed) {
                    reactiontime += Time.deltaTime * 1000;
                    // Clearing pressed ends the wait. The time is then past both limits below, so
                    // "mature" remains the recorded type.
                    if (reactiontime > (prestimulusdelay + responsedurationallowed)) {
                        pressed = false;
                        responsetype = "mature";
                        reactionduration = -1;
                        stimuluslocation = -1;
                        if (feedback == "yes") {
                            StartCoroutine(ShowRightOrWrong(false));
                        }
                    }
                    yield return null;
                }
                movementduration = -1;
                touchedlocation = -1;
                // Released before the flash, so the stimulus is cancelled and never shown.
                if (reactiontime < prestimulusdelay) {
                    responsetype = "premature";
                    reactionduration = -1;
                    stimuluslocation = -1;
                    StartCoroutine(ShowRightOrWrong(false));
                    StopCoroutine(coroutine);
                } else if (reactiontime < (prestimulusdelay + responsedurationallowed)) {
                    responsetype = "correct";
                    reactionduration = (int)reactiontime - prestimulusdelay;
                    if (assessed == "yes") {
                        correctnumber += 1;
                        correcttime += reactiontime;
                    }
                    if (feedback == "yes") {
                        StartCoroutine(ShowRightOrWrong(true));
                    }
                }
            } else if (movementstartaction == "padrelease") {
                // Waits until the pad is released, a target is touched while still holding, or the
                // window since the hold began runs out.
                while (pressed && choosed == 999) {
                    reactiontime += Time.deltaTime * 1000;
                    // Setting choosed to -1 ends the wait while pressed is still true, which
                    // leaves "mature" as the result.
                    if (reactiontime > (prestimulusdelay + responsedurationallowed)) {
                        choosed = -1;
                        responsetype = "mature";
                        reactionduration = -1;
                        stimuluslocation = -1;
                        movementduration = -1;
                        touchedlocation = -1;
                        if (feedback == "yes") {
                            StartCoroutine(ShowRightOrWrong(false));
                        }
                    }
                    yield return null;
                }
                // A release that comes after the delay leads to the movement phase; one that comes
                // before it is premature.
                if (pressed == false) {
                    if (reactiontime < prestimulusdelay) {
                        responsetype = "premature";
                        reactionduration = -1;
                        stimuluslocation = -1;
                        movementduration = -1;
                        touchedlocation = -1;
                        StopCoroutine(coroutine);
                        if (feedback == "yes") {
                            StartCoroutine(ShowRightOrWrong(false));
                        }
                    } else {
                        // The reaction is measured to the release. The timer then restarts, so the
                        // touch wait below measures the movement alone.
                        reactionduration = (int)reactiontime - prestimulusdelay;
                        reactiontime = 0;
                        // Allows up to 5100 ms after release; if no target is touched, choosed
                        // becomes -1 and the type is "none".
                        while (choosed == 999) {
                            reactiontime += Time.deltaTime * 1000;
                            if (reactiontime >= responsedurationallowed) {
                                choosed = -1;
                            }
                            yield return null;
                        }

                        touchedlocation = choosed;
                        if (choosed == -1) {
                            responsetype = "none";

                            movementduration = -1;
                        } else {
                            movementduration = (int)reactiontime;

                            if (stimuluslocation == touchedlocation) {
                                responsetype = "correct";
                                if (assessed == "yes") {
                                    correctnumber += 1;
                                    // In this branch correcttime accumulates the movement time,
                                    // not the release time.
                                    correcttime += reactiontime;
                                }
                                if (feedback == "yes") {
                                    StartCoroutine(ShowRightOrWrong(true));
                                }
                            } else {
                                responsetype = "incorrect";
                                if (feedback == "yes") {
                                    StartCoroutine(ShowRightOrWrong(false));
                                }
                            }
                        }
                    }
                } else if (choosed != -1) {
                    // Still holding, yet choosed has a target, meaning a target was touched
                    // without releasing the pad.
                    responsetype = "invalidrelease";
                    reactionduration = -1;
                    movementduration = -1;
                    touchedlocation = -1;
                    if (feedback == "yes") {
                        StartCoroutine(ShowRightOrWrong(false));
                    }
                }
            }
        } else {

            // Automatic mode: one window from the trial start, e.g. 1000 + 5100 = 6100 ms, ends in
            // a touch or a timeout.
            while (choosed == 999) {
                reactiontime += Time.deltaTime * 1000;
                if (reactiontime >= (prestimulusdelay + responsedurationallowed)) {
                    choosed = -1;
                }
                yield return null;
            }
            // A touch before the flash is premature. It also cancels the flash and clears the
            // touched location.
            if (reactiontime < prestimulusdelay) {
                responsetype = "premature";
                choosed = -1;
                stimuluslocation = -1;
                reactionduration = -1;
                if (feedback == "yes") {
                    StartCoroutine(ShowRightOrWrong(false));
                }
                StopCoroutine(coroutine);
            } else {
                if (choosed == -1) {
                    // On timeout the reaction time is stored as -1.
                    reactiontime = -1;

                    responsetype = "none";
                    reactionduration = -1;
                    if (feedback == "yes") {
                        StartCoroutine(ShowRightOrWrong(false));
                    }
                } else {
                    if (choosed == stimuluslocation) {
                        responsetype = "correct";
                        if (assessed == "yes") {
                            correctnumber += 1;
                            correcttime += reactiontime;
                        }
                        if (feedback == "yes") {
                            StartCoroutine(ShowRightOrWrong(true));
                        }
                    } else {
                        responsetype = "incorrect";
                        if (feedback == "yes") {
                            StartCoroutine(ShowRightOrWrong(false));
                        }
                    }

                    // The time from the flash to the touch, e.g. a touch at 1450 ms after a 1000
                    // ms delay gives 450.
                    reactionduration = (int)reactiontime - prestimulusdelay;
                }
            }
            // In automatic mode the touched location is the choice itself, or -1, and no movement
            // phase is measured.
            touchedlocation = choosed;
            movementduration = -1;

        }
        // Only assessed trials count toward the denominator of the correct rate.
        if (assessed == "yes") {
            assessquenumber++;
        }

        // Writes the outcome into the same trial object that CurrentQuestion holds before
        // recording it.
        data["stimuluslocation"] = stimuluslocation;
        data["responsetype"] = responsetype;
        data["reactionduration"] = reactionduration;
        data["movementduration"] = movementduration;
        data["touchedlocation"] = touchedlocation;

        RecordOperate(data);

        yield return null;

    }

    /// <summary>
    /// Waits the delay in ms, then shows the chosen stimulus for 0.25 s. Location 0 uses btn0img
    /// and locations 1 to 5 use imglist[loc - 1].
    /// </summary>
    IEnumerator DelayShowStimulus(int delay, int loc) {
        yield return new WaitForSeconds(1.0f * delay / 1000);
        if (loc == 0) {
            btn0img.gameObject.SetActive(true);
            yield return new WaitForSeconds(0.25f);
            btn0img.gameObject.SetActive(false);
        } else {
            imglist[loc - 1].gameObject.SetActive(true);
            yield return new WaitForSeconds(0.25f);
            imglist[loc - 1].gameObject.SetActive(false);
        }


    }


    /// <summary>
    /// Shows the right or wrong mark on the feedback panel for 0.25 s, then hides it.
    /// </summary>
    IEnumerator ShowRightOrWrong(bool right) {
        correctpanel.gameObject.SetActive(true);
        if (right) {
            correctpanel.sprite = rightimg;
        } else {
            correctpanel.sprite = wrongimg;
        }
        yield return new WaitForSeconds(0.25f);
        correctpanel.gameObject.SetActive(false);
    }
}
