/*
 * Runs a delayed matching-to-sample test. Each trial shows a four-cell sample of pictures tinted
 * with colors, may hide it for a delay, then offers four answer boxes, one of which repeats the
 * sample exactly. SpecialSceneInit fills the picture and color lists, and CreatQuestion indexes
 * those lists when it generates 23 trials as JSON. StartTest counts down, builds the trials and
 * awaits ShowQuestion, which plays each trial through ShowSingleQuestion in turn. The shared
 * counters correctnumber, assessquenumber and correcttime grow during trials and become a rate,
 * score and average time at the end, which are uploaded and displayed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine.UI;

public class DMSGameController : AssessmentTest
{	
	/// <summary>
	/// Every trial uses four boxes of four cells. stimulusdisplayduration is in milliseconds and is
	/// divided by 1000 for WaitForSeconds, and numchoiceallowed caps the wrong picks per trial.
	/// </summary>
	const int numchoiceboxes=4;
	const  int numchoiceboxeswithstimuli=4;
	const int stimulusdisplayduration=4500;
	const int numchoiceallowed=4;
	
	
	
	//=======参数==========
	public GameObject QuestionObj;
	/// <summary>
	/// Answer buttons, made interactable only while the choices are on screen.
	/// </summary>
	public Button btn1,btn2,btn3,btn4;
	/// <summary>
	/// Feedback image that ShowRightOrWrong flashes with one of the two sprites below.
	/// </summary>
	public Image correctpanel;
	
	Sprite rightimg,wrongimg;
	
	/// <summary>
	/// Sprite resource paths and tint colors; the numbers stored in the box strings are indices
	/// into these two lists.
	/// </summary>
	List<string> picturelist=new List<string>();
	List<Color32> colorlist=new List<Color32>();
	
	/// <summary>
	/// Four cell images for the sample and four for each answer box; each list is read at indices 0
	/// to 3, so each must hold at least four images.
	/// </summary>
	public List<Image> qimgs=new List<Image>();
	public List<Image> box1imgs=new List<Image>();
	public List<Image> box2imgs=new List<Image>();
	public List<Image> box3imgs=new List<Image>();
	public List<Image> box4imgs=new List<Image>();
	
	//  题库
	public override JsonData CreatQuestion(int index ,int mode)
	{
		// Builds {"question": [trial, ...]} with 23 trial objects, drawing new random values on
		// each call.
		JsonData json=new JsonData();
		json["question"]=new JsonData();
		
		for(int i=0;i<23;i++)
		{
			JsonData trial=new JsonData();
			trial["trialnumber"]=i+1;
			// The first three trials are practice: ShowSingleQuestion only updates the score
			// counters when assessed is "yes".
			trial["assessed"]=(i<3)?"no":"yes";
			trial["numchoiceboxes"]=numchoiceboxes;
			trial["numchoiceboxeswithstimuli"]=numchoiceboxeswithstimuli;
			int correctbox=Random.Range(0,4);//正确的框
			int adv=Random.Range(0,picturelist.Count);//题目的干扰物位置
			int adv2=Random.Range(0,colorlist.Count);//题目的干扰色块位置
			// qbox1 and qbox2 hold picture indices and qbox3 and qbox4 hold color indices, four
			// each, one per cell; the sample uses qbox1 with qbox3.
			List<int> qbox1=CreatRandomList(picturelist.Count,4,correctbox,adv);//题目的干扰物列表
			List<int> qbox2=CreatRandomList(picturelist.Count,4,correctbox,adv);//题目的恒定物列表
			List<int> qbox3=CreatRandomList(colorlist.Count,4,correctbox,adv2);//题目的干扰色块列表
			List<int> qbox4=CreatRandomList(colorlist.Count,4,correctbox,adv2);//题目的恒定色块列表
			
			// answerpos maps each answer box position to one of the four variants below; its
			// values index boxstrings and difstr, so they must lie in 0 to 3.
			List<int> answerpos=CreatRandomList(4, 4);
			
			
			
			// Each string lists, per cell, a picture index then a color index, separated by
			// commas. temp1 keeps both sample lists, temp2 swaps in the other colors, temp3 swaps
			// in the other pictures, and temp4 swaps both.
			List<string> boxstrings=new List<string>();
			string temp1=string.Empty,temp2=string.Empty,temp3=string.Empty,temp4=string.Empty;
			for(int j=0;j<4;j++)
			{
				temp1+=qbox1[j].ToString();
				temp1+=",";
				temp1+=qbox3[j].ToString();
				temp1+=",";
				
				temp2+=qbox1[j].ToString();
				temp2+=",";
				temp2+=qbox4[j].ToString();
				temp2+=",";
				
				temp3+=qbox2[j].ToString();
				temp3+=",";
				temp3+=qbox3[j].ToString();
				temp3+=",";
				
				temp4+=qbox2[j].ToString();
				temp4+=",";
				temp4+=qbox4[j].ToString();
				temp4+=",";
			}
			temp1.Remove(temp1.Length-2);
			temp2.Remove(temp2.Length-2);
			temp3.Remove(temp3.Length-2);
			temp4.Remove(temp4.Length-2);
			boxstrings.Add(temp1);
			boxstrings.Add(temp2);
			boxstrings.Add(temp3);
			boxstrings.Add(temp4);
			
			// The sample is temp1 itself, so whichever answer box receives variant 0 is the exact
			// match.
			trial["questionbox"]=temp1;
			trial["answerbox1"]=boxstrings[answerpos[0]];
			trial["answerbox2"]=boxstrings[answerpos[1]];
			trial["answerbox3"]=boxstrings[answerpos[2]];
			trial["answerbox4"]=boxstrings[answerpos[3]];
			
			List<string> difstr=new List<string>();
			// Labels are in the same variant order as boxstrings, so each Box label describes the
			// answerbox string at the same position.
			difstr.Add("100% ss 100%");
			difstr.Add("100% ss 0% sc");
			difstr.Add("0% ss 100% sc");
			difstr.Add("0% ss 0% sc");
			trial["Box1"]=difstr[answerpos[0]];
			trial["Box2"]=difstr[answerpos[1]];
			trial["Box3"]=difstr[answerpos[2]];
			trial["Box4"]=difstr[answerpos[3]];
			
			// correctbox is 1-based: for answerpos [2,0,3,1], variant 0 sits at j=1, so correctbox
			// is 2. Because it starts at 1, a value of 0 can mean "no pick yet" in
			// ShowSingleQuestion.
			int rightindex=-1;
			for(int j=0;j<4;j++)
			{
				if(answerpos[j]==0)
				{
					rightindex=j;
					break;
				}
			}
			
			trial["correctbox"]=rightindex+1;
			
			// Fixed delay schedule covering all 23 indices. -1 keeps the sample visible while the
			// choices appear, 0 hides it and shows the choices at once, and 4000 or 12000 hide it
			// for that many milliseconds.
			switch(i)
			{
			case 0:
			case 4:
			case 9:
			case 11:
			case 15:
			case 20:
				trial["prechoicesdelay"]=-1;
				break;
			case 1:
			case 5:
			case 10:
			case 12:
			case 13:
			case 17:
				trial["prechoicesdelay"]=0;
				break;
			case 2:
			case 7:
			case 14:
			case 16:
			case 21:
			case 22:
				trial["prechoicesdelay"]=12000;
				break;	
			case 3:
			case 6:
			case 8:
			case 18:
			case 19:
				trial["prechoicesdelay"]=4000;
				break;	
			}
			
			
			trial["stimulusdisplayduration"]=stimulusdisplayduration;
			trial["numchoiceallowed"]=numchoiceallowed;
			json["question"].Add(trial);
		}
		
		return json;
	}
	
	/// <summary>
	/// Must run before CreatQuestion, which sizes its random index lists from picturelist.Count and
	/// colorlist.Count. questionlist holds one entry, so StartTest runs a single block of 23
	/// trials.
	/// </summary>
	public override void SpecialSceneInit()
	{
		SceneManager.GetInstance().curscenename="DMSTest";
		AssessmentID="1003";
		Assessmentname="DMS延迟取样匹配";
		questionlist=new List<int>(){1};
		totalquenumber=23;//总题目数
		
		
		rightimg=Global.LoadSprite("Assessment/dmsright");//正确反馈图片
		wrongimg=Global.LoadSprite("Assessment/dmswrong");//错误反馈图片
		correctpanel.sprite=rightimg;//预设
		
		
		// Nine tint colors, indices 0 to 8.
		colorlist.Add(new Color32(255,255,255,255));
		colorlist.Add(new Color32(255,146,146,255));
		colorlist.Add(new Color32(249,229,104,255));
		colorlist.Add(new Color32(235,183,11,255));
		colorlist.Add(new Color32(234,42,94,255));
		colorlist.Add(new Color32(98,48,147,255));
		colorlist.Add(new Color32(64,122,222,255));
		colorlist.Add(new Color32(58,181,75,255));
		colorlist.Add(new Color32(16,201,201,255));
		
		
		// Twelve picture paths, dms1 to dms12, at indices 0 to 11.
		for(int i=1;i<13;i++)
		{
			picturelist.Add("Assessment/dms"+i);
		}
	}
	
	
	public override IEnumerator StartTest()
	{
		teststarttime=Global.ComTime();
		uicontroller.qtext.gameObject.SetActive(false);
		// One pass per entry of questionlist; blockindex is 1-based, hence
		// questionlist[blockindex-1].
		for(int i=0;i<questionlist.Count;i++)
		{
			blockindex=i+1;
			uicontroller.qtext.gameObject.SetActive(true);
			
			switch(blockindex)
			{
			case 1:
				uicontroller.qtext.text="选择上方出现过的图片";//评测问题文本内容
				break;
			}
			
			
			
			
			// Three one-second countdown steps; the first block announces the start and later
			// blocks announce the next stage.
			if(blockindex==1)
			{
				uicontroller.Result.gameObject.SetActive(true);
				uicontroller.Result.text="即将开始，时间：3s";
				yield return new WaitForSeconds(1);
				uicontroller.Result.text="即将开始，时间：2s";
				yield return new WaitForSeconds(1);
				uicontroller.Result.text="即将开始，时间：1s";
				yield return new WaitForSeconds(1);
				uicontroller.Result.gameObject.SetActive(false);
			}else{
				uicontroller.Result.gameObject.SetActive(true);
				uicontroller.Result.text="即将进入下一阶段，时间：3s";
				yield return new WaitForSeconds(1);
				uicontroller.Result.text="即将进入下一阶段，时间：2s";
				yield return new WaitForSeconds(1);
				uicontroller.Result.text="即将进入下一阶段，时间：1s";
				yield return new WaitForSeconds(1);
				uicontroller.Result.gameObject.SetActive(false);
			}
			
			uicontroller.qtext.gameObject.SetActive(false);
			
			GamePanel.gameObject.SetActive(true);
			// The generated trials are kept in the shared CurrentQuestion field before
			// ShowQuestion plays them.
			CurrentQuestion=CreatQuestion(blockindex,questionlist[blockindex-1]);
			yield return StartCoroutine(ShowQuestion(CurrentQuestion));
			GamePanel.gameObject.SetActive(false);
		}
		
		
		testendtime=Global.ComTime();
		durationtime=testendtime-teststarttime;
		
		// assessquenumber grows by one for every pick on an assessed trial, wrong ones included,
		// so this is correct picks over all assessed picks. Example: 15 correct trials with 5
		// wrong picks gives 15/20 = 0.75 and a score of 112.5.
		correctrate=(float)correctnumber/(float)assessquenumber;
		score=150f*correctrate;
		// correcttime is summed in milliseconds, so this is the mean seconds per correctly solved
		// assessed trial, or 0 when none was solved.
		averagetime=correctnumber>0?(correcttime/1000f)/correctnumber:0;
		
		//records
		JsonData payloaddata=new JsonData ();
		// Upload record holding every recorded trial plus tester details read from PlayerPrefs.
		payloaddata["assessmentid"]=AssessmentID;
		payloaddata["answerlist"]=new JsonData();
		for(int i=0;i<operatejson.Count;i++)
		{
			payloaddata["answerlist"].Add(operatejson[i]);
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
		
		UploadAssessmentData(payloaddata);
		
		uicontroller.ResultShow(score,averagetime,correctrate,totalquenumber);
		yield return null;
	}
	
	
	
	/// <summary>
	/// Plays every trial in data in order, then copies operatejson into CurrentAnswer.
	/// </summary>
	public override IEnumerator ShowQuestion(JsonData data)
	{
		CurrentAnswer=new JsonData();
		CurrentAnswer["question"]=new JsonData();
		QuestionObj.SetActive(true);
		
		btn1.gameObject.SetActive(true);
		btn2.gameObject.SetActive(true);
		btn3.gameObject.SetActive(true);
		btn4.gameObject.SetActive(true);
		
		bool finished=false;
		int n=0;
		while(!finished)
		{
			// The loop always runs at least one trial, so data["question"] must not be empty.
			yield return StartCoroutine(ShowSingleQuestion(data["question"][n]));
			n++;
			if(n>=data["question"].Count)
			{
				finished=true;
			}
			curquenumber++;
			// Progress bar fill: after 4 of 23 trials it shows about 0.17.
			uicontroller.ProcessImg.fillAmount=(float)curquenumber/(float)totalquenumber;
			// A 4.5 s pause between trials, which also follows the last one.
			yield return new WaitForSeconds(stimulusdisplayduration/1000f);
		}
		
		//打包
		for(int i=0;i<operatejson.Count;i++)
		{
			CurrentAnswer["question"].Add(operatejson[i]);
		}
		
		QuestionObj.SetActive(false);
		btn1.gameObject.SetActive(false);
		btn2.gameObject.SetActive(false);
		btn3.gameObject.SetActive(false);
		btn4.gameObject.SetActive(false);
	}
	
	
	/// <summary>
	/// Per-trial state, reset at the start of each ShowSingleQuestion; the two choice flags are
	/// written back into the trial JSON at the end.
	/// </summary>
	int trialnumber;
	string assessed;
	string Box1;
	string Box2;
	string Box3;
	string Box4;
	int correctbox;
	int prechoicesdelay;
	string firstchoicecorrect;
	string anychoicecorrect;
	int choicenumber;
	string correct;
	int boxchosen;
	int choicelatency;
	
	public override IEnumerator ShowSingleQuestion(JsonData data)
	{
		trialnumber=(int)data["trialnumber"];
		assessed=data["assessed"].ToString();
		Box1=data["Box1"].ToString();
		Box2=data["Box2"].ToString();
		Box3=data["Box3"].ToString();
		Box4=data["Box4"].ToString();
		correctbox=(int)data["correctbox"];
		
		firstchoicecorrect=string.Empty;
		anychoicecorrect=string.Empty;
		
		choicenumber=0;
		correct=string.Empty;
		boxchosen=0;
		choicelatency=0;
		
		
		//展示问题
		char[] separator=new char[]{','};
		// After the split, even positions hold picture indices and odd positions hold color
		// indices for cells 0 to 3; only positions 0 to 7 are read.
		string[] qs=data["questionbox"].ToString().Split(separator);
		qimgs[0].gameObject.SetActive(true);
		qimgs[1].gameObject.SetActive(true);
		qimgs[2].gameObject.SetActive(true);
		qimgs[3].gameObject.SetActive(true);
		qimgs[0].sprite=Global.LoadSprite(picturelist[int.Parse(qs[0])]);
		qimgs[1].sprite=Global.LoadSprite(picturelist[int.Parse(qs[2])]);
		qimgs[2].sprite=Global.LoadSprite(picturelist[int.Parse(qs[4])]);
		qimgs[3].sprite=Global.LoadSprite(picturelist[int.Parse(qs[6])]);
		qimgs[0].color=colorlist[int.Parse(qs[1])];
		qimgs[1].color=colorlist[int.Parse(qs[3])];
		qimgs[2].color=colorlist[int.Parse(qs[5])];
		qimgs[3].color=colorlist[int.Parse(qs[7])];
		
		// The sample stays up for 4.5 s.
		yield return new WaitForSeconds(stimulusdisplayduration/1000f);
		
		prechoicesdelay=(int)data["prechoicesdelay"];
		// A value of -1 keeps the sample on screen alongside the choices; any other value hides it
		// and first waits that many milliseconds.
		if(prechoicesdelay!=-1)
		{
			qimgs[0].gameObject.SetActive(false);
			qimgs[1].gameObject.SetActive(false);
			qimgs[2].gameObject.SetActive(false);
			qimgs[3].gameObject.SetActive(false);
			yield return new WaitForSeconds(prechoicesdelay/1000f);
		}
		
		
		//展示答案
		btn1.interactable=true;
		box1imgs[0].gameObject.SetActive(true);
		box1imgs[1].gameObject.SetActive(true);
		box1imgs[2].gameObject.SetActive(true);
		box1imgs[3].gameObject.SetActive(true);
		string[] b1s=data["answerbox1"].ToString().Split(separator);
		box1imgs[0].sprite=Global.LoadSprite(picturelist[int.Parse(b1s[0])]);
		box1imgs[1].sprite=Global.LoadSprite(picturelist[int.Parse(b1s[2])]);
		box1imgs[2].sprite=Global.LoadSprite(picturelist[int.Parse(b1s[4])]);
		box1imgs[3].sprite=Global.LoadSprite(picturelist[int.Parse(b1s[6])]);
		box1imgs[0].color=colorlist[int.Parse(b1s[1])];
		box1imgs[1].color=colorlist[int.Parse(b1s[3])];
		box1imgs[2].color=colorlist[int.Parse(b1s[5])];
		box1imgs[3].color=colorlist[int.Parse(b1s[7])];
		
		btn2.interactable=true;
		box2imgs[0].gameObject.SetActive(true);
		box2imgs[1].gameObject.SetActive(true);
		box2imgs[2].gameObject.SetActive(true);
		box2imgs[3].gameObject.SetActive(true);
		string[] b2s=data["answerbox2"].ToString().Split(separator);
		box2imgs[0].sprite=Global.LoadSprite(picturelist[int.Parse(b2s[0])]);
		box2imgs[1].sprite=Global.LoadSprite(picturelist[int.Parse(b2s[2])]);
		box2imgs[2].sprite=Global.LoadSprite(picturelist[int.Parse(b2s[4])]);
		box2imgs[3].sprite=Global.LoadSprite(picturelist[int.Parse(b2s[6])]);
		box2imgs[0].color=colorlist[int.Parse(b2s[1])];
		box2imgs[1].color=colorlist[int.Parse(b2s[3])];
		box2imgs[2].color=colorlist[int.Parse(b2s[5])];
		box2imgs[3].color=colorlist[int.Parse(b2s[7])];
		
		btn3.interactable=true;
		box3imgs[0].gameObject.SetActive(true);
		box3imgs[1].gameObject.SetActive(true);
		box3imgs[2].gameObject.SetActive(true);
		box3imgs[3].gameObject.SetActive(true);
		string[] b3s=data["answerbox3"].ToString().Split(separator);
		box3imgs[0].sprite=Global.LoadSprite(picturelist[int.Parse(b3s[0])]);
		box3imgs[1].sprite=Global.LoadSprite(picturelist[int.Parse(b3s[2])]);
		box3imgs[2].sprite=Global.LoadSprite(picturelist[int.Parse(b3s[4])]);
		box3imgs[3].sprite=Global.LoadSprite(picturelist[int.Parse(b3s[6])]);
		box3imgs[0].color=colorlist[int.Parse(b3s[1])];
		box3imgs[1].color=colorlist[int.Parse(b3s[3])];
		box3imgs[2].color=colorlist[int.Parse(b3s[5])];
		box3imgs[3].color=colorlist[int.Parse(b3s[7])];
		
		btn4.interactable=true;
		box4imgs[0].gameObject.SetActive(true);
		box4imgs[1].gameObject.SetActive(true);
		box4imgs[2].gameObject.SetActive(true);
		box4imgs[3].gameObject.SetActive(true);
		string[] b4s=data["answerbox4"].ToString().Split(separator);
		box4imgs[0].sprite=Global.LoadSprite(picturelist[int.Parse(b4s[0])]);
		box4imgs[1].sprite=Global.LoadSprite(picturelist[int.Parse(b4s[2])]);
		box4imgs[2].sprite=Global.LoadSprite(picturelist[int.Parse(b4s[4])]);
		box4imgs[3].sprite=Global.LoadSprite(picturelist[int.Parse(b4s[6])]);
		box4imgs[0].color=colorlist[int.Parse(b4s[1])];
		box4imgs[1].color=colorlist[int.Parse(b4s[3])];
		box4imgs[2].color=colorlist[int.Parse(b4s[5])];
		box4imgs[3].color=colorlist[int.Parse(b4s[7])];
		
		// choosed is reset so only picks made after the choices appear count, and reactiontime is
		// measured from this point.
		choosed=0;
		reactiontime=0;
		
		bool solved=false;
		int op=0;
		data["choices"]=new JsonData();
		// Polls once per frame until the correct box is picked or four wrong picks have been made.
		while(!solved&&op<numchoiceallowed)
		{
			// Adds each frame's time in milliseconds and is not reset after a wrong pick, so every
			// recorded latency runs from when the choices appeared.
			reactiontime+=Time.deltaTime*1000;
			
			// choosed stays 0 until a pick arrives and correctbox is 1 to 4, so neither branch
			// fires before a pick.
			if(choosed==correctbox)
			{
				if(op==0)
				{
					firstchoicecorrect="yes";
				}
				JsonData choice=new JsonData();
				choice["choicenumber"]=op+1;
				choice["correct"]="yes";
				choice["boxchosen"]=choosed;
				choice["choicelatency"]=(int)reactiontime;
				data["choices"].Add(choice);
				if(assessed=="yes")
				{
					correctnumber++;
					correcttime+=reactiontime;
					assessquenumber+=1;
				}
				anychoicecorrect="yes";
				// The feedback coroutine is not awaited, so the trial can end while the flash is
				// still showing.
				StartCoroutine(ShowRightOrWrong(true));
				//---------------------正确反馈-------------------
				solved=true;
			}else if(choosed!=0)
			{
				if(op==0)
				{
					firstchoicecorrect="no";
				}
				JsonData choice=new JsonData();
				choice["choicenumber"]=op+1;
				choice["correct"]="no";
				choice["boxchosen"]=choosed;
				choice["choicelatency"]=(int)reactiontime;
				data["choices"].Add(choice);
				op++;
				// Cleared so the same wrong pick is not recorded again on the next frame.
				choosed=0;
				StartCoroutine(ShowRightOrWrong(false));
				//---------------------错误提示-------------------	
				if(assessed=="yes")
				{
					assessquenumber+=1;
				}
			}
			yield return null;
		}
		
		
		
		// Also hides the sample, which is still visible on trials with a delay of -1.
		qimgs[0].gameObject.SetActive(false);
		qimgs[1].gameObject.SetActive(false);
		qimgs[2].gameObject.SetActive(false);
		qimgs[3].gameObject.SetActive(false);
		
		btn1.interactable=false;
		btn2.interactable=false;
		btn3.interactable=false;
		btn4.interactable=false;
		
		box1imgs[0].gameObject.SetActive(false);
		box1imgs[1].gameObject.SetActive(false);
		box1imgs[2].gameObject.SetActive(false);
		box1imgs[3].gameObject.SetActive(false);
		
		box2imgs[0].gameObject.SetActive(false);
		box2imgs[1].gameObject.SetActive(false);
		box2imgs[2].gameObject.SetActive(false);
		box2imgs[3].gameObject.SetActive(false);
		
		box3imgs[0].gameObject.SetActive(false);
		box3imgs[1].gameObject.SetActive(false);
		box3imgs[2].gameObject.SetActive(false);
		box3imgs[3].gameObject.SetActive(false);
		
		box4imgs[0].gameObject.SetActive(false);
		box4imgs[1].gameObject.SetActive(false);
		box4imgs[2].gameObject.SetActive(false);
		box4imgs[3].gameObject.SetActive(false);
		
		// anychoicecorrect stays an empty string when all four picks were wrong.
		data["firstchoicecorrect"]=firstchoicecorrect;
		data["anychoicecorrect"]=anychoicecorrect;
		
		RecordOperate(data);
		
		yield return null;
	}
	
	/// <summary>
	/// Flashes the right or wrong sprite for 0.25 s.
	/// </summary>
	IEnumerator ShowRightOrWrong(bool right)
	{
		correctpanel.gameObject.SetActive(true);
		if(right)
		{
			correctpanel.sprite=rightimg;
		}else{
			correctpanel.sprite=wrongimg;
		}
		yield return new WaitForSeconds(0.25f);
		correctpanel.gameObject.SetActive(false);
	}
}
