/*
 * Scrolls a pair of repeating background panels for the current region and keeps that region's
 * sprite name in step on the map and the NPC backdrop. SetEnvironment must run first, because it
 * sets mCurrentTextureWidth. That width sizes both panels, spaces them apart and sets the wrap
 * point that UpdateMovement uses when it slides the panels and any tracked props left.
 * SetRandomEnvironment picks a region other than the current one, applies it and credits the
 * player's score.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Controls the display and behavior of a gameplay environment
/// </summary>
public class EnvironmentUIController : MonoBehaviour 
{
    public const float kXStartPosition = 600.0f;
    public const float kYOffset = -5.0f;
	public GameObject mPropObject;
	/// <summary>
	/// Seconds left until the next prop tick. Start and each tick draw a new value between 1 and 5
	/// seconds, and UpdateMovement counts it down.
	/// </summary>
	private float mGenerateDelay = 0.0f;
	public GameObject mCurrentBGPattern;
	public GameObject mNextBGPattern;
	public GameObject mMapBG;
	/// <summary>
	/// Props still scrolling. UpdateMovement moves each one and drops it from the list once it
	/// passes the same wrap point as the background panels.
	/// </summary>
	private List<GameObject> mGeneratedProps = new List<GameObject>();
	public bool mbPaused;
	public EnvironmentType mCurrentEnvironment;
    /// <summary>
    /// Panel width in local units, shared by SetEnvironment and UpdateMovement. It sizes both
    /// panels, sets the gap between them and gives the wrap threshold of -(width + 95).
    /// </summary>
    private float mCurrentTextureWidth;
    
	/// <summary>
	/// Maps a region to the sprite name used for backgrounds, map art and game-over thumbnails. Any
	/// value without a case falls back to "Forest".
	/// </summary>
	public static string GetEnvironmentNameForType(EnvironmentType inEnvironment)
	{
		switch (inEnvironment)
		{
		case EnvironmentType.Forest:
			{
				return "Forest";
			}
		    	 
		case EnvironmentType.Cave:
			{
				return "Cave";
			}

		case EnvironmentType.Sea:
			{
				return "Sea";
			}

		case EnvironmentType.Castle:
			{
				return "Castle";
			}
		  
		case EnvironmentType.Desert:
			{
				return "Desert";
			}

		case EnvironmentType.Geartown:
			{
				return "Geartown";
			}

		case EnvironmentType.Ghosthouse:
			{
				return "Ghosthouse";
			}

		case EnvironmentType.Snowmountain:
			{
				return "Snowmountain";
			}

		case EnvironmentType.Tokyo:
			{
				return "Tokyo";
			}

		case EnvironmentType.Volcano:
			{
				return "Volcano";
			}

		case EnvironmentType.Dungeon:
			{
				return "Dungeon";
			}
		}
		return "Forest";
	}

    /// <summary>
    /// Inverse of GetEnvironmentNameForType. string.Equals compares ordinally and case-sensitively,
    /// so "forest" or any unknown name yields Forest, and a null name throws
    /// NullReferenceException.
    /// </summary>
    public static EnvironmentType GetEnvironmentTypeForName(string inName)
    {
        if (inName.Equals("Forest")) return EnvironmentType.Forest;
        if (inName.Equals("Cave")) return EnvironmentType.Cave;
        if (inName.Equals("Sea")) return EnvironmentType.Sea;
        if (inName.Equals("Castle")) return EnvironmentType.Castle;
        if (inName.Equals("Desert")) return EnvironmentType.Desert;
        if (inName.Equals("Geartown")) return EnvironmentType.Geartown;
        if (inName.Equals("Ghosthouse")) return EnvironmentType.Ghosthouse;
        if (inName.Equals("Snowmountain")) return EnvironmentType.Snowmountain;
        if (inName.Equals("Tokyo")) return EnvironmentType.Tokyo;
        if (inName.Equals("Volcano")) return EnvironmentType.Volcano;
        if (inName.Equals("Dungeon")) return EnvironmentType.Dungeon;
        return EnvironmentType.Forest;
    }

	public static string GetEnvironmentDescriptionForType(EnvironmentType inEnvironment)
	{
		switch (inEnvironment)
		{
		case EnvironmentType.Forest:
			{
                return "It's all like, woody and stuff.";
			}
			
		case EnvironmentType.Cave:
			{
                return "A dark and dank cave.";
			}
			
		case EnvironmentType.Sea:
			{
                return "Under DA SEEEEAAAAAA.";
			}
			
		case EnvironmentType.Castle:
			{
                return "A castle-y castle of castleness.";
			}
			
		case EnvironmentType.Desert:
			{
                return "A far off desert, don't forget that water.";
			}
			
		case EnvironmentType.Geartown:
			{
                return "A whimsical town in the far west.";
			}
			
		case EnvironmentType.Ghosthouse:
			{
                return "This place is 2spooky4me.";
			}
			
		case EnvironmentType.Snowmountain:
			{
                return "Snowboards are optional.";
			}
			
		case EnvironmentType.Tokyo:
			{
                return "A huge city in Japan.";
			}
			
		case EnvironmentType.Volcano:
			{
                return "I keep taking off layers but I'm still hot.";
			}
			
		case EnvironmentType.Dungeon:
			{
				return "A dungeon. Caution: May contain dragons.";
			}
		}
		return "Forest";
	}

	// Use this for initialization
	void Start () 
	{
		mGenerateDelay = Random.Range(1.0f, 5.0f);
	}

	public void SetRandomEnvironment()
	{
		// The integer overload of Random.Range excludes its upper bound, so indices 0 through 9
		// are drawn. The loop redraws until the index differs from the current region.
		int environmentIndex = Random.Range(0, 10);
		
		while (((int)mCurrentEnvironment) == environmentIndex)
		{
			environmentIndex = Random.Range(0, 10);
		}

        SetEnvironment((EnvironmentType)environmentIndex);
        // The raw index is logged as reached, and the game-over screen later turns these indices
        // back into thumbnails.
        Player.GetInstance().mScore.regionsReached.Add(environmentIndex);
        Player.GetInstance().mScore.score += Player.kRegionScoreModifier;
	}

	public void SetEnvironment(EnvironmentType inEnvironmentType)
	{
		mCurrentEnvironment = inEnvironmentType;

		string environmentName = GetEnvironmentNameForType(inEnvironmentType);
		
		mCurrentBGPattern.GetComponent<UISprite>().spriteName = environmentName;
	    mCurrentBGPattern.GetComponent<UISprite>().Update();
		mNextBGPattern.GetComponent<UISprite>().spriteName = environmentName;
	    mNextBGPattern.GetComponent<UISprite>().Update();

		Vector2 textureDimensions = mNextBGPattern.GetComponent<UISprite>().GetTextureDimensions();
		
        // The width is truncated to a whole number and doubled when under 1000. For example, 512
        // becomes 1024, while 1200 stays 1200.
        mCurrentTextureWidth = (int)textureDimensions.x;
		// The current panel starts at x = -95 and the next sits one width to its right, so with
		// width 1024 the pair spans -95 to 1953 without a gap.
		mCurrentBGPattern.transform.localPosition = new Vector3(-95.0f, 0.0f, -1.0f);

	    if (mCurrentTextureWidth < 1000.0f)
	    {
            mCurrentTextureWidth *= 2.0f;
	    }

		mCurrentBGPattern.transform.localScale = new Vector3(mCurrentTextureWidth, 256.0f, (1.0f));
		mNextBGPattern.transform.localScale = mCurrentBGPattern.transform.localScale;
		mNextBGPattern.transform.localPosition = new Vector3(-95.0f + mCurrentTextureWidth,
		                                                      0.0f,
		                                                      -1.0f);

		mMapBG.GetComponent<UISprite>().spriteName = environmentName;

		// The NPC backdrop is found by child names, so renaming NPCBGGroup or EnvironmentBG in the
		// scene breaks this lookup.
		Transform npcGroup = InGameUIController.GetInstance().mNPCMapGroup.transform.Find("NPCBGGroup");
		((Transform)npcGroup.Find("EnvironmentBG")).GetComponent<UISprite>().spriteName = environmentName;

	    AudioManager.GetInstance().PlayWalkTheme();
	}
	
	private void GenerateNewProp()
	{
	}

	/// <summary>
	/// Moves both panels left by 200 units per second of Time.smoothDeltaTime. A panel whose x
	/// reaches -(width + 95) or less, such as -1119 for width 1024, is moved one width past the
	/// other panel, so the two leapfrog endlessly.
	/// </summary>
	public void UpdateMovement()
	{
		Vector3 currentBGPosition = mCurrentBGPattern.transform.localPosition;
		
		if (currentBGPosition.x <= -(mCurrentTextureWidth + 95.0f))
		{
			currentBGPosition.x = mNextBGPattern.transform.localPosition.x + mCurrentTextureWidth;
			currentBGPosition.x -= (Time.smoothDeltaTime * 200.0f);
		}
		
		currentBGPosition.x -= Time.smoothDeltaTime * 200.0f;
		
		mCurrentBGPattern.transform.localPosition = currentBGPosition;
		
		Vector3 nextBGPosition = mNextBGPattern.transform.localPosition;
		
		if (nextBGPosition.x <= -(mCurrentTextureWidth + 95.0f))
		{
			nextBGPosition.x = mCurrentBGPattern.transform.localPosition.x + mCurrentTextureWidth;
		}
		
		nextBGPosition.x -= Time.smoothDeltaTime * 200.0f;
		
		mNextBGPattern.transform.localPosition = nextBGPosition;
		
		// Walks the list backwards so that RemoveAt does not shift entries not yet visited and
		// cause one to be skipped.
		for (int propIndex = mGeneratedProps.Count - 1; propIndex >= 0; propIndex--)
		{
			Vector3 propPosition = mGeneratedProps[propIndex].transform.localPosition;
			
			propPosition.x -= Time.smoothDeltaTime * 200.0f;
			
			mGeneratedProps[propIndex].transform.localPosition = propPosition;
			
			if (propPosition.x <= -(mCurrentTextureWidth + 95.0f))
			{
				mGeneratedProps.RemoveAt(propIndex);
			}
		}

		// The timer counts down with Time.deltaTime rather than the smoothed value used for
		// movement.
		mGenerateDelay -= Time.deltaTime;
		
		if (mGenerateDelay <= 0.0f)
		{
			GenerateNewProp();
			mGenerateDelay = Random.Range(1.0f, 5.0f);
		}
	}
}
