// Stand-in for NGUI's UISlicedSprite (the NGUI UI library can't be had here): a sprite cut into nine
// parts by its inner rect, so that it can be resized without stretching its borders.
using UnityEngine;

public class UISlicedSprite : UISprite
{
	[SerializeField] bool mFillCenter = true;

	// The sprite's inner rect in texture coordinates (0..1); equal to mOuterUV when it is not sliced.
	protected Rect mInnerUV;

	public bool fillCenter
	{
		get
		{
			return mFillCenter;
		}
		set
		{
			if (mFillCenter != value)
			{
				mFillCenter = value;
				MarkAsChanged();
			}
		}
	}

	protected override void UpdateUVs()
	{
		base.UpdateUVs();
		Texture tex = mainTexture;
		mInnerUV = (mSprite != null && tex != null) ? ToTexCoords(mSprite.inner, tex) : mOuterUV;
	}

	// Nine quads: the corners keep their size in pixels, the sides and the centre stretch.
	public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
		if (mOuterUV == mInnerUV)
		{
			base.OnFill(verts, uvs, cols);
			return;
		}

		// Column edges x from 0 to 1 and row edges y from 0 down to -1, in widget units.
		Vector2[] v = new Vector2[4];
		Vector2[] u = new Vector2[4];
		v[0] = Vector2.zero;
		v[1] = Vector2.zero;
		v[2] = new Vector2(1f, -1f);
		v[3] = new Vector2(1f, -1f);

		Texture tex = mainTexture;

		if (tex != null)
		{
			Vector3 scale = cachedTransform.localScale;
			float px = atlas.pixelSize;
			float left = (mInnerUV.xMin - mOuterUV.xMin) * tex.width * px / scale.x;
			float right = (mOuterUV.xMax - mInnerUV.xMax) * tex.width * px / scale.x;
			float top = (mOuterUV.yMax - mInnerUV.yMax) * tex.height * px / scale.y;
			float bottom = (mInnerUV.yMin - mOuterUV.yMin) * tex.height * px / scale.y;

			v[1] = new Vector2(left, -top);
			v[2] = new Vector2(Mathf.Max(left, 1f - right), Mathf.Min(-top, bottom - 1f));
			v[3] = new Vector2(Mathf.Max(left + right, 1f), Mathf.Min(-(top + bottom), -1f));

			u[0] = new Vector2(mOuterUV.xMin, mOuterUV.yMax);
			u[1] = new Vector2(mInnerUV.xMin, mInnerUV.yMax);
			u[2] = new Vector2(mInnerUV.xMax, mInnerUV.yMin);
			u[3] = new Vector2(mOuterUV.xMax, mOuterUV.yMin);
		}

		Color32 col = atlas.premultipliedAlpha ? NGUITools.ApplyPMA(color) : color;

		for (int x = 0; x < 3; ++x)
		{
			int x2 = x + 1;

			for (int y = 0; y < 3; ++y)
			{
				if (!mFillCenter && x == 1 && y == 1) continue;

				int y2 = y + 1;

				verts.Add(new Vector3(v[x2].x, v[y].y, 0f));
				verts.Add(new Vector3(v[x2].x, v[y2].y, 0f));
				verts.Add(new Vector3(v[x].x, v[y2].y, 0f));
				verts.Add(new Vector3(v[x].x, v[y].y, 0f));

				uvs.Add(new Vector2(u[x2].x, u[y].y));
				uvs.Add(new Vector2(u[x2].x, u[y2].y));
				uvs.Add(new Vector2(u[x].x, u[y2].y));
				uvs.Add(new Vector2(u[x].x, u[y].y));

				cols.Add(col);
				cols.Add(col);
				cols.Add(col);
				cols.Add(col);
			}
		}
	}
}
