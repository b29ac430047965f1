/*
 * Entry dialog that collects a tester's gender and age band before loading a test scene. Awake
 * registers the instance that GetInstance returns. Start loads the normal and highlighted sprites
 * and colours, then resets both choice groups. Show stores the target scene name, opens the panel
 * and replays the saved "AssessTesterGender" and "AssessTesterAges" strings through ChooseGender
 * and ChooseAges, so the saved choice is highlighted again. Each choice writes its PlayerPrefs key
 * and re-checks whether the enter button may be enabled. EnterPress closes the panel and loads the
 * stored scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
//作用：初步的每个测试中进入游戏的时候初始化一个name的类
public class AssessmentWindow : MonoBehaviour {
    /// <summary>
    /// Set in Awake, so it holds whichever instance woke last and is null before any Awake runs.
    /// </summary>
    private static AssessmentWindow _instance;

    public GameObject BGPanel;
    public Image Gender1;
    public Image Gender2;
    public Image Ages1;
    public Image Ages2;
    public Image Ages3;
    public Image Ages4;
    public Image Ages5;
    public Image Ages6;
    public Text ages1;
    public Text ages2;
    public Text ages3;
    public Text ages4;
    public Text ages5;
    public Text ages6;
    public Button enterbtn;
    private Sprite malenormal;
    private Sprite femalenormal;
    private Sprite malehighlight;
    private Sprite femalehighlight;
    private Sprite btnnormal;
    private Sprite btnhighlight;
    private Color32 normaltextcolor;
    private Color32 highlightbtncolor;
    private Color32 normalbtncolor;

    /// <summary>
    /// Set by Show and read by EnterPress, so Show must run before the enter button is pressed.
    /// </summary>
    private string scenename;
    public static AssessmentWindow GetInstance()
    {
        return _instance;
    }
    void Awake()
    {
        _instance = this;
    }
	// Use this for initialization
	void Start ()
    {
        //初始化图片
        malenormal = Global.LoadSprite("Textures/iconmalen");
        femalenormal = Global.LoadSprite("Textures/iconfemalen");
        malehighlight = Global.LoadSprite("Textures/iconmaleh");
        femalehighlight = Global.LoadSprite("Textures/iconfemaleh");
        btnnormal = Global.LoadSprite("Textures/bgcircleframe");
        btnhighlight = Global.LoadSprite("Textures/bgcirclerect");
        //初始化颜色
        normaltextcolor = new Color32(151, 151, 151, 255);
        normalbtncolor = new Color32(236, 236, 236, 255);
        highlightbtncolor=new Color32(255,105,80,255);
        SetOrignalShowGender();
        SetOrignalShowAges();
        //显示一开始的性别年龄初始化
        if(PlayerPrefs.HasKey("SubjectID")&& PlayerPrefs.HasKey("AssessTesterGender")&& PlayerPrefs.HasKey("AssessTesterAges"))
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
        // A stored string other than "male" or "female" matches neither branch and leaves both
        // icons normal.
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
            
            // The stored strings map back to buttons 1 to 6 in the same order ChooseAges writes
            // them.
            if(PlayerPrefs.GetString("AssessTesterAges")=="ages10")
            {
             ChooseAges(1);
            }
            else if(PlayerPrefs.GetString("AssessTesterAges") == "ages00")
            {
                ChooseAges(2);
            }
            else if (PlayerPrefs.GetString("AssessTesterAges") == "ages90")
            {
                ChooseAges(3);
            }
            else if (PlayerPrefs.GetString("AssessTesterAges") == "ages80")
            {
                ChooseAges(4);
            }
            else if (PlayerPrefs.GetString("AssessTesterAges") == "ages70")
            {
                ChooseAges(5);
            }
            else if (PlayerPrefs.GetString("AssessTesterAges") == "ages60")
            {
                ChooseAges(6);
            }
        }
        // Here the button is also disabled when any of SubjectID, gender or ages is missing.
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
        Close();
        UnityEngine.SceneManagement.SceneManager.LoadScene(scenename);
    }
    /// <summary>
    /// 1 is male and 2 is female; any other value leaves both icons normal and stores nothing.
    /// </summary>
    public void ChooseGender(int val)
    {
        SetOrignalShowGender();
        if (val == 1)
        {
            Gender1.sprite = malehighlight;
            PlayerPrefs.SetString("AssessTesterGender", "male");
        }
        else if (val == 2)
        {
            Gender2.sprite = femalehighlight;
            PlayerPrefs.SetString("AssessTesterGender", "female");
        }
        //进测试按钮的控制
        if (PlayerPrefs.HasKey("AssessTesterGender") && PlayerPrefs.HasKey("AssessTesterAges"))
        {
            // This check needs only gender and ages, not SubjectID, and it never disables the
            // button.
            enterbtn.interactable = true;
        }
    }
    private void SetOrignalShowGender()
    {
        Gender1.sprite = malenormal;
        Gender2.sprite = femalenormal;
    }
    /// <summary>
    /// Puts all six age buttons back to the frame sprite and grey colours before one is
    /// highlighted.
    /// </summary>
    private void SetOrignalShowAges()
    {
        Ages1.sprite = btnnormal;
        Ages2.sprite = btnnormal;
        Ages3.sprite = btnnormal;
        Ages4.sprite = btnnormal;
        Ages5.sprite = btnnormal;
        Ages6.sprite = btnnormal;
        Ages1.color = normalbtncolor;
        Ages2.color = normalbtncolor;
        Ages3.color = normalbtncolor;
        Ages4.color = normalbtncolor;
        Ages5.color = normalbtncolor; 
        Ages6.color = normalbtncolor;
        ages1.color = normaltextcolor;
        ages2.color = normaltextcolor;
        ages3.color = normaltextcolor;
        ages4.color = normaltextcolor;
        ages5.color = normaltextcolor;
        ages6.color = normaltextcolor;
    }
    public void ChooseAges(int val)
    {
        SetOrignalShowAges();
        // Buttons 1 to 6 store "ages10", "ages00", "ages90", "ages80", "ages70" and "ages60";
        // other values leave all six reset and store nothing.
        switch (val)
        {
            case 1:
                Ages1.sprite = btnhighlight;
                Ages1.color = highlightbtncolor;
                ages1.color = Color.white;
                PlayerPrefs.SetString("AssessTesterAges", "ages10");
                break;
            case 2:
                Ages2.sprite = btnhighlight;
                Ages2.color = highlightbtncolor;
                ages2.color = Color.white;
                PlayerPrefs.SetString("AssessTesterAges", "ages00");
                break;
            case 3:
                Ages3.sprite = btnhighlight;
                Ages3.color = highlightbtncolor;
                ages3.color = Color.white;
                PlayerPrefs.SetString("AssessTesterAges", "ages90");
                break;
            case 4:
                Ages4.sprite = btnhighlight;
                Ages4.color = highlightbtncolor;
                ages4.color = Color.white;
                PlayerPrefs.SetString("AssessTesterAges", "ages80");
                break;
            case 5:
                Ages5.sprite = btnhighlight;
                Ages5.color = highlightbtncolor;
                ages5.color = Color.white;
                PlayerPrefs.SetString("AssessTesterAges", "ages70");
                break;
            case 6:
                Ages6.sprite = btnhighlight;
                Ages6.color = highlightbtncolor;
                ages6.color = Color.white;
                PlayerPrefs.SetString("AssessTesterAges", "ages60");
                break;
        }
        // Unlike ChooseGender, this check also requires SubjectID.
        if (PlayerPrefs.HasKey("SubjectID") && PlayerPrefs.HasKey("AssessTesterGender") && PlayerPrefs.HasKey("AssessTesterAges"))
        {
            enterbtn.interactable = true;
        }
    }
}
