using UnityEngine;
using LitJson;
using System.Collections.Generic;
using System;

public class AssessmentInfoController : MonoBehaviour {

	private SlidePanelForFreeList listmanager;
	private List<JsonData> saveddata = new List<JsonData>();
	
	void Awake()
	{
		listmanager = GetComponent<SlidePanelForFreeList>();
		listmanager.OnClick += Click;
		listmanager.OnPressed += Pressed;
		listmanager.OnRelease += Release;
	}
	
	void Start()
	{
		JsonData tempdata =  new JsonData();
		tempdata["icon"] = "asslistast";
		tempdata["name1"] = "AST";
		tempdata["name2"] = "注意力切换任务";
		saveddata.Add(tempdata);
		
		JsonData tempdata1 =  new JsonData();
		tempdata1["icon"] = "asslistblc";
		tempdata1["name1"] = "B/LC";
		tempdata1["name2"] = "大小圈";
		saveddata.Add(tempdata1);
		
		JsonData tempdata2 =  new JsonData();
		tempdata2["icon"] = "asslistdms";
		tempdata2["name1"] = "DMS";
		tempdata2["name2"] = "延迟取样匹配";
		saveddata.Add(tempdata2);
		
		JsonData tempdata3 =  new JsonData();
		tempdata3["icon"] = "asslistist";
		tempdata3["name1"] = "IST";
		tempdata3["name2"] = "信息采集任务";
		saveddata.Add(tempdata3);
		
		JsonData tempdata4 =  new JsonData();
		tempdata4["icon"] = "asslistpal";
		tempdata4["name1"] = "PAL";
		tempdata4["name2"] = "配对联想学习";
		saveddata.Add(tempdata4);
		
		JsonData tempdata5 =  new JsonData();
		tempdata5["icon"] = "asslistprm";
		tempdata5["name1"] = "PRM";
		tempdata5["name2"] = "模式识别记忆";
		saveddata.Add(tempdata5);
		
		JsonData tempdata6 =  new JsonData();
		tempdata6["icon"] = "asslistrti";
		tempdata6["name1"] = "RTI";
		tempdata6["name2"] = "反应时间";
		saveddata.Add(tempdata6);
		
		JsonData tempdata7 =  new JsonData();
		tempdata7["icon"] = "asslistrvp";
		tempdata7["name1"] = "RVP";
		tempdata7["name2"] = "快速视觉信息加工";
		saveddata.Add(tempdata7);
		
		JsonData tempdata8 =  new JsonData();
		tempdata8["icon"] = "asslistsrm";
		tempdata8["name1"] = "SRM";
		tempdata8["name2"] = "空间识别记忆";
		saveddata.Add(tempdata8);
		
		JsonData tempdata9 =  new JsonData();
		tempdata9["icon"] = "asslistssp";
		tempdata9["name1"] = "SSP";
		tempdata9["name2"] = "空间跨度";
		saveddata.Add(tempdata9);
		
		JsonData tempdata10 = new JsonData();
		tempdata10["icon"] = "asslistswm";
		tempdata10["name1"] = "SWM";
		tempdata10["name2"] = "空间工作记忆";
		saveddata.Add(tempdata10);
		
		JsonData tempdata11 = new JsonData();
		tempdata11["icon"] = "passvisualsearch";
		tempdata11["name1"] = "PVS";
		tempdata11["name2"] = "视觉搜索测试";
		saveddata.Add(tempdata11);
		
		JsonData tempdata12 = new JsonData();
		tempdata12["icon"] = "passplannedconnections";
		tempdata12["name1"] = "PPC";
		tempdata12["name2"] = "计划链接测试";
		saveddata.Add(tempdata12);
		
		JsonData tempdata13 = new JsonData();
		tempdata13["icon"] = "passnumbermatch";
		tempdata13["name1"] = "PNC";
		tempdata13["name2"] = "数字匹配测试";
		saveddata.Add(tempdata13);
		
		JsonData tempdata14 = new JsonData();
		tempdata14["icon"] = "passexpressiveattention";
		tempdata14["name1"] = "PEA";
		tempdata14["name2"] = "表达性注意测试";
		saveddata.Add(tempdata14);
		
		JsonData tempdata15 = new JsonData();
		tempdata15["icon"] = "passfindnumber";
		tempdata15["name1"] = "PFN";
		tempdata15["name2"] = "寻找数字";
		saveddata.Add(tempdata15);
		
		JsonData tempdata16 = new JsonData();
		tempdata16["icon"] = "passreceptiveattention";
		tempdata16["name1"] = "PRA";
		tempdata16["name2"] = "接受性注意";
		saveddata.Add(tempdata16);
		
		JsonData tempdata17 = new JsonData();
		tempdata17["icon"] = "passmatrix";
		tempdata17["name1"] = "PMT";
		tempdata17["name2"] = "矩阵";
		saveddata.Add(tempdata17);
		
		listmanager.RefreshInfo(saveddata);
	}
	
	private void Click(int index)
	{
		if(index < saveddata.Count && index >= 0)
		{
			int day = System.DateTime.UtcNow.DayOfYear;
			day %= 4;
			switch(index)
			{
			case 0:
				AssessmentWindowNew.GetInstance().Show("ASTTest");
				break;
			case 1:
				AssessmentWindowNew.GetInstance().Show("BLCTest");
				break;
			case 2:
				AssessmentWindowNew.GetInstance().Show("DMSTest");
				break;
			case 3:
				AssessmentWindowNew.GetInstance().Show("ISTTest");
				break;
			case 4:
				AssessmentWindowNew.GetInstance().Show("PALTest");
				break;
			case 5:
				AssessmentWindowNew.GetInstance().Show("PRMTest");
				break;
			case 6:
				AssessmentWindowNew.GetInstance().Show("RTITest");
				break;
			case 7:
				AssessmentWindowNew.GetInstance().Show("RVPTest");
				break;
			case 8:
				AssessmentWindowNew.GetInstance().Show("SRMTest");
				break;
			case 9:
				AssessmentWindowNew.GetInstance().Show("SSPTest");
				break;
			case 10:
				AssessmentWindowNew.GetInstance().Show("SWMTest");
				break;
			case 11:
				AssessmentWindowNew.GetInstance().Show("PassVisualSearchTest");
				break;
			case 12:
				AssessmentWindowNew.GetInstance().Show("PassPlannedConnectionsTest");
				break;
			case 13:
				AssessmentWindowNew.GetInstance().Show("PassNumberMatchTest");
				break;
			case 14:
				AssessmentWindowNew.GetInstance().Show("PassExpressiveAttentionTest");
				break;
			case 15:
				AssessmentWindowNew.GetInstance().Show("PassNumberDetectionTest");
				break;
			case 16:
				AssessmentWindowNew.GetInstance().Show("PassReceptiveAttentionTest");
				break;
			case 17:
				AssessmentWindowNew.GetInstance().Show("PassMatrixTest");
				break;
			}
		}
	}
	
	private void Pressed(int index)
	{
		listmanager.slideuis[index].GetComponent<FreeItemUIForAssessment>().Pressed();
	}
	
	private void Release(int index)
	{
		listmanager.slideuis[index].GetComponent<FreeItemUIForAssessment>().Release();
	}
}
