// Stand-in for NGUI's UIWidget (the NGUI UI library can't be had here): the base of sprites and
// labels. It keeps colour, depth and pivot, and refills its geometry (OnFill) when marked as
// changed and it has a texture to draw from; there is no renderer to hand the geometry to.
using UnityEngine;

public abstract class UIWidget : MonoBehaviour
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	[SerializeField] Color mColor = Color.white;
	[SerializeField] Pivot mPivot = Pivot.Center;
	[SerializeField] int mDepth = 0;

	protected bool mChanged = true;
	Transform mTrans;

	BetterList<Vector3> mVerts = new BetterList<Vector3>();
	BetterList<Vector2> mUVs = new BetterList<Vector2>();
	BetterList<Color32> mCols = new BetterList<Color32>();

	public Color color
	{
		get
		{
			return mColor;
		}
		set
		{
			mColor = value;
			MarkAsChanged();
		}
	}

	public float alpha
	{
		get
		{
			return mColor.a;
		}
		set
		{
			Color c = mColor;
			c.a = value;
			color = c;
		}
	}

	public int depth
	{
		get
		{
			return mDepth;
		}
		set
		{
			if (mDepth != value)
			{
				mDepth = value;
				MarkAsChanged();
			}
		}
	}

	/// <summary>
	/// The pivot is stored only; unlike NGUI, the geometry is never offset by it.
	/// </summary>
	public Pivot pivot
	{
		get
		{
			return mPivot;
		}
		set
		{
			if (mPivot != value)
			{
				mPivot = value;
				MarkAsChanged();
			}
		}
	}

	public Transform cachedTransform
	{
		get
		{
			if (mTrans == null) mTrans = transform;
			return mTrans;
		}
	}

	// The texture the widget draws from (none for the base widget).
	public virtual Texture mainTexture
	{
		get
		{
			return null;
		}
	}

	public void MarkAsChanged()
	{
		mChanged = true;
	}

	// Rebuilds the geometry once after a change.
	public virtual void Update()
	{
		if (mChanged && mainTexture != null)
		{
			mChanged = false;
			mVerts.Clear();
			mUVs.Clear();
			mCols.Clear();
			OnFill(mVerts, mUVs, mCols);
		}
	}

	// Widgets with a texture add their quads here (4 vertices each).
	public virtual void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
	}
}
