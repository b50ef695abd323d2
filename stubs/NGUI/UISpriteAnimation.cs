// Stand-in for NGUI's UISpriteAnimation (the NGUI UI library can't be had here): plays the sprites of
// the UISprite's atlas whose names start with namePrefix (in name order), framesPerSecond frames a
// second. An atlas without such sprites counts as one frame, so the timing still holds. Unless it
// loops, it stops after playCount cycles (at least one) and, with disableOnFinish, hides its object.
using UnityEngine;
using System.Collections.Generic;

public class UISpriteAnimation : MonoBehaviour
{
	public int framesPerSecond = 30;
	public bool loop = true;
	public int playCount = 0;
	public bool paused = false;
	public bool disableOnFinish = false;

	[SerializeField] string mPrefix = string.Empty;

	UISprite mSprite;
	UIAtlas mAtlas;
	List<string> mSpriteNames = new List<string>();
	bool mListBuilt = false;
	float mDelta = 0f;
	int mIndex = 0;
	int mCycles = 0;
	bool mActive = true;

	public string namePrefix
	{
		get
		{
			return mPrefix;
		}
		set
		{
			if (mPrefix != value)
			{
				mPrefix = value;
				mListBuilt = false;
			}
		}
	}

	public int currentFrame
	{
		get
		{
			return mIndex;
		}
		set
		{
			mIndex = value;
		}
	}

	public bool isPlaying
	{
		get
		{
			return mActive;
		}
	}

	// Plays again from the first frame.
	public void Reset()
	{
		mActive = true;
		mIndex = 0;
		mDelta = 0f;
		mCycles = 0;
		RebuildSpriteList();
		if (mSpriteNames.Count > 0) mSprite.spriteName = mSpriteNames[0];
	}

	void Update()
	{
		if (!mActive || paused || framesPerSecond <= 0) return;

		RebuildSpriteList();

		mDelta += Time.deltaTime;
		float rate = 1f / framesPerSecond;
		if (mDelta < rate) return;
		mDelta -= rate;

		if (++mIndex >= Mathf.Max(1, mSpriteNames.Count))
		{
			mIndex = 0;

			if (!loop && ++mCycles >= Mathf.Max(1, playCount))
			{
				mActive = false;
				if (disableOnFinish) gameObject.SetActive(false);
				return;
			}
		}

		if (mSpriteNames.Count > 0) mSprite.spriteName = mSpriteNames[mIndex];
	}

	// The frames: sprite names of the current atlas with the prefix, sorted.
	void RebuildSpriteList()
	{
		if (mSprite == null) mSprite = GetComponent<UISprite>();
		UIAtlas atlas = (mSprite != null) ? mSprite.atlas : null;
		if (mListBuilt && atlas == mAtlas) return;

		mListBuilt = true;
		mAtlas = atlas;
		mSpriteNames.Clear();

		if (atlas != null)
		{
			for (int i = 0; i < atlas.spriteList.Count; ++i)
			{
				string name = atlas.spriteList[i].name;
				if (name.StartsWith(mPrefix, System.StringComparison.Ordinal)) mSpriteNames.Add(name);
			}
			mSpriteNames.Sort(string.CompareOrdinal);
		}
	}
}
