/*
 * Runs the SWM assessment: twelve problems place 3 to 12 boxes among 15 slots. In each round the
 * player opens the box holding the drop and drags the drop into the bottle. StartTest loops over
 * the problems with a countdown before each one. CreatQuestion builds each problem's JSON, and
 * ShowQuestion parses it back and wraps the round records. ShowSingleQuestion polls the shared
 * choosed, findtoken and done fields, which the UI handlers set. After the last problem it works
 * out accuracy, score and mean drag time and uploads the answers.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;

using LitJson;

using cn.sharesdk.unity3d;

public class SWMGameController : AssessmentTest  
{
	// Assessment Requirement
	private const int maximuminspectionsduringtest = 800; // 整个测试过程中允许的最大翻牌次数
	private const string maximumtestinspectionsexceeded = "no"; // 是否超过整个测试过程中允许的最大翻牌次数
	private const int maximuminspectionsduringproblem = -1; // 每一组盒子中允许的最大翻牌次数
	private const string maximumprobleminspectionsexceeded = "no"; // 是否超过每一组盒子中允许的最大翻牌次数
	private int problemnumber; // 组号
	private string assessed; // 该组是否需要评估
	private string boxnumbers; // 总体盒子编号

	private int numberofboxes; // 盒子数
	private int durationtolastresponse; // 总体反应时间
	private int searchnumber; // 搜索到第几个盒子
	private int numdistinctinspectionsneeded; // 搜索到某盒子的期望次数
	private int actualnuminspections; // 搜索到某盒子的实际次数
	private int inspectionnumber; // 每一次点盒子的次数
	private int choiceduration; // 每一次点盒子的反应时间
	private string betweenerror; // 方框间错误
	private string withinerror; // 方框内错误
	private string retoucherror; // 重复查找同一个盒子所以错误
	private int boxchosen; // 选择到的盒子
	private string tokenfound; // 是否找到选中的目标
	private int dropduration; // 水滴移动反应时间

	/// <summary>
	/// Milliseconds summed over every wait in a problem; the final drag is subtracted at the end to
	/// give durationtolastresponse.
	/// </summary>
	private float tolastresponse; // 按界面能估计的总反应时间

	public Image bottle;
	public Image water;

	private Sprite imgcover;
	private Sprite imgrecover;
	private Sprite drop;

	private float latencytime;//选择盒子的反应时间

	/// <summary>
	/// findtoken is set by Press on the target box and blocks further presses and releases in the
	/// round. done is set by DragEnd when the drop lands in the bottle.
	/// </summary>
	private bool findtoken;//是否找到含有水的盒子
	private bool done; // 拖拽动画结束


	//Assessment Record
	private List<int> boxidnumbers = new List<int>(); // 盒子编号

	private int errorcount; // 总体错误次数记录
	private int operatecount; // 某组中操作次数，用来标记遍历盒子
	/// <summary>
	/// Stays -1 before any round, so no press matches; each round sets it to that round's target
	/// slot.
	/// </summary>
	private int curtoken = -1; // 当前要查找的盒子的位置编号

	/// <summary>
	/// The code treats an index into each of these lists as the same slot, so a Press index is
	/// compared directly with slot numbers.
	/// </summary>
	public List<Button> btnlist = new List<Button>(); // 1-15号盒子的按钮
	public List<Image> imglist = new List<Image>(); // 1-15号盒子水滴
	public List<RectTransform> boxeslist2 = new List<RectTransform>(); // 1-15号盒子

	/// <summary>
	/// One random offset per slot, made once in SpecialSceneInit and reused in every problem.
	/// </summary>
	private List<Vector2> offsets = new List<Vector2>(); // 重新排序盒子编号
	private List<int> map = new List<int>(); // 进度条列表对应的索引值

	private RectTransform curdrop;

	//Source Data
	private List<JsonData> revealedlist = new List<JsonData>();

	//generate Question
	public override JsonData CreatQuestion(int index, int mode)
	{
		JsonData data = new JsonData();

		data["maximuminspectionsduringtest"] = maximuminspectionsduringtest;
		data["maximumtestinspectionsexceeded"] = maximumtestinspectionsexceeded;
		data["problemnumber"] = index;

		// 进度条问题，不进行评估
		if (index < 3)
		{
			// Problems 1 and 2 are marked not assessed; every later one is assessed.
			assessed = "no";
		} else
		{
			assessed = "yes";
		}

		data["assessed"] = assessed;
		numberofboxes = mode;
		data["numberofboxes"] = numberofboxes;
		data["maximuminspectionsduringproblem"] = maximuminspectionsduringproblem;
		data["maximumprobleminspectionsexceeded"] = maximumprobleminspectionsexceeded;

		// 获得随机盒子编号
		boxidnumbers = CreatRandomList(15, mode);
		// CreatRandomList is given the 15 slots and the box count. The list is stored as text such
		// as "2,7,11" with the trailing comma trimmed, and its order also sets which box is the
		// target in each round.
		boxnumbers = string.Empty;
		for (int i = 0; i < boxidnumbers.Count; i++)
		{
			boxnumbers += boxidnumbers[i] + ",";
		}
		boxnumbers = boxnumbers.Remove(boxnumbers.Length - 1);
		data["boxidnumbers"] = boxnumbers;

		return data;
	}

	public override void SpecialSceneInit()
	{
		SceneManager.GetInstance().curscenename = "SWMTest";
		AssessmentID = "1011";
		Assessmentname = "SWM空间工作记忆";
		uicontroller.assesst.text = "SWM 测试结果";

		imgcover = Global.LoadSprite("Assessment/sspbg");
		imgrecover = Global.LoadSprite("Assessment/sspag");
		drop = Global.LoadSprite("Assessment/swmdrop");

		// Twelve problems, two at each box count; problem n uses questionlist[n-1] boxes.
		totalquenumber = 12;
		questionlist = new List<int>() { 3, 3, 4, 4, 6, 6, 8, 8, 10, 10, 12, 12 };

		for (int i = 0; i < boxeslist2.Count; i++)
		{
			RectTransform rect = boxeslist2[i].parent.GetComponent<RectTransform>();
			// Each slot is shifted by up to ±15% of its parent's width and height, for example up
			// to ±30 units in a 200-wide cell.
			offsets.Add(new Vector2(Random.Range(-0.15f, 0.15f) * rect.rect.width, Random.Range(-0.15f, 0.15f) * rect.rect.height));
			boxeslist2[i].anchoredPosition = offsets[i];
			boxeslist2[i].GetComponent<Image>().sprite = imgcover;
		}

		for (int i = 0; i < boxeslist2.Count; i++)
		{
			imglist[i].sprite = drop;
		}

		bottle.sprite = Global.LoadSprite("Assessment/swmbottle");
		water.sprite = Global.LoadSprite("Assessment/swmwater");


	}

	// The Assessment Process Overlap
	// <summary>在这个 SWM 问题中，被试将按照顺序翻开15个盒子，里面都有一定数量的水滴，对被试要求按照如下标准执行：【选择到正确的盒子，将水滴移动到底部瓶子中】
	// 并且，一旦找到含有水滴的盒子，可以在后续步骤中翻开其它已经发现的盒子，但必须确保整组盒子找完时，注入瓶子的水滴数等于盒子总数.
	// 不允许重新翻开之前已经翻开过的盒子，直到找到水滴并将水滴注入瓶子为止；
	//</summary> 
	public override IEnumerator StartTest()
	{
		teststarttime = Global.ComTime();

		uicontroller.qtext.gameObject.SetActive(false);

		// Each problem runs the same three-second countdown, then its question; the game panel is
		// hidden between problems.
		for (int i = 0; i < questionlist.Count; i++)
		{

			blockindex = (i + 1);

			uicontroller.qtext.gameObject.SetActive(true);
			uicontroller.qtext.text = "将所有水滴都收集到瓶子里面去";

			if (blockindex == 1)
			{
				uicontroller.Result.gameObject.SetActive(true);
				uicontroller.Result.text = "即将开始，时间：3s";
				yield return new WaitForSeconds(1);
				uicontroller.Result.text = "即将开始，时间：2s";
				yield return new WaitForSeconds(1);
				uicontroller.Result.text = "即将开始，时间：1s";
				yield return new WaitForSeconds(1);
				uicontroller.Result.gameObject.SetActive (false);

			} else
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
			CurrentQuestion = CreatQuestion(blockindex, questionlist[(blockindex - 1)]);
			yield return StartCoroutine(ShowQuestion(CurrentQuestion));

			GamePanel.SetActive(false);
		}

		testendtime = Global.ComTime();

		durationtime = testendtime - teststarttime;

		// Test Result
		correctrate = correctnumber * 1.0f / (correctnumber + errorcount);
		// Accuracy weighs delivered drops against flagged errors: 12 drops and 4 errors give 0.75
		// and a score of 112.5.
		score = 150.0f * correctrate;

		// correcttime holds drag times in ms, so 24000 ms over 12 drops averages 2.00 s.
		averagetime = (correcttime * 1.0f / 1000) / correctnumber;

		// Push Result to database
		JsonData payloaddata = new JsonData ();

		payloaddata ["assessmentid"] = AssessmentID;
		payloaddata ["answerlist"] = new JsonData ();
		for (int i = 0; i < AnswerList.Count; i++)
		{
			payloaddata ["answerlist"].Add (AnswerList [i]);
		}
		payloaddata ["teststarttime"] = teststarttime;
		payloaddata ["testendtime"] = testendtime;
		payloaddata ["durationtime"] = durationtime;
		payloaddata ["gender"] = PlayerPrefs.GetString ("AssessTesterGender");
		payloaddata ["age"] = PlayerPrefs.GetInt ("AssessTesterAges");
		payloaddata ["Assessmentname"] = Assessmentname;

		payloaddata ["correctrate"] = correctrate; // (correct / correct + error)
		payloaddata ["averagetime"] = averagetime;
		payloaddata ["score"] = score; // 150 * correctrate
		UploadAssessmentData (payloaddata);

		uicontroller.ResultShow (score, averagetime, correctrate, totalquenumber);
		yield return null;
	}

	#region Single Question for Assessment
	// The Assessment Main Process
	public override IEnumerator ShowQuestion(JsonData data)
	{
		// 获得题目信息
		assessed = data["assessed"].ToString();
		problemnumber = (int)data["problemnumber"];
		numberofboxes = (int)data["numberofboxes"]; // 盒子个数
		boxidnumbers.Clear();
		char[] sp = new char[]{ ',' };
		// The comma string from CreatQuestion is parsed back into the slot numbers that
		// ShowSingleQuestion shows and targets.
		string[] sl = data ["boxidnumbers"].ToString ().Split (sp);

		for (int i = 0; i < sl.Length; i++)
		{
			boxidnumbers.Add (int.Parse(sl[i]));
		}

		//记录获得的分数
		score = score + numberofboxes * itemscore;

		CurrentAnswer = new JsonData();
		CurrentAnswer["maximuminspectionsduringtest"] = maximuminspectionsduringtest;
		CurrentAnswer["maximumtestinspectionsexceeded"] = maximumtestinspectionsexceeded;
		CurrentAnswer["problemnumber"] = problemnumber;
		CurrentAnswer["assessed"] = assessed;
		CurrentAnswer["boxidnumbers"] = data["boxidnumbers"];
		CurrentAnswer["numberofboxes"] = numberofboxes;
		CurrentAnswer["maximuminspectionsduringproblem"] = maximuminspectionsduringproblem;
		CurrentAnswer["maximumprobleminspectionsexceeded"] = maximumprobleminspectionsexceeded;
		CurrentAnswer["operation"] = new JsonData();

		operatejson = new JsonData();
		tolastresponse = 0;

		bool finished = false;

		// 开始实验
		while (!finished)
		{
			// 这是每一个实验的数据
			JsonData oneproblemdata = new JsonData();

			yield return StartCoroutine(ShowSingleQuestion(oneproblemdata));

			// The loop body runs once per problem, since finished is set right after the block.
			finished = true;

			// 进度条控制
			curquenumber +=1;
			// Each problem advances the progress ring by 1/12.
			uicontroller.ProcessImg.fillAmount = curquenumber * 1f / totalquenumber;

			yield return null;
		}

		//每一组数据完成后
		tolastresponse = tolastresponse - dropduration;
		// Removing the last drag makes the total end at the final box choice.
		durationtolastresponse = (int)tolastresponse;

		CurrentAnswer["durationtolastresponse"] = durationtolastresponse;

		// Whatever operatejson holds after the block is copied into this problem's answer before
		// it joins AnswerList.
		for (int j = 0; j < operatejson.Count; j++)
		{
			CurrentAnswer["operation"].Add(operatejson[j]);
		}

		AnswerList.Add(CurrentAnswer);
	}
	#endregion






	#region 游戏控制相关	
	//the Script is about Interactive system

	public void Choose(RectTransform box)
	{
		// Handlers only write choosed, and ShowSingleQuestion polls it each frame. Once the target
		// is found they stop updating it until the next round resets findtoken.
		if (!findtoken) {
			choosed = boxeslist2.IndexOf (box);
		}
	}
		
	public void Press(Image img)
	{
		if (!findtoken)
		{
			choosed = imglist.IndexOf(img);
			// Only the target's drop image counts as a find: it shows and becomes clickable, and
			// curdrop points at it for the drag handlers.
			if(choosed==curtoken)
			{
				findtoken = true;

				img.gameObject.SetActive(true);
				img.color = new Color32(255, 255, 255, 255);
				img.raycastTarget = true;
				curdrop = img.rectTransform;
				img.transform.parent.GetComponent<Image>().sprite = imgrecover;
			}
		}
	}

	public void Press2(Image bgimg)
	{
		if (!findtoken)
		{
			bgimg.sprite = imgrecover;
		}
		// The box is raised to the front even after a find, so it draws over its neighbours.
		bgimg.transform.parent.SetAsLastSibling();
	}

	public void Release(Image img)
	{
		if (!findtoken)
		{
			img.color = new Color32(255, 255, 255, 0);
			img.gameObject.SetActive(false);
			img.raycastTarget = false;
		}
	}

	// 控制背景图片渐消动画实现
	public void Release2(Image bgimg)
	{
		if (!findtoken)
		{
			// The cover returns 0.4 s later, so the opened box stays visible briefly.
			StartCoroutine(easyrelease(bgimg));
		}
	}

	private IEnumerator easyrelease(Image bgimg)
	{
		yield return new WaitForSeconds(0.4f);
		bgimg.sprite = imgcover;
	}
	// 实现控制拖拽实现	
	public void DragDrop(BaseEventData e)
	{
		// The drop's box is raised so the drop draws over other boxes. The pointer delta is
		// divided by 0.7, so a 7-pixel move shifts the drop 10 units.
		curdrop.parent.parent.SetAsLastSibling();
		PointerEventData data = (PointerEventData)e;
		curdrop.anchoredPosition += data.delta / 0.7f;
	}


	// 拖拽结束，水滴落入瓶子区域时计入
	public void DragEnd(BaseEventData e)
	{
		PointerEventData data = (PointerEventData)e;
		curdrop.anchoredPosition += data.delta * 2f*0.7f;
		// The drop counts only when released in the middle third of the width and between 5% and
		// 25% of the height from the bottom. On a 1080x1920 screen that is x 356 to 724 and y 96
		// to 480.
		if (data.position.x > Screen.width * 0.33f && data.position.x < Screen.width * 0.67f && data.position.y > Screen.height * 0.05f && data.position.y < Screen.height * 0.25f)
		{
			curdrop.GetComponent<Image>().color = new Color32(255, 255, 255, 0);
			curdrop.gameObject.SetActive(false);
			curdrop.GetComponent<Image>().raycastTarget = false;
			curdrop.transform.parent.GetComponent<Image>().sprite = imgcover;
			done = true;

			SetBottleWater(1);
		}
		// The drop snaps back to its box whether or not it landed.
		curdrop.anchoredPosition = Vector2.zero;
	}

	// 控制瓶子中水的多少
	private void SetBottleWater(int val)
	{
		// 0 empties the bottle and 1 adds one box's share. With 4 boxes each drop adds 0.25, so
		// the fourth drop fills it.
		switch (val)
		{
			case 0:
				water.fillAmount = 0;
				break;
			case 1:
				water.fillAmount = water.fillAmount + 1f/(numberofboxes*1f);
				break;
			default:
				break;
		}
	
		} 
	#endregion 游戏控制相关

	#region 相同类型的不同问题 重载函数
	// a Block
	public override IEnumerator ShowSingleQuestion(JsonData data)
	{
		
		//Intiate
		for (int i = 0; i < boxeslist2.Count; i++)
		{
			// Only the slots in this problem are shown, at their fixed offsets, and the bottle
			// starts empty.
			boxeslist2[i].gameObject.SetActive(false);
		}

		for (int i = 0; i < boxidnumbers.Count; i++)
		{
			int idnew = boxidnumbers[i];
			boxeslist2[idnew].gameObject.SetActive(true);
			boxeslist2[idnew].anchoredPosition = offsets[idnew];

		}

		SetBottleWater(0);

		withinerror = "no";
		retoucherror = "no";
		#region 伪代码问题


		// Operates ahead
		for (int op = 0; op < numberofboxes; op++)
		{
			// 操作的记录数据
			JsonData operate = new JsonData();

			// There is one search per box, and in search op the target is boxidnumbers[op].
			searchnumber = op + 1; // 寻找第几个有水滴的盒子（i）
			operate["searchnumber"] = searchnumber;

			// The ideal count shrinks by one per search: 6 boxes give 6, 5, 4 and so on down to 1.
			numdistinctinspectionsneeded = numberofboxes-op; // 总盒子数 - 已经操作过的盒子数，理想值
			actualnuminspections = 0; // 实际翻的盒子数，实际值

			operate["inspections"] = new JsonData ();
			curtoken = boxidnumbers[op]; // 待点击的目标盒子编号
			findtoken = false; // 是否找到有水的盒子
			reactiontime = 0; // 反应时间

			inspectionnumber = 1;
			List<int> choicelist = new List<int>();

			// 未找到含有水滴的盒子，循环等待查找
			choosed = -1;
			// Each pass records one box opening; the search ends when the opened box is the
			// target.
			while (choosed != curtoken)
			{
				JsonData choices = new JsonData();

				// 等待具体某一个号码的盒子被点击
				choosed = -1;
				reactiontime = 0;
				// Waits frame by frame for a handler to set choosed, adding the elapsed ms to this
				// choice and to the problem total.
				while (choosed == -1)
				{
					reactiontime += Time.deltaTime * 1000;
					tolastresponse += Time.deltaTime * 1000;
					yield return null;
				}

				choiceduration = (int)reactiontime; // 实测搜索盒子时间

				if (choosed == curtoken)
				{
					tokenfound = "yes";
					betweenerror = "no";
					withinerror = "no";
					retoucherror = "no";
				}
				else
				{
					// 点击到的不是有水滴的盒子
					bool bterror = false;
					// A between error is opening a box that was the target of an earlier search in
					// this problem.
					for (int i = 0; i < op; i++)
					{
						if (boxidnumbers[i] == choosed)
						{
							bterror = true;
							break;
						}

					}

					// 如果点击的盒子是已经点击过的盒子则...
					if (bterror == true)
					{
						betweenerror = "yes"; // 设置盒子间错误
					}
					else
					{
						betweenerror = "no";
					}

					// 点击到的盒子不是有水滴的且在本轮中已点击过
					if (choicelist.Contains(choosed) == true)
					{
						// 如果当前点击的盒子和上一个是同一个
						if (choicelist[choicelist.Count - 1] == choosed)
						{
							// Among boxes already opened in this search, repeating the last one is
							// a retouch error and any older one is a within error.
							withinerror = "no";
							retoucherror = "yes"; // 设置重新点击已经点击过的盒子
						}
						else
						{
							// 否则设置成盒子内部错误
							withinerror = "yes";
							retoucherror = "no";

						}
					}
					else
					{
						withinerror = "no";
						retoucherror = "no";
					}
					tokenfound = "no";
				}

				// 任意只要有错误出现就记下错误出现次数加1
				if (retoucherror == "yes" || withinerror == "yes" || betweenerror == "yes")
				{
					// A choice adds one error however many of its flags are set.
					errorcount += 1;
				}
				choicelist.Add(choosed); // 添加选择下一个盒子编号

				boxchosen = choosed; // 当前点击的盒子编号值

				choices["inspectionnumber"] = inspectionnumber;
				choices["choiceduration"] = choiceduration;
				choices["betweenerror"] = betweenerror;
				choices["withinerror"] = withinerror;
				choices["retoucherror"] = retoucherror;
				choices["boxchosen"] = boxchosen;
				choices["tokenfound"] = tokenfound;

				// 已经点击到，正常情况下，还需要拖动水滴过去
				if (findtoken)
				{
					// After a find the search waits for DragEnd to set done, and that drag time
					// counts as one correct answer.
					done = false;
					reactiontime = 0;
					while (!done)
					{
						reactiontime += Time.deltaTime * 1000;
						tolastresponse += Time.deltaTime * 1000;
						yield return null;
					}

					dropduration = (int)reactiontime;
					correctnumber += 1;
					correcttime += reactiontime;
				}
				else
				{
					// -1 marks a choice with no drag.
					dropduration = -1;
				}
				choices["dropduration"] = dropduration;
				operate["inspections"].Add(choices);

				inspectionnumber += 1;
				yield return null;
			}

			// 已经完成了处理
			actualnuminspections = choicelist.Count;

			// 注意：同一个盒子翻了多次，只能算做一次
			numdistinctinspectionsneeded = numdistinctinspectionsneeded > actualnuminspections ? actualnuminspections : numdistinctinspectionsneeded;

			// The needed count is capped at the actual count: 6 needed but found on the 2nd
			// opening records 2.
			operate["numdistinctinspectionsneeded"] = numdistinctinspectionsneeded;
			operate["actualnuminspections"] = actualnuminspections;

			// 添加到当前题目记录中
			data.Add(operate);

			yield return null;
		}
#endregion 伪代码问题

		// RecordOperate receives the list of search records for this problem.
		RecordOperate(data);
		yield return null;
	}
	#endregion 相同类型的不同问题 重载函数
		
	#region 组件响应回调函数
	public void FlipTile(int index)
	{
		// Disables the slot's button, shows its drop and resets the latency timer.
		btnlist[index].interactable = false;
		imglist[index].gameObject.SetActive(true);
		latencytime = 0f;
	}

	public void DecisionChoice(int index)
	{
		// Sets the choice that ShowSingleQuestion polls directly.
		choosed = index;
	}
	#endregion
} 
