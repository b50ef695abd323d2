// Stand-in for NGUI's UISprite (the NGUI UI library can't be had here): a widget showing one named
// sprite of an atlas. It looks the sprite up when the atlas or the name changes, keeps its rect in
// texture coordinates and fills one quad.
using UnityEngine;

public class UISprite : UIWidget
{
	public enum Type
	{
		Simple,
		Sliced,
		Tiled,
		Filled,
	}

	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName = string.Empty;
	[SerializeField] Type mType = Type.Simple;

	// The atlas sprite in use and its outer rect in texture coordinates (0..1).
	protected UIAtlas.Sprite mSprite;
	protected Rect mOuterUV;
	bool mSpriteSet = false;

	public UIAtlas atlas
	{
		get
		{
			return mAtlas;
		}
		set
		{
			if (mAtlas != value)
			{
				mAtlas = value;
				mSpriteSet = false;
				GetAtlasSprite();
			}
		}
	}

	public string spriteName
	{
		get
		{
			return mSpriteName;
		}
		set
		{
			if (mSpriteName != value)
			{
				mSpriteName = value;
				mSpriteSet = false;
				GetAtlasSprite();
			}
		}
	}

	public virtual Type type
	{
		get
		{
			return mType;
		}
		set
		{
			if (mType != value)
			{
				mType = value;
				MarkAsChanged();
			}
		}
	}

	public override Texture mainTexture
	{
		get
		{
			return (mAtlas != null) ? mAtlas.texture : null;
		}
	}

	// The atlas' sprite of this name (null when the atlas has none of it).
	public UIAtlas.Sprite GetAtlasSprite()
	{
		if (!mSpriteSet)
		{
			mSpriteSet = true;
			mSprite = (mAtlas != null) ? mAtlas.GetSprite(mSpriteName) : null;
			UpdateUVs();
			MarkAsChanged();
		}
		return mSprite;
	}

	// Size of the atlas texture in pixels.
	public Vector2 GetTextureDimensions()
	{
		Texture tex = mainTexture;
		return (tex != null) ? new Vector2(tex.width, tex.height) : Vector2.zero;
	}

	// Scales the widget to the sprite's size in pixels.
	public void MakePixelPerfect()
	{
		UIAtlas.Sprite sprite = GetAtlasSprite();

		if (sprite != null)
		{
			Vector3 scale = cachedTransform.localScale;
			scale.x = Mathf.RoundToInt(sprite.outer.width * mAtlas.pixelSize);
			scale.y = Mathf.RoundToInt(sprite.outer.height * mAtlas.pixelSize);
			scale.z = 1f;
			cachedTransform.localScale = scale;
		}
	}

	public override void Update()
	{
		GetAtlasSprite();
		base.Update();
	}

	protected virtual void UpdateUVs()
	{
		Texture tex = mainTexture;
		mOuterUV = (mSprite != null && tex != null) ? ToTexCoords(mSprite.outer, tex) : new Rect(0f, 0f, 0f, 0f);
	}

	// A pixel rect (top-left origin) as texture coordinates (bottom-left origin, 0..1).
	protected static Rect ToTexCoords(Rect rect, Texture tex)
	{
		float width = tex.width;
		float height = tex.height;
		return new Rect(rect.xMin / width, 1f - rect.yMax / height, rect.width / width, rect.height / height);
	}

	public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
		verts.Add(new Vector3(1f, 0f, 0f));
		verts.Add(new Vector3(1f, -1f, 0f));
		verts.Add(new Vector3(0f, -1f, 0f));
		verts.Add(new Vector3(0f, 0f, 0f));

		uvs.Add(new Vector2(mOuterUV.xMax, mOuterUV.yMax));
		uvs.Add(new Vector2(mOuterUV.xMax, mOuterUV.yMin));
		uvs.Add(new Vector2(mOuterUV.xMin, mOuterUV.yMin));
		uvs.Add(new Vector2(mOuterUV.xMin, mOuterUV.yMax));

		Color32 col = mAtlas.premultipliedAlpha ? NGUITools.ApplyPMA(color) : color;
		cols.Add(col);
		cols.Add(col);
		cols.Add(col);
		cols.Add(col);
	}
}
