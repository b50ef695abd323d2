using UnityEngine;
using SampleClassLibrary;

/// <summary>
/// One grid cell. It holds its type, position and matched state, and plays its own break and
/// fly-off animation.
/// </summary>
public class Tile : MonoBehaviour 
{
	private TileType mTileType = TileType.None;
	
	private int mRow = -1;
	private int mCol = -1;
	
	private bool mbMatched = false;
	
	private Vector3[] path;
	private Vector3 rootPosition;
	private int pointCount = 6;
	private float pathLength = 7.0f;
	private float pointDeviation = 3.0f;
	
	public bool mbSpecial = false;
	
	public int mTouchedPlayerIndex = -1;
	
	private const float kSpecialSwordChance = 0.15f;

	
	/*
	 * 	Returns the TileType corresponding to the input string.
	 * 		If none are found, it returns TileType.None.
	 */
	public static TileType GetTileTypeFromString(string inTileType)
	{
		// Matching is exact and case-sensitive. "Gold" and "Heart" are aliases, and anything else
		// gives None.
		if(inTileType.Equals("Coin") || inTileType.Equals("Gold") )
		{
			return TileType.Coin;
		}
		if(inTileType.Equals("Chest") )
		{
			return TileType.Chest;
		}
		if(inTileType.Equals("Magic") )
		{
			return TileType.Magic;
		}
		if(inTileType.Equals("Sword") )
		{
			return TileType.Sword;
		}
		if(inTileType.Equals("Health") || inTileType.Equals("Heart") )
		{
			return TileType.Health;
		}
		if(inTileType.Equals("Shield") )
		{
			return TileType.Shield;
		}
		else
		{
			return TileType.None;
		}
	}
	
	public static string GetStringFromTileType(TileType inTileType)
	{
		switch(inTileType)
		{
		case TileType.Coin:
			return "Coin";
		case TileType.Chest:
			return "Chest";
		case TileType.Magic:
			return "Magic";
		case TileType.Sword:
			return "Sword";
		case TileType.Health:
			return "Health";
		case TileType.Shield:
			return "Shield";
		case TileType.None:
			return "None";
		}
		return "None";
	}
	
	public TileType tileType
	{
		get { return mTileType; }
		set { mTileType = value; }
	}
	
	public bool matched
	{
		get { return mbMatched; }
		set { mbMatched = value; }
	}
	
	public int row
	{
		get { return mRow; }
		set { mRow = value; }
	}
	
	public int col
	{
		get { return mCol; }
		set { mCol = value; }
	}
	
	/**
	*	Initializes the tile to the input position.
	*	@param inRow The row index to which this tile belongs.
	*	@param inCol The column index to which this tile belongs.
	*/
	public void InitializeTile(int inRow, int inCol)
	{
		mRow = inRow;
		mCol = inCol;
		mTileType = (TileType)(Random.Range (0, 6));
		
		// The roll is 0 to 101. Coin is under 10, Chest 10 to 15 (Coin in multiplayer), Magic 15
		// to 40, Health 40 to 50, Sword 50 to 75. Shield is 75 up, about 26 in 101.
		float chance = Random.Range(0.0f,101.0f);
		
		if(chance < 10.0f)
		{
			SetTileType(TileType.Coin);	
		}
		else if(chance >= 10.0f  && chance < 15.0f)
		{
			//Only allow chests in single mode
			if (Grid.GetInstance().mbIsMultiplayer)
				SetTileType(TileType.Coin);
			else
				SetTileType(TileType.Chest);
		}
		else if(chance >= 15.0f && chance < 40.0f)
		{
			SetTileType(TileType.Magic);
		}
		else if(chance >= 40.0f && chance < 50.0f)
		{
			SetTileType(TileType.Health);
		}
		else if(chance >= 50.0f && chance < 75.0f)
		{
			SetTileType(TileType.Sword);
		}
		else if(chance >= 75.0f)
		{
			SetTileType(TileType.Shield);
		}
		transform.localScale = new Vector3(60f, 60f, 1f);
	}
	
	/**
	 * 	Sets the spriteName of this tile according to the input type
	 */
	public void SetTileType(TileType inTileType)
	{
		mTileType = inTileType;
		
		switch ( inTileType )
		{
			// Coins use the EXP sprite in multiplayer. The stored type stays Coin.
			case TileType.Coin:
			//Coins show as EXP in multiplayer mode
			if (Grid.GetInstance().mbIsMultiplayer)
			{
				GetComponent<UISprite>().spriteName = "Block_EXP";
			}
			else
			{
				GetComponent<UISprite>().spriteName = "Block_Coin";
			}
			break;
			case TileType.Chest:
			GetComponent<UISprite>().spriteName = "Block_Chest";
			break;
			case TileType.Magic:
			GetComponent<UISprite>().spriteName = "Block_Boost";
			break;
			case TileType.Health:
			GetComponent<UISprite>().spriteName = "Block_Heart";
			break;
			case TileType.Sword:
			// The 15% special roll happens again on every SetTileType(Sword) call.
			mbSpecial = Random.Range (0f, 1f) < kSpecialSwordChance;
			
			if (mbSpecial)
			GetComponent<UISprite>().spriteName = "Block_SwordSpecial";
			else
			GetComponent<UISprite>().spriteName = "Block_Sword";
			break;
			case TileType.Shield:
			GetComponent<UISprite>().spriteName = "Block_Shield";
			break;
			case TileType.None:
			Debug.Log("FUCKKKKKKKKKKK!");
			break;
		}
	}
	
