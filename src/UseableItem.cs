/*
 * Turns an item definition into a consumable whose effect is chosen by its first parameter and
 * applied to the grid, the player or the enemy. The constructor maps that parameter to a UseType.
 * RequiresTarget reports whether a tile must be picked, and SelectItem prepares the board for that
 * pick. UseItem then runs the effect: most cases load a prefab, parent it under ItemEffectsGroup,
 * configure it and store a callback that makes the actual game change, while BlockBreaker changes
 * the board at once.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UseableItem : Item {
	public UseType mUseType = UseType.None;
	public string mItemEffectPrefabName = string.Empty;
	
	/// <summary>
	/// Element 0 of mParameters chooses the use type; later elements are per-type arguments read in
	/// UseItem.
	/// </summary>
	public UseableItem(List<string> inAttributes) : base(inAttributes) {
		mItemType = ItemType.Useable;
		mUseType = GetUseTypeFromString(mParameters[0]);
	}
	
	/// <summary>
	/// Matching is exact and case-sensitive, so any unknown or differently cased name yields
	/// UseType.None, for which UseItem does nothing.
	/// </summary>
	public static UseType GetUseTypeFromString(string inUseType) {
		if (inUseType.Equals("Healing")) {
			return UseType.Healing;
		} else if (inUseType.Equals("BlockBreaker")) {
			return UseType.BlockBreaker;
		} else if (inUseType.Equals("BlockSwapper")) {
			return UseType.BlockSwapper;
		} else if (inUseType.Equals("DestroyLine")) {
			return UseType.DestroyLine;
		} else if (inUseType.Equals("DestroyMatches")) {
			return UseType.DestroyMatches;
		} else if (inUseType.Equals("AGIBuff")) {
			return UseType.AGIBuff;
		} else if (inUseType.Equals("STRBuff")) {
			return UseType.STRBuff;
		} else if (inUseType.Equals("VITBuff")) {
			return UseType.VITBuff;
		} else if (inUseType.Equals("INTBuff")) {
			return UseType.INTBuff;
		} else if (inUseType.Equals("InstantKill")) {
			return UseType.InstantKill;
		}
		
		return UseType.None;
	}
	
	/// <summary>
	/// Only DestroyLine needs a tile, because its callback reads the row and column from the target
	/// passed to UseItem.
	/// </summary>
	public override bool RequiresTarget() {
		switch(mUseType) {
		case UseType.DestroyLine:
			return true;
		}
		
		return false;
	}
	
	public override void SelectItem() {
		switch(mUseType) {
		case UseType.Healing:
			break;
		case UseType.BlockBreaker:
			break;
		case UseType.BlockSwapper:
			break;
		case UseType.DestroyMatches:
			break;
		case UseType.DestroyLine:
			// Moves the grid's parent to z = -260 while a line target is being chosen; the other
			// use types leave the board untouched here.
			Vector3 gridPos = Grid.GetInstance().transform.parent.localPosition;
			gridPos.z = -260;
			Grid.GetInstance().transform.parent.localPosition = gridPos;
			break;
		}
	}

	public override void UseItem(GameObject inTarget = null) {
	
	
		// Each effect object gets its fields and callback before SetActive(true), so they are
		// already set when it becomes active.
		switch(mUseType) {
		case UseType.BlockSwapper:
			// Parameter 1 is the tile type to replace and parameter 2 is the type it becomes.
			TileType tileTypeToGet = Tile.GetTileTypeFromString(mParameters[1]);
			TileType tileTypeToSet = Tile.GetTileTypeFromString(mParameters[2]);
			
			GameObject go = Instantiate(Resources.Load("BlockSwapperPrefab")) as GameObject;
			go.transform.parent = GameObject.Find ("ItemEffectsGroup").transform;
			go.transform.GetComponent<BlockSwapperEffect>().mTilesToGet = tileTypeToGet;
			
			go.GetComponent<ItemEffect>().mCallback = () => {
				// Tiles are looked up when the callback runs, not when the item is used, so it
				// converts whatever tiles of that type exist at that moment.
				List<Tile> tilesToSet = Grid.GetInstance().GetTilesForType(tileTypeToGet);
				for (int i = 0; i < tilesToSet.Count; ++i) {
					tilesToSet[i].SetTileType(tileTypeToSet);
				}
			};
			
			go.SetActive(true);
			break;
		case UseType.BlockBreaker:
			// Breaks every tile of the named type immediately, with no effect prefab or callback.
			TileType tileType = Tile.GetTileTypeFromString(mParameters[1]);
			
			List<Tile> tiles = Grid.GetInstance().GetTilesForType(tileType);
			
			Grid.GetInstance().BreakTiles(null, tiles, 0);
			break;
		case UseType.DestroyMatches:
			GameObject go2 = Instantiate(Resources.Load("DestroyMatchesPrefab")) as GameObject;
			go2.transform.parent = GameObject.Find ("ItemEffectsGroup").transform;			
			go2.GetComponent<ItemEffect>().mCallback = () => {
				Grid.GetInstance().BreakMatches();
			};
			
			go2.SetActive(true);
			break;
		case UseType.DestroyLine:
			GameObject go3 = Instantiate(Resources.Load("DestroyLinePrefab")) as GameObject;
			go3.transform.parent = GameObject.Find ("ItemEffectsGroup").transform;
			
			// Parameter 1 selects the line shape: Column sets mode 1, Cross sets mode 2, and Row
			// keeps the component's own default mode.
			if (mParameters[1].Equals("Column")) {
				go3.GetComponent<DestroyLineEffect>().lineBreakMode = 1;
			} else if (mParameters[1].Equals("Cross")) {
				go3.GetComponent<DestroyLineEffect>().lineBreakMode = 2;
			}
			
			// inTarget must carry a Tile component; its row and column position the effect and are
			// read again in the callback.
			go3.GetComponent<DestroyLineEffect>().row = inTarget.GetComponent<Tile>().row;
			go3.GetComponent<DestroyLineEffect>().col = inTarget.GetComponent<Tile>().col;
			

			go3.GetComponent<ItemEffect>().mCallback = () => {
				Tile castTile = inTarget.GetComponent<Tile> ();
				
				List<Tile> tilesToBreak = null;
				
				// Row breaks the tiles GetTilesForCol returns for the target's column, Column
				// breaks those GetTilesForRow returns for its row, and Cross concatenates both
				// lists.
				if (mParameters[1].Equals("Row")) {
					tilesToBreak = Grid.GetInstance().GetTilesForCol(castTile.col);
				} else if (mParameters[1].Equals("Column")) {
					tilesToBreak = Grid.GetInstance().GetTilesForRow(castTile.row);
				} else if (mParameters[1].Equals("Cross")) {
					tilesToBreak = Grid.GetInstance().GetTilesForRow(castTile.row);
					List<Tile> tilesToAdd = Grid.GetInstance().GetTilesForCol(castTile.col);
					tilesToBreak.AddRange(tilesToAdd);
				}
				
				Grid.GetInstance().BreakTiles(null, tilesToBreak, 0);
			};
			
			go3.SetActive(true);
			break;
		case UseType.Healing:
			GameObject go4 = Instantiate (Resources.Load("HealingEffectPrefab")) as GameObject;
			go4.transform.parent = GameObject.Find ("ItemEffectsGroup").transform;
			go4.GetComponent<ItemEffect>().mCallback = () => {
				// Heals 30% of max health, truncated: a max of 95 gives 28.5, which is added as
				// 28.
				Player.GetInstance().AddHealth((int)(Player.GetInstance().maxHealth * 0.3f));
			};
			
			go4.SetActive(true);
			break;
		case UseType.AGIBuff:
			GameObject go5 = Instantiate (Resources.Load("BuffEffect")) as GameObject;
			go5.transform.parent = GameObject.Find ("ItemEffectsGroup").transform;
			go5.GetComponent<BuffEffect>().mBuffType = "AGI";
			
			go5.GetComponent<ItemEffect>().mCallback = () => {
				// Amount and turn count are parsed only when the callback fires, so malformed
				// numbers throw at that point rather than when the item is used.
				int buffAmount = Int32.Parse(mParameters[1]);
				int numTurns = Int32.Parse (mParameters[2]);
				
				// The AGI buff grants two status effects, one for AGI and one for STR, with the
				// same amount and duration.
				StatusEffect se = new StatusEffect();
				se.mAGImod = buffAmount;
				se.mTurns = numTurns;
				
				Player.GetInstance().AddStatusEffect(se);
				
				se = new StatusEffect();
				se.mSTRmod = buffAmount;
				se.mTurns = numTurns;
				
				Player.GetInstance().AddStatusEffect(se);
			};
			
			go5.SetActive(true);
			break;
		case UseType.STRBuff:
			GameObject go6 = Instantiate (Resources.Load("BuffEffect")) as GameObject;
			go6.transform.parent = GameObject.Find ("ItemEffectsGroup").transform;
			go6.GetComponent<BuffEffect>().mBuffType = "STR";
			
			
			go6.GetComponent<ItemEffect>().mCallback = () => {
				int buffAmount = Int32.Parse (mParameters[1]);
				int numTurns = Int32.Parse (mParameters[2]);
				
				StatusEffect se = new StatusEffect();
				se.mSTRmod = buffAmount;
				se.mTurns = numTurns;
				// An optional fourth parameter equal to DebuffAfter sets mDebuffAfter; the item
				// also works without a fourth parameter.
				if (mParameters.Count > 3 && mParameters[3].Equals("DebuffAfter")) {
					se.mDebuffAfter = true;
				}
				
				Player.GetInstance().AddStatusEffect(se);
			};
			
			go6.SetActive(true);
			break;
		case UseType.INTBuff:
			GameObject go7 = Instantiate (Resources.Load("BuffEffect")) as GameObject;
			go7.transform.parent = GameObject.Find ("ItemEffectsGroup").transform;
			go7.GetComponent<BuffEffect>().mBuffType = "INT";
			
			go7.GetComponent<ItemEffect>().mCallback = () => {
				int buffAmount = Int32.Parse(mParameters[1]);
				int numTurns = Int32.Parse (mParameters[2]);
				
				StatusEffect se = new StatusEffect();
				// The INT buff is applied through the mMAGmod field.
				se.mMAGmod = buffAmount;
				se.mTurns = numTurns;
				
				Player.GetInstance().AddStatusEffect(se);
			};
			
			go7.SetActive(true);
			break;
		case UseType.VITBuff:
			GameObject go8 = Instantiate (Resources.Load("BuffEffect")) as GameObject;
			go8.transform.parent = GameObject.Find ("ItemEffectsGroup").transform;
			go8.GetComponent<BuffEffect>().mBuffType = "VIT";
			
			go8.GetComponent<ItemEffect>().mCallback = () => {
				int buffAmount = Int32.Parse(mParameters[1]);
				int numTurns = Int32.Parse (mParameters[2]);
				
				StatusEffect se = new StatusEffect();
				se.mVITmod = buffAmount;
				se.mTurns = numTurns;
				
				Player.GetInstance().AddStatusEffect(se);
			};
			
			go8.SetActive(true);
			break;
		case UseType.InstantKill:
			GameObject go9 = Instantiate ( Resources.Load("InstantKillEffect")) as GameObject;
			
			go9.transform.parent = GameObject.Find ("ItemEffectsGroup").transform;
			
			go9.GetComponent<ItemEffect>().mCallback = () => {
				// Does nothing outside battle or against a boss; otherwise it subtracts the
				// enemy's full max health.
				if (Player.GetInstance().inBattle && !Enemy.GetInstance().mbIsBoss) {
					Enemy.GetInstance().AddHealth(-(Enemy.GetInstance().mMaxHealth), true);
				}
				
			};
			
			go9.SetActive(true);
			break;
		}
	}
}
