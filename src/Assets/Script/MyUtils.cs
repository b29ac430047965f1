/*
 * Compares and merges line figures given as Segment lists, matching every coordinate to within
 * 0.01. IsFrameSame checks containment both ways through SameSegment and SamePoint. CalculateFrame
 * joins collinear pieces, using the perpendicular offset from Cross and the projection from Along,
 * both measured against the segment being grown.
 */
using System.Collections.Generic;
using UnityEngine;

public static class MyUtils
{
    //两组线段是否相同，不计顺序和方向
    public static bool IsFrameSame(List<Segment> a, List<Segment> b)
    {
        // Containment ignores counts, so a list holding one segment twice matches a list holding
        // it once.
        return Contains(a, b) && Contains(b, a);
    }

    static bool Contains(List<Segment> all, List<Segment> part)
    {
        for (int i = 0; i < part.Count; i++)
        {
            bool found = false;
            for (int j = 0; j < all.Count && !found; j++)
            {
                found = SameSegment(all[j], part[i]);
            }
            if (!found)
            {
                return false;
            }
        }
        return true;
    }

    static bool SameSegment(Segment s, Segment t)
    {
        return (SamePoint(s.startpoint, t.startpoint) && SamePoint(s.endpoint, t.endpoint))
            || (SamePoint(s.startpoint, t.endpoint) && SamePoint(s.endpoint, t.startpoint));
    }

    static bool SamePoint(Vector2 p, Vector2 q)
    {
        // The tolerance is per axis, which makes a square of side 0.02 rather than a distance.
        return Mathf.Abs(p.x - q.x) < 0.01f && Mathf.Abs(p.y - q.y) < 0.01f;
    }

    //外框和其中的矩形（各4条边）合成一个图形：同一直线上重叠或相接的线段合并为一条
    public static List<Segment> CalculateFrame(List<List<Segment>> frames)
    {
        List<Segment> all = new List<Segment>();
        for (int i = 0; i < frames.Count; i++)
        {
            for (int j = 0; j < frames[i].Count; j++)
            {
                // Zero-length pieces are dropped here, which also keeps Cross and Along from
                // dividing by a length under 0.01.
                if (!SamePoint(frames[i][j].startpoint, frames[i][j].endpoint))
                {
                    all.Add(frames[i][j]);
                }
            }
        }
        List<Segment> result = new List<Segment>();
        bool[] used = new bool[all.Count];
        for (int i = 0; i < all.Count; i++)
        {
            if (used[i])
            {
                continue;
            }
            used[i] = true;
            Segment merged = all[i];
            bool grown = true;
            // The scan repeats after any growth, because a piece that lay beyond the ends may
            // touch once the segment has been lengthened.
            while (grown)
            {
                grown = false;
                for (int j = 0; j < all.Count; j++)
                {
                    if (used[j] || !Collinear(merged, all[j]))
                    {
                        continue;
                    }
                    float a = Along(merged, all[j].startpoint), b = Along(merged, all[j].endpoint), length = Along(merged, merged.endpoint);
                    // Pieces whose projection lies wholly before the start or past the end, by
                    // more than 0.01, are left for another segment, while touching ones join.
                    // Example: merged (0,0)-(0.5,0) and piece (1,0)-(0.5,0) give a=1, b=0.5 and
                    // length 0.5, so the piece joins and the end moves to (1,0).
                    if (Mathf.Max(a, b) < -0.01f || Mathf.Min(a, b) > length + 0.01f)
                    {
                        continue;
                    }
                    used[j] = true;
                    grown = true;
                    // low and high order the piece's ends along merged's direction, so the start
                    // only moves backward and the end only moves forward, keeping the direction.
                    Vector2 low = a < b ? all[j].startpoint : all[j].endpoint;
                    Vector2 high = a < b ? all[j].endpoint : all[j].startpoint;
                    if (Mathf.Max(a, b) > length)
                    {
                        merged.endpoint = high;
                    }
                    if (Mathf.Min(a, b) < 0)
                    {
                        merged.startpoint = low;
                    }
                }
            }
            result.Add(merged);
        }
        return result;
    }

    //t的两端都在s所在直线上
    static bool Collinear(Segment s, Segment t)
    {
        return Mathf.Abs(Cross(s, t.startpoint)) < 0.01f && Mathf.Abs(Cross(s, t.endpoint)) < 0.01f;
    }

    static float Cross(Segment s, Vector2 p)
    {
        Vector2 d = s.endpoint - s.startpoint, e = p - s.startpoint;
        // This is the signed distance of p from the line through s, positive on the left of
        // start-to-end.
        return (d.x * e.y - d.y * e.x) / Vector2.Distance(s.startpoint, s.endpoint);
    }

    //p在s方向上距s起点的长度
    static float Along(Segment s, Vector2 p)
    {
        Vector2 d = s.endpoint - s.startpoint, e = p - s.startpoint;
        return (d.x * e.x + d.y * e.y) / Vector2.Distance(s.startpoint, s.endpoint);
    }
}
