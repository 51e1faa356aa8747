/*
 * Scrolls two named textures on this object's material each frame by adding a per-frame speed to
 * each texture's offset.
 */
using UnityEngine;
using System;

[Serializable]
public partial class TextureScroller : MonoBehaviour
{
	public virtual void Start ()
	{
	}

	public virtual void Update ()
	{
		// The offset is applied before it is advanced, so each increment shows on the next frame.
		renderer.material.SetTextureOffset(TextureName1, offset1);
		offset1 += speed1;
		renderer.material.SetTextureOffset(TextureName2, offset2);
		offset2 += speed2;
		
		// Subtracting 1 keeps repeating textures looking the same, e.g. 1.02 becomes 0.02.
		if(offset1.x > 1) 	offset1.x -=1;
		if(offset1.y > 1) 	offset1.y -=1;
		
		if(offset2.x > 1) 	offset2.x -=1;
		if(offset2.y > 1) 	offset2.y -=1;
	}
}
