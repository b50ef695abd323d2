/*
 * Runs the overworld part of the main game. Each frame while unpaused, outside a dungeon and out
 * of battle, it scrolls the environment and counts down a random step budget that triggers
 * ordinary fights. It also moves the map marker, which triggers NPC meetings at two points and a
 * boss at the end. It switches between map and dungeon, starts fresh or saved battles and NPC
 * screens, and opens panels. The grid's pause flag is shared state that halts Update.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InGameUIController : MonoBehaviour {
	
	#region Variables
	
	#region Class Constants
	
	/// <summary>
	/// Range for the random step budget between encounters, measured in the same units per second
	/// as GetMovementSpeed.
	/// </summary>
	public const float kEnemyEncounterRateMin 		= 1500.0f;
	public const float kEnemyEncounterRateMax	 	= 3500.0f;
	
	private const float kMovementSpeed				= 200.0f;
	/// <summary>
	/// Fraction of movement speed applied to the map marker; at speed 250 the marker moves 5 units
	/// per second.
	/// </summary>
	private const float kMapMovementOffset			= 0.02f;
	
	public const float kMinimumCountdown			= 5.0f;
	public const float kMaximumCountdown			= 15.0f;
	
	#endregion
	
	#region Object References
	
	/* Game Objects */
	public GameObject			mMapPlayerGroup;
	public GameObject			mGameOver;
	public GameObject			mMenuObject;
	public GameObject			mLevelUpDialogue;
	
	public GameObject			mEnemyGroup;
	public GameObject			mEnemyStatsGroup;
	public GameObject			mEncounterShake;
	
	public GameObject			mNPCGroup;
	public GameObject			mNPCObject;
	
	public GameObject			mHelpGroup;
		
	public GameObject			mMapGroup;
	public GameObject			mMapBackgroundGroup;
	public GameObject			mDungeonGroup;
	public GameObject			mNPCMapGroup;
	
	public bool					mbCreatedBoss			= false;
		
	#endregion
	
	#region Class Variables
	
	private List<GameObject>	mEncounterEvents		= new List<GameObject>();
	private float				mGenerateDelay 			= 0.0f;

	/// <summary>
	/// Marker x on the map: -250 is the start, and 240 triggers the boss.
	/// </summary>
	private float				mCurrentMapPosition		= -250f;
	
	/* Components */
	public EnvironmentUIController	mEnvironmentUIController;
	public EncounterEvent			mCurrentEncounterEvent;
	
	/* Misc. */
	public float					mAllowedSteps 			= 0.0f;
	
	/// <summary>
	/// Set by Start; otherwise GetInstance looks it up from the GameAnchor object.
	/// </summary>
	private static InGameUIController 	instance = null;
	
	#endregion
	
	#endregion
	
	#region Accessors
	
	public float GetMovementSpeed() {
		// Base 200 plus 10 per agility point, times 1.5 with the FastMovement skill: agility 5
		// gives 250, or 375 with the skill.
		float returnSpeed = kMovementSpeed;
		
		Player player = Player.GetInstance ();
		returnSpeed += player.mAgility * 10;
		
		if ( player.mHeroData != null && player.mHeroData.mSkill != null && player.mHeroData.mSkill.mSkillType == SkillType.FastMovement ) {
			returnSpeed *= 1.5f;
		}
		
		return returnSpeed;
	}
	
	public bool InDungeon() {
		// Outside the MainGame scene this returns false without touching mDungeonGroup.
		if ( Application.loadedLevelName.Equals ( "MainGame" ) ) {
			return mDungeonGroup.activeSelf;
		}
		
		return false;
	}
	
	public float CurrentPlayerPosition {
		get {
			return mCurrentMapPosition;
		}
		
		set {
			// Setting the position also moves the map marker at once.
			mCurrentMapPosition = value;
			ResetPlayerMapPosition();
		}	
	}
	
	public void ResetPlayerMapPosition() {
		if ( mMapPlayerGroup == null ) {
			return;
		}
		
		Vector3 mapPosition = mMapPlayerGroup.transform.localPosition;
		mapPosition.x = mCurrentMapPosition;
		mMapPlayerGroup.transform.localPosition = mapPosition;
	}
	#endregion
	
	#region Dungeons
	
	public void ActivateDungeon( DungeonSaveData inDungeonSaveData = null, int difficulty = 0 ) {
		// Difficulty is assigned before LoadDungeon or InitializeDungeon runs.
		mDungeonGroup.GetComponent<DungeonController>().mDungeonDifficulty = difficulty;
		
		if ( inDungeonSaveData != null ) {
			mDungeonGroup.GetComponent<DungeonController>().LoadDungeon( inDungeonSaveData );
		}
		else {
			mDungeonGroup.GetComponent<DungeonController>().InitializeDungeon ();
		}
		
		mDungeonGroup.SetActive ( true );
		
		// Overworld encounter objects stay hidden until DeactivateDungeon shows them again.
		for ( int i = 0; i < mEncounterEvents.Count; i++ ) {
			mEncounterEvents[i].SetActive ( false );
		}
	}
	
	public void DeactivateDungeon() {
		mMapGroup.SetActive ( true );
		mDungeonGroup.SetActive ( false );
		
		for ( int i = 0; i < mEncounterEvents.Count; i++ ) {
			mEncounterEvents[i].SetActive ( true );
		}
		
		Grid.GetInstance().Pause(false);
	}
	
	public void DefeatedEnemy() {
		mDungeonGroup.GetComponent<DungeonController>().EnemyDefeated ();	
	}
	
	#endregion
	
	#region Interactions
	
	public NPCData GetRandomNPCData() {
		// The integer Random.Range excludes its upper bound, so any index it returns is valid; an
		// empty NPC list makes even index 0 invalid.
		return ( NPCManager.GetInstance().mNPCData[Random.Range ( 0, NPCManager.GetInstance().mNPCData.Count )] );
	}
	
	#endregion
	
	#region Unity Functions
	
	public static InGameUIController GetInstance() {
		if ( instance == null ) {
			instance = GameObject.Find ( "GameAnchor" ).GetComponent<InGameUIController>();
		}
		
		return instance;
	}
	
	private void GenerateNewEncounterEvent() {
		GameObject newEncounterEvent = Instantiate ( mNPCObject ) as GameObject;
		// The type and parameter read below come from the newly constructed EncounterEvent.
		newEncounterEvent.GetComponent<EncounterController>().mEncounterEvent = new EncounterEvent();
		newEncounterEvent.transform.parent = GameObject.Find ( "EnvironmentGroup" ).transform;
		
		Vector3 newPosition = new Vector3( 600.0f, -15f, 0.0f );
		
		newEncounterEvent.transform.localPosition = newPosition;
		
		// Enemy encounters get no visible sprite; NPC encounters show the NPC's texture, scaled by
		// 1.3 and raised 10 units above y -15.
		if ( newEncounterEvent.GetComponent<EncounterController>().mEncounterEvent.mEncounterEventType == EncounterEventType.Enemy ) {
			newEncounterEvent.GetComponent<UISprite>().enabled = false;
		}
		else if ( newEncounterEvent.GetComponent<EncounterController>().mEncounterEvent.mEncounterEventType == EncounterEventType.NPC ) {
			NPCData npcData = NPCManager.GetInstance().mNPCData[ newEncounterEvent.GetComponent<EncounterController>().mEncounterEvent.mEncounterParameter ];
			newEncounterEvent.GetComponent<UISprite>().spriteName = npcData.mTextureName;
			newEncounterEvent.GetComponent<UISprite>().MakePixelPerfect ();
			Vector3 newNPCScale = newEncounterEvent.transform.localScale;
			newNPCScale.x *= 1.3f;
			newNPCScale.y *= 1.3f;
			newEncounterEvent.transform.localScale = newNPCScale;
			newPosition.y += 10;
		}
		
		// The position is applied again so that an NPC's raised y takes effect.
		newEncounterEvent.transform.localPosition = newPosition;
		
		mEncounterEvents.Add ( newEncounterEvent );
	}
	
	private void GenerateBossEvent() {
		GameObject newEncounterEvent = Instantiate ( mNPCObject ) as GameObject;
		newEncounterEvent.GetComponent<EncounterController>().mEncounterEvent = new EncounterEvent();
		// The boss event is fixed: a hidden enemy with parameter 1, placed at x 2500 with an 80 by
		// 100 scale.
		newEncounterEvent.GetComponent<EncounterController>().mEncounterEvent.mEncounterEventType = EncounterEventType.Enemy;
		newEncounterEvent.GetComponent<UISprite>().enabled = false;
		newEncounterEvent.GetComponent<EncounterController>().mEncounterEvent.mEncounterParameter = 1;
		
		newEncounterEvent.transform.parent = GameObject.Find ( "EnvironmentGroup" ).transform;
		Vector3 newPosition = new Vector3( 2500, -5, 0.0f );
		
		newEncounterEvent.transform.localPosition = newPosition;
		newEncounterEvent.transform.localScale = new Vector3 ( 80f, 100f, 1f );
		mEncounterEvents.Add ( newEncounterEvent );
	}
	
	#region Help Functions
	
	public void ShowHelp() {
		mHelpGroup.SetActive ( true );
	}
	
	#endregion
	
	private void HideHelp() {
		mHelpGroup.SetActive ( false );
	}
	
	void Start () {
		Application.targetFrameRate = 60;
		
		mGenerateDelay = Random.Range ( kMinimumCountdown, kMaximumCountdown );
		instance = this;
		
		mEnvironmentUIController = GameObject.Find ( "EnvironmentGroup" ).GetComponent<EnvironmentUIController>();
	}
	
	void Update () {
		// InDungeon already requires the MainGame scene, so the scene check below covers the
		// remaining case.
		if ( Grid.GetInstance().mbPaused || InDungeon() ) {
			return;
		}
		
		if ( !Application.loadedLevelName.Equals ( "MainGame" ) ) {
			return;
		}
		
		if ( !Player.GetInstance().inBattle ) {
			mEnvironmentUIController.UpdateMovement ();
			
			// The budget drains by distance: at speed 250, a budget of 1500 lasts 6 seconds and
			// one of 3500 lasts 14.
			mAllowedSteps -= Time.smoothDeltaTime * GetMovementSpeed ();
			
			if ( mAllowedSteps <= 0 ) {
				GetInstance().ShowEnemy ( false, false, string.Empty );
				mAllowedSteps = Random.Range ( kEnemyEncounterRateMin, kEnemyEncounterRateMax ); 
			}
			else {
				Vector3 newMapPosition = mMapPlayerGroup.transform.localPosition;
				float oldPosition = newMapPosition.x;
				// The marker gains speed times 0.02 per second; from -250 to 240 takes 98 seconds
				// at speed 250.
				newMapPosition.x += Time.smoothDeltaTime * ( GetMovementSpeed () * ( kMapMovementOffset ) );
				mCurrentMapPosition = newMapPosition.x; 
				mMapPlayerGroup.transform.localPosition = newMapPosition;
			
				// ShowEnemy sets inBattle, which stops this branch from running on later frames.
				if ( newMapPosition.x >= 240 ) {
					ShowEnemy ( true, false, string.Empty );
				}
				else if ( oldPosition < -90 && newMapPosition.x >= -90.0f ) {
					ShowNPC ();
				}
				else if ( oldPosition < 80 && newMapPosition.x >= 80.0f ) {
					ShowNPC ();
				}
			}
		}
	}
	
	public void FinishMap() {
		Player.GetInstance().mScore.stagesCleared++;
		// The quest check receives the updated cleared-stage count as text.
		SerializeManager.GetInstance().profile.EvaluateQuest( QuestType.FinishStages, new string[]{ Player.GetInstance().mScore.stagesCleared.ToString () } );
		
		Vector3 newMapPosition = mMapPlayerGroup.transform.localPosition;
		// The marker returns to the start, and the boss flag clears for the next map.
		newMapPosition.x = -250.0f;
		
		mbCreatedBoss = false;
		
		mMapPlayerGroup.transform.localPosition = newMapPosition;
		GameObject.Find ( "EnvironmentGroup" ).GetComponent<EnvironmentUIController>().SetRandomEnvironment ();
	}
	
	public void ShowEnemy( bool inbIsBoss = false, bool inbIsSubBoss = false, string inEnemyID = "" ) {
		// Starting a fight unpauses the grid whatever paused it.
		Grid.GetInstance ().Pause ( false );
		
		// Only non-boss fights play the shake, which hides itself through FinishEncounterShake
		// after a 0.05 second delay plus 0.5 seconds.
		if ( !inbIsBoss ) {
			mEncounterShake.SetActive ( true );
			mEncounterShake.GetComponent<UISpriteAnimation>().Reset();
			
			Hashtable encounterShakeParameters = new Hashtable();
			encounterShakeParameters.Add ( "x", 0.1f );
			encounterShakeParameters.Add ( "y", 0.1f );
			encounterShakeParameters.Add ( "time", 0.5f );
			encounterShakeParameters.Add ( "delay", 0.05f );
			encounterShakeParameters.Add ( "OnCompleteTarget", gameObject );
			encounterShakeParameters.Add ( "OnComplete", "FinishEncounterShake" );
			
			iTween.ShakePosition( mEncounterShake, encounterShakeParameters );
		}
		
		// The boss flags and next enemy ID are set on the Enemy component before
		// InitializeCurrentEnemy runs.
		mEnemyGroup.GetComponent<Enemy>().mbIsSubBoss = inbIsSubBoss;
		mEnemyGroup.GetComponent<Enemy>().mbIsBoss = inbIsBoss;
		
		Player.GetInstance().inBattle = true;
		mEnemyGroup.GetComponent<Enemy>().mNextEnemyID = inEnemyID;
		
		mEnemyGroup.transform.parent.gameObject.SetActive ( true );
		mEnemyGroup.SetActive ( true );
		mEnemyStatsGroup.SetActive ( true );
		
		if ( Enemy.GetInstance() != null ) {
			Enemy.GetInstance().InitializeCurrentEnemy ( inEnemyID );
		}
		
		if ( inbIsBoss ) {
			AudioManager.GetInstance().PlayBGM("BossTheme",true);
		}
		else {
			AudioManager.GetInstance().PlayBGM("BattleTheme",true);	
		}
	}
	
	public void LoadEnemy( EnemySaveData inEnemySaveData ) {
		// A saved enemy is initialized from its save data with an empty ID, and the music follows
		// the saved boss flag.
		if ( Enemy.GetInstance() != null ) {
			Enemy.GetInstance().InitializeCurrentEnemy ( string.Empty, inEnemySaveData );
		}
		
		Player.GetInstance().inBattle = true;
		
		mEnemyGroup.transform.parent.gameObject.SetActive ( true );
		mEnemyGroup.SetActive ( true );
		mEnemyStatsGroup.SetActive ( true );
		
		if ( inEnemySaveData.mbIsBoss ) {
			AudioManager.GetInstance().PlayBGM("BossTheme",true);
		}
		else {
			AudioManager.GetInstance().PlayBGM("BattleTheme",true);	
		}
	}
	
	public void ShowNPC( TownSaveData inTownSaveData = null ) {
		// Any pending item use is cancelled and the grid paused while the NPC screen is open.
		Player.GetInstance().CancelItem();
		Grid.GetInstance().Pause ( true );
		mNPCGroup.SetActive ( true );
		mNPCGroup.GetComponent<NPCController>().Initialize( inTownSaveData );
	}
	
	private void FinishEncounterShake() {
		mEncounterShake.SetActive ( false );
	}
	#endregion
	
	#region Menu Functions
	
	public void OpenMenu() {
		mMenuObject.SetActive( true );
	}
	
	public void GameOver() {
		Grid.GetInstance().Pause ( true );
		mGameOver.SetActive ( true );
	}
	
	private void TwitterButton() {
		SocialMediaManager.GetInstance().ShowTwitterInterface();
	}
	
	private void FacebookButton() {
		SocialMediaManager.GetInstance().OpenFacebookURL();
	}
	#endregion
}
