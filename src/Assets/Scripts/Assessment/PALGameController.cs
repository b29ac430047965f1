/*
 * Runs a paired-associate learning test of six problems, each placing picture stimuli at box
 * positions, opening every box one at a time, then asking the player to click where each picture
 * was. StartTest runs a countdown, builds all problems with CreatQuestion from problemlevels and
 * passes them to ShowQuestion, which plays them in turn through ShowSingleQuestion. Within a
 * problem, the reveal-and-recall cycle repeats up to four times, until one attempt places every
 * picture correctly. Choose, called with a clicked box object, sets choosed and ends each recall
 * wait. Per-response correctness and times feed correctrate, averagetime and the final score,
 * which are uploaded and shown.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class PALGameController : AssessmentTest
{
	/// <summary>
	/// Difficulty level per problem, in order. CreatQuestion maps 3 to 3 pictures over 6 boxes, 4
	/// to 6 over 6, 5 to 8 over 8, 6 to 10 over 10 and 7 to 12 over 12.
	/// </summary>
	private List<int> problemlevels = new List<int> { 3, 3, 4, 5, 6, 7 };

	/// <summary>
	/// Upper bound on reveal-and-recall attempts for one problem.
	/// </summary>
	private const int maximumattempts = 4;

	private int problemnumber;

	private string assessed;

	private int numberofstimuli;

	private int numberoflocation;

	private string texturelist;

	private string boxlist;

	private int attemptnumber;

	/// <summary>
	/// Milliseconds each box stays open during the reveal on the first attempt; every later attempt
	/// uses the shorter sdisplayduration.
	/// </summary>
	private const int fdisplayduration = 3200;

	private const int sdisplayduration = 2200;

	private string passed;

	private int displayduration;

	private int presentationorder;

	private int stimulusshown;

	private int correctlocation;

	private int timetaken;

	private int locationchosen;

	private int stimulusatchosenlocation;

	private string correct;

	public Image qimg;

	/// <summary>
	/// Box layouts for each location count; ShowSingleQuestion copies the box and image lists
	/// matching numberoflocation into curboxlist and curimglist.
	/// </summary>
	public List<GameObject> boxes_6 = new List<GameObject>();

	public List<GameObject> boxes_8 = new List<GameObject>();

	public List<GameObject> boxes_10 = new List<GameObject>();

	public List<GameObject> boxes_12 = new List<GameObject>();

	private List<GameObject> curboxlist = new List<GameObject>();

	public List<Image> imges_6 = new List<Image>();

	public List<Image> imges_8 = new List<Image>();

	public List<Image> imges_10 = new List<Image>();

	public List<Image> imges_12 = new List<Image>();

	private List<Image> curimglist = new List<Image>();

	/// <summary>
	/// Tint for a box while it is open during the reveal sequence.
	/// </summary>
	private Color32 bgcolor = new Color32(24, 53, 61, byte.MaxValue);

	/// <summary>
	/// Builds one problem per entry of indexlist. Levels outside 1 to 7 match no branch and reuse
	/// the stimulus and location counts left in the fields by the previous problem.
	/// </summary>
	private JsonData CreatQuestion(List<int> indexlist)
	{
		JsonData data = new JsonData();
		data["question"] = new JsonData();
		for (int i = 0; i < indexlist.Count; i++)
		{
			JsonData problem = new JsonData();
			problem["assessed"] = "yes";
			problem["problemnumber"] = i + 1;
			if (indexlist[i] == 1)
			{
				numberofstimuli = 1;
				numberoflocation = 6;
			}
			else if (indexlist[i] == 2)
			{
				numberofstimuli = 2;
				numberoflocation = 6;
			}
			else if (indexlist[i] == 3)
			{
				numberofstimuli = 3;
				numberoflocation = 6;
			}
			else if (indexlist[i] == 4)
			{
				numberofstimuli = 6;
				numberoflocation = 6;
			}
			else if (indexlist[i] == 5)
			{
				numberofstimuli = 8;
				numberoflocation = 8;
			}
			else if (indexlist[i] == 6)
			{
				numberofstimuli = 10;
				numberoflocation = 10;
			}
			else if (indexlist[i] == 7)
			{
				numberofstimuli = 12;
				numberoflocation = 12;
			}
			problem["numberofstimuli"] = numberofstimuli;
			problem["numberoflocation"] = numberoflocation;
			numberofstimuli = ((numberofstimuli > 12) ? 12 : numberofstimuli);
			// Texture numbers are drawn with range 15 and box positions with range
			// numberoflocation; the j-th texture belongs to the j-th box.
			List<int> textures = CreatRandomList(15, numberofstimuli);
			List<int> boxes = CreatRandomList(numberoflocation, numberofstimuli);
			texturelist = string.Empty;
			boxlist = string.Empty;
			for (int j = 0; j < numberofstimuli; j++)
			{
				texturelist = texturelist + textures[j] + ",";
				boxlist = boxlist + boxes[j] + ",";
			}
			// Drops the trailing comma so that ShowSingleQuestion's split yields exactly
			// numberofstimuli numbers.
			texturelist = texturelist.Remove(texturelist.Length - 1);
			boxlist = boxlist.Remove(boxlist.Length - 1);
			problem["texturelist"] = texturelist;
			problem["boxlist"] = boxlist;
			data["question"].Add(problem);
		}
		return data;
	}

	public override void SpecialSceneInit()
	{
		SceneManager.GetInstance().curscenename = "PALTest";
		AssessmentID = "1005";
		Assessmentname = "PAL配对联想学习";
		// The six problems from problemlevels, used as the progress bar denominator.
		totalquenumber = 6;
		questionlist = new List<int> { 1 };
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
				uicontroller.qtext.text = "记住图片出现的位置，选择正确的位置";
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
			CurrentQuestion = CreatQuestion(problemlevels);
			yield return StartCoroutine(ShowQuestion(CurrentQuestion));
			GamePanel.SetActive(false);
		}
		testendtime = Global.ComTime();
		durationtime = testendtime - teststarttime;
		// Both counts are per picture response across all attempts, so a 3-picture problem failed
		// once and then passed adds 6 responses.
		correctrate = correctnumber * 1f / assessquenumber;
		// The reported score is 150 times the correct rate and replaces the score built up in
		// ShowSingleQuestion; 30 of 40 correct gives 112.5.
		score = 150f * correctrate;
		averagetime = correctnumber > 0 ? correcttime * 1f / 1000f / correctnumber : 0;
		JsonData payloaddata = new JsonData();
		payloaddata["assessmentid"] = AssessmentID;
		payloaddata["answerlist"] = new JsonData();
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
		payloaddata["score"] = score;
		UploadAssessmentData(payloaddata);
		uicontroller.ResultShow(score, averagetime, correctrate, totalquenumber);
		yield return null;
	}

	public void Choose(GameObject box)
	{
		// IndexOf gives -1 for an object outside the current layout, which keeps the recall wait
		// loop running.
		choosed = curboxlist.IndexOf(box);
	}

	public override IEnumerator ShowQuestion(JsonData data)
	{
		CurrentAnswer = new JsonData();
		CurrentAnswer["question"] = new JsonData();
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
		// operatejson is recreated at the start of this method, so it holds only entries added
		// during these problems.
		for (int i = 0; i < operatejson.Count; i++)
		{
			CurrentAnswer["question"].Add(operatejson[i]);
		}
		AnswerList.Add(CurrentAnswer);
	}

	public override IEnumerator ShowSingleQuestion(JsonData data)
	{
		problemnumber = (int)data["problemnumber"];
		assessed = data["assessed"].ToString();
		numberofstimuli = (int)data["numberofstimuli"];
		numberoflocation = (int)data["numberoflocation"];
		List<int> textures = new List<int>();
		List<int> boxes = new List<int>();
		char[] sp = new char[1] { ',' };
		string[] ts = data["texturelist"].ToString().Split(sp);
		string[] bs = data["boxlist"].ToString().Split(sp);
		// Both lists are read with the same index, so boxlist must have at least as many entries
		// as texturelist.
		for (int k = 0; k < ts.Length; k++)
		{
			textures.Add(int.Parse(ts[k]));
			boxes.Add(int.Parse(bs[k]));
		}
		// Only 6, 8, 10 or 12 locations select a layout; any other count keeps the lists from the
		// previous problem.
		if (numberoflocation == 6)
		{
			curboxlist = boxes_6;
			curimglist = imges_6;
		}
		else if (numberoflocation == 8)
		{
			curboxlist = boxes_8;
			curimglist = imges_8;
		}
		else if (numberoflocation == 10)
		{
			curboxlist = boxes_10;
			curimglist = imges_10;
		}
		else if (numberoflocation == 12)
		{
			curboxlist = boxes_12;
			curimglist = imges_12;
		}
		// Credits itemscore per picture up front; attempts after the first are deducted after the
		// attempt loop.
		score += numberofstimuli * itemscore;
		// Hides every box and image of the 12-box set and makes those images transparent before
		// the current layout is shown.
		for (int i = 0; i < boxes_12.Count; i++)
		{
			boxes_12[i].SetActive(false);
			imges_12[i].gameObject.SetActive(false);
			imges_12[i].color = new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, 0);
		}
		for (int m = 0; m < curboxlist.Count; m++)
		{
			curboxlist[m].SetActive(true);
			curboxlist[m].GetComponent<Image>().sprite = Global.LoadSprite("Assessment/bgbox");
			curboxlist[m].GetComponent<Image>().color = Color.white;
		}
		// Only boxes that hold a picture get a sprite and an opaque colour, so opening any other
		// box shows it empty.
		for (int i = 0; i < boxes.Count; i++)
		{
			curimglist[boxes[i]].sprite = Global.LoadSprite("Assessment/pal" + textures[i]);
			curimglist[boxes[i]].color = Color.white;
		}
		bool ispassed = false;
		int attempt = 0;
		data["attempt"] = new JsonData();
		// ispassed starts true on each attempt and any wrong answer clears it, so the loop ends
		// after the first all-correct attempt or after four.
		while (!ispassed && attempt < maximumattempts)
		{
			JsonData attempts = new JsonData();
			ispassed = true;
			attempt++;
			// The order in which all locations are opened, drawn again for each attempt.
			List<int> randomshowlist = CreatRandomList(numberoflocation, numberoflocation);
			if (attempt == 1)
			{
				displayduration = fdisplayduration;
			}
			else
			{
				displayduration = sdisplayduration;
			}
			attempts["attemptnumber"] = attempt;
			string presentationlist = string.Empty;
			for (int j = 0; j < numberoflocation; j++)
			{
				presentationlist = presentationlist + randomshowlist[j] + ",";
			}
			attempts["presentationlist"] = presentationlist;
			// Each box opens after a 1 s pause and stays open for displayduration, so 6 boxes on a
			// first attempt take 6 × 4.2 = 25.2 s.
			for (int l = 0; l < numberoflocation; l++)
			{
				yield return new WaitForSeconds(1f);
				curboxlist[randomshowlist[l]].GetComponent<Image>().sprite = Global.LoadSprite("Assessment/background");
				curboxlist[randomshowlist[l]].GetComponent<Image>().color = bgcolor;
				curimglist[randomshowlist[l]].gameObject.SetActive(true);
				yield return new WaitForSeconds(displayduration / 1000f);
				curboxlist[randomshowlist[l]].GetComponent<Image>().sprite = Global.LoadSprite("Assessment/bgbox");
				curboxlist[randomshowlist[l]].GetComponent<Image>().color = Color.white;
				curimglist[randomshowlist[l]].gameObject.SetActive(false);
			}
			attempts["passed"] = string.Empty;
			attempts["operation"] = new JsonData();
			// Pictures are asked about in a new random order, separate from the reveal order.
			List<int> tshowlist = CreatRandomList(numberofstimuli, numberofstimuli);
			for (int i = 0; i < numberofstimuli; i++)
			{
				JsonData operation = new JsonData();
				qimg.gameObject.SetActive(true);
				stimulusshown = textures[tshowlist[i]];
				// presentationorder is the 0-based step at which this picture's box was opened
				// during the reveal.
				for (int n = 0; n < randomshowlist.Count; n++)
				{
					if (randomshowlist[n] == boxes[tshowlist[i]])
					{
						presentationorder = n;
						break;
					}
				}
				qimg.sprite = Global.LoadSprite("Assessment/pal" + stimulusshown);
				choosed = -1;
				reactiontime = 0f;
				while (choosed == -1)
				{
					reactiontime += Time.deltaTime * 1000f;
					yield return null;
				}
				qimg.gameObject.SetActive(false);
				timetaken = (int)reactiontime;
				// Locations are stored 1-based; choosing an empty box records -1 as the stimulus
				// found there.
				correctlocation = boxes[tshowlist[i]] + 1;
				locationchosen = choosed + 1;
				if (boxes.Contains(locationchosen - 1))
				{
					stimulusatchosenlocation = textures[boxes.IndexOf(locationchosen - 1)];
				}
				else
				{
					stimulusatchosenlocation = -1;
				}
				// A wrong answer fails the attempt, but the remaining pictures are still asked.
				if (locationchosen != correctlocation)
				{
					ispassed = false;
					correct = "no";
				}
				else
				{
					correct = "yes";
					correctnumber++;
					correcttime += reactiontime;
				}
				assessquenumber++;
				operation["displayduration"] = displayduration;
				operation["presentationorder"] = presentationorder;
				operation["stimulusshown"] = stimulusshown;
				operation["correctlocation"] = correctlocation;
				operation["timetaken"] = timetaken;
				operation["locationchosen"] = locationchosen;
				operation["stimulusatchosenlocation"] = stimulusatchosenlocation;
				operation["correct"] = correct;
				attempts["operation"].Add(operation);
			}
			passed = (ispassed ? "yes" : "no");
			attempts["passed"] = passed;
			data["attempt"].Add(attempts);
		}
		// attempt becomes the number of attempts after the first, capped at numberofstimuli;
		// passing on the third deducts 2 × itemscore, and failing all four deducts 3.
		attempt--;
		attempt = Mathf.Clamp(attempt, 0, numberofstimuli);
		score -= attempt * itemscore;
		// Holds for 2 s before recording the problem and clearing the layout.
		yield return new WaitForSeconds(2f);
		RecordOperate(data);
		qimg.gameObject.SetActive(false);
		for (int i = 0; i < boxes_12.Count; i++)
		{
			boxes_12[i].SetActive(false);
			imges_12[i].gameObject.SetActive(false);
		}
		// Sets the images that held pictures back to transparent, so the next problem starts from
		// blank boxes.
		for (int j = 0; j < boxes.Count; j++)
		{
			curimglist[boxes[j]].color = new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, 0);
		}
		yield return null;
	}
}
