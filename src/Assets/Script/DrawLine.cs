/*
 * Turns segments into UI lines: each becomes a new child Image of area, anchored at the segment's
 * midpoint, sized to its length in pixels and rotated to its angle. Earlier lines are not removed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//画线面板：每条线段显示为area中的一条细长Image，线段坐标以area的宽高为单位（0..1，左下为原点）
public class DrawLine : MonoBehaviour
{
    public Color linecolor = Color.black;
    public float linewidth = 4;

    public void Draw(List<Segment> segs, RectTransform area)
    {
        float w = area.rect.width;
        float h = area.rect.height;
        for (int i = 0; i < segs.Count; i++)
        {
            Vector2 a = segs[i].startpoint;
            Vector2 b = segs[i].endpoint;
            float dx = (b.x - a.x) * w;
            float dy = (b.y - a.y) * h;
            GameObject line = new GameObject("line");
            RectTransform rt = line.AddComponent<RectTransform>();
            rt.SetParent(area, false);
            rt.anchorMin = (a + b) / 2;
            rt.anchorMax = (a + b) / 2;
            rt.anchoredPosition = Vector2.zero;
            // Adding linewidth to the length lets ends overlap at joints; a (0,0) to (1,0) segment
            // in a 200-wide area gives a 204 by 4 rect.
            rt.sizeDelta = new Vector2(Mathf.Sqrt(dx * dx + dy * dy) + linewidth, linewidth);
            rt.eulerAngles = new Vector3(0, 0, Mathf.Atan2(dy, dx) * 180 / Mathf.PI);
            Image img = line.AddComponent<Image>();
            img.color = linecolor;
        }
    }
}
