/*
 * Runs a seven-block arrow test in which the player presses a left or right button, either by the
 * arrow's direction or by the side of the screen it appears on. StartTest loops over the blocks,
 * shows instructions and a countdown, has CreatQuestion build a random block of trials as
 * JsonData, and hands it to ShowQuestion. ShowQuestion runs ShowSingleQuestion for each trial and
 * then adds the block's answer record to AnswerList. ShowSingleQuestion times each press,
 * classifies it and adds to shared counters: blocks 3, 5 and 7 feed the overall score, block 3
 * feeds per-condition times, and block 7 feeds switch and non-switch times. After the last block
 * StartTest works out the summary figures and uploads them with every block's answers.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using UnityEngine.UI;
using System.Collections.Generic;

public class ASTGameController : AssessmentTest
{
	
	/// <summary>
	/// Limits in milliseconds. A press faster than preemptdelay counts as an anticipation, and the
	/// wait for a press ends once the accumulated reaction time reaches responsedurationallowed.
	/// </summary>
	const int preemptdelay = 100;
	const int responsedurationallowed = 2100;
	/// <summary>
	/// This value is only copied into each trial record; the pause ShowQuestion makes before a
	/// trial is its own literal half second.
	/// </summary>
	const int prestimulusdelay = 500;
	
	/// <summary>
	/// Per-trial state that ShowSingleQuestion fills from the current trial's JsonData, plus the
	/// results it works out and writes back into that same object.
	/// </summary>
	int blocknumber;
	string assessed;
	int trialnumber;
	string trialtype;
	string trialswitch;
	string stimuluslocation;
	string stimulusdisplayed;
	string correctchoice;
	string stimuluscondition;
	string trialoutcome;
	int correctreactiontime;
	int incorrectreactiontime;
	int preemptreactiontime;
	string buttonpressed;

	/// <summary>
	/// The arrow and button sprites are loaded in SpecialSceneInit, and curtexture holds whichever
	/// arrow the current trial shows. Of the three stimulus images, only one is active while a
	/// trial is shown.
	/// </summary>
	Sprite leftarrow;
	Sprite rightarrow;
	Sprite curtexture;
	Sprite normalbtn;
	Sprite lightbtn;
	public Image leftimg;
	public Image centerimg;
	public Image rightimg;
	public GameObject btn1;
	public GameObject btn2;
	
	/// <summary>
	/// Builds one block: timing limits, the block number taken from index, and a "question" array
	/// of trials whose layout depends on mode. Arrow and location are each drawn as 1 for left or 2
	/// for right, because Random.Range's integer upper bound is exclusive. Comparing the two codes
	/// gives the consistent or inconsistent condition. For a mode outside 1 to 7 no trials are
	/// added and no "assessed" key is set.
	/// </summary>
	public override JsonData CreatQuestion(int index , int mode)
	{
		JsonData tempdata = new JsonData();
		
		///全局变量
		///准备
		tempdata["preemptdelay"] = preemptdelay;
		///超时
		tempdata["responsedurationallowed"] = responsedurationallowed;
		int total = 0;
		tempdata["blocknumber"] = index;
		tempdata["question"] = new JsonData();
		
		if(mode == 1)
		{
			//对应于test阶段
			tempdata["assessed"] = "no";
			// Mode 1 is eight unassessed trials. The arrow is always centred, the answer follows
			// its direction, and the condition is always neutral.
			total = 8;
			for(int i = 0 ; i < total ; ++i)
			{
				JsonData tempquestiondata = new JsonData();
				//trial
				tempquestiondata["trialnumber"] = i + 1;
				tempquestiondata["trialtype"] = "direction";
				tempquestiondata["trialswitch"] = "no";
				tempquestiondata["stimuluslocation"] = "center";
				int arrow = Random.Range(1,3);
				tempquestiondata["stimulusdisplayed"] = arrow == 1 ? "leftarrow":"rightarrow";
				tempquestiondata["prestimulusdelay"] = prestimulusdelay;
				tempquestiondata["correctchoice"] = arrow == 1 ? "left" : "right";
				tempquestiondata["stimuluscondition"] = "neutral";
				tempdata["question"].Add(tempquestiondata);
			}
		}
		else if(mode == 2)
		{
			//对应于practice阶段
			tempdata["assessed"] = "no";
			// Mode 2 puts the arrow on the left or right but still asks for its direction. For
			// example, a right arrow (2) shown on the left (1) is inconsistent, and the correct
			// choice is right.
			total = 8;
			for(int i = 0 ; i < total ; ++i)
			{
				JsonData tempquestiondata = new JsonData();
				//实验
				tempquestiondata["trialnumber"] = i + 1;
				tempquestiondata["trialtype"] = "direction";
				tempquestiondata["trialswitch"] = "no";
				int location = Random.Range(1,3);
				tempquestiondata["stimuluslocation"] = location == 1 ? "left":"right";
				int arrow = Random.Range(1,3);
				tempquestiondata["stimulusdisplayed"] = arrow == 1 ? "leftarrow":"rightarrow";
				tempquestiondata["prestimulusdelay"] = prestimulusdelay;
				tempquestiondata["correctchoice"] = arrow == 1 ? "left" : "right";
				tempquestiondata["stimuluscondition"] = arrow == location ? "consistent":"inconsistent";
				
				tempdata["question"].Add(tempquestiondata);
			}
		}
		else if(mode == 3)
		{
			//对应block 3
			tempdata["assessed"] = "yes";
			// Mode 3 is the assessed direction block of 60 trials. Location 3 means centre and is
			// always neutral, so only the left and right positions are compared with the arrow.
			total = 60;
			for(int i = 0 ; i < total ; ++i)
			{
				JsonData tempquestiondata = new JsonData();
				//实验
				tempquestiondata["trialnumber"] = i + 1;
				tempquestiondata["trialtype"] = "direction";
				tempquestiondata["trialswitch"] = "no";
				int location = Random.Range(1,4);
				tempquestiondata["stimuluslocation"] = location == 1 ? "left" : location == 2 ? "right" : "center";
				int arrow = Random.Range(1,3);
				tempquestiondata["stimulusdisplayed"] = arrow == 1 ? "leftarrow":"rightarrow";
				tempquestiondata["prestimulusdelay"] = prestimulusdelay;
				tempquestiondata["correctchoice"] = arrow == 1 ? "left" : "right";
				tempquestiondata["stimuluscondition"] = location == 3 ? "neutral" : arrow == location ? "consistent" : "inconsistent";
				
				tempdata["question"].Add(tempquestiondata);
			}
		}
		else if(mode == 4)
		{
			//对应block 4
			tempdata["assessed"] = "no";
			// Mode 4 switches the rule to side: the answer follows the location, not the arrow.
			// For example, a left arrow shown on the right needs "right".
			total = 8;
			for(int i = 0 ; i < total ; ++i)
			{
				JsonData tempquestiondata = new JsonData();
				//实验
				tempquestiondata["trialnumber"] = i + 1;
				tempquestiondata["trialtype"] = "side";
				tempquestiondata["trialswitch"] = "no";
				int location = Random.Range(1,3);
				tempquestiondata["stimuluslocation"] = location == 1 ? "left":"right";
				int arrow = Random.Range(1,3);
				tempquestiondata["stimulusdisplayed"] = arrow == 1 ? "leftarrow":"rightarrow";
				tempquestiondata["prestimulusdelay"] = prestimulusdelay;
				tempquestiondata["correctchoice"] = location == 1 ? "left" : "right";
				tempquestiondata["stimuluscondition"] = arrow == location ? "consistent":"inconsistent";
				
				tempdata["question"].Add(tempquestiondata);
			}
		}
		else if(mode == 5)
		{
			//对应5
			tempdata["assessed"] = "yes";
			// Mode 5 is the assessed 40-trial form of mode 4.
			total = 40;
			for(int i = 0 ; i < total ; ++i)
			{
				JsonData tempquestiondata = new JsonData();
				//实验
				tempquestiondata["trialnumber"] = i + 1;
				tempquestiondata["trialtype"] = "side";
				tempquestiondata["trialswitch"] = "no";
				int location = Random.Range(1,3);
				tempquestiondata["stimuluslocation"] = location == 1 ? "left":"right";
				int arrow = Random.Range(1,3);
				tempquestiondata["stimulusdisplayed"] = arrow == 1 ? "leftarrow":"rightarrow";
				tempquestiondata["prestimulusdelay"] = prestimulusdelay;
				tempquestiondata["correctchoice"] = location == 1 ? "left" : "right";
				tempquestiondata["stimuluscondition"] = arrow == location ? "consistent":"inconsistent";
				tempdata["question"].Add(tempquestiondata);
			}
		}
		else if(mode == 6)
		{
			//对应6
			tempdata["assessed"] = "no";
			total = 16;
			// Mode 6 is 16 unassessed trials that mix both rules at random. lasttype remembers the
			// previous trial's rule, so a change of rule marks trialswitch "yes", while the first
			// trial is always "no".
			int lasttype = 0;
			for(int i = 0 ; i < total ; ++i)
			{
				JsonData tempquestiondata = new JsonData();
				//实验
				tempquestiondata["trialnumber"] = i + 1;
				int type = Random.Range(1,3);
				tempquestiondata["trialtype"] = type == 1 ? "direction": "side";
				
				if(i > 0)
				{
					if(lasttype != type)
						tempquestiondata["trialswitch"] = "yes";
					else
						tempquestiondata["trialswitch"] = "no";
				}
				else
				{
					tempquestiondata["trialswitch"] = "no";
				}
				
				lasttype = type;
				int location = Random.Range(1,3);
				tempquestiondata["stimuluslocation"] = location == 1 ? "left":"right";
				int arrow = Random.Range(1,3);
				tempquestiondata["stimulusdisplayed"] = arrow == 1 ? "leftarrow":"rightarrow";
				tempquestiondata["prestimulusdelay"] = prestimulusdelay;
				// Type 1 (direction) is answered by the arrow and type 2 (side) by the location.
				// For example, type 2 with a right arrow on the left expects "left".
				tempquestiondata["correctchoice"] = type == 1 ? (arrow == 1 ? "left" : "right") : (location == 1 ? "left" : "right");
				tempquestiondata["stimuluscondition"] = arrow == location ? "consistent":"inconsistent";
				
				tempdata["question"].Add(tempquestiondata);
			}
		}
		else if(mode == 7)
		{
			//对应7
			tempdata["assessed"] = "yes";
			// Mode 7 is the assessed 80-trial mixed block, and its switch flags feed
			// ConversionQuantity.
			total = 80;
			int lasttype = 0;
			for(int i = 0 ; i < total ; ++i)
			{
				JsonData tempquestiondata = new JsonData();
				//实验
				tempquestiondata["trialnumber"] = i + 1;
				int type = Random.Range(1,3);
				tempquestiondata["trialtype"] = type == 1 ? "direction": "side";
				if(i > 0 && lasttype != type)
				{
					tempquestiondata["trialswitch"] = "yes";
				}
				else
				{
					tempquestiondata["trialswitch"] = "no";
				}
				
				lasttype = type;
				int location = Random.Range(1,3);
				tempquestiondata["stimuluslocation"] = location == 1 ? "left":"right";
				int arrow = Random.Range(1,3);
				tempquestiondata["stimulusdisplayed"] = arrow == 1 ? "leftarrow":"rightarrow";
				tempquestiondata["prestimulusdelay"] = prestimulusdelay;
				tempquestiondata["correctchoice"] = type == 1 ? (arrow == 1 ? "left" : "right") : (location == 1 ? "left" : "right");
				tempquestiondata["stimuluscondition"] = arrow == location ?"consistent":"inconsistent";
				tempdata["question"].Add(tempquestiondata);
			}
		}
		
		return tempdata;
	}
	
	//we should handle some special contents in this function
	public override void SpecialSceneInit()
	{
		SceneManager.GetInstance().curscenename = "ASTTest";
		AssessmentID = "1001";
		Assessmentname = "AST注意力切换任务";
		// 220 equals the block sizes summed, 8+8+60+8+40+16+80, and is the denominator of the
		// progress bar. Entry i of questionlist is the mode used for block i+1, so with 1 to 7
		// block n uses mode n.
		totalquenumber = 220;
		questionlist = new List<int>{1,2,3,4,5,6,7};
		
		leftarrow = Global.LoadSprite("Assessment/abgleftarrow");
		rightarrow = Global.LoadSprite("Assessment/abgrightarrow");
		
		normalbtn = Global.LoadSprite("Assessment/abgbtn");
		lightbtn = Global.LoadSprite("Assessment/abgbtnl");

	}
	
	public override IEnumerator StartTest()
	{
		// Start and end times bracket all seven blocks, including their countdowns.
		teststarttime = Global.ComTime();
		
		uicontroller.qtext.gameObject.SetActive(false);
		for(int i = 0 ; i < questionlist.Count ; ++i)
		{
			//count down
			blockindex = i + 1;
			uicontroller.qtext.gameObject.SetActive(true);
			// The instruction follows the block: direction for blocks 1 to 3, position for 4 and
			// 5, and the on-screen cue for 6 and 7.
			switch(blockindex)
			{
			case 1:
			case 2:
			case 3:
				uicontroller.qtext.text = "根据箭头方向点击按钮";
				break;
			case 4:
			case 5:
				uicontroller.qtext.text = "根据箭头位置点击按钮";
				break;
			case 6:
			case 7:
				uicontroller.qtext.text = "根据提示，点击正确的按钮";
				break;
			}
			// The first block shows a three-second start countdown, and later blocks show a
			// three-second next-stage countdown instead.
			if(blockindex == 1)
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
			// blockindex becomes the block number that ShowQuestion and ShowSingleQuestion test
			// for 3, 5 and 7, while the mode only shapes the trials.
			CurrentQuestion = CreatQuestion(blockindex , questionlist[blockindex-1]);
			yield return StartCoroutine(ShowQuestion(CurrentQuestion));
			GamePanel.SetActive(false);
		}
		
		testendtime = Global.ComTime();
		
		durationtime = testendtime - teststarttime;
		
		//calc correctrate time
		correctrate = assessquenumber == 0 ? 0 : correctnumber *1.0f / assessquenumber;
		// correctrate is correct assessed trials over all assessed trials (blocks 3, 5 and 7, 180
		// in all). For example, 135 of 180 gives 0.75 and a score of 112.5. averagetime turns the
		// summed correct milliseconds into seconds per correct trial: 54000 ms over 135 gives 0.4.
		score = 150 * correctrate;
		averagetime = correctnumber == 0 ? 0 : correcttime *1.0f / 1000 / correctnumber;
		
		//upload
		JsonData payloaddata = new JsonData();
		payloaddata["assessmentid"] = AssessmentID;
		payloaddata["answerlist"] = new JsonData();
		
		for(int i = 0 ; i < AnswerList.Count ; ++i)
		{
			payloaddata["answerlist"].Add(AnswerList[i]);
		}
		
		
		payloaddata["teststarttime"]=teststarttime;
		payloaddata["testendtime"] = testendtime;
		payloaddata["durationtime"] = durationtime;
		
		payloaddata["gender"] = PlayerPrefs.GetString("AssessTesterGender");
		payloaddata["age"] = PlayerPrefs.GetInt("AssessTesterAges");
		payloaddata["Assessmentname"] = Assessmentname;
		
		payloaddata["correctrate"] = correctrate;
		payloaddata["averagetime"] = averagetime;
		payloaddata["score"] = score;
		// Each block-3 average is integer milliseconds, or 0 when its count is zero. For example,
		// 6100 ms over 10 inconsistent trials gives 610.
		int inconsistentavtime = s3cn_inconsistent == 0 ? 0 : s3t_inconsistent / s3cn_inconsistent;
		int consistentavtime = s3cn_consistent == 0 ? 0 : s3t_consistent /s3cn_consistent ;
		int nuetralavtime = s3cn_nuetral == 0 ? 0 : s3t_nuetral / s3cn_nuetral;
		payloaddata["inconsistentavtime"] = inconsistentavtime;
		payloaddata["consistentavtime"] = consistentavtime;
		payloaddata["nuetralavtime"] = nuetralavtime;
		//calc inhibition
		
		InhibitionQuantity = inconsistentavtime - nuetralavtime;
		
		// InhibitionQuantity is the inconsistent average minus the neutral average. For example,
		// 610 minus 520 gives 90.
		payloaddata["InhibitionQuantity"] = InhibitionQuantity;
		
		//calc conversion
		
		ConversionQuantity = ((s7cn_trialswitch == 0 || s7cn_untrialswitch == 0) ? (-1) : ((s7t_trialswitch / s7cn_trialswitch) - (s7t_untrialswitch / s7cn_untrialswitch)));
		
		// ConversionQuantity is the block-7 switch average minus the non-switch average, each
		// found by integer division, or -1 when either count is zero. For example, 25600/40 minus
		// 22000/40 gives 640 minus 550, which is 90.
		payloaddata["ConversionQuantity"] = ConversionQuantity;
		
		UploadAssessmentData(payloaddata);
		uicontroller.ResultShow(score,averagetime,correctrate,totalquenumber);
		
		yield return null;
	}

	/// <summary>
	/// PointDown and PointUp swap a button image between the highlighted and normal sprites while
	/// it is held.
	/// </summary>
	public void PointDown(Image img)
	{
		img.sprite = lightbtn;
	}

	public void PointUp(Image img)
	{
		img.sprite = normalbtn;
	}
	
	//you need to change this function to handle your special needs
	public override IEnumerator ShowQuestion(JsonData data)
	{
		btn1.SetActive(true);
		btn2.SetActive(true);
		
		// The block number read here picks which condition sums are zeroed before the block's
		// trials start adding to them.
		blocknumber = (int)data["blocknumber"];
		if(blocknumber == 3)
		{
			s3cn_inconsistent = 0;
			s3t_inconsistent = 0;
			s3cn_nuetral = 0;
			s3t_nuetral = 0;
		}
		else if(blocknumber == 7)
		{
			s7cn_trialswitch = 0;
			s7cn_untrialswitch = 0;
			s7t_trialswitch = 0;
			s7t_untrialswitch = 0;
		}
		
		assessed = data["assessed"].ToString();
		
		// The answer record copies the block header now and gets its trial entries only after the
		// whole block has run.
		CurrentAnswer = new JsonData();
		CurrentAnswer["preemptdelay"] = data["preemptdelay"];
		CurrentAnswer["responsedurationallowed"] = data["responsedurationallowed"];
		CurrentAnswer["blocknumber"] = data["blocknumber"];
		CurrentAnswer["assessed"] = data["assessed"];
		CurrentAnswer["question"] = new JsonData();
		
		// operatejson is started fresh for each block, and its entries are copied into
		// CurrentAnswer after the loop.
		operatejson = new JsonData();
		bonus = 0;
		bool finished = false;
		int n = 0;
		while(!finished)
		{
			// A half-second gap comes before each trial, and the next one starts only after the
			// trial coroutine has finished.
			yield return new WaitForSeconds(0.5f);
			yield return	StartCoroutine(ShowSingleQuestion(data["question"][n]));
			
			n += 1;
			
			// The question array must hold at least one trial, because index 0 is read before the
			// count is checked.
			if(n >= data["question"].Count)
				finished = true;
			
			curquenumber += 1;
			// curquenumber runs across all blocks. For example, after blocks 1 and 2 plus five
			// trials of block 3, the bar fills to 21/220.
			uicontroller.ProcessImg.fillAmount = curquenumber*1.0f / totalquenumber;
			
			yield return null;
		}
		for(int i = 0 ; i < operatejson.Count ; ++i)
		{
			CurrentAnswer["question"].Add(operatejson[i]);
		}
		
		AnswerList.Add(CurrentAnswer);
	}
	
	public override IEnumerator ShowSingleQuestion(JsonData data)
	{
		trialnumber = (int)data["trialnumber"];
		trialtype = data["trialtype"].ToString();
		stimuluslocation = data["stimuluslocation"].ToString();
		stimulusdisplayed = data["stimulusdisplayed"].ToString();
		correctchoice = data["correctchoice"].ToString();
		trialswitch = data["trialswitch"].ToString();
		stimuluscondition = data["stimuluscondition"].ToString();
		
		// The results are cleared per trial so that no value from the previous trial reaches this
		// trial's record.
		trialoutcome = string.Empty;
		buttonpressed = string.Empty;
		
		correctreactiontime = 0;
		incorrectreactiontime = 0;
		preemptreactiontime = 0;
		
		
		//show
		if(stimulusdisplayed == "leftarrow")
		{
			curtexture = leftarrow;
		}
		else
		{
			curtexture = rightarrow;
		}
		// Exactly one stimulus slot is made active and given the arrow sprite, chosen by location.
		if(stimuluslocation == "left")
		{
			leftimg.gameObject.SetActive(true);
			rightimg.gameObject.SetActive(false);
			centerimg.gameObject.SetActive(false);
			leftimg.sprite = curtexture;
		}
		else if(stimuluslocation == "right")
		{
			leftimg.gameObject.SetActive(false);
			rightimg.gameObject.SetActive(true);
			centerimg.gameObject.SetActive(false);
			rightimg.sprite = curtexture;
		}
		else if(stimuluslocation == "center")
		{
			leftimg.gameObject.SetActive(false);
			rightimg.gameObject.SetActive(false);
			centerimg.gameObject.SetActive(true);
			centerimg.sprite = curtexture;
		}
		
		uicontroller.qtext.gameObject.SetActive(true);
		
		// The cue names the rule for this trial, which matters in the mixed blocks 6 and 7.
		if(trialtype == "direction")
		{
			uicontroller.qtext.text = "方向";
		}
		else if(trialtype == "side")
		{
			uicontroller.qtext.text = "位置";
		}
		
		
		// choosed is 0 while waiting; 1 and 2 map to the left and right buttons below. This method
		// only ever sets it to -1, once the summed frame time reaches the limit. reactiontime
		// grows by each frame's duration in milliseconds, so the timing is per frame.
		choosed = 0;
		reactiontime = 0;
		
		while(choosed == 0)
		{
			reactiontime += Time.deltaTime * 1000;
			if(reactiontime >= responsedurationallowed)
			{
				choosed = -1;
			}
			yield return null;
		}
		
		if(choosed == 1)
		{
			buttonpressed = "left";
		}
		else if(choosed == 2)
		{
			buttonpressed = "right";
		}
		else if(choosed == -1)
		{
			buttonpressed = "none";
		}
		
		//trialoutcome
		
		if(reactiontime < preemptdelay || reactiontime > responsedurationallowed)
		{
			trialoutcome = "commissionerror";
			if(reactiontime < preemptdelay)
				preemptreactiontime = (int)reactiontime;
		}
		else if(buttonpressed == correctchoice)
		{
			trialoutcome = "correct";
			correctreactiontime = (int)reactiontime;
			// Only correct responses add to the condition sums: block 3 by stimulus condition, and
			// block 7 by whether the rule switched.
			if(blocknumber == 3)
			{
				if(stimuluscondition == "inconsistent")
				{
					s3t_inconsistent += correctreactiontime;
					s3cn_inconsistent += 1;
				}
				else if(stimuluscondition == "neutral")
				{
					s3t_nuetral += correctreactiontime;
					s3cn_nuetral += 1;
				}
				else if(stimuluscondition == "consistent")
				{
					s3t_consistent += correctreactiontime;
					s3cn_consistent += 1;
				}
			}
			else if(blocknumber == 7)
			{
				if(trialswitch == "yes")
				{
					s7t_trialswitch += correctreactiontime;
					s7cn_trialswitch += 1;
				}
				else if(trialswitch == "no")
				{
					s7t_untrialswitch += correctreactiontime;
					s7cn_untrialswitch += 1;
				}
			}
			
			// correctnumber and correcttime, a float of milliseconds, grow only in the assessed
			// blocks and feed correctrate and averagetime.
			if(blocknumber == 3 || blocknumber == 5 || blocknumber == 7)
			{
				correctnumber += 1;
				correcttime += reactiontime;
			}
		}
		else
		{
			trialoutcome = "incorrect";
			incorrectreactiontime = (int)reactiontime;
			
			//error
			trialoutcome = "incorrect";
			incorrectreactiontime = (int)reactiontime;
		}
		
		// Every assessed trial counts toward assessquenumber, whatever its outcome, timeouts
		// included.
		if(blocknumber == 3 || blocknumber == 5 || blocknumber == 7)
		{
			assessquenumber += 1;
		}
		
		
		// The results are written into the trial object itself, so the JsonData passed to
		// RecordOperate holds both the question and its answer.
		data["trialoutcome"] = trialoutcome;
		data["buttonpressed"] = buttonpressed;
		data["correctreactiontime"] = correctreactiontime;
		data["incorrectreactiontime"] = incorrectreactiontime;
		data["preemptreactiontime"] = preemptreactiontime;
		
		
		RecordOperate(data);
		//hide
		leftimg.gameObject.SetActive(false);
		rightimg.gameObject.SetActive(false);
		centerimg.gameObject.SetActive(false);
		uicontroller.qtext.text = string.Empty;
		
		yield return null;
	}
	
	
	/// <summary>
	/// The block-3 counters are split by condition: cn counts correct trials and t sums their
	/// milliseconds.
	/// </summary>
	int InhibitionQuantity;
	//block 3
	int s3cn_inconsistent;
	int s3t_inconsistent;
	int s3cn_nuetral;
	int s3t_nuetral;
	int s3cn_consistent;
	int s3t_consistent;
	//inconsistentavtime(avtime for inconsistent) - 
	//nuetralavtime(avtime for nuetral)
	
	int ConversionQuantity;
	//block 7
	int s7cn_trialswitch;
	/// <summary>
	/// The block-7 counters are split by trialswitch "yes" or "no": cn counts correct trials and t
	/// sums their milliseconds.
	/// </summary>
	int s7cn_untrialswitch;
	int s7t_trialswitch;
	int s7t_untrialswitch;
	//(criticialtrialswitchavtime(avtime for Y) / Cntrialswitch(count of Y ))
	//-(cutrialswitchavtime(avtime for N))/(cntrialswitch(count of N))trialswitch == yes/no
}