	public void OnBroken()
	{
		// Set first so ClickTile ignores the tile during its break animation.
		mbMatched = true;
		
		//Move particle system over to tile a bit
		Vector3 emitterPosition = transform.localPosition;
		emitterPosition.z = -20.0f;
		
		// The tile is moved to a "DestroyPanel" beside its grid, and its old local x/y is
		// reapplied at z -20. This only works while the tile's parent is still the grid.
		transform.parent = transform.parent.parent.Find("DestroyPanel");
		transform.localPosition = emitterPosition;
		
		GameObject atlas = Resources.Load("TilesDestroy") as GameObject;
		gameObject.GetComponent<UISprite>().atlas = atlas.GetComponent<UIAtlas>();
		gameObject.GetComponent<UISprite>().depth = 5;
		
		// Alpha ping-pongs between 1 and 0 every 0.1 s. Completion of the 0.25 s rotate tween
		// calls BreakTile.
		TweenAlpha tween = gameObject.AddComponent<TweenAlpha>();
		tween.from = 1;
		tween.to = 0;
		tween.duration = 0.1f;
		tween.style = UITweener.Style.PingPong;
		
		iTween.RotateTo(
			this.gameObject,
			iTween.Hash(
				"time",0.25f,
				"OnComplete","BreakTile"
			)
		);
	}
	
	public void BreakTile()
	{
		// Flicker removed and alpha restored so the tile stays visible as it flies off.
		DestroyImmediate(GetComponent<TweenAlpha>());
		GetComponent<UISprite>().alpha = 1f;
		
		//Generate random values to determine if tile will move to left or right.
		float maxX = 100.0f;
		float randomXCoord = Random.Range(-maxX,maxX);
		
		// Generate random path
		GenerateRandomPath();
		
		//Remove item spin
		if(gameObject.GetComponent<iTween>() != null)
			DestroyImmediate(gameObject.GetComponent<iTween>());
		
		// Tile rotation target
		float rotValue = 360.0f * 6.0f;
		//Decide tile direction
		if(randomXCoord > 0) rotValue *= -1;
		iTween.RotateTo(this.gameObject,iTween.Hash("z",rotValue,"time",4.0f,"easetype",iTween.EaseType.linear));
		
		// Animate the tile sailing into the disance
		iTween.MoveTo(this.gameObject,iTween.Hash("path",path,"time",pathLength,"easetype",iTween.EaseType.easeOutBack));
		
		// Destroy the tile when done
		Destroy(this.gameObject,3.0f);
	}
	
	void DestroyTile()
	{
		Destroy (gameObject);
	}
	
	public void ClickTile()
	{
		// Taps are ignored on matched tiles, while the grid is paused or clearing, and when the
		// player is dead.
		if(mbMatched || Grid.GetInstance().mbPaused || Grid.GetInstance().mbClearingTiles)
			return;
		
		if(!Player.GetInstance().IsDead())
		{
			// In item mode the tap selects this tile as the item's target instead of matching.
			if(Player.GetInstance().mbUsingItem)
			{
				Player.GetInstance().UseItem(this.gameObject);	
			}
			else
			{
				// The tile's parent must carry the Grid component.
				Grid gridParent = transform.parent.GetComponent<Grid>();
				gridParent.CheckMatches(this.gameObject, true, this.mTouchedPlayerIndex);
			}
		}
	}
	
	/*
	 * PRIVATES
	 */
	
	private void OnPress()
	{
		// In multiplayer a press does nothing here.
		if (!Grid.GetInstance().mbIsMultiplayer)
		{
			Grid.GetInstance().ShowGridSelectionBox(false);
			ClickTile();
		}
	}
	
	void Update()
	{
		if(Grid.GetInstance().mbPaused)
			return;
		
		// Sword tiles show as EXP outside battle. This runs every unpaused frame, overriding the
		// sprite SetTileType chose.
		if(mTileType == TileType.Sword)
		{
			if(Player.GetInstance().inBattle)
			{
				if( mbSpecial )
				GetComponent<UISprite>().spriteName = "Block_SwordSpecial";
				else
				GetComponent<UISprite>().spriteName = "Block_Sword";	
			}
			else
			{
				GetComponent<UISprite>().spriteName = "Block_EXP";
			}
		}
	}
	
	/// <summary>
	/// Builds pointCount+2 points, with one random x offset shared by the middle points. With the
	/// defaults the spacing is 7/6 ≈ 1.17. Point 1 sits 0.58 above the root at half the offset, and
	/// points 2 to 6 fall 1.17 per step. The last point is at root y, 8.17 to the right.
	/// </summary>
	private void GenerateRandomPath()
	{
		rootPosition = transform.position;
		path = new Vector3[pointCount+2];
		
		float pointSeperation = pathLength / pointCount;
		
		path[0] = rootPosition;
		path[pointCount + 1] = new Vector3(rootPosition.x + (pathLength + pointSeperation),rootPosition.y,rootPosition.z );
		
		float xDeviation = Random.Range(-pointDeviation,pointDeviation);
		
		//Generate random path points
		for(int i = 1; i < pointCount + 1; i++)
		{
			float yValue = rootPosition.y - (pointSeperation * i);
			
			// Set starting distance to a bit above the tile 
			if(i == 1)
				yValue = rootPosition.y + (pointSeperation / 2.0f);
			
			float currentDeviation = xDeviation;
			
			//Set deviation on first point to half of the set deviation so there isnt a huge jump
			if(i == 1)
				currentDeviation = xDeviation / 2.0f;
													
			
			path[i] = new Vector3(rootPosition.x + currentDeviation , yValue,  rootPosition.z);
		}
		
	}
}
