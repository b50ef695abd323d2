/*
 * Saves and restores the player's long-lived profile and a single-use mid-run save game. Both are
 * stored as JSON in PlayerPrefs, under the keys "PlayerProfile" and "SaveGame". GetInstance
 * creates the one manager on demand and runs Initialize, which loads the profile and repairs
 * missing defaults. SaveGame reads state from the Player, Enemy, Grid and UI singletons into
 * SaveGameData. LoadGame pushes that data back into them, starting with the grid, and then deletes
 * the save, so a save can be resumed only once.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

using Newtonsoft.Json;


public class SerializeManager : MonoBehaviour
{
    private static SerializeManager instance = null;

    private Profile mCurrentProfile = null;

    public void SetPlatform()
    {
    }

    /// <summary>
    /// A component already in the scene is returned as found, without Initialize being called here;
    /// only a newly created manager is initialized and kept across scene loads.
    /// </summary>
    public static SerializeManager GetInstance()
    {
        if (instance == null) {
            instance = FindObjectOfType (typeof(SerializeManager)) as SerializeManager;
            if (instance == null) {
                GameObject obj = new GameObject ("SerializeManager");
                instance = obj.AddComponent<SerializeManager> ();
                instance.Initialize ();
                DontDestroyOnLoad (instance.gameObject);
            }
        }
        return instance;
    }

    public Profile profile
    {
        get
        {
            return mCurrentProfile;
        }
    }

    public void ReportScores()
    {
    }

    /// <summary>
    /// Loads the stored profile, or creates and saves a fresh one when the key is missing or the
    /// JSON deserializes to null. It then fills in defaults. The default fixes below change only
    /// the in-memory profile and reach storage only when SaveProfile next runs.
    /// </summary>
    public void Initialize()
    {
        mCurrentProfile = new Profile ();

        if( PlayerPrefs.HasKey("PlayerProfile") ) {
            string loadedJson = PlayerPrefs.GetString("PlayerProfile");
            
            mCurrentProfile = JsonConvert.DeserializeObject<Profile>(loadedJson);
            
            if(mCurrentProfile == null) {
                mCurrentProfile = new Profile();
                
                SaveProfile();
            }
        }
        else {
            mCurrentProfile = new Profile();
            
            SaveProfile();
        }

        // Traced for an empty list, the next four checks give HERO, HERA, UNITYCHAN, WANNYAN. A
        // list holding any single entry gets HERA added, whatever that entry is.
        if (mCurrentProfile.mUnlockedCharacters.Count == 0) {
            mCurrentProfile.mUnlockedCharacters.Add("CHAR_HERO");
        }
        if (mCurrentProfile.mUnlockedCharacters.Count == 1) {
            mCurrentProfile.mUnlockedCharacters.Add("CHAR_HERA");
        }
        if (!mCurrentProfile.mUnlockedCharacters.Contains ("CHAR_UNITYCHAN")) {
            mCurrentProfile.mUnlockedCharacters.Add("CHAR_UNITYCHAN");
        }
        if (!mCurrentProfile.mUnlockedCharacters.Contains ("CHAR_WANNYAN")) {
            mCurrentProfile.mUnlockedCharacters.Add("CHAR_WANNYAN");
        }
        if (mCurrentProfile.selectedCharacterID.Length == 0) {
            mCurrentProfile.selectedCharacterID = "CHAR_HERO";
        }

        if (mCurrentProfile.mUnlockedRegions.Count == 0) {
            mCurrentProfile.mUnlockedRegions.Add ("REGION_FOREST");
        }

        // A quest tier of 0 marks a profile whose quests were never set up. It moves to tier 1,
        // and each slot of mQuests gets the UID of a random unbeaten tier-1 quest.
        if (mCurrentProfile.questTier == 0) {
            mCurrentProfile.questTier = 1;

            for (int i = 0; i < mCurrentProfile.mQuests.Length; i++) {
                mCurrentProfile.mQuests[i] = QuestManager.GetInstance ().GetRandomUnbeatenQuestForTier (mCurrentProfile.questTier).mUID;
                SaveProfile ();
            }
        }
        // Repairs high-score entries whose heroID no longer resolves to a hero. It first tries a
        // lookup by the stored name and falls back to CHAR_HERO when that also fails.
        for (int i = 0; i < mCurrentProfile.mHighScores.Count; i++) {
            HeroData hData = HeroManager.GetInstance().GetHeroDataForUID(mCurrentProfile.mHighScores[i].heroID);
            if (hData == null) {
                // Try looking up name
                hData = HeroManager.GetInstance().GetHeroDataForName(mCurrentProfile.mHighScores[i].name);
                if (hData != null) {
                    mCurrentProfile.mHighScores [i].heroID = hData.mUID;
                } else {
                    mCurrentProfile.mHighScores [i].heroID = "CHAR_HERO";
                }
            }
        }
    }

    /// <summary>
    /// Does nothing before a profile exists; otherwise it overwrites the stored JSON and flushes
    /// PlayerPrefs to disk.
    /// </summary>
    public void SaveProfile()
    {
        if (mCurrentProfile == null) {
            return;
        }

        string serializedProfile = JsonConvert.SerializeObject (mCurrentProfile);
        PlayerPrefs.SetString ("PlayerProfile", serializedProfile);
        PlayerPrefs.Save ();
    }

	/// <summary>
	/// Keeps mHighScores sorted highest first, capped at 10, and saves when the score is kept. For
	/// example, with [50,30,10] and a new 40, the first higher entry is found at index 1, giving
	/// [50,40,30,10]. A score equal to an existing one goes after it. Returns false only when the
	/// list already holds 10 entries and none of them is beaten.
	/// </summary>
	public bool EvaluateHighScore(Score inNewScore)
	{
        for (int i = 0; i < mCurrentProfile.mHighScores.Count; i++) {
            if (inNewScore.score > mCurrentProfile.mHighScores [i].score) {
                mCurrentProfile.mHighScores.Insert (i, inNewScore);
                // An insert into a full list makes 11 entries, and dropping index 10 removes the
                // lowest.
                if (mCurrentProfile.mHighScores.Count > 10) {
                    mCurrentProfile.mHighScores.RemoveAt (10);
                }
                SaveProfile ();
                return true;
            }
        }
        if (mCurrentProfile.mHighScores.Count < 10) {
            mCurrentProfile.mHighScores.Add (inNewScore);
            SaveProfile ();
            return true;
        }
        return false;
	}

	public void SaveGame()
	{
        // Don't save/load multiplayer games.
		if( Grid.GetInstance().mbIsMultiplayer == true )
			return;

		Player aPlayer = Player.GetInstance();
        Enemy aEnemy = Enemy.GetInstance();
		Grid aGrid = Grid.GetInstance();

        // An empty first tile means the grid has not been built, so there is nothing to save yet.
        if (aGrid.mTiles [0, 0] == null) {
            return;
        }

		SaveGameData aSaveData = new SaveGameData();
		PlayerSaveData aPlayerSaveData = new PlayerSaveData();

		aPlayerSaveData.mName = aPlayer.name;
		aPlayerSaveData.mLevel = aPlayer.mLevel;
		aPlayerSaveData.mExperience = aPlayer.mExperience;
		aPlayerSaveData.mHealth = aPlayer.health;
		aPlayerSaveData.mMaxHealth = aPlayer.maxHealth;
		aPlayerSaveData.mShield = aPlayer.shield;
		aPlayerSaveData.mMaxShield = aPlayer.maxShield;
		aPlayerSaveData.mChest = aPlayer.chest;
		aPlayerSaveData.mAttack = aPlayer.mStrength;
		aPlayerSaveData.mMagic = aPlayer.mMagic;
		aPlayerSaveData.mAgility = aPlayer.mAgility;
		aPlayerSaveData.mVitality = aPlayer.mVitality;
		aPlayerSaveData.mEquipmentParameter = aPlayer.mEquipmentParameter;
		aPlayerSaveData.mEquipmentID = aPlayer.equipmentID;
		aPlayerSaveData.mItemParameter = aPlayer.mItemParameter;
		aPlayerSaveData.mItemID = aPlayer.itemID;
		aPlayerSaveData.mPlayerPosition = InGameUIController.GetInstance().CurrentPlayerPosition;
        aPlayerSaveData.currentAllowedSteps = InGameUIController.GetInstance().mAllowedSteps;
		aPlayerSaveData.mbInBattle = aPlayer.inBattle;
        if (!Grid.GetInstance().mbIsMultiplayer) {
            aPlayerSaveData.mCurrentRegion = (int)GameObject.Find ("EnvironmentGroup").GetComponent<EnvironmentUIController> ().mCurrentEnvironment;
        }

        aPlayerSaveData.mScore = aPlayer.mScore;
        aPlayerSaveData.gold = aPlayer.gold;
        aPlayerSaveData.statusEffects = aPlayer.mStatusEffects;
        aPlayerSaveData.heroUID = aPlayer.mHeroData.mUID;

		// Town
		if ( InGameUIController.GetInstance().mNPCGroup.activeSelf ) {
            TownSaveData aTownSaveData = new TownSaveData ();
			NPCController anNPCController = InGameUIController.GetInstance().mNPCGroup.GetComponent<NPCController>();

            aTownSaveData.townName = anNPCController.mTownName.GetComponent<UILabel>().text;

            for( int i = 0; i < anNPCController.mNPCUIDs.Count; i++ ) {
                aTownSaveData.npcUIDs.Add(anNPCController.mNPCUIDs[i]);
                
                List<string> addedParameters = new List<string>();
                for (int j = 0; j < anNPCController.mNPCParameters[i].Count; j++) {
                    addedParameters.Add(anNPCController.mNPCParameters[i][j]);
                }
                if (i == 0) {
                    aTownSaveData.npcParameters0 = addedParameters;
                }
                else if (i == 1) {
                    aTownSaveData.npcParameters1 = addedParameters;
                }
                else if (i == 2) {
                    aTownSaveData.npcParameters2 = addedParameters;
                }

            }

            aSaveData.townSaveData = aTownSaveData;
		}
        else {
            // An empty town record is stored instead of null, because LoadGame reads
            // townSaveData.npcUIDs without checking for null.
            aSaveData.townSaveData = new TownSaveData();
        }

		aSaveData.mPlayerSave = aPlayerSaveData;

		// Don't save enemy if player is not in battle.
		if( aPlayerSaveData.mbInBattle == true )
		{
            EnemySaveData aEnemySaveData = new EnemySaveData();
			aEnemySaveData.mGeneratedEnemyData = aEnemy.mGeneratedEnemyData;
			aEnemySaveData.mHealth = aEnemy.health;
			aEnemySaveData.mMaxHealth = aEnemy.mMaxHealth;
			aEnemySaveData.mAttack = aEnemy.mAttack;
			aEnemySaveData.mCurrentTurn = aEnemy.mCurrentTurn;
			aEnemySaveData.mMaxTurn = aEnemy.mMaxTurn;
			aEnemySaveData.mEnemyID = aEnemy.mEnemyID;
			aEnemySaveData.mbIsBoss = aEnemy.mbIsBoss;
            aEnemySaveData.mbIsSubBoss = aEnemy.mbIsSubBoss;

			aSaveData.mEnemySave = aEnemySaveData;
		}
		else {
             aSaveData.mEnemySave = null;
		}
        
        aSaveData.mTiles = new List<TileSaveData>();
        
        // Stores the 7x7 board row by row as 49 entries; Grid.InitializeGrid receives the list in
        // this same order. A null tile is replaced with a random type from 0 to 5, because
        // Random.Range with ints excludes its upper bound; such a tile keeps the default
        // mbSpecial.
        for (int y = 0; y < 7; ++y)
        {
            for (int x = 0; x < 7; ++x)
            {
                TileSaveData aTileSaveData = new TileSaveData();
                
                if( aGrid.mTiles[y, x] != null) {
                    aTileSaveData.mTileType = aGrid.mTiles[y, x].tileType;
                    aTileSaveData.mbSpecial = aGrid.mTiles[y, x].mbSpecial;
                }
                else {
                    aTileSaveData.mTileType = (TileType)( UnityEngine.Random.Range( 0, 6 ) );
                }
                
                aSaveData.mTiles.Add(aTileSaveData);
            }
        }

        aSaveData.mEnvironmentType = GameObject.Find ("EnvironmentGroup").GetComponent<EnvironmentUIController> ().mCurrentEnvironment;

		// Dungeon
		if( InGameUIController.GetInstance().InDungeon() )
		{
            DungeonController anDungeonController = InGameUIController.GetInstance().mDungeonGroup.GetComponent<DungeonController>();

            DungeonSaveData aDungeonSaveData = new DungeonSaveData();
		    aDungeonSaveData.dungeonProgress = anDungeonController.mCurrentEnemyIndex;
		    aDungeonSaveData.lastPlayerPosition = anDungeonController.mLastPlayerPosition;
		    aDungeonSaveData.dungeonDifficulty = anDungeonController.mDungeonDifficulty;

            for( int i = 0; i < anDungeonController.mEnemyUIDs.Count; i++ ) {
		        aDungeonSaveData.dungeonMonsterUIDs.Add(anDungeonController.mEnemyUIDs[i]);
            }

		    aSaveData.dungeonSaveData = aDungeonSaveData;
		}
		else {
			aSaveData.dungeonSaveData = null;
		}

        string serializedData = JsonConvert.SerializeObject(aSaveData);
        PlayerPrefs.SetString ("SaveGame", serializedData);
        PlayerPrefs.Save ();

		Debug.Log ("Saving game");
	}

	/// <summary>
	/// Restores a saved run. The order is grid first, then player stats, position and steps, then
	/// dungeon, enemy and town views. The key is deleted afterwards in every path, whether or not a
	/// save existed.
	/// </summary>
	public void LoadGame()
	{
        if( PlayerPrefs.HasKey("SaveGame") ) {
            string loadedJson = PlayerPrefs.GetString("SaveGame");

            SaveGameData aSaveData = JsonConvert.DeserializeObject<SaveGameData>(loadedJson);

            // A save in which the player had no health left is discarded rather than resumed.
            if(aSaveData.mPlayerSave.mHealth <= 0) {
                PlayerPrefs.DeleteKey("SaveGame");
                PlayerPrefs.Save ();
                return;
            }

			Grid.GetInstance().InitializeGrid(aSaveData.mTiles);

			Player.GetInstance().Reset(aSaveData.mPlayerSave);

            InGameUIController.GetInstance().CurrentPlayerPosition = aSaveData.mPlayerSave.mPlayerPosition;
            InGameUIController.GetInstance().mAllowedSteps = aSaveData.mPlayerSave.currentAllowedSteps;

			if( aSaveData.dungeonSaveData != null )
				InGameUIController.GetInstance().ActivateDungeon(aSaveData.dungeonSaveData, 0);

			// An enemy is reloaded only if the player was in battle, an enemy record exists and
			// that enemy still had health above zero.
			if( aSaveData.mPlayerSave.mbInBattle == true && aSaveData.mEnemySave != null && aSaveData.mEnemySave.mHealth > 0 )
				InGameUIController.GetInstance().LoadEnemy(aSaveData.mEnemySave);

			if( aSaveData.townSaveData.npcUIDs.Count > 0 )
			{
                InGameUIController.GetInstance().ShowNPC(aSaveData.townSaveData);
			}
        }

        PlayerPrefs.DeleteKey("SaveGame");
        PlayerPrefs.Save ();

		Debug.Log ("Loading game");
	}

    /// <summary>
    /// Wipes both the save game and the profile, rebuilds the default profile through Initialize
    /// and stores it, so the default fixes are persisted.
    /// </summary>
    public void ResetProfile() {
		PlayerPrefs.DeleteKey ("SaveGame");
        PlayerPrefs.DeleteKey ("PlayerProfile");
        Initialize ();
        SaveProfile ();
    }
}
