/*
 * Applies an Element's sprite, tint, scale, anchors, position and rotation to this object's Image
 * and RectTransform, and stores the RectTransform back on the Element.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelPB : MonoBehaviour
{
    public Element element;
    
    public void SetShow(Element ele)
    {
        element= ele;
        Image panelimg = GetComponent<Image>();
        panelimg.sprite = element.picture;
        panelimg.color = element.color;
        RectTransform rt = GetComponent<RectTransform>();
        element.tran = rt;
        rt.localScale = element.scale;
        // rect holds the minimum anchor in x,y and the maximum in width,height. A reversed pair is
        // swapped into order and that axis mirrored instead. Example: x 0.8 and width 0.2 become
        // anchors 0.2 to 0.8 with scale.x negated.
        if (element.rect.x > element.rect.width)
        {
            float a = element.rect.x;
            element.rect.x = element.rect.width;
            element.rect.width = a;
            rt.localScale = new Vector3(-rt.localScale.x, rt.localScale.y, rt.localScale.z);
        }
        if (element.rect.y > element.rect.height)
        {
            float b = element.rect.y;
            element.rect.y = element.rect.height;
            element.rect.height = b;
            rt.localScale = new Vector3(rt.localScale.x, -rt.localScale.y, rt.localScale.z);
        }
        rt.anchorMin = new Vector2(element.rect.x ,element.rect.y );
        rt.anchorMax = new Vector2(element.rect.width, element.rect.height );
        rt.anchoredPosition = element.position;
        rt.eulerAngles = element.rotation;
    }
}
