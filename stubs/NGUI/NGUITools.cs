// Stand-in for NGUI's NGUITools (the NGUI UI library can't be had here): the one helper the scripts use.
using UnityEngine;

public static class NGUITools
{
	// Premultiplied alpha: the colour channels scaled by the alpha.
	public static Color ApplyPMA(Color c)
	{
		if (c.a != 1f)
		{
			c.r *= c.a;
			c.g *= c.a;
			c.b *= c.a;
		}
		return c;
	}
}
