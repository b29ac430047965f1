/*
 * Fills one item from a JSON record with an icon sprite loaded under "Assessment/" and two labels,
 * or hides the data panel when the record is null. Pressed and Release give both labels and the go
 * image one shared tint.
 */
using UnityEngine.UI;
using UnityEngine;

public class FreeItemUIForAssessment : FreeItemUI {
    public Image testicon;
    public Text name1;
    public Text name2;

    public Image goimg;

    /// <summary>
    /// The record must hold icon, name1 and name2 keys. The index is stored even when data is null.
    /// </summary>
    public override void SetData(LitJson.JsonData data, int index) {
        if (data != null) {
            if (!datapanel.activeSelf) {
                datapanel.SetActive(true);
            }

            testicon.sprite = Global.LoadSprite("Assessment/" + data["icon"].ToString());
            name1.text = data["name1"].ToString();
            name2.text = data["name2"].ToString();

            // Any icon other than these two is reset to white, clearing a tint left by an earlier
            // call.
            if (data["icon"].ToString() == "abgsmallpot") {
                testicon.color = Color.yellow;
            } else if (data["icon"].ToString() == "rvp3") {
                testicon.color = new Color32(52, 171, 71, 255);
            } else {
                testicon.color = Color.white;
            }
        } else {
            if (datapanel.activeSelf) {
                datapanel.SetActive(false);
            }
        }

        textindex = index;
    }

    public void Pressed() {
        name1.color = new Color32(44, 227, 229, 255);
        name2.color = new Color32(44, 227, 229, 255);
        goimg.color = new Color32(44, 227, 229, 255);
    }

    public void Release() {
        name1.color = new Color32(30, 99, 103, 255);
        name2.color = new Color32(30, 99, 103, 255);
        goimg.color = new Color32(30, 99, 103, 255);
    }
}
