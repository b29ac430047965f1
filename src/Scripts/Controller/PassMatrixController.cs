/*
 * Runs a non-verbal matrix test as a chain of Unity coroutines. SpecialSceneInit sets the scene
 * name, the ids and the block list. CreatQuestion reads the whole question array from a
 * StreamingAssets JSON file, and StartTest counts down, passes that object to the inherited
 * ShowQuestion, then works out the correct rate, score and average time and uploads them with the
 * answer list. ShowSingleQuestion renders one item according to its UIGroupStyle: tile styles
 * instantiate prefabs into grid cells and answer slots, and text styles fill number and choice
 * labels. It then polls every frame until the inherited choosed field leaves -1, updates the
 * shared counters and records the choice through RecordOperate.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine.UI;

public partial class PassMatrixController : AssessmentTest
{
	#region variable

	/// <summary>
	/// Scratch values overwritten for every item parsed in ShowSingleQuestion and then copied into
	/// that item's Element; between items they hold whatever was read last.
	/// </summary>
	private Color tilecolor;
	private Sprite tiletexture;

	// UI组类型，字符串表示
	private string UIGroupStyle;

	// 样式难度等级
	private int hardgrade;

	// 正确答案选项
	private int answerindex;
	// 选择耗时
	private int choiceduration;
	// 实际被选择的选项
	private int choiceindex;
	// 被选择选项的正确性，字符串表示
	private string operatecorrect;

	// 九宫格每格
	public RectTransform[] NineBoxes;
	// 四宫格每格
	public RectTransform[] FourBoxes;
	// 答案区域的每个选项框
	public RectTransform[] AnswerBoxes;

	// 面板预设
	public GameObject panelprefab;
	/// <summary>
	/// The tile prefab for an item is picked by its prefabname string matching one of these three
	/// field names, so prefabname in the JSON must be exactly "panelprefab", "maskpanelprefab" or
	/// "linepanelprefab".
	/// </summary>
	public GameObject maskpanelprefab;
	/// <summary>
	/// Items built from this prefab take their shape from line segments instead of a rect, and its
	/// DrawLine component draws them at 0.85 scale.
	/// </summary>
	public GameObject linepanelprefab;

	// 题目根节点
	public GameObject halfheightobj;
	/// <summary>
	/// ChooseUIGroup activates halfheightobj for the two tile styles and fullheightobj for the five
	/// text styles, hiding the other one.
	/// </summary>
	public GameObject fullheightobj;

	// 圆形节点题目根节点
	public GameObject threeholderobj;
	/// <summary>
	/// For a text style, ChooseUIGroup leaves exactly one of these five groups active;
	/// singlequestion must also carry a Text component, because ShowSingleQuestion writes questring
	/// into it.
	/// </summary>
	public GameObject fourholderobj;
	public GameObject fiveholderobj;
	public GameObject singlequestion;
	public GameObject calculaterect;

	// ninebox和fourbox根节点
	public GameObject fourboxobj;
	/// <summary>
	/// Shown together with sixboxobj, the answer row, for the ninebox style; fourboxobj takes its
	/// place for fourbox.
	/// </summary>
	public GameObject nineboxobj;
	// 下方答案区域
	public GameObject sixboxobj;

	// 圆形节点数值文本
	public Text[] ThreeHolderTexts;
	/// <summary>
	/// Each label array's length sets how many comma-separated values are read from questring, so
	/// the string needs at least that many entries.
	/// </summary>
	public Text[] FourHolderTexts;
	public Text[] FiveHolderTexts;
	// 四边形节点象征字母文本
	public Text[] RectSymbolTexts;
	/// <summary>
	/// Filled by the index carried in each sum pair of questring, not in array order; a label that
	/// no pair names keeps its previous text.
	/// </summary>
	public Text[] RectSumTexts;
	// 选项文本
	public Text[] ChoiceTexts;
	#endregion

	// 题目文件（StreamingAssets下）：题目数组，每项的格式即ShowSingleQuestion所读
	private const string questionfile = "PassMatrix.json";

	/// <summary>
	/// Sets the identity fields that StartTest copies into the upload payload, and the scene name
	/// and result title used by the rest of the flow.
	/// </summary>
	public override void SpecialSceneInit()
	{
		SceneManager.GetInstance().curscenename = "MatrixTest";
		AssessmentID = "1017";
		Assessmentname = "PASS非言语矩阵";
		uicontroller.assesst.text = "PMT 测试结果";
		// One entry means StartTest runs exactly one block with blockindex 1, and the value 1
		// reaches CreatQuestion as its mode argument.
		questionlist = new List<int>() { 1 };//测试时选取的题型：题目文件
	}

	/// <summary>
	/// Builds the object handed to ShowQuestion: problemnumber is the block index and question is
	/// the whole parsed array, read from the file again on each call. totalquenumber is reset to
	/// that array's length, and StartTest later divides by it to get the correct rate.
	/// </summary>
	public override JsonData CreatQuestion(int index, int mode)
	{
		JsonData que = new JsonData();
		que["problemnumber"] = index;
		que["assessed"] = "yes";
		byte[] bytes;
		// The file bytes are decoded as UTF-8 and parsed by LitJson; the top level is expected to
		// be an array, so that Count gives the number of questions.
		Utils.readStreamingAssets(questionfile, out bytes);
		que["question"] = JsonMapper.ToObject(System.Text.Encoding.UTF8.GetString(bytes));
		totalquenumber = que["question"].Count;//测试总题目数
		return que;
	}

	/// <summary>
	/// Drives the whole test as a coroutine. The summary and upload after the loop run only once
	/// every block's questions have finished.
	/// </summary>
	public override IEnumerator StartTest()
	{
		teststarttime = Global.ComTime();
		uicontroller.qtext.gameObject.SetActive(false);
		// One pass per questionlist entry: show the prompt, count down three one-second waits, and
		// enable GamePanel just while that block's questions run.
		for (int i = 0; i < questionlist.Count; i++)
		{
			blockindex = i + 1;
			uicontroller.qtext.gameObject.SetActive(true);
			uicontroller.qtext.text = "选出应填入问号处的图形或数字";
			uicontroller.Result.gameObject.SetActive(true);
			uicontroller.Result.text = "即将开始，时间：3s";
			yield return new WaitForSeconds(1);
			uicontroller.Result.text = "即将开始，时间：2s";
			yield return new WaitForSeconds(1);
			uicontroller.Result.text = "即将开始，时间：1s";
			yield return new WaitForSeconds(1);
			uicontroller.Result.gameObject.SetActive(false);
			uicontroller.qtext.gameObject.SetActive(false);
			GamePanel.SetActive(true);//显示测试面板
			// blockindex is 1-based, so questionlist[blockindex - 1] is the entry for this pass.
			CurrentQuestion = CreatQuestion(blockindex, questionlist[blockindex - 1]);
			// Yielding the nested coroutine makes this loop wait until ShowQuestion completes
			// before the panel is hidden again.
			yield return StartCoroutine(ShowQuestion(CurrentQuestion));
			GamePanel.SetActive(false);
		}

		testendtime = Global.ComTime();
		durationtime = testendtime - teststarttime;
		// The float cast keeps the division fractional: 12 correct out of 20 gives 0.6 rather than
		// integer 0.
		correctrate = correctnumber / (float)totalquenumber;//测试准确率
		// Scales the rate to the range 0–150, so 0.6 gives 90; this assignment sets score from the
		// rate alone and replaces the per-item additions made in ShowSingleQuestion.
		score = 150 * correctrate;//测试得分
		// correcttime sums milliseconds over correct answers only, so 3 correct answers totalling
		// 6000 ms give 2 seconds each; with no correct answer the guard yields 0 instead of
		// dividing by zero.
		averagetime = correctnumber > 0 ? (correcttime / 1000f) / correctnumber : 0;//平均用时

		JsonData payloaddata = new JsonData();
		payloaddata["assessmentid"] = AssessmentID;
		// answerlist starts as an empty JsonData and becomes a JSON array through Add, keeping
		// AnswerList's order.
		payloaddata["answerlist"] = new JsonData();
		for (int i = 0; i < AnswerList.Count; i++)
		{
			payloaddata["answerlist"].Add(AnswerList[i]);
		}
		payloaddata["teststarttime"] = teststarttime;
		payloaddata["testendtime"] = testendtime;
		payloaddata["durationtime"] = durationtime;
		// Tester gender and age are read from PlayerPrefs; a missing key returns the PlayerPrefs
		// default for its type.
		payloaddata["gender"] = PlayerPrefs.GetString("AssessTesterGender");
		payloaddata["age"] = PlayerPrefs.GetInt("AssessTesterAges");
		payloaddata["Assessmentname"] = Assessmentname;
		payloaddata["correctrate"] = correctrate;
		payloaddata["averagetime"] = averagetime;
		payloaddata["score"] = score;
		// The payload is uploaded before the result screen appears, and both use the same score,
		// averagetime and correctrate values.
		UploadAssessmentData(payloaddata);
		uicontroller.ResultShow(score, averagetime, correctrate, totalquenumber);

		yield return null;
	}

	//一次回答，生成一套完整动画
	// 重载AssessmentTest的方法展示一道完整题目
	public override IEnumerator ShowSingleQuestion (JsonData data)
	{
		// Starts as "no" and is replaced with "correct" or "incorrect" once a choice arrives.
		operatecorrect = "no";
		// 清除上一题的图块
		ClearTiles(NineBoxes);
		// All three containers are emptied before any new tile is created, because the previous
		// item's tiles are children of the same cells and slots; ClearTiles removes them
		// immediately, so nothing old is left beside the new tiles.
		ClearTiles(FourBoxes);
		ClearTiles(AnswerBoxes);
		// UIGroupStyle selects one of seven switch cases; a value matching none of them draws
		// nothing, and the method still waits for a choice.
		UIGroupStyle = data["UIGroupStyle"].ToString();
		// answerindex is the answer slot or choice label that holds the correct option; both the
		// tile and text branches arrange the other options around it, and scoring compares the
		// chosen index with it.
		answerindex = (int)data["answerindex"];

		// 判断题目类型
		string questring = data["questring"].ToString();
		// Both strings are read for every style, so each question object needs the questring and
		// ansstring keys even when a tile style does not use them.
		string ansstring = data["ansstring"].ToString();

		switch (UIGroupStyle)
		{
			case "ninebox":
				{
					// 选择一种ui展示组
					ChooseUIGroup("ninebox");

					// Each of the nine cells has its own queitemlist entry, whose itemobj array
					// lists the tiles stacked in that cell. Index 8 goes to
					// AnswerBoxes[answerindex] instead of NineBoxes[8], so the last cell's content
					// becomes the correct option in the answer row.
					for (int i = 0; i < NineBoxes.Length; i++)
					{
						for (int j = 0; j < data["queitemlist"][i]["itemobj"].Count; j++)
						{
							// 读颜色原文
							string tempcolor = data["queitemlist"][i]["itemobj"][j]["color"].ToString();
							// 根据逗号分割
							string[] tempcolorlist = tempcolor.Split(',');
							// 获取颜色定义数据集
							tilecolor = new Color(float.Parse(tempcolorlist[0]), float.Parse(tempcolorlist[1]), float.Parse(tempcolorlist[2]), float.Parse(tempcolorlist[3]));
							// 读纹理原文
							string temppicture = data["queitemlist"][i]["itemobj"][j]["picture"].ToString();
							// 读纹理资源
							tiletexture = Global.LoadSprite(temppicture);

							// Each item needs the string fields read below: color as r,g,b,a,
							// picture as a sprite name for Global.LoadSprite, position as x,y,
							// rotation and scale as x,y,z, and rect, whose format depends on the
							// prefab.
							GameObject prefab = null;

							// 读取预设名获取道具预设
							string prefabname = data["queitemlist"][i]["itemobj"][j]["prefabname"].ToString();

							// prefabname must equal one of the three case labels, or no prefab is
							// chosen for Instantiate.
							switch (prefabname)
							{
								case "panelprefab":
									{
										prefab = panelprefab;
									}
									break;
								case "maskpanelprefab":
									{
										prefab = maskpanelprefab;
									}
									break;
								case "linepanelprefab":
									{
										prefab = linepanelprefab;
									}
									break;
							}
							// 实例化出该预设
							GameObject obj = Instantiate(prefab);

							// 读取预设的UI组件
							RectTransform rt = obj.GetComponent<RectTransform>();

							// 如果在对应的题目格子
							if (i == 8)
							{
								// 放在答案区域的答案下入对象
								rt.SetParent(AnswerBoxes[answerindex], false);
							}
							else
							{
								// 放在答案九宫格的题图
								rt.SetParent(NineBoxes[i], false);
							}

							// 读取位置原文
							string tempposition = data["queitemlist"][i]["itemobj"][j]["position"].ToString();
							// 逗号分割
							string[] temppositionlist = tempposition.Split(',');
							// 获得位置定义数据集
							Vector2 pos = new Vector2(float.Parse(temppositionlist[0]), float.Parse(temppositionlist[1]));

							// 读取旋转原文
							string temprotation = data["queitemlist"][i]["itemobj"][j]["rotation"].ToString();
							// 逗号分割
							string[] temprotationlist = temprotation.Split(',');
							// 获得旋转定义数据集
							Vector3 rot = new Vector3(float.Parse(temprotationlist[0]), float.Parse(temprotationlist[1]), float.Parse(temprotationlist[2]));

							// 长宽初始化为0，判断类型后确定，因为要么普通矩形定义，要么多线定义
							Rect rect = new Rect(0, 0, 0, 0);
							// Only one of rect and ses gets filled: rect for the two panel prefabs
							// and ses for the line prefab. The other one keeps its empty default.
							List<Segment> ses = new List<Segment>();

							// 读取大小范围原文
							string temprect = data["queitemlist"][i]["itemobj"][j]["rect"].ToString();

							// 需要普通矩形定义时
							if (prefabname != "linepanelprefab")
							{
								// 逗号分割
								string[] temprectlist = temprect.Split(',');
								// 获取大小范围定义数据集
								rect = new Rect(float.Parse(temprectlist[0]), float.Parse(temprectlist[1]), float.Parse(temprectlist[2]), float.Parse(temprectlist[3]));
							}
							else
							{
								// 需要多线定义时，分号分割
								string[] tempsegmentlist = temprect.Split(';');
								// Each semicolon-separated part is one segment x1,y1,x2,y2; for
								// example "0,0,10,0;10,0,10,10" gives two segments, the second
								// starting where the first ends. The string must not end with a
								// semicolon, because the empty last part would give float.Parse
								// nothing to read.
								for (int k = 0; k < tempsegmentlist.Length; k++)
								{
									// 逗号分割
									string[] temprectlist = tempsegmentlist[k].Split(',');
									// Segment is a value type, so it can be filled field by field
									// without new, and Add stores its value in the list.
									Segment se;
									se.startpoint = new Vector2(float.Parse(temprectlist[0]), float.Parse(temprectlist[1]));
									se.endpoint = new Vector2(float.Parse(temprectlist[2]), float.Parse(temprectlist[3]));
									ses.Add(se);
								}
							}

							// 读取大小倍数
							string tempscale = data["queitemlist"][i]["itemobj"][j]["scale"].ToString();
							// 逗号分割
							string[] tempscalelist = tempscale.Split(',');
							// 获得大小倍数定义数据集
							Vector3 scale = new Vector3(float.Parse(tempscalelist[0]), float.Parse(tempscalelist[1]), float.Parse(tempscalelist[2]));

							// 根据预设类型，将属性赋值
							switch (prefabname)
							{
								//颜色，图片，位置，角度，范围，倍数
								case "panelprefab":
									{
										// Panel and mask-panel items get the same Element; the two
										// cases differ only in which component, PanelPB or
										// MaskPanelPb, receives it through SetShow.
										PanelPB pb = obj.GetComponent<PanelPB>();
										Element ele = new Element();
										ele.color = tilecolor;
										ele.picture = tiletexture;
										ele.position = pos;
										ele.rotation = rot;
										ele.rect = rect;
										ele.scale = scale;
										pb.SetShow(ele);
									}
									break;
								case "maskpanelprefab":
									{
										MaskPanelPb maskpb = obj.GetComponent<MaskPanelPb>();

										Element ele = new Element();
										ele.color = tilecolor;
										ele.picture = tiletexture;
										ele.position = pos;
										ele.rotation = rot;
										ele.rect = rect;
										ele.scale = scale;

										maskpb.SetShow(ele);
									}
									break;
								case "linepanelprefab":
									{
										// Line tiles are shrunk to 85% on their RectTransform, and
										// that same transform is then passed to DrawLine.Draw
										// along with the segments.
										rt.localScale = new Vector3(0.85f, 0.85f, 0.85f);

										DrawLine dl = obj.GetComponent<DrawLine>();

										// 交给画线组件，传入分割后每一段线段定义
										dl.Draw(ses, rt);
									}
									break;
							}
						}
					}

					// Fills the answer row. The correct slot was already filled from cell 8, so
					// only the other slots read ansitemlist, which holds just the wrong options:
					// one entry fewer than AnswerBoxes.
					for (int i = 0; i < AnswerBoxes.Length; i++)
					{
						if (i != answerindex)
						{
							int index = i;
							// Slots after the correct one step back by one to skip it: with
							// answerindex 2 and six slots, slots 0, 1, 3, 4, 5 read ansitemlist
							// entries 0, 1, 2, 3, 4.
							if (index > answerindex)
							{
								index--;
							}

							// Tiles are built exactly as for the question cells, except that each
							// one goes straight into AnswerBoxes[i].
							for (int j = 0; j < data["ansitemlist"][index]["itemobj"].Count; j++)
							{
								// 读颜色原文
								string tempcolor = data["ansitemlist"][index]["itemobj"][j]["color"].ToString();
								// 根据逗号分割
								string[] tempcolorlist = tempcolor.Split(',');
								// 获取颜色定义数据集
								tilecolor = new Color(float.Parse(tempcolorlist[0]), float.Parse(tempcolorlist[1]), float.Parse(tempcolorlist[2]), float.Parse(tempcolorlist[3]));
								// 读纹理原文
								string temppicture = data["ansitemlist"][index]["itemobj"][j]["picture"].ToString();
								// 读纹理资源
								tiletexture = Global.LoadSprite(temppicture);

								GameObject prefab = null;

								// 读取预设名获取道具预设
								string prefabname = data["ansitemlist"][index]["itemobj"][j]["prefabname"].ToString();

								switch (prefabname)
								{
								case "panelprefab":
									{
										prefab = panelprefab;
									}
									break;
								case "maskpanelprefab":
									{
										prefab = maskpanelprefab;
									}
									break;
								case "linepanelprefab":
									{
										prefab = linepanelprefab;
									}
									break;
								}
								// 实例化出该预设
								GameObject obj = Instantiate(prefab);

								// 读取预设的UI组件
								RectTransform rt = obj.GetComponent<RectTransform>();

								// 放在答案区域的本选项
								rt.SetParent(AnswerBoxes[i], false);

								// 读取位置原文
								string tempposition = data["ansitemlist"][index]["itemobj"][j]["position"].ToString();
								// 逗号分割
								string[] temppositionlist = tempposition.Split(',');
								// 获得位置定义数据集
								Vector2 pos = new Vector2(float.Parse(temppositionlist[0]), float.Parse(temppositionlist[1]));

								// 读取旋转原文
								string temprotation = data["ansitemlist"][index]["itemobj"][j]["rotation"].ToString();
								// 逗号分割
								string[] temprotationlist = temprotation.Split(',');
								// 获得旋转定义数据集
								Vector3 rot = new Vector3(float.Parse(temprotationlist[0]), float.Parse(temprotationlist[1]), float.Parse(temprotationlist[2]));

								// 长宽初始化为0，判断类型后确定，因为要么普通矩形定义，要么多线定义
								Rect rect = new Rect(0, 0, 0, 0);
								List<Segment> ses = new List<Segment>();

								// 读取大小范围原文
								string temprect = data["ansitemlist"][index]["itemobj"][j]["rect"].ToString();

								// 需要普通矩形定义时
								if (prefabname != "linepanelprefab")
								{
									// 逗号分割
									string[] temprectlist = temprect.Split(',');
									// 获取大小范围定义数据集
									rect = new Rect(float.Parse(temprectlist[0]), float.Parse(temprectlist[1]), float.Parse(temprectlist[2]), float.Parse(temprectlist[3]));
								}
								else
								{
									// 需要多线定义时，分号分割
									string[] tempsegmentlist = temprect.Split(';');
									for (int k = 0; k < tempsegmentlist.Length; k++)
									{
										// 逗号分割
										string[] temprectlist = tempsegmentlist[k].Split(',');
										Segment se;
										se.startpoint = new Vector2(float.Parse(temprectlist[0]), float.Parse(temprectlist[1]));
										se.endpoint = new Vector2(float.Parse(temprectlist[2]), float.Parse(temprectlist[3]));
										ses.Add(se);
									}
								}

								// 读取大小倍数
								string tempscale = data["ansitemlist"][index]["itemobj"][j]["scale"].ToString();
								// 逗号分割
								string[] tempscalelist = tempscale.Split(',');
								// 获得大小倍数定义数据集
								Vector3 scale = new Vector3(float.Parse(tempscalelist[0]), float.Parse(tempscalelist[1]), float.Parse(tempscalelist[2]));

								// 根据预设类型，将属性赋值
								switch (prefabname)
								{
									//颜色，图片，位置，角度，范围，倍数
									case "panelprefab":
										{
											PanelPB pb = obj.GetComponent<PanelPB>();
											Element ele = new Element();
											ele.color = tilecolor;
											ele.picture = tiletexture;
											ele.position = pos;
											ele.rotation = rot;
											ele.rect = rect;
											ele.scale = scale;
											pb.SetShow(ele);
										}
										break;
									case "maskpanelprefab":
										{
											MaskPanelPb maskpb = obj.GetComponent<MaskPanelPb>();

											Element ele = new Element();
											ele.color = tilecolor;
											ele.picture = tiletexture;
											ele.position = pos;
											ele.rotation = rot;
											ele.rect = rect;
											ele.scale = scale;

											maskpb.SetShow(ele);
										}
										break;
									case "linepanelprefab":
										{
											rt.localScale = new Vector3(0.85f, 0.85f, 0.85f);

											DrawLine dl = obj.GetComponent<DrawLine>();

											// 交给画线组件，传入分割后每一段线段定义
											dl.Draw(ses, rt);
										}
										break;
								}
							}
						}
					}
				}
				break;
			case "fourbox":
				{
					// 选择一种ui展示组
					ChooseUIGroup("fourbox");

					// Same construction as ninebox, with four cells. Index 3 goes to the correct
					// answer slot, so queitemlist needs four entries and ansitemlist one fewer
					// than AnswerBoxes.
					for (int i = 0; i < FourBoxes.Length; i++)
					{
						for (int j = 0; j < data["queitemlist"][i]["itemobj"].Count; j++)
						{
							// 读颜色原文
							string tempcolor = data["queitemlist"][i]["itemobj"][j]["color"].ToString();
							// 根据逗号分割
							string[] tempcolorlist = tempcolor.Split(',');
							// 获取颜色定义数据集
							tilecolor = new Color(float.Parse(tempcolorlist[0]), float.Parse(tempcolorlist[1]), float.Parse(tempcolorlist[2]), float.Parse(tempcolorlist[3]));
							// 读纹理原文
							string temppicture = data["queitemlist"][i]["itemobj"][j]["picture"].ToString();
							// 读纹理资源
							tiletexture = Global.LoadSprite(temppicture);

							GameObject prefab = null;

							// 读取预设名获取道具预设
							string prefabname = data["queitemlist"][i]["itemobj"][j]["prefabname"].ToString();

							switch (prefabname)
							{
							case "panelprefab":
								{
									prefab = panelprefab;
								}
								break;
							case "maskpanelprefab":
								{
									prefab = maskpanelprefab;
								}
								break;
							case "linepanelprefab":
								{
									prefab = linepanelprefab;
								}
								break;
							}
							// 实例化出该预设
							GameObject obj = Instantiate(prefab);

							// 读取预设的UI组件
							RectTransform rt = obj.GetComponent<RectTransform>();

							// 如果在对应的题目格子
							if (i == 3)
							{
								// 放在答案区域的答案下入对象
								rt.SetParent(AnswerBoxes[answerindex], false);
							}
							else
							{
								// 放在答案四宫格的题图
								rt.SetParent(FourBoxes[i], false);
							}

							// 设定一下宽高值，与九宫格不一样，四宫格的宽高已经根据预设设定，四宫格之间的白色缝隙一致，不需要人为修改
							rt.offsetMin = new Vector2(-2, -2);
							// With offsetMin at -2,-2 and offsetMax at 2,2, each tile's edges sit
							// 2 units outside its anchors on every side.
							rt.offsetMax = new Vector2(2, 2);

							// 读取位置原文
							string tempposition = data["queitemlist"][i]["itemobj"][j]["position"].ToString();
							// 逗号分割
							string[] temppositionlist = tempposition.Split(',');
							// 获得位置定义数据集
							Vector2 pos = new Vector2(float.Parse(temppositionlist[0]), float.Parse(temppositionlist[1]));

							// 读取旋转原文
							string temprotation = data["queitemlist"][i]["itemobj"][j]["rotation"].ToString();
							// 逗号分割
							string[] temprotationlist = temprotation.Split(',');
							// 获得旋转定义数据集
							Vector3 rot = new Vector3(float.Parse(temprotationlist[0]), float.Parse(temprotationlist[1]), float.Parse(temprotationlist[2]));

							// 长宽初始化为0，判断类型后确定，因为要么普通矩形定义，要么多线定义
							Rect rect = new Rect(0, 0, 0, 0);
							List<Segment> ses = new List<Segment>();

							// 读取大小范围原文
							string temprect = data["queitemlist"][i]["itemobj"][j]["rect"].ToString();

							// 需要普通矩形定义时
							if (prefabname != "linepanelprefab")
							{
								// 逗号分割
								string[] temprectlist = temprect.Split(',');
								// 获取大小范围定义数据集
								rect = new Rect(float.Parse(temprectlist[0]), float.Parse(temprectlist[1]), float.Parse(temprectlist[2]), float.Parse(temprectlist[3]));
							}
							else
							{
								// 需要多线定义时，分号分割
								string[] tempsegmentlist = temprect.Split(';');
								for (int k = 0; k < tempsegmentlist.Length; k++)
								{
									// 逗号分割
									string[] temprectlist = tempsegmentlist[k].Split(',');
									Segment se;
									se.startpoint = new Vector2(float.Parse(temprectlist[0]), float.Parse(temprectlist[1]));
									se.endpoint = new Vector2(float.Parse(temprectlist[2]), float.Parse(temprectlist[3]));
									ses.Add(se);
								}
							}

							// 读取大小倍数
							string tempscale = data["queitemlist"][i]["itemobj"][j]["scale"].ToString();
							// 逗号分割
							string[] tempscalelist = tempscale.Split(',');
							// 获得大小倍数定义数据集
							Vector3 scale = new Vector3(float.Parse(tempscalelist[0]), float.Parse(tempscalelist[1]), float.Parse(tempscalelist[2]));

							// 根据预设类型，将属性赋值
							switch (prefabname)
							{
								//颜色，图片，位置，角度，范围，倍数
								case "panelprefab":
									{
										PanelPB pb = obj.GetComponent<PanelPB>();
										Element ele = new Element();
										ele.color = tilecolor;
										ele.picture = tiletexture;
										ele.position = pos;
										ele.rotation = rot;
										ele.rect = rect;
										ele.scale = scale;
										pb.SetShow(ele);
									}
									break;
								case "maskpanelprefab":
									{
										MaskPanelPb maskpb = obj.GetComponent<MaskPanelPb>();

										Element ele = new Element();
										ele.color = tilecolor;
										ele.picture = tiletexture;
										ele.position = pos;
										ele.rotation = rot;
										ele.rect = rect;
										ele.scale = scale;

										maskpb.SetShow(ele);
									}
									break;
								case "linepanelprefab":
									{
										rt.localScale = new Vector3(0.85f, 0.85f, 0.85f);

										DrawLine dl = obj.GetComponent<DrawLine>();

										// 交给画线组件，传入分割后每一段线段定义
										dl.Draw(ses, rt);
									}
									break;
							}
						}
					}

					// The wrong options fill the remaining slots with the same
					// skip-the-correct-slot index shift as in the ninebox branch.
					for (int i = 0; i < AnswerBoxes.Length; i++)
					{
						if (i != answerindex)
						{
							int index = i;
							if (index > answerindex)
							{
								index--;
							}

							for (int j = 0; j < data["ansitemlist"][index]["itemobj"].Count; j++)
							{
								// 读颜色原文
								string tempcolor = data["ansitemlist"][index]["itemobj"][j]["color"].ToString();
								// 根据逗号分割
								string[] tempcolorlist = tempcolor.Split(',');
								// 获取颜色定义数据集
								tilecolor = new Color(float.Parse(tempcolorlist[0]), float.Parse(tempcolorlist[1]), float.Parse(tempcolorlist[2]), float.Parse(tempcolorlist[3]));
								// 读纹理原文
								string temppicture = data["ansitemlist"][index]["itemobj"][j]["picture"].ToString();
								// 读纹理资源
								tiletexture = Global.LoadSprite(temppicture);

								GameObject prefab = null;

								// 读取预设名获取道具预设
								string prefabname = data["ansitemlist"][index]["itemobj"][j]["prefabname"].ToString();

								switch (prefabname)
								{
								case "panelprefab":
									{
										prefab = panelprefab;
									}
									break;
								case "maskpanelprefab":
									{
										prefab = maskpanelprefab;
									}
									break;
								case "linepanelprefab":
									{
										prefab = linepanelprefab;
									}
									break;
								}
								// 实例化出该预设
								GameObject obj = Instantiate(prefab);

								// 读取预设的UI组件
								RectTransform rt = obj.GetComponent<RectTransform>();

								// 放在答案区域的本选项
								rt.SetParent(AnswerBoxes[i], false);

								// 设定一下宽高值，与九宫格不一样，四宫格的宽高已经根据预设设定，四宫格之间的白色缝隙一致，不需要人为修改
								rt.offsetMin = new Vector2(-2, -2);
								rt.offsetMax = new Vector2(2, 2);

								// 读取位置原文
								string tempposition = data["ansitemlist"][index]["itemobj"][j]["position"].ToString();
								// 逗号分割
								string[] temppositionlist = tempposition.Split(',');
								// 获得位置定义数据集
								Vector2 pos = new Vector2(float.Parse(temppositionlist[0]), float.Parse(temppositionlist[1]));

								// 读取旋转原文
								string temprotation = data["ansitemlist"][index]["itemobj"][j]["rotation"].ToString();
								// 逗号分割
								string[] temprotationlist = temprotation.Split(',');
								// 获得旋转定义数据集
								Vector3 rot = new Vector3(float.Parse(temprotationlist[0]), float.Parse(temprotationlist[1]), float.Parse(temprotationlist[2]));

								// 长宽初始化为0，判断类型后确定，因为要么普通矩形定义，要么多线定义
								Rect rect = new Rect(0, 0, 0, 0);
								List<Segment> ses = new List<Segment>();

								// 读取大小范围原文
								string temprect = data["ansitemlist"][index]["itemobj"][j]["rect"].ToString();

								// 需要普通矩形定义时
								if (prefabname != "linepanelprefab")
								{
									// 逗号分割
									string[] temprectlist = temprect.Split(',');
									// 获取大小范围定义数据集
									rect = new Rect(float.Parse(temprectlist[0]), float.Parse(temprectlist[1]), float.Parse(temprectlist[2]), float.Parse(temprectlist[3]));
								}
								else
								{
									// 需要多线定义时，分号分割
									string[] tempsegmentlist = temprect.Split(';');
									for (int k = 0; k < tempsegmentlist.Length; k++)
									{
										// 逗号分割
										string[] temprectlist = tempsegmentlist[k].Split(',');
										Segment se;
										se.startpoint = new Vector2(float.Parse(temprectlist[0]), float.Parse(temprectlist[1]));
										se.endpoint = new Vector2(float.Parse(temprectlist[2]), float.Parse(temprectlist[3]));
										ses.Add(se);
									}
								}

								// 读取大小倍数
								string tempscale = data["ansitemlist"][index]["itemobj"][j]["scale"].ToString();
								// 逗号分割
								string[] tempscalelist = tempscale.Split(',');
								// 获得大小倍数定义数据集
								Vector3 scale = new Vector3(float.Parse(tempscalelist[0]), float.Parse(tempscalelist[1]), float.Parse(tempscalelist[2]));

								// 根据预设类型，将属性赋值
								switch (prefabname)
								{
									//颜色，图片，位置，角度，范围，倍数
									case "panelprefab":
										{
											PanelPB pb = obj.GetComponent<PanelPB>();
											Element ele = new Element();
											ele.color = tilecolor;
											ele.picture = tiletexture;
											ele.position = pos;
											ele.rotation = rot;
											ele.rect = rect;
											ele.scale = scale;
											pb.SetShow(ele);
										}
										break;
									case "maskpanelprefab":
										{
											MaskPanelPb maskpb = obj.GetComponent<MaskPanelPb>();

											Element ele = new Element();
											ele.color = tilecolor;
											ele.picture = tiletexture;
											ele.position = pos;
											ele.rotation = rot;
											ele.rect = rect;
											ele.scale = scale;

											maskpb.SetShow(ele);
										}
										break;
									case "linepanelprefab":
										{
											rt.localScale = new Vector3(0.85f, 0.85f, 0.85f);

											DrawLine dl = obj.GetComponent<DrawLine>();

											// 交给画线组件，传入分割后每一段线段定义
											dl.Draw(ses, rt);
										}
										break;
								}
							}
						}
					}
				}
				break;
			case "singlequestion":
				{
					ChooseUIGroup("singlequestion");

					// The whole questring goes unsplit into the Text on the singlequestion object.
					singlequestion.GetComponent<Text>().text = questring;

					// ansstring lists options separated by semicolons, with the correct one first.
					// Labels before answerindex read the next entry and labels after it read their
					// own index, so with answerindex 2 and five labels they show entries 1, 2, 0,
					// 3, 4.
					string[] anslist = ansstring.Split(';');
					for (int i = 0; i < ChoiceTexts.Length; i++)
					{
						if (i != answerindex)
						{
							int index = i;
							if (i < answerindex)
							{
								index++;
							}
							ChoiceTexts[i].text = anslist[index];
						}
						else
						{
							ChoiceTexts[i].text = anslist[0];
						}
					}
				}
				break;
			case "threenumbercircle":
				{
					// 选择一种ui展示组
					ChooseUIGroup("threenumbercircle");

					// 分割拿到三位数
					string[] quelist = questring.Split(',');
					// questring here is comma-separated, one value per circle label in array
					// order.
					for (int i = 0; i < ThreeHolderTexts.Length; i++)
					{
						// 顺序赋值是固定的，根据题目类型预定好，不提前分开也能赋值
						ThreeHolderTexts[i].text = quelist[i];
					}

					// 分号分割拿到选项
					string[] anslist = ansstring.Split(';');
					// Same ordering as the singlequestion branch: entry 0 of ansstring lands on
					// answerindex and the rest fill the other labels in order.
					for (int i = 0; i < ChoiceTexts.Length; i++)
					{
						if (i != answerindex)
						{
							int index = i;
							if (i < answerindex)
							{
								index++;
							}
							ChoiceTexts[i].text = anslist[index];
						}
						else
						{
							ChoiceTexts[i].text = anslist[0];
						}
					}
					
				}
				break;
			case "fournumbercircle":
				{
					// 选择一种ui展示组
					ChooseUIGroup("fournumbercircle");

					// 分割拿到四位数
					string[] quelist = questring.Split(',');
					// Same as the three-circle case, reading as many comma values as there are
					// four-circle labels.
					for (int i = 0; i < FourHolderTexts.Length; i++)
					{
						// 顺序赋值是固定的，根据题目类型预定好，不提前分开也能赋值
						FourHolderTexts[i].text = quelist[i];
					}

					// 分号分割拿到选项
					string[] anslist = ansstring.Split(';');
					for (int i = 0; i < ChoiceTexts.Length; i++)
					{
						if (i != answerindex)
						{
							int index = i;
							if (i < answerindex)
							{
								index++;
							}
							ChoiceTexts[i].text = anslist[index];
						}
						else
						{
							ChoiceTexts[i].text = anslist[0];
						}
					}
				}
				break;
			case "fivenumbercircle":
				{
					// 选择一种ui展示组
					ChooseUIGroup("fivenumbercircle");

					// 分割拿到五位数
					string[] quelist = questring.Split(',');
					// Same as the three-circle case, reading as many comma values as there are
					// five-circle labels.
					for (int i = 0; i < FiveHolderTexts.Length; i++)
					{
						// 顺序赋值是固定的，根据题目类型预定好，不提前分开也能赋值
						FiveHolderTexts[i].text = quelist[i];
					}

					// 分号分割拿到选项
					string[] anslist = ansstring.Split(';');
					for (int i = 0; i < ChoiceTexts.Length; i++)
					{
						if (i != answerindex)
						{
							int index = i;
							if (i < answerindex)
							{
								index++;
							}
							ChoiceTexts[i].text = anslist[index];
						}
						else
						{
							ChoiceTexts[i].text = anslist[0];
						}
					}
				}
				break;
			case "calculaterect":
				{
					// 选择一种ui展示组
					ChooseUIGroup("calculaterect");

					// 前段为表示四个图形的字母，后段为和值
					string[] quelist = questring.Split(';');
					// questring has two semicolon parts: the first holds one code per symbol
					// label, the second holds index,value pairs for the sum labels.
					string queA = quelist[0];
					string queB = quelist[1];

					string[] symbollist = queA.Split(',');
					string[] sumlist = queB.Split(',');

					for (int i = 0; i < RectSymbolTexts.Length; i++)
					{
						// Codes 0 to 3 map to A to D; any other code leaves that label's text
						// unchanged.
						if (int.Parse(symbollist[i]) == 0)
						{
							RectSymbolTexts[i].text = "A";
						}
						else if (int.Parse(symbollist[i]) == 1)
						{
							RectSymbolTexts[i].text = "B";
						}
						else if (int.Parse(symbollist[i]) == 2)
						{
							RectSymbolTexts[i].text = "C";
						}
						else if (int.Parse(symbollist[i]) == 3)
						{
							RectSymbolTexts[i].text = "D";
						}

					}

					// Steps through the pairs, and the last pair's value is replaced by "?". For
					// "0,10,1,7,2,5" the loop sets RectSumTexts[0] to 10 and [1] to 7, and sets
					// [2] to ? because i = 4 equals Length - 2.
					for (int i = 0; i < sumlist.Length; i += 2)
					{
						//最后一个为？
						if (i == sumlist.Length - 2)
						{
							RectSumTexts[int.Parse(sumlist[i])].text = "?";
						}
						else
						{
							RectSumTexts[int.Parse(sumlist[i])].text = sumlist[i + 1];
						}
					}

					// Options are ordered as in the other text styles, with the correct one first
					// in ansstring.
					string[] anslist = ansstring.Split(';');
					for (int i = 0; i < ChoiceTexts.Length; i++)
					{
						if (i != answerindex)
						{
							int index = i;
							if (i < answerindex)
							{
								index++;
							}
							ChoiceTexts[i].text = anslist[index];
						}
						else
						{
							ChoiceTexts[i].text = anslist[0];
						}
					}
				}
				break;
		}


		// operation becomes an array holding one record, whose inspections array holds this single
		// choice.
		data["operation"] = new JsonData();
		JsonData operate = new JsonData();

		operate["inspections"] = new JsonData();
		// reactiontime and choosed are inherited fields. The loop below runs until some other code
		// sets choosed to a value other than -1; until then this coroutine keeps waiting.
		reactiontime = 0;
		choosed = -1;
		JsonData choices = new JsonData();
		while (choosed == -1)
		{
			// Adds each frame's duration in milliseconds, so at 60 frames per second each frame
			// adds about 16.7, and a 2-second wait adds up to about 2000.
			reactiontime += Time.deltaTime * 1000;
			yield return null;
		}

		// Truncated to whole milliseconds for the record, while correcttime below keeps the
		// fractional value.
		choiceduration = (int)reactiontime;

		// Only a correct choice raises correctnumber and correcttime, which StartTest turns into
		// the correct rate and the average time.
		if (choosed == answerindex)
		{
			operatecorrect = "correct";
			// Adds itemscore times hardgrade to score; StartTest later reassigns score from the
			// correct rate.
			score += itemscore * hardgrade;
			correctnumber++;
			correcttime += reactiontime;
		}
		else
		{
			operatecorrect = "incorrect";
		}

		// The chosen index, the truncated duration and the verdict make up the one entry stored
		// under inspections.
		choiceindex = choosed;

		choices["choiceindex"] = choiceindex;
		choices["choiceduration"] = choiceduration;
		choices["operatecorrect"] = operatecorrect;

		operate["inspections"].Add(choices);
		data["operation"].Add(operate);
		yield return null;

		// The finished question object, which now carries operation, is handed to the inherited
		// RecordOperate.
		RecordOperate(data);

		yield return null;
	}

	/// <summary>
	/// Destroys every object under each box but keeps the box itself. GetComponentsInChildren
	/// includes the box's own Transform, which is why each entry is compared with boxes[i]; by
	/// default it also skips inactive children.
	/// </summary>
	void ClearTiles(RectTransform[] boxes)
	{
		for (int i = 0; i < boxes.Length; i++)
		{
			Transform[] appendtransforms = boxes[i].GetComponentsInChildren<Transform>();
			for (int j = 0; j < appendtransforms.Length; j++)
			{
				// Destroying a parent also destroys its children, so later entries in the array
				// may already be gone; Unity's overloaded comparison makes those equal null, and
				// they are skipped.
				if (appendtransforms[j] != boxes[i] && appendtransforms[j] != null)
				{
					// DestroyImmediate removes objects now rather than at the end of the frame, so
					// the boxes are empty before new tiles are parented into them in the same
					// frame.
					DestroyImmediate(appendtransforms[j].gameObject);
				}
			}
		}
	}

	/// <summary>
	/// Sets which display group is visible for a style name. Tile styles activate halfheightobj,
	/// their grid and the answer row; text styles activate fullheightobj and exactly one of the
	/// five text groups. Each case touches only the objects it names, so the other branch's
	/// sub-objects keep their last state under their hidden root.
	/// </summary>
	void ChooseUIGroup(string mode)
	{
		switch(mode)
		{
			case "ninebox":
				{
					halfheightobj.SetActive(true);
					nineboxobj.SetActive(true);
					sixboxobj.SetActive(true);
					fourboxobj.SetActive(false);
					fullheightobj.SetActive(false);
				}
				break;
			case "fourbox":
				{
					halfheightobj.SetActive(true);
					fourboxobj.SetActive(true);
					sixboxobj.SetActive(true);
					nineboxobj.SetActive(false);
					fullheightobj.SetActive(false);
				}
				break;
			case "threenumbercircle":
				{
					halfheightobj.SetActive(false);
					fullheightobj.SetActive(true);
					threeholderobj.SetActive(true);
					fourholderobj.SetActive(false);
					fiveholderobj.SetActive(false);
					singlequestion.SetActive(false);
					calculaterect.SetActive(false);
				}
				break;
			case "fournumbercircle":
				{
					halfheightobj.SetActive(false);
					fullheightobj.SetActive(true);
					threeholderobj.SetActive(false);
					fourholderobj.SetActive(true);
					fiveholderobj.SetActive(false);
					singlequestion.SetActive(false);
					calculaterect.SetActive(false);
				}
				break;
			case "fivenumbercircle":
				{
					halfheightobj.SetActive(false);
					fullheightobj.SetActive(true);
					threeholderobj.SetActive(false);
					fourholderobj.SetActive(false);
					fiveholderobj.SetActive(true);
					singlequestion.SetActive(false);
					calculaterect.SetActive(false);
				}
				break;
			case "singlequestion":
				{
					halfheightobj.SetActive(false);
					fullheightobj.SetActive(true);
					threeholderobj.SetActive(false);
					fourholderobj.SetActive(false);
					fiveholderobj.SetActive(false);
					singlequestion.SetActive(true);
					calculaterect.SetActive(false);
				}
				break;
			case "calculaterect":
				{
					halfheightobj.SetActive(false);
					fullheightobj.SetActive(true);
					threeholderobj.SetActive(false);
					fourholderobj.SetActive(false);
					fiveholderobj.SetActive(false);
					singlequestion.SetActive(false);
					calculaterect.SetActive(true);
				}
				break;
		}
	}

	// 相邻数位数值相加操作，1236 = 1+2、2+3、3+6 = 359
	int AdjacentDigitSums(int val)
	{
		// Joins the sums of neighbouring digits as text and parses the result, so a two-digit sum
		// contributes two digits: 189 gives 9 and 17, hence 917. val must be non-negative with at
		// least two digits, or res stays empty and int.Parse cannot read it.
		string temp = val.ToString();
		string res = string.Empty;

		for (int i = 0; i < temp.Length - 1; i++)
		{
			res += (int.Parse(temp[i] + "") + int.Parse(temp[i + 1] + "")).ToString();
		}

		return int.Parse(res);
	}

	// 各数位数值平方操作，1236 = 1+4+9+36 = 50
	int DigitSquareSum(int val)
	{
		string temp = val.ToString();
		int res = 0;

		for (int i = 0; i < temp.Length; i++)
		{
			// Mathf.Pow works in float and the result is cast back to int; for single digits the
			// squares are exact, so 305 gives 9 + 0 + 25 = 34.
			res += (int)Mathf.Pow(int.Parse(temp[i] + ""), 2);
		}

		return res;
	}

	// 各数位数值相加操作，1236 = 1+2+3+6 = 12
	int DigitSum(int val)
	{
		// Reads each character of the decimal string as one digit, so 907 gives 16; a minus sign
		// is not a digit, so val must be non-negative.
		string temp = val.ToString();
		int res = 0;

		for (int i = 0; i < temp.Length; i++)
		{
			res += int.Parse(temp[i] + "");
		}

		return res;
	}

	// 利用题袋做序号，通过序列取，比如题袋[a，b，c，d，e]，取序列[1，3]则取出[b，d]，加和得到一个值
	int SymbolCalculate(List<int> valA, List<int> symA)
	{
		// Each entry of symA is an index into valA, and a repeated index adds again: valA [4,7,1]
		// with symA [1,1,2] gives 7 + 7 + 1 = 15. An empty symA returns 0, and an index outside
		// valA throws.
		int res = 0;

		for (int i = 0; i < symA.Count; i++)
		{
			// 取题袋对应序号数值求和
			res += valA[symA[i]];
		}

		return res;
	}

	// 链表逐位叠加运算
	List<int> ListCalculatePoint(List<int> LA, List<int> LB)
	{
		// For values 0 to 2 this is position-by-position addition modulo 3: [1,2,0] with [2,2,1]
		// gives [0,1,1]. An LA value outside 0 to 2 adds nothing and so shortens the result, and
		// LB needs at least LA.Count entries.
		List<int> res = new List<int>();

		for (int i = 0; i < LA.Count; i++)
		{
			// 对应位置放同样的
			if (LA[i] == 0)
			{
				res.Add(LB[i]);
			}
			else if (LA[i] == 1)
			{
				if (LB[i] == 1)
				{
					res.Add(2);
				}
				else if (LB[i] == 2)
				{
					res.Add(0);
				}
				else
				{
					res.Add(1);
				}
			}
			else if (LA[i] == 2)
			{
				if (LB[i] == 1)
				{
					res.Add(0);
				}
				else if (LB[i] == 2)
				{
					res.Add(1);
				}
				else
				{
					res.Add(2);
				}
			}
		}

		return res;
	}

	// 链表交并差运算
	List<int> ListIntersection(List<int> LA, List<int> LB)
	{
		// Keeps LA's values that also appear in LB, in LA order and with duplicates, then sorts
		// them: [5,2,2] with [2,5] gives [2,2,5].
		List<int> res = new List<int>();

		for (int i = 0; i < LA.Count; i++)
		{
			// 交集
			if (LB.Contains(LA[i]))
			{
				res.Add(LA[i]);
			}
		}

		// 排序
		res.Sort();

		return res;
	}

	/// <summary>
	/// Starts from all of LB with its duplicates, then appends each LA value not yet present and
	/// sorts: [3,1] with [1,4] gives [1,3,4].
	/// </summary>
	List<int> ListUnion(List<int> LA, List<int> LB)
	{
		List<int> res = new List<int>();

		// 并集
		res.AddRange(LB);

		for (int i = 0; i < LA.Count; i++)
		{
			if (!res.Contains(LA[i]))
			{
				res.Add(LA[i]);
			}
		}

		res.Sort();

		return res;
	}

	/// <summary>
	/// Collects LA's values that LB lacks, then LB's values that LA lacks, and sorts them: [1,2,3]
	/// with [2,4] gives [1,3,4]. A value repeated within one list appears as many times as it
	/// repeats.
	/// </summary>
	List<int> ListComplement(List<int> LA, List<int> LB)
	{
		List<int> res = new List<int>();

		// 对称差集
		for (int i = 0; i < LA.Count; i++)
		{
			if (!LB.Contains(LA[i]))
			{
				res.Add(LA[i]);
			}
		}

		for (int i = 0; i < LB.Count; i++)
		{
			if (!LA.Contains(LB[i]))
			{
				res.Add(LB[i]);
			}
		}

		res.Sort();

		return res;
	}

	// 判断是否包含当前线段
	bool CheckContainLine(List<List<Segment>> map, List<Segment> ans)
	{
		// Returns true at the first entry of map that MyUtils.IsFrameSame matches with ans; an
		// empty map gives false.
		for (int i = 0; i < map.Count; i++)
		{
			if (MyUtils.IsFrameSame(map[i], ans))
			{
				return true;
			}
		}
		return false;
	}
}
