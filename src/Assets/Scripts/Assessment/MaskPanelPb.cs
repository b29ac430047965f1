/*
 * Stretches this panel's anchors to the normalized box in an element's rect, re-expresses that
 * rect relative to the new box, and passes it on to pb.
 */
using UnityEngine;

public class MaskPanelPb : MonoBehaviour
{
	public PanelPB pb;

	public void SetShow(Element ele)
	{
		RectTransform rt = GetComponent<RectTransform>();
		rt.anchorMax = new Vector2(ele.rect.width, ele.rect.height);
		rt.anchorMin = new Vector2(ele.rect.x, ele.rect.y);
		// With x and y at 0.2 and width and height at 0.6, the rect becomes -0.5, -0.5, 2, 2.
		ele.rect = new Rect((0f - ele.rect.x) / (ele.rect.width - ele.rect.x), (0f - ele.rect.y) / (ele.rect.height - ele.rect.y), 1f + (1f - ele.rect.width) / (ele.rect.width - ele.rect.x), 1f + (1f - ele.rect.height) / (ele.rect.height - ele.rect.y));
		pb.SetShow(ele);
	}
}
