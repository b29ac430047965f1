/*
 * Runs a three-block choice test in which colour sets the rule: with cyan the correct target is
 * the smaller-centred hexagon, and with green it is the larger one. Blocks 1 and 2 each use a
 * single colour for 20 trials, and block 3 mixes both colours at random over 40 trials. StartTest
 * plays the blocks in order: CreatQuestion builds each block's JSON and ShowQuestion plays it,
 * running ShowSingleQuestion once per trial. Results pile up in fields inherited from
 * AssessmentTest. After the last block StartTest works out accuracy, score and a switch-cost
 * timing, uploads the payload and shows the result.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class BLCGameController : AssessmentTest
{
	int stage; //测试阶段
	string correctcircle;//(big,little,blend)
	int choice;//测试题数
	string correctbox;//(left,right)
	string correct;//(yes,no)
	int choiceduration;//反应时
	int colorindex;//颜色索引
	/// <summary>
	/// Entry i is the mode passed to CreatQuestion for block i+1, so the order here sets the order
	/// of the blocks.
	/// </summary>
	List<int> questionlist=new List<int>(){1,2,3};
	int choicecount; //选择题数

	string trialswitch;// 切换

	Color[] colorstore;
	/// <summary>
	/// Equals 20 + 20 + 40 trials; it is the denominator for the progress bar and the value passed
	/// to the result display.
	/// </summary>
	int totalquenumber=80;

	Sprite bigpoint,littlepoint;

	public Image btn1,btn2;

	/// <summary>
	/// Summed reaction times in ms and counts, for correct answers only, split between blocks 1–2
	/// and block 3.
	/// </summary>
	int singletasktime;
	int singletaskcount;
	int multipletasktime;
	int multipletaskcount;

	public override JsonData CreatQuestion(int index,int mode)
	{
		JsonData resultgamedata=new JsonData();
		resultgamedata["stage"]=mode; //阶段
		// Mode 1 uses the little-target rule, mode 2 the big-target rule, and mode 3 mixes both
		// and has twice as many trials.
		if(mode==1)
		{
			correctcircle="little";
			choicecount=20;
		}
		else if(mode==2)
		{
			correctcircle="big";
			choicecount=20;
		}
		else if(mode==3)
		{
			correctcircle="blend";
			choicecount=40;
		}
		resultgamedata["correctcircle"]=correctcircle; //正确按钮
		resultgamedata["question"]=new JsonData();
		

		int lastindex=0;
		for(int i=0;i<choicecount;i++)
		{
			JsonData tempquestion=new JsonData();
			tempquestion["choice"]=i+1; //第几次
			string tempBoxSide=string.Empty;
			// Random.Range with ints excludes the upper bound, so rn is 0 or 1 and the correct
			// side is left or right with equal odds.
			int rn=Random.Range(0,2);
			if(rn==0)
			{
				tempBoxSide="left";
			}
			else
			{
				tempBoxSide="right";
			}

			if(mode==1)
			{
				colorindex=0;
			}
			else if(mode==2)
			{
				colorindex=1;
			}
			else if(mode==3)
			{
				// Picks colour 0 or 1 for each trial, which is how block 3 mixes the two rules.
				colorindex=Random.Range(0,2);
			}

			tempquestion["colorindex"]=colorindex;
			tempquestion["correctbox"]=tempBoxSide; //正确选项的位置


			// A trial is marked as a switch when its colour differs from the previous trial's; for
			// example, colours 0,1,1 give no, yes, no. Modes 1 and 2 keep a fixed colour, so they
			// never produce a switch.
			if(i>0) //只有在blend阶段才会有颜色的切换
			{
				if(lastindex!=colorindex)
				{
					tempquestion["trialswitch"]="yes";
				}
				else
				{
					tempquestion["trialswitch"]="no";
				}
			}
			else
			{
				tempquestion["trialswitch"]="no";
			}

			lastindex=colorindex;
			resultgamedata["question"].Add(tempquestion);
		}

		return resultgamedata;

	}

	public override void SpecialSceneInit()
	{
		SceneManager.GetInstance().curscenename="BLCTest";
		AssessmentID="1002";
		Assessmentname="BLC大/小圈";

		bigpoint=Global.LoadSprite("Assessment/abgbigpot");
		littlepoint=Global.LoadSprite("Assessment/abgsmallpot");

		btn1.sprite=bigpoint;
		btn2.sprite=bigpoint;


		// Index 0 is the colour used with the little-target rule and index 1 the colour used with
		// the big-target rule; ShowSingleQuestion picks between them by colorindex.
		colorstore=new Color[2];  //0  little 1 big
		colorstore[0]=new Color32(44,227,229,255);
		colorstore[1]=new Color32(182,201,17,255);
	}
		
	public override IEnumerator StartTest()
	{
		teststarttime=Global.ComTime();
		uicontroller.qtext.gameObject.SetActive(false);
		for(int i=0;i<questionlist.Count;i++)
		{
			blockindex=i+1;  //当前第几阶段
			uicontroller.qtext.gameObject.SetActive(true);
			// Each block shows its rule prompt, then a 3 s countdown, then builds and plays its
			// questions.
			switch(blockindex)
			{
			case 1:
				uicontroller.qtext.text="青色，点击中心较小的六边形";
				break;
			case 2:
				uicontroller.qtext.text="绿色，点击中心较大的六边形";
				break;
			case 3:
				uicontroller.qtext.text="根据颜色点击图形";
				break;
			}

			if(blockindex==1)
			{
				uicontroller.Result.gameObject.SetActive(true);
				uicontroller.Result.text="即将开始，时间：3s";
				yield return new WaitForSeconds(1.0f);
				uicontroller.Result.text="即将开始，时间：2s";
				yield return new WaitForSeconds(1.0f);
				uicontroller.Result.text="即将开始，时间：1s";
				yield return new WaitForSeconds(1.0f);
				uicontroller.Result.gameObject.SetActive(false);
			}
			else
			{
				uicontroller.Result.gameObject.SetActive(true);
				uicontroller.Result.text="即将进入下一阶段，时间：3s";
				yield return new WaitForSeconds(1.0f);
				uicontroller.Result.text="即将进入下一阶段，时间：2s";
				yield return new WaitForSeconds(1.0f);
				uicontroller.Result.text="即将进入下一阶段，时间：1s";
				yield return new WaitForSeconds(1.0f);
				uicontroller.Result.gameObject.SetActive(false);
			}

			uicontroller.qtext.gameObject.SetActive(false);

			GamePanel.SetActive(true);
			// questionlist[blockindex-1] supplies the mode, so block 1 runs mode 1 and so on.
			CurrentQuestion=CreatQuestion(blockindex,questionlist[blockindex-1]);
			yield return StartCoroutine(ShowQuestion(CurrentQuestion));
			GamePanel.SetActive(false);
		}

		testendtime=Global.ComTime();
		durationtime=testendtime-teststarttime;
		// For example, 60 correct out of 80 answered gives 0.75, which becomes a score of 112.5.
		correctrate=correctnumber*1.0f/assessquenumber;
		score=150*correctrate;
		// correcttime is summed in ms, so 30000 ms over 60 correct answers gives an average of 0.5
		// s.
		averagetime=correctnumber>0?(correcttime*1.0f/1000)/correctnumber:0;
		// -1 marks a group that had no correct answers, so no division by zero happens.
		int singletaskavtime=singletaskcount==0?-1:singletasktime/singletaskcount;
		int multipletaskavtime=multipletaskcount==0?-1:multipletasktime/multipletaskcount;
		// The cost of switching rules is the mixed-block average minus the single-rule average;
		// 700 ms − 500 ms gives 200. It is -1 when either group had no correct answers.
		int ConversionQuantity=(singletaskcount==0||multipletaskcount==0)?-1:multipletaskavtime-singletaskavtime;
		JsonData payloaddata=new JsonData();
		payloaddata["assessmentid"]=AssessmentID;

		payloaddata["answerlist"]=new JsonData();
        for (int i = 0; i < AnswerList.Count; i++)
        {
            payloaddata["answerlist"].Add(AnswerList[i]);
        }

		payloaddata["teststarttime"]=teststarttime;
		payloaddata["testendtime"]=testendtime;
		payloaddata["durationtime"]=durationtime;
		payloaddata["gender"]=PlayerPrefs.GetString("AssessTesterGender");
		payloaddata["age"]=PlayerPrefs.GetInt("AssessTesterAges");
		payloaddata["Assessmentname"]=Assessmentname;
		payloaddata["correctrate"]=correctrate;
		payloaddata["averagetime"]=averagetime;
		payloaddata["score"]=score;
		payloaddata["singletaskavtime"]=singletaskavtime;
		payloaddata["multipletaskavtime"]=multipletaskavtime;
		payloaddata["ConversionQuantity"]=ConversionQuantity;
		UploadAssessmentData(payloaddata);
		uicontroller.ResultShow(score,averagetime,correctrate,totalquenumber);

		yield return null;
	}
		
	public override IEnumerator ShowQuestion(JsonData data)
	{	
		// The stage and target rule are copied into CurrentAnswer, and the per-trial records are
		// added after the loop.
		stage=(int)data["stage"];//决定当前是哪个阶段
		CurrentAnswer=new JsonData();
		CurrentAnswer["stage"]=data["stage"];
		correctcircle=data["correctcircle"].ToString();
		CurrentAnswer["correctcircle"]=correctcircle;
		CurrentAnswer["question"]=new JsonData();
		uicontroller.qtext.gameObject.SetActive(true);
		// operatejson and bonus are reset for each block, so the records copied below belong only
		// to this block.
		operatejson=new JsonData();
		bonus=0;
		bool finished=false;
		int n=0;
		while(finished==false)
		{
            yield return StartCoroutine(ShowSingleQuestion(data["question"][n]));
			// A 1 s pause follows each answer before the next trial.
			yield return new WaitForSeconds(1.0f);
			n++;
			if(n>=data["question"].Count)
			{
				finished=true;
			}

			curquenumber++;
			// curquenumber keeps counting across blocks, so the bar reads 20/80 = 0.25 after block
			// 1 and fills at the 80th trial.
			uicontroller.ProcessImg.fillAmount=(curquenumber*1.0f/totalquenumber);
			yield return null;
		}

		// The records collected in operatejson during the block are moved into this block's
		// answer, and that answer is then added to AnswerList.
		for(int i=0;i<operatejson.Count;i++)
		{
			CurrentAnswer["question"].Add(operatejson[i]);
		}
		AnswerList.Add(CurrentAnswer);
		uicontroller.qtext.gameObject.SetActive(false);
	}

	public override IEnumerator ShowSingleQuestion(JsonData data)
	{
		choice=(int)data["choice"];
		correctbox=data["correctbox"].ToString();
		colorindex=(int)data["colorindex"];

		correct=string.Empty;
		choiceduration=0;
		btn1.gameObject.SetActive(true);
		btn2.gameObject.SetActive(true);
		// correctbox says where the correct shape goes; for colour 0 that shape is the little one,
		// and for colour 1 the big one. For example, colour 1 with right puts little on btn1 and
		// big on btn2.
		if(colorindex==0) //little
		{
			if(correctbox=="left")
			{
				btn1.sprite=littlepoint;
				btn2.sprite=bigpoint;
			}
			else
			{
				btn1.sprite=bigpoint;
				btn2.sprite=littlepoint;
			}
		}
		else //big
		{
			if(correctbox=="left")
			{
				btn1.sprite=bigpoint;
				btn2.sprite=littlepoint;
			}
			else
			{
				btn1.sprite=littlepoint;
				btn2.sprite=bigpoint;
			}
		}	
		if(colorindex==0)
		{
			uicontroller.qtext.text="青色，点击中心较小的六边形";
		}
		else
		{
			uicontroller.qtext.text="绿色，点击中心较大的六边形";
		}
		btn1.color=colorstore[colorindex];
		btn2.color=colorstore[colorindex];
		choosed=0;

		reactiontime=0.0f;
		// Reaction time is built up frame by frame in ms until choosed becomes non-zero; 1 is the
		// left button (btn1) and 2 the right (btn2).
		while(choosed==0)
		{
			reactiontime+=Time.deltaTime*1000;
			yield return null;
		}
		choiceduration=(int)reactiontime;
		// Any other non-zero choosed value leaves correct empty, so the trial is counted as
		// answered but not correct.
		if(choosed==1)
		{
			if(correctbox=="left")
			{
				correct="yes";
			}
			else
			{
				correct="no";
			}
		}
		else if(choosed==2)
		{
			if(correctbox=="right")
			{
				correct="yes";
			}
			else
			{
				correct="no";
			}
		}
		if(correct=="yes")
		{
			correctnumber++;
			correcttime+=reactiontime;


			// Blocks 1 and 2 use one rule each and count as single-task; block 3 mixes the rules
			// and counts as multi-task.
			if(blockindex<3) //单任务
			{
				singletasktime+=(int)reactiontime;
				singletaskcount++;
			}
			else //多任务
			{
				multipletasktime+=(int)reactiontime;
				multipletaskcount++;
			}
		}
		// Every answered trial counts here, right or wrong; this is the denominator for
		// correctrate.
		assessquenumber++;
		// The outcome and the rounded reaction time are written into the trial's JSON before it is
		// recorded.
		data["correct"]=correct;
		data["choiceduration"]=choiceduration;
		RecordOperate(data);
		btn1.gameObject.SetActive(false);
		btn2.gameObject.SetActive(false);
		yield return null;
	}
}
