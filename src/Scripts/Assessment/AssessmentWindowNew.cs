/*
 * Collects the tester's gender and age in PlayerPrefs before an assessment scene is loaded. Awake
 * registers the component as a static instance, so other code can reach it through GetInstance and
 * call Show with the scene to open. Show reopens the panel, restores the saved gender and turns
 * the enter button on only when both a gender and an age are stored. ChooseGender and EditAges
 * write the choices as the user makes them, and EnterPress loads the scene name that Show stored.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using  UnityEngine.SceneManagement;
public class AssessmentWindowNew : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so it stays null until an instance has awoken; if several instances exist, the
	/// one that woke last wins.
	/// </summary>
	private static  AssessmentWindowNew _instance;
	public GameObject BGPanel;
	public Image GenderMale,GenderFemale;
	//年龄选择
	public  RectTransform ageselecter;
	Sprite btnnormal,btnhighlight;
	Color32 normaltextcolor,highlightbtncolor,normalbtncolor;

	public Button enterbtn;

	string scenename;

	public Sprite malelight,malefade,femalelight,femalefade;

	public static AssessmentWindowNew GetInstance()
	{
		return _instance;
	}


	void Awake()
	{
		_instance=this;
	}

    void Start()
    {
    	btnnormal=Global.LoadSprite("Assessment/bgcircleframe");
    	btnhighlight=Global.LoadSprite("Assessment/bgcirclerect");
    	normaltextcolor=new Color32(151,151,151,255);
    	normalbtncolor=new Color32(236,236,236,255);
    	highlightbtncolor=new Color32(255,105,80,255);

    	// Restores the saved gender, or falls back to male (1) when none is stored; a stored value
    	// other than male or female leaves the sprites as they are.
    	if(PlayerPrefs.HasKey("AssessTesterGender"))
		{
			if(PlayerPrefs.GetString("AssessTesterGender")=="male")
			{
				ChooseGender(1);
			}
			else if(PlayerPrefs.GetString("AssessTesterGender")=="female")
			{
				ChooseGender(2);
			}
		}
		else
		{
			ChooseGender(1);
		}

		// Turns the button on only when both keys exist; otherwise it keeps the state it already
		// had.
		if(PlayerPrefs.HasKey("AssessTesterGender")&&PlayerPrefs.HasKey("AssessTesterAges"))
		{
			enterbtn.interactable=true;
		}	

    }

    public void Close()
    {
    	BGPanel.SetActive(false);
    }

    public void Show(string sn)
    {
    	scenename=sn;
       BGPanel.SetActive(true);
       	// Gender is restored again here because Show can run many times after Start, and the user
       	// may have changed the stored values in between.
       	if(PlayerPrefs.HasKey("AssessTesterGender"))
		{
			if(PlayerPrefs.GetString("AssessTesterGender")=="male")
			{
				ChooseGender(1);
			}
			else if(PlayerPrefs.GetString("AssessTesterGender")=="female")
			{
				ChooseGender(2);
			}
		}
		else
		{
			ChooseGender(1);
		}

		// Unlike Start, this also turns the button off when the age is missing, so a reopened
		// panel cannot enter without an age.
		if(PlayerPrefs.HasKey("AssessTesterGender")&&PlayerPrefs.HasKey("AssessTesterAges"))
		{
			enterbtn.interactable=true;
		}
		else
		{
			enterbtn.interactable=false;
		}	
    }

    public void EnterPress()
    {
    	UnityEngine.SceneManagement.SceneManager.LoadScene(scenename);
    }
		//选择性别
	public void ChooseGender(int val)
	{
		// Male is selected and saved first, so a value other than 1 or 2 ends with male selected
		// and stored.
		SetOrignalShowGender();
		if(val==1)
		{
			GenderMale.sprite=malelight;
			GenderFemale.sprite=femalefade;
			PlayerPrefs.SetString("AssessTesterGender","male");
		}
		else if(val==2)
		{
			GenderMale.sprite=malefade;
			GenderFemale.sprite=femalelight;
			PlayerPrefs.SetString("AssessTesterGender","female");
		}
			if(PlayerPrefs.HasKey("AssessTesterGender")&&PlayerPrefs.HasKey("AssessTesterAges"))
		{
			enterbtn.interactable=true;
		}

	}

	void SetOrignalShowGender()
	{
		this.GenderMale.sprite=malelight;
		this.GenderFemale.sprite=femalefade;
		PlayerPrefs.SetString("AssessTesterGender","male");
	}

	void SetOrignalShowAges()
	{

	}
	//编辑年龄
	public void EditAges(string text)
	{
		int age;
		// Text that is not a number is ignored, and any age saved earlier stays in place.
		if(!int.TryParse(text,out age))
		{
			return;
		}
		PlayerPrefs.SetInt("AssessTesterAges",age);
		// This check also needs a SubjectID key, so entering an age alone enables the button only
		// when that key is already stored.
		if(PlayerPrefs.HasKey("SubjectID")&&PlayerPrefs.HasKey("AssessTesterGender")&&PlayerPrefs.HasKey("AssessTesterAges"))
		{
			enterbtn.interactable=true;
		}


	}
}
