/*
 * Runs a three-block information-sampling game: a one-trial practice block, then two scored
 * ten-trial blocks, where the last block lowers the win reward as more tiles are opened. StartTest
 * runs a countdown for each block, builds its trials with CreatQuestion and plays them through
 * ShowQuestion, which calls ShowSingleQuestion once per trial. Each trial hides 25 random
 * two-colour tiles. FlipTile, called with a tile index, reveals and logs one tile, and
 * DecisionChoice records the colour the player bets is in the majority, which ends the trial's
 * wait loop. Points carry across trials within a block, and assessed blocks add their final points
 * to totalscore, which is uploaded and shown at the end.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class ISTGameController : AssessmentTest
{
	/// <summary>
	/// Points every block starts with; ShowQuestion resets points to this value before the first
	/// trial.
	/// </summary>
	private const int initialblockpoints = 100;

	/// <summary>
	/// Reward for a correct guess in fixed blocks; a wrong guess costs 100 in every block.
	/// </summary>
	private const int fixedscore = 100;

	/// <summary>
	/// Starting reward in decreasing blocks; FlipTile takes 10 off per opened tile, so opening 7
	/// tiles leaves 180.
	/// </summary>
	private const int decreasingscore = 250;

	/// <summary>
	/// Tile buttons, indexed in step with imglist and map; FlipTile uses one index for all three.
	/// </summary>
	public List<Button> btnlist = new List<Button>();

	public List<Image> imglist = new List<Image>();

	private int blocknumber;

	private string assessed;

	private string wincondition;

	private int finalblockpoints;

	private int trialnumber;

	private string passed;

	private int initialpoint;

	private int finalpoint;

	private int majoritycolor;

	private int colorchosen;

	private string majorityrevealedcolorchosen;

	private int decisionlatecy;

	private string sequence;

	/// <summary>
	/// Colour, 0 or 1, of each of the current trial's tiles, parsed from the trial's sequence
	/// string.
	/// </summary>
	private List<int> map = new List<int>();

	private List<JsonData> revealedlist = new List<JsonData>();

	private int openedbox;

	private string colorrevealed;

	private int latency;

	private int box;

	public GameObject btn1;

	public GameObject btn2;

	public Text totals;

	public Text adds;

	public Text dels;

	private int winpoints;

	private int points;

	private bool isfixed;

	private float latencytime;

	/// <summary>
	/// Number of revealed tiles of colour 1 this trial, compared with revealedlist.Count to find
	/// the majority among revealed tiles.
	/// </summary>
	private int totalchoosed;

	private Sprite egg0;

	private Sprite egg1;

	private int totalscore;

	/// <summary>
	/// Mode 1 yields one unassessed fixed trial. Mode 2 and above yield ten assessed trials: fixed
	/// for mode 2, and decreasing only when index is 3. Each trial gets a comma-separated sequence
	/// of 25 random 0/1 digits and its majority colour.
	/// </summary>
	public override JsonData CreatQuestion(int index, int mode)
	{
		JsonData data = new JsonData();
		data["blocknumber"] = index;
		int trialcount = 0;
		if (mode == 1)
		{
			data["assessed"] = "no";
			data["wincondition"] = "fixed";
			trialcount = 1;
		}
		else if (mode > 1)
		{
			data["assessed"] = "yes";
			trialcount = 10;
			if (mode == 2)
			{
				data["wincondition"] = "fixed";
			}
			else if (index == 3)
			{
				data["wincondition"] = "decreasing";
			}
		}
		data["initialbolckpoints"] = initialblockpoints;
		data["question"] = new JsonData();
		for (int i = 0; i < trialcount; i++)
		{
			JsonData trial = new JsonData();
			trial["trialnumber"] = i + 1;
			string sequencetext = string.Empty;
			int color = 0;
			int color1count = 0;
			for (int j = 0; j < 25; j++)
			{
				color = Random.Range(0, 2);
				color1count += color;
				sequencetext += color;
				if (j < 24)
				{
					sequencetext += ",";
				}
			}
			trial["sequence"] = sequencetext;
			// 25 is odd, so there is no tie: 13 or more ones make colour 1 the majority, and 12 or
			// fewer make it 0.
			if (color1count > 12)
			{
				trial["majoritycolor"] = 1;
			}
			else
			{
				trial["majoritycolor"] = 0;
			}
			data["question"].Add(trial);
		}
		return data;
	}

	public override void SpecialSceneInit()
	{
		SceneManager.GetInstance().curscenename = "ISTTest";
		AssessmentID = "1004";
		Assessmentname = "IST信息采集任务";
		questionlist = new List<int> { 1, 2, 3 };
		// 1 practice trial plus 10 trials in each of two assessed blocks gives 21, the progress
		// bar denominator.
		totalquenumber = 21;
		egg0 = Global.LoadSprite("Assessment/abgoegg");
		egg1 = Global.LoadSprite("Assessment/abgbegg");
		totals.fontSize = (int)Global.dp2px(18f);
		adds.fontSize = (int)Global.dp2px(18f);
		dels.fontSize = (int)Global.dp2px(18f);
		btn1.GetComponent<Image>().sprite = egg0;
		btn2.GetComponent<Image>().sprite = egg1;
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
			case 2:
				uicontroller.qtext.text = "固定赌注阶段：测试开始时，你需要随机点选空白格子，并根据点选出的小球颜色个数来判断所有盒子中那种颜色的小球数量更多。只要猜对便可获得100分，否则倒扣100分";
				break;
			case 3:
				uicontroller.qtext.text = "可变赌注阶段：接下来，只要你点选的盒子越多，你可能会赢得的分数就越少";
				break;
			}
			if (blockindex == 1)
			{
				uicontroller.Result.gameObject.SetActive(true);
				uicontroller.Result.text = "即将开始，时间：3s";
				yield return new WaitForSeconds(1f);
				uicontroller.Result.text = "即将开始，时间：2s";
				yield return new WaitForSeconds(1f);
				uicontroller.Result.text = "即将开始，时间：1s";
				yield return new WaitForSeconds(1f);
				uicontroller.Result.gameObject.SetActive(false);
			}
			else
			{
				uicontroller.Result.gameObject.SetActive(true);
				uicontroller.Result.text = "即将进入下一阶段，时间：3s";
				yield return new WaitForSeconds(1f);
				uicontroller.Result.text = "即将进入下一阶段，时间：2s";
				yield return new WaitForSeconds(1f);
				uicontroller.Result.text = "即将进入下一阶段，时间：1s";
				yield return new WaitForSeconds(1f);
				uicontroller.Result.gameObject.SetActive(false);
			}
			uicontroller.qtext.gameObject.SetActive(false);
			GamePanel.SetActive(true);
			// The block index also gives the position in questionlist, so block 3 gets mode 3, and
			// CreatQuestion's index == 3 check selects the decreasing win condition.
			CurrentQuestion = CreatQuestion(blockindex, questionlist[blockindex - 1]);
			yield return StartCoroutine(ShowQuestion(CurrentQuestion));
			GamePanel.SetActive(false);
		}
		testendtime = Global.ComTime();
		durationtime = testendtime - teststarttime;
		// Mean reaction time in seconds over correct assessed trials; correcttime is in
		// milliseconds, so 30000 over 15 correct gives 2.
		averagetime = correctnumber > 0 ? correcttime * 1f / 1000f / correctnumber : 0;
		// Only assessed trials are counted, so with the default blocks this is correct answers
		// over 20; for example, 15 correct gives 0.75.
		correctrate = correctnumber * 1f / assessquenumber;
		JsonData payloaddata = new JsonData();
		payloaddata["assessmentid"] = AssessmentID;
		payloaddata["answerlist"] = new JsonData();
		score += points;
		for (int j = 0; j < AnswerList.Count; j++)
		{
			payloaddata["answerlist"].Add(AnswerList[j]);
		}
		payloaddata["teststarttime"] = teststarttime;
		payloaddata["testendtime"] = testendtime;
		payloaddata["durationtime"] = durationtime;
		payloaddata["gender"] = PlayerPrefs.GetString("AssessTesterGender");
		payloaddata["age"] = PlayerPrefs.GetInt("AssessTesterAges");
		payloaddata["Assessmentname"] = Assessmentname;
		payloaddata["correctrate"] = correctrate;
		payloaddata["averagetime"] = averagetime;
		// The uploaded and displayed score is totalscore, the sum of the final points of assessed
		// blocks.
		payloaddata["score"] = totalscore;
		UploadAssessmentData(payloaddata);
		uicontroller.ResultShow(totalscore, averagetime, correctrate, totalquenumber);
		yield return null;
	}

	public override IEnumerator ShowQuestion(JsonData data)
	{
		blocknumber = (int)data["blocknumber"];
		assessed = data["assessed"].ToString();
		CurrentAnswer = new JsonData();
		CurrentAnswer["blocknumber"] = data["blocknumber"];
		CurrentAnswer["assessed"] = data["assessed"];
		CurrentAnswer["wincondition"] = data["wincondition"];
		if ((string)data["wincondition"] == "fixed")
		{
			isfixed = true;
			winpoints = fixedscore;
		}
		else
		{
			isfixed = false;
			winpoints = decreasingscore;
		}
		CurrentAnswer["initialbolckpoints"] = data["initialbolckpoints"];
		CurrentAnswer["question"] = data["question"];
		// Points restart at 100 for each block and then carry across its trials, so each trial's
		// win or loss builds on the previous total.
		points = initialblockpoints;
		totals.text = "总分：" + points;
		adds.text = "得分：" + winpoints;
		dels.text = "扣分：" + 100;
		operatejson = new JsonData();
		bool finished = false;
		int n = 0;
		while (!finished)
		{
			yield return StartCoroutine(ShowSingleQuestion(data["question"][n]));
			n++;
			if (n >= data["question"].Count)
			{
				finished = true;
			}
			curquenumber++;
			uicontroller.ProcessImg.fillAmount = curquenumber * 1f / totalquenumber;
			yield return null;
		}
		// finalpoint holds the points left after the block's last trial.
		finalblockpoints = finalpoint;
		if (assessed == "yes")
		{
			totalscore += finalpoint;
		}
		CurrentAnswer["finalblockpoints"] = finalblockpoints;
		AnswerList.Add(CurrentAnswer);
	}

	public override IEnumerator ShowSingleQuestion(JsonData data)
	{
		// Resets per-trial state that FlipTile appends to and adds to; it has to be cleared before
		// the player can click.
		revealedlist.Clear();
		totalchoosed = 0;
		openedbox = 0;
		if (isfixed)
		{
			winpoints = fixedscore;
		}
		else
		{
			winpoints = decreasingscore;
		}
		trialnumber = (int)data["trialnumber"];
		majoritycolor = (int)data["majoritycolor"];
		char[] separator = new char[1] { ',' };
		string[] boxcolors = data["sequence"].ToString().Split(separator);
		map.Clear();
		for (int i = 0; i < boxcolors.Length; i++)
		{
			map.Add(int.Parse(boxcolors[i]));
		}
		// Decision buttons stay disabled until FlipTile opens a tile, so a choice always follows
		// at least one reveal.
		btn1.GetComponent<Button>().interactable = false;
		btn2.GetComponent<Button>().interactable = false;
		for (int k = 0; k < btnlist.Count; k++)
		{
			btnlist[k].interactable = true;
		}
		// Gives each tile image its colour sprite but keeps it hidden; map is indexed by imglist
		// position, so imglist must not be longer than the 25-entry map.
		for (int m = 0; m < imglist.Count; m++)
		{
			if (map[m] == 0)
			{
				imglist[m].sprite = egg0;
			}
			else
			{
				imglist[m].sprite = egg1;
			}
			imglist[m].gameObject.SetActive(false);
		}
		choosed = -1;
		reactiontime = 0f;
		latencytime = 0f;
		initialpoint = points;
		data["initialpoint"] = initialpoint;
		data["revealed"] = new JsonData();
		// Waits frame by frame until DecisionChoice sets choosed. reactiontime runs from trial
		// start to the decision, while each FlipTile resets latencytime to time the gap between
		// reveals.
		while (choosed == -1)
		{
			reactiontime += Time.deltaTime * 1000f;
			latencytime += Time.deltaTime * 1000f;
			yield return null;
		}
		// Uses integer division. With 3 revealed and 2 of colour 1, 2 > 1 gives 1; with 4 revealed
		// and 2 of colour 1, 2 > 2 fails, so a tie counts as colour 0.
		int majorityrevealedcolor = ((totalchoosed > revealedlist.Count / 2) ? 1 : 0);
		if (choosed == majorityrevealedcolor)
		{
			majorityrevealedcolorchosen = "yes";
		}
		else
		{
			majorityrevealedcolorchosen = "no";
		}
		// Correctness is judged against the majority of all 25 tiles, not only the revealed ones.
		if (choosed == majoritycolor)
		{
			passed = "yes";
			points += winpoints;
			if (assessed == "yes")
			{
				correctnumber++;
				correcttime += reactiontime;
			}
			totals.text = "赢了 " + winpoints + "分";
		}
		else
		{
			passed = "no";
			points -= 100;
			totals.text = "输了 " + 100 + "分";
		}
		if (assessed == "yes")
		{
			assessquenumber++;
		}
		colorchosen = choosed;
		decisionlatecy = (int)reactiontime;
		data["majorityrevealedcolorchosen"] = majorityrevealedcolorchosen;
		data["decisionlatecy"] = decisionlatecy;
		data["colorchosen"] = colorchosen;
		data["passed"] = passed;
		finalpoint = points;
		data["finalpoint"] = finalpoint;
		for (int l = 0; l < revealedlist.Count; l++)
		{
			data["revealed"].Add(revealedlist[l]);
		}
		RecordOperate(data);
		btn1.GetComponent<Button>().interactable = false;
		btn2.GetComponent<Button>().interactable = false;
		foreach (Button btn in btnlist)
		{
			btn.interactable = false;
		}
		// Shows every tile for 3 seconds as feedback before restoring the running total.
		foreach (Image img in imglist)
		{
			img.gameObject.SetActive(true);
		}
		yield return new WaitForSeconds(3f);
		totals.text = "总分：" + points;
		foreach (Image img in imglist)
		{
			img.gameObject.SetActive(false);
		}
		yield return null;
	}

	/// <summary>
	/// Records one reveal: its 1-based order, the tile index, the milliseconds since the previous
	/// reveal or trial start, and the tile's colour.
	/// </summary>
	public void FlipTile(int index)
	{
		btn1.GetComponent<Button>().interactable = true;
		btn2.GetComponent<Button>().interactable = true;
		btnlist[index].interactable = false;
		imglist[index].gameObject.SetActive(true);
		box = index;
		openedbox++;
		JsonData revealed = new JsonData();
		revealed["openedbox"] = openedbox;
		revealed["box"] = box;
		latency = (int)latencytime;
		revealed["latency"] = latency;
		revealed["colorrevealed"] = map[index];
		revealedlist.Add(revealed);
		latencytime = 0f;
		totalchoosed += map[index];
		// Only decreasing blocks shrink the reward, by 10 per opened tile; ShowSingleQuestion
		// resets it at the next trial.
		if (!isfixed)
		{
			winpoints -= 10;
			adds.text = "得分：" + winpoints;
		}
	}

	/// <summary>
	/// The index is the bet colour, 0 or 1; any value other than -1 ends the wait loop in
	/// ShowSingleQuestion.
	/// </summary>
	public void DecisionChoice(int index)
	{
		choosed = index;
	}
}
