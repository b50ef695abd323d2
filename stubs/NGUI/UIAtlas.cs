// Stand-in for NGUI's UIAtlas (the NGUI UI library can't be had here): a texture and the named
// sprites cut out of it (rects in pixels, top-left origin, as NGUI's atlases keep them).
using UnityEngine;
using System.Collections.Generic;

public class UIAtlas : MonoBehaviour
{
	public class Sprite
	{
		public string name;
		public Rect outer;
		public Rect inner;
	}

	public float pixelSize = 1f;
	public bool premultipliedAlpha = false;
	public Texture texture;
	public List<Sprite> spriteList = new List<Sprite>();

	public Sprite GetSprite(string name)
	{
		for (int i = 0; i < spriteList.Count; ++i)
		{
			if (spriteList[i].name == name) return spriteList[i];
		}
		return null;
	}
}
