/*
 * Two texture property names for TextureScroller, each paired with a Vector2 offset and speed.
 */
using UnityEngine;
using System;

public partial class TextureScroller : MonoBehaviour
{
	public string TextureName1 = "_MainTex";
	public Vector2 offset1;
	public Vector2 speed1;
	public string TextureName2 = "_BumpMap";
	public Vector2 offset2;
	public Vector2 speed2;
}
