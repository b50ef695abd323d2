/*
 * Runs a 7×7 tile-matching board and the battle, quest and victory flow around it. A click or the
 * debug autoplayer calls CheckMatches, which flood-fills same-type neighbours through GetMatches
 * and hands any group of two or more to BreakTiles. BreakTiles scores the group, spawns effects,
 * nulls the cells and, after a short tween delay, FinishClear collapses the gaps, refills from the
 * top and passes turns. mTiles is the shared board state that every step reads and writes.
 * mbClearingTiles stays true from a break until EnableTapping runs at the end of that chain.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Linq;

public class Grid : MonoBehaviour {

	/// <summary>
	/// Base position of cell 0. Each step adds kTileSize plus a 3-unit gap, with a -3 correction,
	/// so index 0 sits at -198 and index 6 at 180 on x, and y runs from 198 down to -180.
	/// </summary>
	private const float kStartingTileX = -195.0f;
	private const float kStartingTileY = 195.0f;
	private const float kTileSize = 60.0f;

	public const int kNumRows = 7;
	public const int kNumCols = 7;

	public GameObject mDamageTextPrefab;
	public GameObject mGameOver;
	public GameObject pTilePrefab;
	public GameObject mLevelUpDialogue;
	public GameObject mStatusScreen;
	public GameObject mMenuObject;
	public GameObject mBreakParticle;
	public GameObject mVictoryText;
	public GameObject mQuestText;
	public GameObject mUnlockObject;
	public GameObject mStarBlockController;
	public GameObject mComboLabel;
	public GameObject mNoMatchesText;

	/// <summary>
	/// Slot 0 is player one's selector and slot 1 is player two's. Start rebuilds this array and
	/// fills slot 1 only in the versus scene.
	/// </summary>
	public GridSelector[] mGridSelectionBox = new GridSelector[2];

	/// <summary>
	/// Read by UpdateGridSelection to place selector 0.
	/// </summary>
	public int mSelectedRow;
	public int mSelectedCol;

	public bool mbPaused = false;
	public bool mbIsMultiplayer = false;
	public bool mbDebugging;

	/// <summary>
	/// Accumulates frame time so the debug autoplayer acts about every half second.
	/// </summary>
	private float mTimeSelection = 0.0f;

	/// <summary>
	/// The first index drives a tile's x position and the second its y position, with higher second
	/// indices lower on screen. A null cell is a gap that CollapseTiles and FillTiles close.
	/// </summary>
	public Tile[,] mTiles = new Tile[kNumRows,kNumCols];
	private static Grid instance = null;

	/// <summary>
	/// Set when BreakTiles starts a clear and reset only by EnableTapping after collapse and refill
	/// finish.
	/// </summary>
	public bool mbClearingTiles = false;

	/// <summary>
	/// Lazily finds the object named GridMain on first use. Start also assigns this instance
	/// directly.
	/// </summary>
	public static Grid GetInstance() {
		if (instance == null) {
			instance = GameObject.Find("GridMain").GetComponent<Grid>();
		}
		return instance;
	}

	public void OpenMenu() {
		if (!mMenuObject.activeSelf)
			mMenuObject.SetActive(true);
	}

	/// <summary>
	/// Resets the first player, and the second player only in versus mode.
	/// </summary>
	public void Reset() {
		Player.GetInstance().Reset();
		if (mbIsMultiplayer) {
			Player.GetInstance2().Reset();
		}
	}

	/// <summary>
	/// Stores the flag and forwards it to one or both players, so callers need only this method to
	/// pause the whole game.
	/// </summary>
	public void Pause(bool inbPause) {
		mbPaused = inbPause;
		Player.GetInstance().Pause(inbPause);
		if (mbIsMultiplayer)
			Player.GetInstance2().Pause(inbPause);
	}

	public void ShowStarBlockAnimation() {
		if (!mStarBlockController.activeSelf)
			mStarBlockController.SetActive(true);
	}

	/// <summary>
	/// Saves whenever Unity reports a pause change; pauseStatus is not consulted, so leaving the
	/// pause also saves.
	/// </summary>
	void OnApplicationPause(bool pauseStatus) {
		SerializeManager.GetInstance().SaveGame();
	}

	void OnApplicationQuit() {
		SerializeManager.GetInstance().SaveGame();
	}

	/// <summary>
	/// The scene name decides versus mode before any of the setup below reads mbIsMultiplayer.
	/// </summary>
	void Start () {

		if (Application.loadedLevelName.Equals("MainGameVS")) {
			mbIsMultiplayer = true;
		}

		ControllerManager.GetInstance();
		DialogueManager.GetInstance().gameObject.SetActive(mbIsMultiplayer);

		// Set here so calls made during the rest of Start resolve to this grid.
		instance = this;
		ItemManager.GetInstance();

		if (mbIsMultiplayer)
			AudioManager.GetInstance().PlayBGM("BattleTheme", true);
		else
			AudioManager.GetInstance().PlayWalkTheme();

		// Player two's selector also takes its CPU flag from JSON stored under VSSettings.
		mGridSelectionBox = new GridSelector[2];
		mGridSelectionBox[0] = GameObject.Find("Player1Selector").GetComponent<GridSelector>();
		if (Application.loadedLevelName.Equals("MainGameVS")) {
			mGridSelectionBox[1] = GameObject.Find("Player2Selector").GetComponent<GridSelector>();
			// set cpu version stuffs
			string settingData = PlayerPrefs.GetString("VSSettings");
			VersusSettings test = JsonConvert.DeserializeObject<VersusSettings>(settingData);
			mGridSelectionBox[1].mbIsCPU = test.mbVSCPU;
		}

		// A saved game is loaded only in single player.
		if (PlayerPrefs.HasKey("SaveGame") && !mbIsMultiplayer) {
			SerializeManager.GetInstance().LoadGame();
		}
		// If no tiles exist after the optional load, a new board is generated, the players are
		// reset and the tutorial is shown once, with the seen flag saved to the profile.
		if (mTiles[0,0] == null) {
			FillTiles();
			Reset();
			if (!SerializeManager.GetInstance().profile.mbSeenInGameTutorial) {
				InGameUIController.GetInstance().ShowHelp();
				SerializeManager.GetInstance().profile.mbSeenInGameTutorial = true;
				SerializeManager.GetInstance().SaveProfile();
			}
		}

		mGridSelectionBox[0].gameObject.SetActive(false);
	}

	public void ShowGridSelectionBox(bool inbShow) {
		mGridSelectionBox[0].gameObject.SetActive(inbShow);
	}

	public void ShowLevelUpDialogue() {
		Pause(true);
mLevelUpDialogue.SetActive(true);
	}

	/// <summary>
	/// Places selector 0 on a 75-unit grid from (-225, 183). For example, row 2 and col 1 give
	/// (-75, 108). Nothing moves while the selector is hidden.
	/// </summary>
	public void UpdateGridSelection() {
		if (mGridSelectionBox[0].gameObject.activeSelf) {
			Vector3 newPos = new Vector3(-225.0f,183.0f,-200.0f);
			newPos.x += mSelectedRow*75.0f;
			newPos.y += -mSelectedCol*75.0f;
			mGridSelectionBox[0].transform.localPosition = newPos;
		}
	}

	/// <summary>
	/// Debug autoplayer. Every half second it either picks a random level-up option from 0 to 3 and
	/// confirms it, or clicks a random tile that belongs to a match group.
	/// </summary>
	void Update() {
		if (mbDebugging) {
			mTimeSelection += Time.deltaTime;
			if (mTimeSelection > 0.5f) {
				mTimeSelection = 0.0f;
				if (mLevelUpDialogue.activeSelf) {
					mLevelUpDialogue.GetComponent<LevelUpController>().SelectIndex(Random.Range(0,4));
					mLevelUpDialogue.GetComponent<LevelUpController>().FinishLevelUp();
				}
				else {
					List<Tile> tilesWithMatches = GetTilesWithMatches();
					// Nothing is clicked this tick when the board has no match.
					if (tilesWithMatches.Count == 0)
						return;
					int indexToClick = Random.Range(0,tilesWithMatches.Count);
					tilesWithMatches[indexToClick].gameObject.SendMessage("ClickTile");
				}
			}
		}
	}

	public void ShowStatusScreen() {
		mStatusScreen.SetActive(true);
	}

	/// <summary>
	/// Builds the board directly from saved data with no drop animation. inTiles must hold 49
	/// entries ordered by first index, then second; cell [2,3] reads entry 2*7+3 = 17.
	/// </summary>
	public void InitializeGrid(List<TileSaveData> inTiles) {

		for (int rowIndex = 0; rowIndex < kNumRows; ++rowIndex) {
			for (int colIndex = 0; colIndex < kNumCols; ++colIndex) {
				GameObject newTile = Instantiate(pTilePrefab) as GameObject;
				newTile.transform.parent = this.transform;
				Vector3 newPosition = new Vector3();
				newPosition.x = kStartingTileX+rowIndex*kTileSize+3.0f*(rowIndex-1);
				newPosition.y = kStartingTileY-colIndex*kTileSize-3.0f*(colIndex-1);
				newTile.transform.localPosition = newPosition;
				TileSaveData currentTileData = inTiles[rowIndex*kNumRows+colIndex];
				Tile tileLogic = newTile.GetComponent<Tile>();
				tileLogic.InitializeTile(rowIndex,colIndex);
				tileLogic.SetTileType(currentTileData.mTileType);
				tileLogic.mbSpecial = currentTileData.mbSpecial;
				mTiles[rowIndex,colIndex] = tileLogic;
			}
		}
	}

	/// <summary>
	/// For each first index, scans the second index from bottom (6) to top (0), counting gaps. Each
	/// tile moves down by the number of gaps below it. For example, gaps at 6 and 5 send the tile
	/// at 4 to 6. Afterwards every gap in that line sits at the top.
	/// </summary>
	public void CollapseTiles() {
		float totalAnimationTime = 0;
		totalAnimationTime++;
		for (int colIndex = 0; colIndex < kNumCols; ++colIndex) {
			int emptyCells = 0;
			for (int rowIndex = kNumRows-1; rowIndex >= 0; --rowIndex) {
				if (mTiles[colIndex,rowIndex] == null) {
					emptyCells++;
				}
				else {
					if (emptyCells > 0) {
						// move tile object down to empty position and set as occupied
						mTiles[colIndex,rowIndex+emptyCells] = mTiles[colIndex,rowIndex];
						mTiles[colIndex,rowIndex+emptyCells].col = rowIndex+emptyCells;
						Hashtable hash = new Hashtable();
						hash.Add("y", kStartingTileY-(rowIndex+emptyCells)*kTileSize-3.0f*(rowIndex+emptyCells-1));
						hash.Add("delay", 0.2f);
						hash.Add("isLocal",true);
						hash.Add("time", 0.75f);
						// Any running tween is removed first so two moves do not fight over the
						// same tile.
						if (mTiles[colIndex,rowIndex+emptyCells].gameObject.GetComponent<iTween>()!=null)
							DestroyImmediate(mTiles[colIndex,rowIndex+emptyCells].gameObject.GetComponent<iTween>());
						iTween.MoveTo(mTiles[colIndex,rowIndex+emptyCells].gameObject,hash);
						mTiles[colIndex,rowIndex] = null;
					}
				}
			}
		}
	}

	/// <summary>
	/// Fills the top gaps left by CollapseTiles. Each line is scanned from the bottom to its first
	/// null, and every cell from there up to index 0 gets a new tile. This assumes all cells above
	/// the first gap are empty, which holds after CollapseTiles or a full clear.
	/// </summary>
	public void FillTiles() {
		float totalAnimationTime = 0.0f;
		for (int colIndex = 0; colIndex < kNumCols; ++colIndex) {
			for (int rowIndex = kNumRows-1; rowIndex >= 0; --rowIndex) {
				if (mTiles[colIndex,rowIndex] == null) {
					int emptyAbove = 1;
					for (; rowIndex >= 0; --rowIndex) {
						GameObject newTile = Instantiate(pTilePrefab) as GameObject;
						newTile.transform.parent = this.transform;
						Tile tileLogic = newTile.GetComponent<Tile>();
						tileLogic.InitializeTile(colIndex,rowIndex);
						Vector3 newPosition = new Vector3();
						newPosition.x = kStartingTileX+colIndex*kTileSize+3.0f*(colIndex-1);
						// New tiles start at y 255, above the top cell at 198, and fall into
						// place.
						newPosition.y = 255.0f;
						tileLogic.transform.localPosition = newPosition;
						Hashtable hash = new Hashtable();
						hash.Add("y", kStartingTileY-rowIndex*kTileSize-3.0f*(rowIndex-1));
						hash.Add("isLocal",true);
						hash.Add("time", 0.75f);
						// The lowest new tile waits 0.5 s and each one above it waits another 0.2
						// s, so three gaps drop at 0.5, 0.7 and 0.9 s.
						hash.Add("delay",0.5f+(emptyAbove-1)*0.2f);
						totalAnimationTime = 0.3f + (emptyAbove-1)*0.2f;
						if (tileLogic.gameObject.GetComponent<iTween>()!=null)
							DestroyImmediate(tileLogic.gameObject.GetComponent<iTween>());
						iTween.MoveTo(tileLogic.gameObject,hash);
						mTiles[colIndex,rowIndex] = tileLogic;
						emptyAbove++;
					}
					// The inner loop has already filled everything above, so the scan moves on to
					// the next line.
					break;
				}
			}
		}
		// check if any possible matches
		if (!CheckForASingleMatch()) {
			// With no possible move, the player loses a quarter of current health, truncated
			// (health 45 loses 11), and the whole board is replaced. ClearBoard calls FillTiles
			// again, so this repeats, with further losses, until the new board has a move.
			Player.GetInstance().AddHealth(-(int)(Player.GetInstance().health/4.0f));
			DialogueManager.GetInstance().AddDialogue(LocalizationManager.GetInstance().GetStringForKey("FATIGUE_TEXT"));
			ClearBoard();
			PlayNoMatchesAnimation();
		}
	}

	/// <summary>
	/// Every tween on the label is removed, so this can restart mid-play. The label then grows
	/// vertically from 0 over 1 s and shrinks back after a 1.5 s delay.
	/// </summary>
	public void PlayNoMatchesAnimation() {
		while (mNoMatchesText.transform.GetComponent<iTween>()!=null)
			DestroyImmediate(mNoMatchesText.transform.GetComponent<iTween>());
		mNoMatchesText.SetActive(true);
		mNoMatchesText.transform.localScale = new Vector3(1,0,1);
		iTween.ScaleTo(mNoMatchesText,iTween.Hash("y",1.0f,"time",1.0f,"isLocal",true));
		iTween.ScaleTo(mNoMatchesText,iTween.Hash("y",0.0f,"time",1.0f,"delay",1.5f,"isLocal",true));
	}

	/// <summary>
	/// Calls OnBroken on every cell, so every cell must hold a tile, then refills the whole board
	/// with the drop animation.
	/// </summary>
	public void ClearBoard() {
		for (int colIndex = 0; colIndex < kNumCols; ++colIndex) {
			for (int rowIndex = kNumRows-1; rowIndex >= 0; --rowIndex) {
				mTiles[colIndex,rowIndex].OnBroken();
				mTiles[colIndex,rowIndex] = null;
			}
		}
		FillTiles();
	}

	/// <summary>
	/// Performs 49 random type swaps between pairs of cells. The tiles stay in place and only their
	/// types change. A pair may be the same cell, and the result is not checked for available
	/// moves.
	/// </summary>
	public void ShuffleTiles() {
		for (int colIndex = 0; colIndex < kNumCols; ++colIndex) {
			for (int rowIndex = kNumRows-1; rowIndex >= 0; --rowIndex) {
				int newRow = Random.Range(0,7);
				int newCol = Random.Range(0,7);
				TileType temp = mTiles[newRow,newCol].tileType;
				int newRow2 = Random.Range(0,7);
				int newCol2 = Random.Range(0,7);
				mTiles[newRow,newCol].SetTileType(mTiles[newRow2,newCol2].tileType);
				mTiles[newRow2,newCol2].SetTileType(temp);
			}
		}
	}

	// this is used exclusively to evaluate the board to see if any moves are possible.
	public bool CheckForASingleMatch() {
		// Dereferences every cell, so it must run on a full board. A move exists when any tile has
		// at least one orthogonal neighbour of the same type.
		for (int colIndex = 0; colIndex < kNumCols; ++colIndex) {
			for (int rowIndex = kNumRows-1; rowIndex >= 0; --rowIndex) {
				List<Tile> tileList = new List<Tile>();
				GetMatches(mTiles[colIndex,rowIndex].gameObject,ref tileList);
				if (tileList.Count > 1)
					return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Collects every same-type group of two or more, skipping gaps. A tile already in the result
	/// belongs to a group already added, and groups are disjoint, so the list holds no duplicates.
	/// </summary>
	public List<Tile> GetTilesWithMatches() {
		List<Tile> tilesWithMatches = new List<Tile>();
		for (int colIndex = 0; colIndex < kNumCols; ++colIndex) {
			for (int rowIndex = 0; rowIndex < kNumRows; ++rowIndex) {
				if (mTiles[colIndex,rowIndex] == null) {
					continue;
				}
				if (!tilesWithMatches.Contains(mTiles[colIndex,rowIndex])) { // we already checked it for potentially multiple destroyed tiles, skip
					List<Tile> tileList = new List<Tile>();
					GetMatches(mTiles[colIndex,rowIndex].gameObject,ref tileList);
					if (tileList.Count > 1) {
						tilesWithMatches.AddRange(tileList);
					}
				}
			}
		}
		return tilesWithMatches;
	}

	public void BreakMatches() {
		List<Tile> tilesWithMatches = GetTilesWithMatches();
		BreakTiles (null, tilesWithMatches);
	}

	public List<Tile> GetTilesForType(TileType inTileType) {
		List<Tile> tilesOfSameType = new List<Tile>();
		for (int colIndex = 0; colIndex < kNumCols; ++colIndex) {
			for (int rowIndex = 0; rowIndex < kNumRows; ++rowIndex) {
				if (mTiles[colIndex,rowIndex].GetComponent<Tile>().tileType == inTileType) {
					tilesOfSameType.Add(mTiles[colIndex,rowIndex].GetComponent<Tile>());
				}
			}
		}
		return tilesOfSameType;
	}

	/// <summary>
	/// Fixes the first index and walks the second.
	/// </summary>
	public List<Tile> GetTilesForRow(int inRow) {
		List<Tile> tilesInRow = new List<Tile>();
		for (int colIndex = 0; colIndex < kNumCols; ++colIndex) {
				tilesInRow.Add(mTiles[inRow,colIndex].GetComponent<Tile>());
		}
		return tilesInRow;
	}

	/// <summary>
	/// Fixes the second index and walks the first.
	/// </summary>
	public List<Tile> GetTilesForCol(int inCol) {
		List<Tile> tilesInCol = new List<Tile>();
		for (int colIndex = 0; colIndex < kNumCols; ++colIndex) {
			tilesInCol.Add(mTiles[colIndex,inCol].GetComponent<Tile>());
		}
		return tilesInCol;
	}

	/// <summary>
	/// Returns true and breaks the group only when the clicked tile has at least one same-type
	/// orthogonal neighbour. inPlayerIndex picks which player is credited.
	/// </summary>
	public bool CheckMatches(GameObject inObjectToCheck, bool inbPlayerActions = true, int inPlayerIndex = 0) {

		Tile tileThatMoved = inObjectToCheck.GetComponent<Tile>();
		List<Tile> tilesClicked = new List<Tile>();
		GetMatches(inObjectToCheck, ref tilesClicked);

		if (tilesClicked.Count > 1) {
			BreakTiles (inObjectToCheck, tilesClicked, inPlayerIndex);
			return true;
		}

		// no matches, battle continues...
		return false;
	}

	/// <summary>
	/// An index of 1 credits player two; any other value credits player one. tilesWithMatches
	/// refers to the same list object as sentTiles, so tiles added below also appear in the
	/// caller's list.
	/// </summary>
	public void BreakTiles(GameObject inObjectToCheck, List<Tile> sentTiles, int inPlayerIndex = 0) {

		if (sentTiles == null || sentTiles.Count == 0)
			return;
		
		Player responsePlayer = Player.GetInstance();
		if (inPlayerIndex == 1) {
			responsePlayer = Player.GetInstance2();
		}

		// === RECURSION ASSIST - sword specials ===

		List<Tile> tilesWithMatches = sentTiles;

		bool swordSpecialOpportunity = true;
		List<Tile> swordTiles = new List<Tile>();
		// Passes repeat until one adds nothing. The inner loop rereads Count, so tiles added in a
		// pass are visited in that same pass. A special Sword at (3,3) adds up to 8 neighbours of
		// any type, a corner tile adds only 3, and a special Sword among them adds its own
		// neighbourhood in turn.
		while (swordSpecialOpportunity) {

			swordSpecialOpportunity = false;

			for (int i=0; i<tilesWithMatches.Count; i++) {

				if(tilesWithMatches[i].mbSpecial &&
					!swordTiles.Contains(tilesWithMatches[i]) &&
					tilesWithMatches[i].tileType == TileType.Sword &&
					responsePlayer.inBattle == true) {

					//If a piece of a sword cluster breaks, add a 3x3 square centered on that sword tile

					swordTiles.Add (tilesWithMatches[i]);

					Tile newBreakTile = null;

					for (int j=-1; j<2; j++) {

						for (int k=-1; k<2; k++) {

							int row = tilesWithMatches[i].row + j;
							int col = tilesWithMatches[i].col + k;

							if (row >= 0 && col >= 0 && row < 7 && col < 7) {

								Tile toAdd = mTiles[row, col];

								if (!tilesWithMatches.Contains(toAdd)) {

									swordSpecialOpportunity = true;
									tilesWithMatches.Add (toAdd);
								}
							}
						}
					}
				}
			}
		}

		// === DICTIONARY EVOLUTION ===

		// dictionaries of interest here
		// 1	key:TileType		value:num		store types and number broken
		// 2	key:string			value:num		existing player broken library
		Dictionary<TileType,int> tileTypeToNum = new Dictionary<TileType, int>();
		// tileTypeToNum counts each type within this break only. brokenTiles, keyed by type name,
		// is the player's running total.
		for (int i=0; i<tilesWithMatches.Count; i++) {
			if (!tileTypeToNum.ContainsKey(tilesWithMatches[i].tileType)) {
				tileTypeToNum.Add(tilesWithMatches[i].tileType, 0);
			}
			if (!responsePlayer.mScore.brokenTiles.ContainsKey(tilesWithMatches[i].tileType.ToString())) {
				responsePlayer.mScore.brokenTiles.Add(tilesWithMatches[i].tileType.ToString(), 0);
			}
			responsePlayer.mScore.brokenTiles[tilesWithMatches[i].tileType.ToString()]++;	// VALID DICTIONARY ENTRY
			tileTypeToNum[tilesWithMatches[i].tileType]++;
		}

		// For each type, only the first tile of that type is passed to MatchedTiles, along with
		// that type's count. CheckCombo runs only for the clicked tile's type, and only when there
		// is a clicked tile. For example, 7 Swords and 2 Shields give two MatchedTiles calls, with
		// 7 and 2.
		foreach(KeyValuePair<TileType, int> pair in tileTypeToNum) {

			// === RECURSION ASSIST - special label moving ===
			for (int i=0; i<tilesWithMatches.Count; i++) {

				if (tilesWithMatches[i].tileType == pair.Key) {

					//label breaked
					if ((inObjectToCheck != null) && (tilesWithMatches[i].tileType == inObjectToCheck.GetComponent<Tile>().tileType)) {
						responsePlayer.CheckCombo(tilesWithMatches[i].tileType, pair.Value);
					}

					responsePlayer.MatchedTiles(tilesWithMatches[i].gameObject, pair.Value);

					break;
				}
			}
		}

		// === RECURSION ASSIST - combo label placement and animation ===

		if (responsePlayer.mCurrentCombo > 1 && inObjectToCheck != null) {

			GameObject comboText = Instantiate(mComboLabel) as GameObject;
			Vector3 clickedPos = inObjectToCheck.transform.localPosition;
			clickedPos.z = -200.0f;
			comboText.transform.parent = inObjectToCheck.gameObject.transform.parent;
			comboText.transform.localScale = new Vector3(0.5f,0.5f,1.0f);
			comboText.transform.localPosition = clickedPos;
			iTween.MoveTo(comboText,iTween.Hash("y", clickedPos.y+30.0f,"time",2.0f,"isLocal",true,"easetype",iTween.EaseType.easeOutSine));

			for (int i=0; i<comboText.transform.childCount; i++) {
				TweenAlpha affect = comboText.transform.GetChild(i).gameObject.AddComponent<TweenAlpha>();
				affect.delay = 1.5f;
				affect.duration = 1.0f;
				affect.to = 0;
			}
			comboText.transform.Find("ComboNumber").GetComponent<UILabel>().text = responsePlayer.mCurrentCombo.ToString();

			float comboScaleModifier = 0.0f;
			int capComboScaleAtNumber = responsePlayer.mCurrentCombo;
			if (capComboScaleAtNumber > 5) {
				capComboScaleAtNumber = 5;
			}
			// The combo is capped at 5 and maps to extra scale ((c-2)/3)*0.5. A combo of 2 adds 0,
			// 3 adds about 0.17, and 5 or more adds 0.5, for a final scale of 1.0.
			comboScaleModifier += ((capComboScaleAtNumber-2)/3.0f)*0.5f;
			Vector3 newScale = comboText.transform.localScale;
			newScale.x += comboScaleModifier;
			newScale.y += comboScaleModifier;
			comboText.transform.localScale = newScale;

			Destroy (comboText, 3f);
		}

		// === RECURSION ASSIST - quests evaluated ===

		for(int qib=0; qib<3; qib++) {

			Quest currentQuest = SerializeManager.GetInstance().profile.GetQuestForIndex(qib);

			if (currentQuest == null)
				continue;

			if (currentQuest.mQuestType == QuestType.ClearRow) {

				bool rowClear = true;

				// Counts as a cleared row when every value from 0 to 6 of the row field appears
				// among the broken tiles. Whether those tiles share a line is not checked.
				for(int col=0; col<7; col++) {
					bool thisRowTileBreaked = false;
					for(int tc=0; tc<tilesWithMatches.Count; tc++ ) {
						if (tilesWithMatches[tc].row == col) {
							thisRowTileBreaked = true;
							break;
						}
					}
					if (thisRowTileBreaked == false) {
						rowClear = false;
						break;
					}
				}
				if (rowClear) {
					responsePlayer.mScore.rowsCleared++;
					SerializeManager.GetInstance().profile.EvaluateQuest(QuestType.ClearRow);
				}
			}

			else if (currentQuest.mQuestType == QuestType.ClearCol) {

				bool colClear = true;

				// Applies the same test to the col field.
				for(int row=0; row<7; row++) {
					bool thisColTileBreaked = false;
					for(int tc=0; tc<tilesWithMatches.Count; tc++ ) {
						if (tilesWithMatches[tc].col == row) {
							thisColTileBreaked = true;
							break;
						}
					}
					if (thisColTileBreaked == false) {
						colClear = false;
						break;
					}
				}
				if (colClear) {
					responsePlayer.mScore.colsCleared++;
					SerializeManager.GetInstance().profile.EvaluateQuest(QuestType.ClearCol);
				}
			}

			else if (currentQuest.mQuestType == QuestType.ClearTiles) {

				// Reports each type's count from this break alone.
				foreach(KeyValuePair<TileType, int> pair in tileTypeToNum) {
					//parameters
					SerializeManager.GetInstance().profile.EvaluateQuest(QuestType.ClearTiles, new string[]{Tile.GetStringFromTileType(pair.Key),pair.Value.ToString()});
				}
			}

			else if (currentQuest.mQuestType == QuestType.ClearTilesBattle) {

				// Reports each type's running total for the player rather than this break's count.
				foreach(KeyValuePair<TileType, int> pair in tileTypeToNum) {

					// this shouldn't ever happen...
					if (!responsePlayer.mScore.brokenTiles.ContainsKey(pair.Key.ToString())) {
						responsePlayer.mScore.brokenTiles.Add(pair.Key.ToString(), 0);
					}

					//parameters
					SerializeManager.GetInstance().profile.EvaluateQuest(QuestType.ClearTilesBattle, new string[]{Tile.GetStringFromTileType(pair.Key),responsePlayer.mScore.brokenTiles[pair.Key.ToString()].ToString()});
				}
			}
		}
		// ==========

		for (int i=0; i<tilesWithMatches.Count; i++) {
			// Nulling the cells here is what CollapseTiles later treats as gaps. Each tile gets a
			// 1.5 s break particle at its position.
			mTiles[tilesWithMatches[i].row,tilesWithMatches[i].col] = null;
			GameObject effect = Instantiate(mBreakParticle) as GameObject;
			effect.transform.parent = tilesWithMatches[i].transform.parent;
			effect.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
			effect.transform.localPosition = tilesWithMatches[i].transform.localPosition;
			Destroy (effect,1.5f);
			tilesWithMatches[i].OnBroken();
		}
			
		// The tween serves only as a 0.25 s timer whose OnComplete calls FinishClear. Tapping
		// stays blocked through the whole chain.
		iTween.RotateTo(this.gameObject,iTween.Hash("time",0.25f,"OnComplete","FinishClear"));
		mbClearingTiles = true;
	}
		
	public void FinishClear() {

		// Collapse must come before fill, because FillTiles expects every gap to be at the top of
		// its line.
		CollapseTiles();
		FillTiles();

		// Only player one's battle state and turn are consulted here. A second 0.25 s timer then
		// re-enables tapping.
		if (Player.GetInstance().inBattle) {
			Enemy.GetInstance().PassTurn();
		}
		Player.GetInstance().PassTurn();
		iTween.RotateTo(this.gameObject,iTween.Hash("time",0.25f,"OnComplete","EnableTapping"));
	}

	public void EnableTapping() {
		mbClearingTiles = false;
	}

	/// <summary>
	/// Pauses the game, fills in the EXP text and fades the enemy sprite over 2 s. The coroutine
	/// shows the banner after 1 s.
	/// </summary>
	public void PlayVictory(int inEXPGain) {
		Pause (true);
		mVictoryText.transform.Find("VictoryText").GetComponent<UISprite>().spriteName = "v";
		mVictoryText.transform.Find("VictoryText").GetComponent<UISprite>().MakePixelPerfect();
		mVictoryText.transform.Find("VictoryEXP").GetComponent<UILabel>().text = "+ " + inEXPGain.ToString() + " EXP!";
		TweenAlpha enemyAffect = Enemy.GetInstance().mEnemySprite.AddComponent<TweenAlpha>();
		enemyAffect.from = 1;
		enemyAffect.to = 0.001f;
		enemyAffect.duration = 2.0f;
		StartCoroutine (MidVictory(inEXPGain));
	}

	/// <summary>
	/// The banner slides in from x -1000 over 1 s. The exit tween starts 1.25 s after that, so it
	/// leaves 0.25 s after arriving and calls FinishVictory when done.
	/// </summary>
	public IEnumerator MidVictory(int inEXPGain) {
		yield return new WaitForSeconds(1.0f);
		mVictoryText.SetActive(true);
		mVictoryText.transform.localPosition = new Vector3(-1000.0f,0.0f,-800.0f);
		iTween.MoveTo(mVictoryText,iTween.Hash("x",0.0f,"isLocal",true,"time",1.0f,"EaseType",iTween.EaseType.easeOutCirc));
		iTween.MoveTo(mVictoryText,iTween.Hash("x",1000.0f,"isLocal",true,"time",0.5f,"delay",1.25f,"EaseType",iTween.EaseType.easeInCirc,
		                                     "OnComplete","FinishVictory", "OnCompleteTarget",this.gameObject));
	}

	/// <summary>
	/// Outside a dungeon, the game resumes unless the level-up dialogue is open, and the walk theme
	/// replaces the battle music.
	/// </summary>
	public void FinishVictory() {
		Enemy.GetInstance().gameObject.SetActive(false);
		mVictoryText.SetActive(false);
		if (InGameUIController.GetInstance().InDungeon()) {
			InGameUIController.GetInstance().DefeatedEnemy();
		}
		else {
			if (!mLevelUpDialogue.activeSelf)
				Pause (false);
			AudioManager.GetInstance().PlayWalkTheme();
		}
		Player.GetInstance().inBattle = false;
	}

	/// <summary>
	/// Pauses and slides the quest banner in over 2 s. It leaves after a 2.5 s delay over 1 s, then
	/// FinishQuestFinish runs.
	/// </summary>
	public void PlayQuestFinish(int inNumStars = 1,string inCompletedQuest = "") {
		Pause (true);
		mQuestText.transform.Find("VictoryText").GetComponent<UISprite>().spriteName = "questcomplete";
		mQuestText.transform.Find("VictoryText").GetComponent<UISprite>().MakePixelPerfect();
		mQuestText.SetActive(true);
		mQuestText.transform.localPosition = new Vector3(-1000.0f,0.0f,-800.0f);
		mQuestText.transform.Find("QuestText").GetComponent<UILabel>().text = inCompletedQuest;
		mQuestText.transform.Find("VictoryEXP").GetComponent<UILabel>().text = "+" + inNumStars.ToString() + " Starblocks!";
		iTween.MoveTo(mQuestText,iTween.Hash("x",0.0f,"isLocal",true,"time",2.0f,"EaseType",iTween.EaseType.easeOutCirc));
		iTween.MoveTo(mQuestText,iTween.Hash("x",1000.0f,"isLocal",true,"time",1.0f,"delay",2.5f,"EaseType",iTween.EaseType.easeInCirc,
		                                     "OnComplete","FinishQuestFinish", "OnCompleteTarget",this.gameObject));
	}

	public void FinishQuestFinish() {
		mQuestText.SetActive(false);
		// The game resumes only when neither the level-up dialogue nor the NPC group is showing.
		if (!mLevelUpDialogue.activeSelf && !InGameUIController.GetInstance().mNPCGroup.activeSelf)
			Pause (false);
		// If the quest break also killed the enemy during battle, victory follows. EXP starts at
		// 25, gains 15 per level the enemy is above the player, loses 5 per level it is below, and
		// never drops under 10. For example, enemy 7 and player 5 give 55; player 10 and enemy 5
		// give 10.
		if (Enemy.GetInstance().health<=0 && Player.GetInstance().inBattle == true) {
			// play victory on single enemy
			int expGain = 0;
			expGain = 25;	
			if (Player.GetInstance().mLevel < Enemy.GetInstance().mLevel) {
				expGain+=(Enemy.GetInstance().mLevel-Player.GetInstance().mLevel)*15;
			}
			else if (Player.GetInstance().mLevel > Enemy.GetInstance().mLevel) {
				expGain-=(Player.GetInstance().mLevel-Enemy.GetInstance().mLevel)*5;
			}
			if (expGain < 10 )
				expGain = 10;
			PlayVictory(expGain);
		}
	}

	public void PlayQuestReward() {
	}

	/// <summary>
	/// Recursive depth-first flood fill over orthogonal neighbours of the same type. The start tile
	/// is added first, so a result of 1 means no match. Visited tiles are found by a linear scan of
	/// outTileList, and null neighbours are skipped.
	/// </summary>
	public void GetMatches(GameObject inTileToCheck, ref List<Tile> outTileList) {
		outTileList.Add(inTileToCheck.GetComponent<Tile>());
		List<Tile> tilesNextToMe = GetSurroundingTiles(inTileToCheck.GetComponent<Tile>().row,inTileToCheck.GetComponent<Tile>().col,true);
		for (int i = 0; i < tilesNextToMe.Count; ++i) {
			if (tilesNextToMe[i] != null) {
				Tile tileNextToMe = tilesNextToMe[i].GetComponent<Tile>();
				bool bAlreadyChecked = false;
				for (int k = 0; k < outTileList.Count; ++k) {
					if (outTileList[k] == tileNextToMe) {
						bAlreadyChecked = true;
						break;
					}
				}
				if (inTileToCheck.GetComponent<Tile>().tileType == tilesNextToMe[i].tileType && !bAlreadyChecked) {
					GetMatches(tilesNextToMe[i].gameObject,ref outTileList);
				}
			}
		}
	}

	/// <summary>
	/// With inbIgnoreCorners, returns up to four orthogonal cells in the order first-1, first+1,
	/// second-1, second+1. Otherwise it returns up to eight cells of the surrounding 3×3. Off-board
	/// cells are left out, but empty cells are added as null, so callers must check for null. A
	/// corner cell yields 2 or 3 entries.
	/// </summary>
	public List<Tile> GetSurroundingTiles(int inRowIndex, int inColIndex, bool inbIgnoreCorners = false) {
		List<Tile> tilesNextToMe = new List<Tile>();
		if (inbIgnoreCorners) {
			int posRowCheck = inRowIndex - 1;
			int posColCheck = inColIndex - 1;
			if (posRowCheck >= 0) {
				tilesNextToMe.Add(mTiles[posRowCheck,inColIndex]);
			}
			posRowCheck+=2;
			if (posRowCheck < kNumRows) {
				tilesNextToMe.Add(mTiles[posRowCheck,inColIndex]);
			}
			if (posColCheck >= 0) {
				tilesNextToMe.Add(mTiles[inRowIndex,posColCheck]);
			}
			posColCheck+=2;
			if (posColCheck < kNumCols) {
				tilesNextToMe.Add(mTiles[inRowIndex,posColCheck]);
			}
		}
		else {
			// 3 x 3 box around the inRowIndex, inColIndex
			for (int addRow = 0; addRow < 3; ++addRow) {
				for (int addCol = 0; addCol < 3; ++addCol) {
					int posRowCheck = inRowIndex-1 + addRow;
					int posColCheck = inColIndex-1 + addCol;
					bool bNoCheck = false;
					if (posRowCheck == inRowIndex && posColCheck == inColIndex) {
						bNoCheck = true;
					}
					if (!bNoCheck && posRowCheck >= 0 && posRowCheck < kNumRows &&
					    posColCheck >= 0 && posColCheck < kNumCols) {
						tilesNextToMe.Add(mTiles[posRowCheck,posColCheck]);
					}
				}
			}
		}
		tilesNextToMe.TrimExcess();
		return tilesNextToMe;
	}
}
