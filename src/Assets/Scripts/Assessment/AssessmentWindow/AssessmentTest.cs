/*
 * Base for the assessment tests: it runs the blocks listed in questionlist one after another,
 * gathers the click records subclasses add, and uploads results. Start calls SpecialSceneInit and
 * then InitTestScene, which resets counters and starts StartTest. For each block, StartTest asks
 * CreatQuestion for that block's data using its 1-based index and mode. It then waits on
 * ShowQuestion, which steps through the block's "question" items via ShowSingleQuestion and files
 * the block's records in AnswerList. Subclasses override these virtual methods and call
 * RecordOperate and Choose while a question runs. UploadAssessmentData sends data with a device
 * GUID, and ResultCallback turns the returned rank into a fill value.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.Text;
using LitJson;
using UnityEngine.EventSystems;
using System;
//Desc: 各种测试的父类，提供生成测试题的随机数，以及开始测试，结束测试，上传测试结果等接口
public class AssessmentTest:MonoBehaviour
{
    #region 数据记录变量
    //测试本身相关数据修改
    [HideInInspector]
    public string AssessmentID;
    [HideInInspector]
    public string Assessmentname;
    [HideInInspector]
    public long teststarttime;
    [HideInInspector]
    public long testendtime;
    [HideInInspector]
    public long durationtime;
    [HideInInspector]
    public int curquenumber;
    [HideInInspector]
    public int correctnumber;
    [HideInInspector]
    public float correcttime;
    [HideInInspector]
    public float averagetime;
    [HideInInspector]
    public float correctrate;
    public RectTransform Tran;
    public GameObject GamePanel;
    /// <summary>
    /// Divisor for the progress bar in ShowQuestion; the bar is full when curquenumber reaches this
    /// value.
    /// </summary>
    [HideInInspector]
    public int totalquenumber = 1;
    [HideInInspector]
    public int assessquenumber =  1;
    [HideInInspector]
    public int blockindex;//当前是第几个block
    [HideInInspector]
    public List<int> questionlist = new List<int>();//记录一共有几个block，每个block的测试模式
    [HideInInspector]
    public float score;
    [HideInInspector]
    public float bonus;
    [HideInInspector]
    public int choosed;//0：没有纠正；1：正确；-1：错误
    [HideInInspector]
    public float reactiontime;//显示到点击操作时间
    [HideInInspector]
    public JsonData CurrentQuestion = new JsonData();//当前block测试题数据
    [HideInInspector]
    public JsonData CurrentAnswer = new JsonData();
    [HideInInspector]
    public List<JsonData> AnswerList = new List<JsonData>();
    [HideInInspector]
    public float itemscore = 10f;//一道题的分值
    [HideInInspector]
    public float itembonus = 2f;//一道题的奖动分值
    [HideInInspector]
    public JsonData operatejson = new JsonData();//测试中点击记录的data合集
    [HideInInspector]
    public AssessmentUIController uicontroller;
    #endregion

    /// <summary>
    /// 得到当前测试内容-虚方法不同测试修改不同
    /// </summary>
    /// <param name="index"></param>
    /// <param name="mode"></param>
    /// <returns></returns>
    public virtual JsonData CreatQuestion(int index,int mode)
    {
        // Returns an empty object here; subclasses return one whose "question" array ShowQuestion
        // walks.
        return new JsonData();
    }
    /// <summary>
    /// 生成不等于val的随机数，并在pos位置放入val，生成的数量是count
    /// </summary>
    /// <param name="length"></param>
    /// <param name="count"></param>
    /// <param name="pos"></param>
    /// <param name="val"></param>
    /// <returns></returns>
    public List<int> CreatRandomList(int length, int count, int pos,int val)
    {
        // Example: length 5, count 3, pos 1, val 2 draws from {0,1,3,4} and gives something like
        // [4,2,0]. val appears only when pos < count, and never twice, since it is removed from
        // the pool.
        List<int> total = new List<int>();
        for (int idx = 0; idx < length; idx++)
        {
            total.Add(idx);
        }
        total.Remove(val);//剔除不正确的随机数
        length = total.Count;
        List<int> returns = new List<int>();
        // count is capped at the pool size after val is removed, so length 4 with count 10 yields
        // three entries.
        count = count > length ? length : count;
        for (int idx = 0; idx < count; idx++)
        {
            if (idx == pos)
            {
                returns.Add(val);
                continue;
            }
            // Random.Range with int bounds excludes the upper one, so pick is a valid index;
            // removing the picked value keeps draws distinct.
            int pick = UnityEngine.Random.Range(0, total.Count);
            returns.Add(total[pick]);
            total.Remove(total[pick]);
        }
        return returns;
    }
    /// <summary>
    /// Draws count distinct numbers from 0..length-1 in random order, e.g. length 10, count 4 gives
    /// something like [7,2,9,0]; a count above length is cut to length.
    /// </summary>
    public List<int> CreatRandomList(int length, int count)
    {
        List<int> total = new List<int>();
        for (int idx = 0; idx < length; idx++)
        {
            total.Add(idx);
        }
        List<int> returns = new List<int>();
        count = count > length ? length : count;
        for (int idx = 0; idx < count; idx++)
        {
            int pick = UnityEngine.Random.Range(0, total.Count);
            returns.Add(total[pick]);
            total.Remove(total[pick]);
        }
        return returns;
    }
    /// <summary>
    /// 生成不在removeed中的随机数 生成的数量是count
    /// </summary>
    /// <param name="length"></param>
    /// <param name="count"></param>
    /// <param name="removeed"></param>
    /// <returns></returns>
    public List<int> CreatRandomList(int length, int count, List<int> removeed)
    {
        List<int> total = new List<int>();
        for (int idx = 0; idx < length; idx++)
        {
            total.Add(idx);
        }
        // Values in removeed that are outside 0..length-1 or listed twice change nothing, since
        // Remove drops one matching entry only if present.
        for (int idx = 0; idx < removeed.Count; idx++)
        {
            total.Remove(removeed[idx]);
        }
        length = total.Count;
        List<int> returns = new List<int>();
        count = count > length ? length : count;
        for (int idx = 0; idx < count; idx++)
        {
            int pick = UnityEngine.Random.Range(0, total.Count);
            returns.Add(total[pick]);
            total.Remove(total[pick]);
        }
        return returns;
    }
    #region 基础测试方法
    public void Start()
    {
        uicontroller = AssessmentUIController.GetInstance();
        #region 特殊场景初始化
        SpecialSceneInit();
        #endregion
        #region 初始化测试
        InitTestScene();
        #endregion
    }

    public virtual void SpecialSceneInit()
    {
        //这是一个虚方法-特殊场景初始化场景初始化语句-如果没有直接不复写 
    }
    public void InitTestScene()
    {
        correcttime = 0;
        correctnumber = 0;
        assessquenumber = 0;
        blockindex = 0;
        StartCoroutine(StartTest());
    }

    /// <summary>
    /// 开始测试-通用
    /// </summary>
    /// <returns></returns>
    public virtual IEnumerator StartTest()
    {
        //计算开始时间--共用
        teststarttime = Global.ComTime();
        uicontroller.qtext.gameObject.SetActive(false);
        //按问题的个数for循环得到数据
        for (int idx = 0; idx < questionlist.Count; idx++)
        {
            // blockindex is 1-based, so questionlist[blockindex-1] is the current block's mode.
            blockindex = idx+1;
            uicontroller.qtext.gameObject.SetActive(true);
            uicontroller.qtext.gameObject.SetActive(false);
            GamePanel.gameObject.SetActive(true);
            //得到当前数据
            CurrentQuestion = CreatQuestion(blockindex, questionlist[blockindex-1]);
            //用协程开始当前测试 
            yield return StartCoroutine(ShowQuestion(CurrentQuestion));
            //这次完成隐藏游戏面板，让父方法在执行显示后续内容
            GamePanel.gameObject.SetActive(false);
        }
        // Runs only after every block in questionlist has been shown.
        uicontroller.InitResultShow();
        yield return null;
    }
    public void ResultCallback(string data, long token)
    {
        JsonData rs = JsonMapper.ToObject(data);
        print(rs.ToJson());
        // Only an "error" of 0 leads to reading result.rank and result.total.
        if ((int)rs["error"] == 0)
        {
            int rank = (int)rs["result"]["rank"];
            int total = (int)rs["result"]["total"];
            // Rank becomes the share of testers at or below this one: rank 1 of 100 gives 1.0,
            // rank 51 of 100 gives 0.5, and rank 100 of 100 gives 0.01.
            float val = 1-(rank-1f)/total;
            StartCoroutine(uicontroller.FillAnimation(val));
        }

    }
    //用于保存数据的jsondata
    public void RecordOperate(JsonData data)
    {
        operatejson.Add(data);//测试中点击记录的data合集
    }
    public void Choose(int val)//0,1,-1
    {
        choosed = val;
    }
    /// <summary>
    /// 负责一道题的显示-虚方法，根据具体测试进行修改
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public virtual IEnumerator ShowQuestion(JsonData data)
    {
        // Cleared per block so that RecordOperate calls from this block's items are collected on
        // their own.
        operatejson = new JsonData();
        bool finished = false;
        int idx = 0;
        // The end check comes after an item is shown, so the first item always runs and
        // data["question"] must hold at least one entry.
        while (!finished)
        {
            yield return StartCoroutine(ShowSingleQuestion(data["question"][idx]));
            idx++;
            if (idx >= data["question"].Count)
            {
                finished = true;
            }
            // Not reset here, so it counts items across all blocks for the progress bar.
            curquenumber++;
            uicontroller.ProcessImg.fillAmount = curquenumber * 1f / totalquenumber;
            yield return null;
        }
        // Copies each record into a fresh CurrentAnswer["question"] array, giving one AnswerList
        // entry per block in block order.
        CurrentAnswer = new JsonData();
        CurrentAnswer["question"] = new JsonData();
        for (int idx1 = 0; idx1 < operatejson.Count; idx1++)
        {
            CurrentAnswer["question"].Add(operatejson[idx1]);
        }
        AnswerList.Add(CurrentAnswer);
        yield return null;
    }
    /// <summary>
    /// 用于每个测试子类别的单次测试内容
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public virtual IEnumerator ShowSingleQuestion(JsonData data)
    {
        yield return null;
    }
    #endregion


    #region 数据上传
    /// <summary>
    /// 添加guid后向服务器上传测试数据
    /// </summary>
    /// <param name="data"></param>
    public void UploadAssessmentData(JsonData data)
    {
        // The GUID is made once and kept in PlayerPrefs, so later uploads from the same device
        // send the same value.
        if (PlayerPrefs.HasKey("GUID"))
        {
            data["guid"] = PlayerPrefs.GetString("GUID");
        }
        else
        {
            string _guid = Utils.getGuid();
            data["guid"] = _guid;
            PlayerPrefs.SetString("GUID", _guid);
        }
        #region 上传到服务器
        StartCoroutine(DoUploadAssessmentData(data, ResultCallback));
        #endregion
    }

    /// <summary>
    /// 上传测试结果
    /// </summary>
    /// <param name="data"></param>
    /// <param name="callback"></param>
    /// <returns></returns>
    public IEnumerator DoUploadAssessmentData(JsonData data, APITool.DataCallback callback)
    {
        // The request is handed to APITool with the given callback; the coroutine itself only
        // yields one frame.
        APITool.GetInstance().UploadAssessmentData(data, callback);
        yield return null;
    }
    #endregion

}
