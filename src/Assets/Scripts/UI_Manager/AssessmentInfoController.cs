/*
 * Fills a slide list with 18 assessment entries and opens the chosen assessment's window when one
 * is clicked. Awake subscribes to the list's click, press and release events. Start builds each
 * entry (icon key, short name, localized title) and passes the whole list to RefreshInfo. Click
 * maps a list position to a scene name, so the order of the entries and the order of the switch
 * cases must match. Pressed and Release forward to the matching item's own press feedback.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;
using System;

public class AssessmentInfoController : MonoBehaviour {

	private SlidePanelForFreeList listmanager;
	/// <summary>
	/// The position of an entry in this list is the index that Click, Pressed and Release receive.
	/// </summary>
	private List<JsonData> saveddata = new List<JsonData>();
	
	void Awake()
	{
		// Unity runs Awake before Start, so the handlers are attached before Start fills the list.
		listmanager = GetComponent<SlidePanelForFreeList>();
		listmanager.OnClick += Click;
		listmanager.OnPressed += Pressed;
		listmanager.OnRelease += Release;
	}
	
	void Start()
	{
		// Each entry has "icon" (a sprite key), "name1" (the short code) and "name2" (the display
		// title). AST goes first, so it is index 0.
		JsonData ast =  new JsonData();
		ast["icon"] = "asslistast";
		ast["name1"] = "AST";
		ast["name2"] = "注意力切换任务";
		saveddata.Add(ast);
		
		JsonData blc =  new JsonData();
		blc["icon"] = "asslistblc";
		blc["name1"] = "B/LC";
		blc["name2"] = "大小圈";
		saveddata.Add(blc);
		
		JsonData dms =  new JsonData();
		dms["icon"] = "asslistdms";
		dms["name1"] = "DMS";
		dms["name2"] = "延迟取样匹配";
		saveddata.Add(dms);
		
		JsonData ist =  new JsonData();
		ist["icon"] = "asslistist";
		ist["name1"] = "IST";
		ist["name2"] = "信息采集任务";
		saveddata.Add(ist);
		
		JsonData pal =  new JsonData();
		pal["icon"] = "asslistpal";
		pal["name1"] = "PAL";
		pal["name2"] = "配对联想学习";
		saveddata.Add(pal);
		
		JsonData prm =  new JsonData();
		prm["icon"] = "asslistprm";
		prm["name1"] = "PRM";
		prm["name2"] = "模式识别记忆";
		saveddata.Add(prm);
		
		JsonData rti =  new JsonData();
		rti["icon"] = "asslistrti";
		rti["name1"] = "RTI";
		rti["name2"] = "反应时间";
		saveddata.Add(rti);
		
		JsonData rvp =  new JsonData();
		rvp["icon"] = "asslistrvp";
		rvp["name1"] = "RVP";
		rvp["name2"] = "快速视觉信息加工";
		saveddata.Add(rvp);
		
		JsonData srm =  new JsonData();
		srm["icon"] = "asslistsrm";
		srm["name1"] = "SRM";
		srm["name2"] = "空间识别记忆";
		saveddata.Add(srm);
		
		JsonData ssp =  new JsonData();
		ssp["icon"] = "asslistssp";
		ssp["name1"] = "SSP";
		ssp["name2"] = "空间跨度";
		saveddata.Add(ssp);
		
		JsonData swm = new JsonData();
		swm["icon"] = "asslistswm";
		swm["name1"] = "SWM";
		swm["name2"] = "空间工作记忆";
		saveddata.Add(swm);
		
		JsonData pvs = new JsonData();
		pvs["icon"] = "passvisualsearch";
		pvs["name1"] = "PVS";
		pvs["name2"] = "视觉搜索测试";
		saveddata.Add(pvs);
		
		JsonData ppc = new JsonData();
		ppc["icon"] = "passplannedconnections";
		ppc["name1"] = "PPC";
		ppc["name2"] = "计划链接测试";
		saveddata.Add(ppc);
		
		JsonData pnc = new JsonData();
		pnc["icon"] = "passnumbermatch";
		pnc["name1"] = "PNC";
		pnc["name2"] = "数字匹配测试";
		saveddata.Add(pnc);
		
		JsonData pea = new JsonData();
		pea["icon"] = "passexpressiveattention";
		pea["name1"] = "PEA";
		pea["name2"] = "表达性注意测试";
		saveddata.Add(pea);
		
		JsonData pfn = new JsonData();
		pfn["icon"] = "passfindnumber";
		pfn["name1"] = "PFN";
		pfn["name2"] = "寻找数字";
		saveddata.Add(pfn);
		
		JsonData pra = new JsonData();
		pra["icon"] = "passreceptiveattention";
		pra["name1"] = "PRA";
		pra["name2"] = "接受性注意";
		saveddata.Add(pra);
		
		JsonData pmt = new JsonData();
		pmt["icon"] = "passmatrix";
		pmt["name1"] = "PMT";
		pmt["name2"] = "矩阵";
		saveddata.Add(pmt);
		
		// RefreshInfo receives all 18 entries at once, after every Add.
		listmanager.RefreshInfo(saveddata);
	}
	
	private void Click(int index)
	{
		// Indexes outside 0 to 17 are ignored, because the check uses the entry count.
		if(index < saveddata.Count && index >= 0)
		{
			int day = System.DateTime.UtcNow.DayOfYear;
			day %= 4;
			// Each case opens the scene for the entry at that position. For example, index 15, the
			// PFN entry, opens "PassNumberDetectionTest".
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
		// index must be a valid position in slideuis, whose item must carry a
		// FreeItemUIForAssessment component.
		listmanager.slideuis[index].GetComponent<FreeItemUIForAssessment>().Pressed();
	}
	
	private void Release(int index)
	{
		// This mirrors Pressed and lets the item undo its pressed look.
		listmanager.slideuis[index].GetComponent<FreeItemUIForAssessment>().Release();
	}
}
