/*
 * Lays out and drives the assessment screen. Start anchors the back button and progress ring to
 * the top corners of the canvas and scales every font. The countdown coroutine shows a
 * three-second notice before each block. The result panel shows score, accuracy, question count
 * and average time, with an animated fill. A test controller reaches it through the static
 * instance set in Awake, and sharing takes a full-screen shot before opening the share popup.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

using LitJson;

public class AssessmentUIController : MonoBehaviour 
{
	private static AssessmentUIController _instance;

	public static AssessmentUIController GetInstance()
	{
		return _instance;
	}

	public Text Result;//提示信息
	public RectTransform BackPanel;//后退键锚点
	public RectTransform ProcessPanel;//进度条
	public Image ProcessImg;//进度条背景
	public RectTransform Tran; // Canvas RectTransform

	public Text qtext;//提示信息

	//测试结果显示界面 ResultPanel
	public GameObject ResultPanel;
	public Text percentagetext, scoretext, totalnumbertext, correctratetext, avtimetext;
	public Image fillimg, bgimg;
	public Text t1;
	public Text t2;
	public Text totalnumbert;
	public Text corratet;
	public Text scoret;
	public Text backbtntext;
	public Image backbtnimg;
	public Text assesst;

	void Awake()
	{
		_instance = this;
	}

	// Use this for initialization
	void Start () 
	{
		//位置自适应调整
		BackPanel.anchorMax = new Vector2(Global.dp2px(36) / Tran.rect.width, 1f - Global.dp2px(4) / Tran.rect.height);
		// Anchors are fractions of the canvas, so each dp offset is divided by the canvas size.
		// With a 1080-wide canvas and dp2px(36) returning 108, the back button spans 4 to 36 dp
		// from the left. Its y anchors count down from the top edge.
		BackPanel.anchorMin = new Vector2(Global.dp2px(4) / Tran.rect.width, 1f - Global.dp2px(36) / Tran.rect.height);
		BackPanel.GetComponent<Image>().sprite = Global.LoadSprite("Assessment/bgback");

		// The progress ring mirrors the back button on the right side: it spans 39.5 to 7.5 dp in
		// from the right edge and 4 to 36 dp down from the top.
		ProcessPanel.anchorMax = new Vector2(1f - Global.dp2px(7.5f) / Tran.rect.width, 1f - Global.dp2px(4) / Tran.rect.height);
		ProcessPanel.anchorMin = new Vector2(1f - Global.dp2px(39.5f) / Tran.rect.width, 1f - Global.dp2px(36) / Tran.rect.height);
		ProcessPanel.GetComponent<Image>().sprite = Global.LoadSprite("Assessment/bgprocessloop");
		ProcessImg.sprite = Global.LoadSprite("Assessment/bgprocessloop");

		// 字体大小统一调整
		Result.fontSize = (int)Global.dp2px(18);
		qtext.fontSize = (int)Global.dp2px(18);
		assesst.fontSize = (int)Global.dp2px(20);

		t1.fontSize = (int)Global.dp2px(18);
		t2.fontSize = (int)Global.dp2px(18);
		avtimetext.fontSize = (int)Global.dp2px(18);
		totalnumbert.fontSize = (int)Global.dp2px(18);
		corratet.fontSize = (int)Global.dp2px(18);
		scoret.fontSize = (int)Global.dp2px(18);
		backbtntext.fontSize = (int)Global.dp2px(18);
		percentagetext.fontSize = (int)Global.dp2px(50);
		scoretext.fontSize = (int)Global.dp2px(30);
		totalnumbertext.fontSize = (int)Global.dp2px(30);
		correctratetext.fontSize = (int)Global.dp2px(30);

		fillimg.sprite = Global.LoadSprite("Assessment/abgresultloop");
		bgimg.sprite = Global.LoadSprite("Assessment/abgresultloop");
		backbtnimg.sprite = Global.LoadSprite("Textures/bgcircleframe");
	}

	public IEnumerator NextStateShow(int blockindex)
	{
		// Block 1 shows a start notice and every later block shows a next-stage notice. Either way
		// the text counts 3, 2, 1 at one-second steps and then hides, about three seconds in all.
		if (blockindex == 1)
		{
			Result.gameObject.SetActive(true);
			Result.text = "即将开始，时间：3s";
			yield return new WaitForSeconds(1);
			Result.text = "即将开始，时间：2s";
			yield return new WaitForSeconds(1);
			Result.text = "即将开始，时间：1s";
			yield return new WaitForSeconds(1);
			Result.gameObject.SetActive(false);
		} else
		{
			Result.gameObject.SetActive(true);
			Result.text = "即将进入下一阶段，时间：3s";
			yield return new WaitForSeconds(1);
			Result.text = "即将进入下一阶段，时间：2s";
			yield return new WaitForSeconds(1);
			Result.text = "即将进入下一阶段，时间：1s";
			yield return new WaitForSeconds(1);
			Result.gameObject.SetActive(false);
		}
	}

	public void InitResultShow()
	{
		// Puts the panel at zero before results arrive, so no earlier values show.
		ResultPanel.SetActive (true);
		scoretext.text = "0";
		percentagetext.text = "0%";
		fillimg.fillAmount = 0;
	}

	// 进行评估结果统计
	public void ResultShow(float score, float averagetime, float correctrate, int totalquenumber)
	{
		ResultPanel.SetActive (true);
		// 得分值
		scoretext.text = score.ToString("F0");
		// The percentage and fill start at zero here; FillAnimation then raises them to the final
		// value.
		percentagetext.text = "0%";
		fillimg.fillAmount = 0;

		// 平均花费的时间
		avtimetext.text = averagetime.ToString("F2") + "s";
		// correctrate is a 0 to 1 fraction, so 0.756 shows as 75.6%.
		correctratetext.text = (correctrate * 100f).ToString("F1") + "%";
		totalnumbertext.text = totalquenumber + "";
	}

	public IEnumerator FillAnimation(float val)
	{
		// times grows by the frame time, so the fill rises at one unit per second and is clamped
		// to val. A val of 0.75 finishes after about 0.75 s, and a val of 0 or less exits at once.
		float times = 0;
		while (times < val)
		{
			times = times + Time.deltaTime;
			if (times > val)
			{
				times = val;
			}
			fillimg.fillAmount = times;
			percentagetext.text = (times * 100f).ToString("F1") + "%";
			yield return null;
		}
	}


	// 退出评估
	public void Exit()
	{
		SceneManager.GetInstance().ToAssessmentPage();
	}

	public void AssessmentShare()
	{
		// Captures the whole screen; PopShareWindow then runs as the callback and opens the share
		// popup.
		ScreenShot.GetInstance ().ShotSharePicture (new Rect (0, 0, Screen.width, Screen.height), PopShareWindow, true);
	}

	private void PopShareWindow(Texture2D tex)
	{
		AssessmentShareController.GetInstance().Show ();
	}



}
