/*
 * Two end points, as DrawLine reads them.
 */
using UnityEngine;

//线段：起点和终点
public struct Segment
{
    public Vector2 startpoint;
    public Vector2 endpoint;
}
