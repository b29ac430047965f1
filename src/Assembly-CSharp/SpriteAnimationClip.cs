/*
 * Holds the ordered sprites that SpriteAnimation shows as frames.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpriteAnimationClip : MonoBehaviour
{
	public List<Sprite> Sprites;
}
