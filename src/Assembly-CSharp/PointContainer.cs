/*
 * Builds a centred horizontal row of indicator dots under tran, one per page, and colours one of
 * them as selected. Init must run before SelectPoint, because it sizes tran in dp-converted units
 * relative to parenttran and fills the points array.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

// 动态创建点或小方块容器
public class PointContainer : MonoBehaviour
{
	private Image[] points;
	public Image prefab;
	public RectTransform tran;
	public RectTransform parenttran;

	public void Init(int count)
	{
		// Gives tran a band one dot high (6 dp) that starts one dot height above the bottom of
		// parenttran, and a width of 11 dp per dot plus 6 dp, centred.
		float heightrate = Global.dp2px(6) / parenttran.rect.height;
		float widthrate = (count * Global.dp2px(11) + Global.dp2px(6)) / parenttran.rect.width;
		tran.anchorMax = new Vector2(0.5f + widthrate / 2, heightrate * 2);
		tran.anchorMin = new Vector2(0.5f - widthrate / 2, heightrate);
		points = new Image[count];
		for (int i = 0; i < count; i++)
		{
			points[i] = UnityEngine.Object.Instantiate(prefab);
			points[i].transform.SetParent(tran);
			// Each dot takes an equal slice of tran's width: with count 4, dot 1 spans 0.25 to
			// 0.5.
			points[i].rectTransform.anchorMin = new Vector2(i * 1f / count, 0);
			points[i].rectTransform.anchorMax = new Vector2((i + 1f) / count, 1);
			points[i].preserveAspect = true;
			points[i].rectTransform.offsetMax = Vector2.zero;
			points[i].rectTransform.offsetMin = Vector2.zero;
			points[i].rectTransform.localScale = Vector3.one;
			points[i].sprite = Global.LoadSprite("Textures/iconloop");
		}
		SelectPoint(0);
	}

	/// <summary>
	/// All dots turn grey, then the chosen one turns orange-red; an index outside 0..count-1
	/// throws.
	/// </summary>
	public void SelectPoint(int index)
	{
		for (int i = 0; i < points.Length; i++)
		{
			points[i].color = new Color32(216, 216, 216, 255);
		}
		points[index].color = new Color32(255, 105, 80, 255);
	}
}
