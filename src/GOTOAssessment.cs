/*
 * Gates entry to the assessment page. If PlayerPrefs holds AgreementState 1, it goes straight
 * there; otherwise it shows the agreement window and waits until Choose receives 1, then stores
 * that consent and navigates.
 */
using UnityEngine;
using System.Collections;

public class GOTOAssessment : MonoBehaviour {
	
	public GameObject window;
	int choosed;
	// Use this for initialization
	void Start () {
		// 进入测评场景，先检查是否已经阅读过隐私协议
		if(PlayerPrefs.HasKey("AgreementState"))
		{
			if(PlayerPrefs.GetInt("AgreementState")==1)
			{
				SceneManager.GetInstance().ToAssessmentPage();
			}else{
				StartCoroutine(ShowEnsureWindow());
			}
		}else{
			StartCoroutine(ShowEnsureWindow());
		}
	}
	
	public void Choose(int val)
	{
		choosed=val;
	}
	
	// 协议展示窗口
	IEnumerator ShowEnsureWindow()
	{
		window.SetActive(true);
		choosed=-1;
		
		// Any other value keeps it waiting; the window is not hidden here.
		while(choosed!=1)
		{
			yield return null;
		}
		
		PlayerPrefs.SetInt("AgreementState",1);//同意
		SceneManager.GetInstance().ToAssessmentPage();
	}
	
	
	public void ToAgreementUrl()
	{
		// Opens the privacy policy page in an external browser.
		Application.OpenURL("http://www.assessment-vendor.example/privacy-policy");
	}
}
