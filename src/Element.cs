/*
 * Plain data holder for one visual item: its transform, sprite, color, rect, position, rotation,
 * scale and order value, all hidden from the Inspector.
 */
using UnityEngine;

public class Element
{
	[HideInInspector]
	public RectTransform tran;
	[HideInInspector]
	public Sprite picture;
	[HideInInspector]
	public Color color;
	[HideInInspector]
	public Rect rect;
	[HideInInspector]
	public Vector2 position;
	[HideInInspector]
	public Vector3 rotation;
	[HideInInspector]
	public Vector3 scale;
	[HideInInspector]
	public int order;
}
