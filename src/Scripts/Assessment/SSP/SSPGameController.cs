/*
 * Runs a spatial span memory test in which boxes light up one by one and the player must tap them
 * back in the same or the reverse order. StartTest drives blocks of rising span, builds each
 * block's settings with CreatQuestion, and runs each block through ShowQuestion, which repeats
 * ShowSingleQuestion attempts. ShowSingleQuestion presents the sequence and then polls the choosed
 * field, which the Choose button handler sets, recording each tap. The shared passed field carries
 * each attempt's outcome up to ShowQuestion and then to StartTest's loop, which uploads the scores
 * and answers once it ends.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class SSPGameController : AssessmentTest
{
	/// <summary>
	/// Recorded with every tap as the display time in milliseconds; the 3-second presentation waits
	/// in ShowSingleQuestion are written as literals and do not read this constant.
	/// </summary>
	private const int displayduration = 3000;

	private int span;

	private string assessed;

	private string spanpassed;

	private int memorydelay;

	private string attemptpassed;

	private int choice;

	private int presentationorder;

	private int correctbox;

	private int chosenbox;

	private string choicetype;

	private int choicelatency;

	private string presentationmode;

	public List<RectTransform> boxeslist = new List<RectTransform>();

	public List<RectTransform> boxeslist2 = new List<RectTransform>();

	public List<Image> imgeslist = new List<Image>();

	public List<Image> imgeslist2 = new List<Image>();

	/// <summary>
	/// Box indices in a random order fixed once per scene; stimulus position k maps to box
	/// locationorders[k], which also carries picture ssp k.
	/// </summary>
	private List<int> locationorders = new List<int>();

	/// <summary>
	/// Per-box jitter computed once in SpecialSceneInit and reapplied at every block, so the boxes
	/// keep their positions for the whole test.
	/// </summary>
	private List<Vector2> offsets = new List<Vector2>();

	/// <summary>
	/// Gate checked by Choose and the press handlers; it is false while a sequence is shown, so
	/// taps during presentation are ignored.
	/// </summary>
	private bool btninteractable;

	private Color32 bgcolor = new Color32(24, 53, 61, byte.MaxValue);

	private Sprite imgcover;

	private Sprite imgrecover;

	/// <summary>
	/// Set by ShowSingleQuestion (false after any wrong tap), forced true by ShowQuestion for
	/// practice blocks, and read by StartTest to decide whether another block runs.
	/// </summary>
	private bool passed;

	/// <summary>
	/// Maps mode to direction and delay: modes 1 and 3 are "order", 2 and 4 are "reverse", 1 and 2
	/// wait 1000 ms, and 3 and 4 wait 500 ms. Any other mode leaves the fields at their previous
	/// values. ShowQuestion reads the returned object back.
	/// </summary>
	public override JsonData CreatQuestion(int index, int mode)
	{
		JsonData data = new JsonData();
		data["question"] = new JsonData();
		switch (mode)
		{
		case 1:
			presentationmode = "order";
			memorydelay = 1000;
			break;
		case 2:
			presentationmode = "reverse";
			memorydelay = 1000;
			break;
		case 3:
			presentationmode = "order";
			memorydelay = 500;
			break;
		case 4:
			presentationmode = "reverse";
			memorydelay = 500;
			break;
		}
		span = index;
		data["span"] = span;
		data["presentationmode"] = presentationmode;
		data["memorydelay"] = memorydelay;
		return data;
	}

	public override void SpecialSceneInit()
	{
		SceneManager.GetInstance().curscenename = "SSPTest";
		AssessmentID = "1010";
		Assessmentname = "SSP空间跨度";
		locationorders = CreatRandomList(15, 12);
		uicontroller.assesst.text = "SSP 测试结果";
		imgcover = Global.LoadSprite("Assessment/sspbg");
		imgrecover = Global.LoadSprite("Assessment/sspag");
		for (int k = 0; k < locationorders.Count; k++)
		{
			imgeslist2[locationorders[k]].sprite = Global.LoadSprite("Assessment/ssp" + k);
		}
		// Each offset is up to 15% of the parent's width and height in either direction; for
		// example, a 200-wide parent shifts a box by at most 30 px sideways.
		offsets.Clear();
		for (int i = 0; i < boxeslist2.Count; i++)
		{
			RectTransform parentrect = boxeslist2[i].parent.GetComponent<RectTransform>();
			offsets.Add(new Vector2(Random.Range(-0.15f, 0.15f) * parentrect.rect.width, Random.Range(-0.15f, 0.15f) * parentrect.rect.height));
			boxeslist2[i].anchoredPosition = offsets[i];
			boxeslist2[i].GetComponent<Image>().sprite = imgcover;
		}
		totalquenumber = 3;
		// questionlist[0] is the starting span and questionlist[1] is the mode passed to
		// CreatQuestion, so this runs span 2 upward in forward order with a 500 ms delay.
		questionlist = new List<int> { 2, 3 };
	}

	public override IEnumerator StartTest()
	{
		teststarttime = Global.ComTime();
		uicontroller.qtext.gameObject.SetActive(value: false);
		int index = 0;
		int spannumber = questionlist[0];
		// Modes 3 and 4 run up to 12 blocks and the others 9; the loop also stops as soon as a
		// block fails.
		int spantotal = 9;
		if (questionlist[1] == 3 || questionlist[1] == 4)
		{
			spantotal = 12;
		}
		passed = true;
		while (index < spantotal && passed)
		{
			blockindex = index + 1;
			// The first two blocks are unassessed practice at the starting span, and from the
			// third block the span grows by one. With a start of 2, block 3 uses span 3 and block
			// 12 uses span 12.
			if (blockindex > 2)
			{
				spannumber++;
				assessed = "yes";
			}
			else
			{
				assessed = "no";
			}
			uicontroller.qtext.gameObject.SetActive(value: true);
			switch (questionlist[1])
			{
			case 1:
			case 3:
				uicontroller.qtext.text = "记住显示顺序，以同样的顺序点击方块，当前块数: " + spannumber;
				break;
			case 2:
			case 4:
				uicontroller.qtext.text = "记住显示顺序，以相反的顺序点击方块，当前块数: " + spannumber;
				break;
			}
			if (blockindex == 1)
			{
				uicontroller.Result.gameObject.SetActive(value: true);
				uicontroller.Result.text = "即将开始，时间：3s";
				yield return new WaitForSeconds(1f);
				uicontroller.Result.text = "即将开始，时间：2s";
				yield return new WaitForSeconds(1f);
				uicontroller.Result.text = "即将开始，时间：1s";
				yield return new WaitForSeconds(1f);
				uicontroller.Result.gameObject.SetActive(value: false);
			}
			else
			{
				uicontroller.Result.gameObject.SetActive(value: true);
				uicontroller.Result.text = "即将进入下一阶段，时间：3s";
				yield return new WaitForSeconds(1f);
				uicontroller.Result.text = "即将进入下一阶段，时间：2s";
				yield return new WaitForSeconds(1f);
				uicontroller.Result.text = "即将进入下一阶段，时间：1s";
				yield return new WaitForSeconds(1f);
				uicontroller.Result.gameObject.SetActive(value: false);
			}
			uicontroller.qtext.gameObject.SetActive(value: false);
			GamePanel.SetActive(value: true);
			// The first nine locations are always visible, and later ones appear only while their
			// position is below the current span.
			for (int i = 0; i < locationorders.Count; i++)
			{
				int box = locationorders[i];
				if (i < 9)
				{
					boxeslist2[box].gameObject.SetActive(value: true);
					boxeslist2[box].anchoredPosition = offsets[box];
				}
				else if (i < spannumber)
				{
					boxeslist2[box].gameObject.SetActive(value: true);
					boxeslist2[box].anchoredPosition = offsets[box];
				}
				else
				{
					boxeslist2[box].gameObject.SetActive(value: false);
					boxeslist2[box].anchoredPosition = offsets[box];
				}
			}
			CurrentQuestion = CreatQuestion(spannumber, questionlist[1]);
			yield return StartCoroutine(ShowQuestion(CurrentQuestion));
			GamePanel.SetActive(value: false);
			index++;
		}
		testendtime = Global.ComTime();
		durationtime = testendtime - teststarttime;
		// correctrate counts only taps in assessed blocks. score then replaces whatever
		// ShowQuestion added during the blocks; for example, ending at span 12 with a 0.9 rate
		// gives 150 × 0.9 × 12 / 12 = 135.
		correctrate = correctnumber * 1f / assessquenumber;
		score = 150f * correctrate * spannumber / 12f;
		// correcttime is in milliseconds, so this gives the mean seconds per correct assessed tap,
		// or 0 when there were none.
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

	/// <summary>
	/// Records the tapped box's index for ShowSingleQuestion's polling loop. It then re-enables
	/// every box except the tapped one, so the same box cannot be tapped twice in a row.
	/// </summary>
	public void Choose(RectTransform box)
	{
		if (!btninteractable || !box.GetComponentInParent<Button>().interactable)
		{
			return;
		}
		choosed = boxeslist2.IndexOf(box);
		for (int i = 0; i < boxeslist2.Count; i++)
		{
			boxeslist2[i].GetComponent<Button>().interactable = true;
		}
		boxeslist2[choosed].GetComponent<Button>().interactable = false;
	}

	/// <summary>
	/// Press and Release show the box's picture at full opacity while it is held and hide it on
	/// release, and Press2 and Release2 swap the background sprite the same way. All four do
	/// nothing outside the response phase or on a disabled button.
	/// </summary>
	public void Press(Image img)
	{
		if (btninteractable && img.GetComponentInParent<Button>().interactable)
		{
			img.color = new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue);
		}
	}

	public void Press2(Image bgimg)
	{
		if (btninteractable && bgimg.GetComponent<Button>().interactable)
		{
			bgimg.sprite = imgrecover;
		}
	}

	public void Release(Image img)
	{
		if (btninteractable && img.GetComponentInParent<Button>().interactable)
		{
			img.color = new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, 0);
		}
	}

	public void Release2(Image bgimg)
	{
		if (btninteractable && bgimg.GetComponent<Button>().interactable)
		{
			bgimg.sprite = imgcover;
		}
	}

	/// <summary>
	/// Practice blocks get one attempt and always count as passed. Assessed blocks allow up to
	/// three attempts and end on the first pass or the third failure. The operatejson entries are
	/// copied into one answer appended to AnswerList.
	/// </summary>
	public override IEnumerator ShowQuestion(JsonData data)
	{
		span = (int)data["span"];
		presentationmode = data["presentationmode"].ToString();
		memorydelay = (int)data["memorydelay"];
		CurrentAnswer = new JsonData();
		CurrentAnswer["span"] = span;
		assessed = ((blockindex < 3) ? "no" : "yes");
		CurrentAnswer["assessed"] = assessed;
		CurrentAnswer["question"] = new JsonData();
		operatejson = new JsonData();
		bool finished = false;
		int n = 0;
		while (!finished)
		{
			passed = false;
			JsonData attempt = new JsonData();
			yield return new WaitForSeconds(1f);
			yield return StartCoroutine(ShowSingleQuestion(attempt));
			n++;
			if (assessed == "yes")
			{
				if (n >= 3 && !passed)
				{
					finished = true;
				}
				// A pass scales the span score by the attempts used: (4 − n) / 3 gives the full
				// amount on the first attempt, two thirds on the second and one third on the
				// third. With a 500 ms delay totalquenumber grows on every pass; with 1000 ms it
				// grows only while below 9.
				if (passed)
				{
					if (memorydelay != 1000 || totalquenumber < 9 || (memorydelay == 500 && totalquenumber >= 20))
					{
						totalquenumber++;
					}
					finished = true;
					score += span * itemscore * (4f - n) / 3f;
				}
			}
			else
			{
				finished = true;
				passed = true;
			}
			yield return null;
		}
		curquenumber++;
		// The denominator grows with passed blocks, so the fill is measured against an expected
		// total that rises as the player keeps passing.
		uicontroller.ProcessImg.fillAmount = curquenumber * 1f / totalquenumber;
		spanpassed = (passed ? "yes" : "no");
		CurrentAnswer["spanpassed"] = spanpassed;
		for (int i = 0; i < operatejson.Count; i++)
		{
			CurrentAnswer["question"].Add(operatejson[i]);
		}
		AnswerList.Add(CurrentAnswer);
	}

	public override IEnumerator ShowSingleQuestion(JsonData data)
	{
		// The first argument is 9, or span itself when span exceeds nine, which matches the boxes
		// that StartTest made visible.
		List<int> stimulusorder = ((span > 9) ? CreatRandomList(span, span) : CreatRandomList(9, span));
		// Every button is disabled and every picture hidden before presentation, so no tap is
		// recorded while the sequence plays.
		for (int i = 0; i < boxeslist2.Count; i++)
		{
			boxeslist2[i].GetComponent<Button>().interactable = false;
		}
		for (int j = 0; j < imgeslist2.Count; j++)
		{
			imgeslist2[j].color = new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, 0);
		}
		btninteractable = false;
		List<int> selectedboxes = new List<int>();
		if (presentationmode == "order")
		{
			for (int k = 0; k < stimulusorder.Count; k++)
			{
				int box = locationorders[stimulusorder[k]];
				selectedboxes.Add(box);
				boxeslist2[box].GetComponent<Image>().sprite = imgrecover;
				imgeslist2[box].color = new Color(255f, 255f, 255f, 255f);
				yield return new WaitForSeconds(3f);
				imgeslist2[box].color = new Color(255f, 255f, 255f, 0f);
				boxeslist2[box].GetComponent<Image>().sprite = imgcover;
			}
		}
		else if (presentationmode == "reverse")
		{
			// Reverse mode shows stimulusorder back to front, while correctbox below still reads
			// it front to back. If the boxes are shown as c, b, a, the expected taps are a, b, c.
			for (int l = stimulusorder.Count - 1; l >= 0; l--)
			{
				int box = locationorders[stimulusorder[l]];
				selectedboxes.Add(box);
				boxeslist2[box].GetComponent<Image>().sprite = imgrecover;
				imgeslist2[box].color = new Color(255f, 255f, 255f, 255f);
				yield return new WaitForSeconds(3f);
				imgeslist2[box].color = new Color(255f, 255f, 255f, 0f);
				boxeslist2[box].GetComponent<Image>().sprite = imgcover;
			}
		}
		uicontroller.qtext.gameObject.SetActive(value: true);
		if (presentationmode == "order")
		{
			uicontroller.qtext.text = "该按顺序点了~";
		}
		else if (presentationmode == "reverse")
		{
			uicontroller.qtext.text = "该按相反的顺序点了~";
		}
		yield return new WaitForSeconds(memorydelay / 1000f);
		uicontroller.qtext.gameObject.SetActive(value: false);
		for (int m = 0; m < boxeslist2.Count; m++)
		{
			boxeslist2[m].GetComponent<Button>().interactable = true;
		}
		btninteractable = true;
		passed = true;
		int n = 0;
		data["memorydelay"] = memorydelay;
		data["operate"] = new JsonData();
		// Exactly span taps are collected even after a mistake. Once any tap is wrong, passed
		// stays false, so attemptpassed reports whether the attempt is still clean up to that tap.
		while (n < span)
		{
			JsonData operate = new JsonData();
			choosed = -1;
			reactiontime = 0f;
			// choosed is reset to -1 and polled each frame until Choose sets it, and reactiontime
			// adds each frame's time in ms meanwhile.
			while (choosed == -1)
			{
				reactiontime += Time.deltaTime * 1000f;
				yield return null;
			}
			choice = n + 1;
			operate["choice"] = choice;
			operate["displayduration"] = displayduration;
			if (presentationmode == "order")
			{
				presentationorder = n + 1;
			}
			else if (presentationmode == "reverse")
			{
				// In reverse mode tap n answers display position span − n; for example, the first
				// tap of a span-4 sequence answers the fourth box shown.
				presentationorder = span - n;
			}
			operate["presentationorder"] = presentationorder;
			correctbox = locationorders[stimulusorder[n]];
			operate["correctbox"] = correctbox;
			chosenbox = choosed;
			operate["chosenbox"] = chosenbox;
			if (correctbox == chosenbox)
			{
				choicetype = "correct";
				if (assessed == "yes")
				{
					correctnumber++;
					correcttime += reactiontime;
				}
			}
			else
			{
				// A wrong box that was shown in this attempt counts as wrong order, and one never
				// shown counts as an invalid box.
				choicetype = ((!selectedboxes.Contains(chosenbox)) ? "invalidbox" : "wrongorder");
				passed = false;
			}
			// Only assessed blocks feed the counters that StartTest turns into the correct rate.
			if (assessed == "yes")
			{
				assessquenumber++;
			}
			operate["choicetype"] = choicetype;
			choicelatency = (int)reactiontime;
			operate["choicelatency"] = choicelatency;
			attemptpassed = (passed ? "yes" : "no");
			operate["attemptpassed"] = attemptpassed;
			data["operate"].Add(operate);
			n++;
		}
		RecordOperate(data);
		// Resets every picture and box sprite so the next attempt starts with all boxes covered.
		for (int i = 0; i < imgeslist2.Count; i++)
		{
			imgeslist2[i].color = new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, 0);
		}
		for (int i = 0; i < boxeslist2.Count; i++)
		{
			boxeslist2[i].GetComponent<Image>().sprite = imgcover;
		}
		yield return null;
	}
}
