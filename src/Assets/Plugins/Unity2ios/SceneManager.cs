using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System;
using LitJson;

public class SceneManager : MonoBehaviour {

	private static SceneManager _instance = null;
	public string curscenename;
	[HideInInspector]
	public string lastscenename;
	Dictionary<string, GameObject> pagedic = new Dictionary<string, GameObject>();

	public static SceneManager GetInstance()
	{
		return _instance;
	}
	
	void Awake()
	{
		_instance = this;
	}

	void Start()
	{
		Application.targetFrameRate = 30;

		BroadcastManager.GetInstance().register(
			"SeManager",
			"Quit",
			QuitGame
			);
		
		BroadcastManager.GetInstance().register(
			"SeManager",
			"QuitTest",
			QuitTest
			);
	}

	private void Destroy()
	{
		BroadcastManager.GetInstance().unregister(
			"SeManager",
			"Quit");
	}

	public void RegisterPage(string key, GameObject sender)
	{
		if(pagedic.ContainsKey(key))
		{
			pagedic[key] = sender;
		}
		else
		{
			pagedic.Add(key, sender);
		}
	}

	public void ToAssessmentPage(BaseEventData e)
	{
		ToAssessmentPage();
	}
	
	public void ToAssessmentPage()
	{
		UnityEngine.SceneManagement.SceneManager.LoadScene("AssessmentPageForTest");
		
		curscenename = "AssessmentPage";
	}

	public void GoToPolicyPage()
	{
		Application.OpenURL("http://www.company.example/privacy-policy");
	}

	public void GoToHelpPage()
	{
		Application.OpenURL("http://blog.company.example/brainpkchang-jian-wen-ti-jie-da/");

    }

	public void GoToAssessmentHelpPage(BaseEventData e)
	{
		GoToAssessmentHelpPage();
	}

	public void GoToAssessmentHelpPage()
	{
		Application.OpenURL("http://blog.company.example/guan-yu-brainpkren-zhi-ping-gu-ce-shi/");
    }
	
	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			if(curscenename.Equals("AssessmentPage"))
			{
#if UNITY_EDITOR
				UnityEditor.EditorApplication.isPlaying = false;
#else
				PopupManager.GetInstance().PopupMessage("Quit",
					"确定退出？",
					"退出",
					"取消"
					);
#endif
			}

			else if(curscenename.Contains("Test"))
			{
				PopupManager.GetInstance().PopupMessage(
					"QuitTest",
					"确定退出测试？",
					"退出",
					"取消"
					);

				Time.timeScale = 0f;
			}
		}
	}

	void QuitGame(JsonData data)
	{
		if((int)data["result"] == 1)
		{
			Application.Quit();
		}
	}

	void QuitTest(JsonData data)
	{
		Time.timeScale = 1f;
		
		if((int)data["result"] == 1)
		{
			ToAssessmentPage();
		}
	}
}
