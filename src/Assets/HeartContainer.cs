/*
 * Shows a health value as a row of heart images, built under this object on the first
 * SetPhysicalShow call; each call then gives the first val hearts the filled sprite and the rest
 * the empty one.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeartContainer : MonoBehaviour
{
	public GameObject heartprefab;
    private GameObject[] hearts;

    int totalhealth = 6;

    string fillheartname = "Textures/iconfillheart";
    string emptyheartname = "Textures/iconemptyheart";

    void InitHearts()
    {   hearts = new GameObject[totalhealth];

        for (int idx = 0; idx < totalhealth; idx++)
        {   hearts[idx] = Instantiate(heartprefab);
            hearts[idx].transform.SetParent(this.transform,false);

            // Each heart spans an equal slice of the parent's width and its full height: with 6
            // hearts, index 2 covers anchors x 0.333 to 0.5.
            hearts[idx].GetComponent<RectTransform>().anchorMax = new Vector2((idx + 1) * 1.0f / totalhealth, 1);
            hearts[idx].GetComponent<RectTransform>().anchorMin = new Vector2(idx * 1.0f / totalhealth, 0);
            
            hearts[idx].GetComponent<Image>().type = Image.Type.Simple;
            hearts[idx].GetComponent<Image>().preserveAspect = true;
        }
    }

    public void SetPhysicalShow(int val)
    {   if (hearts == null)
            InitHearts();

        for (int idx = 0; idx < hearts.Length; idx++)
        {   if (idx < val)
                hearts[idx].GetComponent<Image>().sprite = Global.LoadSprite(fillheartname);
            else
                hearts[idx].GetComponent<Image>().sprite = Global.LoadSprite(emptyheartname);
        }
    }
}
