/*
 * Variant of the entry dialog where the subject ID and age are typed into input fields and gender
 * is shown as one image. Awake registers the instance. Start loads the sprites, sets the gender
 * image to male and stores "male" if no gender is saved, then clears the age field. Show records
 * the target scene, opens the panel and fills the fields and gender from PlayerPrefs.
 * EditSubjectID, EditAges and ChooseGender each save their value and enable the enter button once
 * SubjectID, gender and age are all saved. EnterPress loads the stored scene without closing the
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

//作用：初步的每个测试中进入游戏的时候初始化一个name的类
public class AssessmentWindowForTest : MonoBehaviour {
    private static AssessmentWindowForTest _instance;

    public GameObject BGPanel;
    public Image GenderImg;
    public InputField AgeInput;
    public InputField SubIDInput;
    public Button enterbtn;
    private Sprite male;
    private Sprite female;
    private Sprite btnnormal;
    private Sprite btnhighlight;
    private Color32 normaltextcolor;
    private Color32 highlightbtncolor;
    private Color32 normalbtncolor;

    private string scenename;
    public static AssessmentWindowForTest GetInstance()
    {
        return _instance;
    }
    void Awake()
    {
        _instance = this;
    }
    // Use this for initialization
    void Start()
    {
        //初始化图片
        male = Global.LoadSprite("Textures/bgmale");
        female = Global.LoadSprite("Textures/bgfemale");
        btnnormal = Global.LoadSprite("Textures/bgcircleframe");
        btnhighlight = Global.LoadSprite("Textures/bgcirclerect");
        //初始化颜色
        normaltextcolor = new Color32(151, 151, 151, 255);
        normalbtncolor = new Color32(236, 236, 236, 255);
        highlightbtncolor = new Color32(255, 105, 80, 255);
        SetOrignalShowGender();
        SetOrignalShowAges();
        //显示一开始的性别年龄初始化
        if (PlayerPrefs.HasKey("SubjectID") && PlayerPrefs.HasKey("AssessTesterGender") && PlayerPrefs.HasKey("AssessTesterAges"))
        {
            enterbtn.interactable = true;
        }
    }
    public void Close()
    {
        BGPanel.SetActive(false);
    }
    public void Show(string sn)
    {
        scenename = sn;
        BGPanel.SetActive(true);
        #region 显示时判断保存值
        if (PlayerPrefs.HasKey("SubjectID"))
        {
            SubIDInput.text = PlayerPrefs.GetString("SubjectID");
        }
        if (PlayerPrefs.HasKey("AssessTesterGender"))
        {
            if (PlayerPrefs.GetString("AssessTesterGender") == "male")
            {
                ChooseGender(1);
            }
            else if (PlayerPrefs.GetString("AssessTesterGender") == "female")
            {
                ChooseGender(2);
            }
        }
        if (PlayerPrefs.HasKey("AssessTesterAges"))
        {
            // Shows the stored age text as saved by EditAges.
            AgeInput.text = PlayerPrefs.GetString("AssessTesterAges") + string.Empty;
        }
        if (PlayerPrefs.HasKey("SubjectID") && PlayerPrefs.HasKey("AssessTesterGender") && PlayerPrefs.HasKey("AssessTesterAges"))
        {
            enterbtn.interactable = true;
        }
        else
        {
            enterbtn.interactable = false;
        }
        #endregion
    }
    public void EnterPress()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(scenename);
    }
    /// <summary>
    /// 1 shows male and 2 shows female; any other value keeps the male image from the reset and
    /// stores nothing new.
    /// </summary>
    public void ChooseGender(int val)
    {
        SetOrignalShowGender();
        if (val == 1)
        {
            GenderImg.sprite = male;
            PlayerPrefs.SetString("AssessTesterGender", "male");
        }
        else if (val == 2)
        {
            GenderImg.sprite = female;
            PlayerPrefs.SetString("AssessTesterGender", "female");
        }
        //进测试按钮的控制
        if (PlayerPrefs.HasKey("SubjectID") && PlayerPrefs.HasKey("AssessTesterGender") && PlayerPrefs.HasKey("AssessTesterAges"))
        {
            enterbtn.interactable = true;
        }
    }
    public void EditSubjectID(string id)
    {
        // Any string, including an empty one, is saved and then counts as present for the button
        // check.
        PlayerPrefs.SetString("SubjectID", id);
        if (PlayerPrefs.HasKey("SubjectID") && PlayerPrefs.HasKey("AssessTesterGender") && PlayerPrefs.HasKey("AssessTesterAges"))
        {
            enterbtn.interactable = true;
        }
    }
    /// <summary>
    /// Because gender defaults to "male" here and Start calls this, the gender key exists after
    /// Start, so the button waits only on SubjectID and age.
    /// </summary>
    private void SetOrignalShowGender()
    {
        GenderImg.sprite = male;
        if (!PlayerPrefs.HasKey("AssessTesterGender"))
        {
            PlayerPrefs.SetString("AssessTesterGender", "male");
        }
    }
    private void SetOrignalShowAges()
    {
        AgeInput.text = string.Empty;
    }
    /// <summary>
    /// Non-integer text is ignored; a parsed value is stored in normal form, so "042" becomes "42"
    /// and is written back to the field.
    /// </summary>
    public void EditAges(string text)
    {
        int age;
        if (!int.TryParse(text, out age))
        {
            return;
        }
        PlayerPrefs.SetString("AssessTesterAges", age.ToString());
        AgeInput.text = PlayerPrefs.GetString("AssessTesterAges") + string.Empty;
        if (PlayerPrefs.HasKey("SubjectID") && PlayerPrefs.HasKey("AssessTesterGender") && PlayerPrefs.HasKey("AssessTesterAges"))
        {
            enterbtn.interactable = true;
        }
    }
}
