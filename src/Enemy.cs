/*
 * Runs the one enemy in a battle. InitializeCurrentEnemy rolls or restores its level, identity,
 * stats and turn limit and lays out its sprites and labels. Update redraws labels and the health
 * bar every frame, and AddHealth applies damage and handles a kill with experience, score and
 * quest updates. PassTurn advances the turn count; when it reaches mMaxTurn, the enemy's damage is
 * rolled and PlayAttackAnimation runs. The iTween completion callback FinishAttackAnimation then
 * applies that stored damage to the player and resets the count, and mbAttacking stays true
 * between those two calls. GetInstance calls Initialize on first access, which loads the adjective
 * list that InitializeCurrentEnemy reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Enemy : MonoBehaviour
{
	//damage Animation
	private const float kMaxDamageAnimationCounter = 0.075f;
	private const int kMaxNumFlashes = 4;
	
    /// <summary>
    /// Duration in seconds of the bounce-in scale tween played when a regular enemy appears.
    /// </summary>
    private const float kMax = 0.2f;
    public GameObject mEnemySprite;
    public GameObject mEnemyGroup;
    public GameObject mSubBossGroup;
    public GameObject mBossGroup;
    public GameObject mEnemyStats;
    public GameObject mSlashEffect;
    public GameObject mQuoteText;
    public GameObject mAdjectiveText;
    public GameObject mNameText;
    public GameObject mHealthText;
    public GameObject mHealthBar;
    public GameObject mTurnText;
    public GameObject mLevelText;
    public GameObject mAttackText;
    public GameObject mAttackSprite;
    public GameObject mAttackEffectGroup;
    public GameObject mAttackTitle;
    public GameObject mAttackDamageMovement;
    public GameObject mAttackEffectBackground;
    /// <summary>
    /// Only index 0 is filled and read here: InitializeEnemyData puts every adjective into it, and
    /// InitializeCurrentEnemy picks one at random.
    /// </summary>
    public List<List<string>> mAdjectiveData = new List<List<string>>();
    private string mName = "Dragon";
    private string mAdjective = "Strong";
    public int mCurrentTurn = 0;
    public int mLevel = 1;
    private int mHealth = 30;
    /// <summary>
    /// Health value the bar was last tweened to; UpdateLabels starts a new bar tween only when
    /// mHealth differs from it.
    /// </summary>
    private int mLastHealthBarUpdate = 30;
    public int mMaxHealth = 30;
    public int mAttack = 1;
    /// <summary>
    /// Turns the enemy waits before attacking, from 1 to 8, set in InitializeCurrentEnemy from the
    /// player's agility against the enemy's evade.
    /// </summary>
    public int mMaxTurn = 3;
    public bool mbIsBoss = false;
    public bool mbIsSubBoss = false;
    public string mEnemyID = string.Empty;
    public string mNextEnemyID = string.Empty;
    public EnemyData mEnemyData;
    public int mLastAttack = 0;
    /// <summary>
    /// Rolled in PassTurn when the attack starts and kept until FinishAttackAnimation applies it,
    /// so the damage shown in the animation is the damage dealt.
    /// </summary>
    public CalculatedDamage mLastCalculatedDamage;
    /// <summary>
    /// Reset for each new enemy and reported to the turn and time quests when it dies.
    /// </summary>
    private int mNumTurnsPassed = 0;
    private float mNumTimePassed;
    public GeneratedEnemyData mGeneratedEnemyData = null;
    /// <summary>
    /// Holds one sprite per turn of mMaxTurn; element 0 is mOriginalTurnCounter and the rest are
    /// clones built in InitializeCurrentEnemy.
    /// </summary>
    public List<GameObject> mTurnCounters = new List<GameObject>();

    private float mDamageAnimationCounter;
	private int mNumFlashes;
	private bool mbUpdatingDamageAnimation = false;
	private TweenScale mTurnTweenScale;
	public int health{get{return mHealth;}}
	public GameObject mOriginalTurnCounter;
	/// <summary>
	/// True from the start of PlayAttackAnimation until FinishAttackAnimation runs.
	/// </summary>
	public bool mbAttacking =false;
    private float timeInterval = 0.2f;
	private static Enemy instance = null;

	/// <summary>
	/// Lazily takes the Enemy component from the UI controller's enemy group and runs Initialize
	/// once, on that first access.
	/// </summary>
	public static Enemy GetInstance() {
		if (instance == null) {
			instance = InGameUIController.GetInstance().mEnemyGroup.GetComponent<Enemy>();
			instance.Initialize();
		}
		return instance;
	}

	private int characterIndex;
	private Vector3[] path;
	private Vector3 rootPosition;
	/// <summary>
	/// Stops the warning pulse on the turn text, resets its scale and loads the adjective list;
	/// InitializeCurrentEnemy needs that list to be filled.
	/// </summary>
	public void Initialize() {
		mTurnTweenScale = mTurnText.GetComponent<TweenScale>();
		mTurnTweenScale.enabled = false;
		mTurnText.transform.localScale = new Vector3(32.0f,32.0f,1.0f);
		InitializeEnemyData();
	}
	
    /// <summary>
    /// A negative inHealth is damage, and a positive one heals. Once health reaches zero, the kill
    /// is processed: experience unless inbNoExp is set, victory sound and scene, score, defeat
    /// records and quest checks.
    /// </summary>
    public void AddHealth(int inHealth, bool inbNoExp=false) {
        Player player = Player.GetInstance();
        SerializeManager serializeManager = SerializeManager.GetInstance();
        mHealth += inHealth;
        // Only the upper bound is clamped here; the lower bound is clamped to 0 in the kill branch
        // below.
        if (mHealth > mMaxHealth) mHealth = mMaxHealth;
		// Damage is counted into the player's score as a positive amount, for example -7 adds 7 to
		// damageDealt.
		if (inHealth < 0) {
			GenerateRandomPath();
			mLastAttack = inHealth;
			mbUpdatingDamageAnimation = true;
			player.mScore.damageDealt += -inHealth;
			SerializeManager.GetInstance().profile.EvaluateQuest(QuestType.DealDamage);
			player.mScore.noAttackTurns = -1;
		}
        if (mHealth <= 0) {
            string killFormat = LocalizationManager.GetInstance().GetStringForKey("KILL_TEXT");
            killFormat = String.Format(killFormat, mAdjective, mName);
            DialogueManager.GetInstance().AddDialogue(killFormat);
            // Base 25 experience, plus 15 per level the enemy is above the player or minus 5 per
            // level below. For example, enemy 5 and player 2 gives 25 + 45 = 70, and enemy 5 and
            // player 10 gives 25 - 25 = 0, which the floor below raises to 10.
            int exp = 0;
            if (!inbNoExp) {
                exp = 25;
                if (Player.GetInstance().mLevel < mLevel) {
                    exp += (mLevel - Player.GetInstance().mLevel) * 15;
                } else if (Player.GetInstance().mLevel > mLevel) {
                    exp -= (Player.GetInstance().mLevel - mLevel) * 5;
                }
                // Floor of 10 experience; with inbNoExp the value stays 0 and that 0 is passed to
                // PlayVictory.
                if (exp < 10) exp = 10;
                
                player.AddExperience(exp);
            }
            // Stops the HP label and health bar from showing a negative value.
            mHealth = 0;
            AudioManager.GetInstance().PlaySE("VictorySound", Vector3.zero, true);
            AudioManager.GetInstance().StopBGM();
            player.mScore.AddKillScore(mLevel * 50);
            Grid.GetInstance().PlayVictory(exp);
            // The sub-boss and boss flags are cleared on a kill, so a later InitializeCurrentEnemy
            // without save data builds a regular enemy unless a flag is set again.
            if (mbIsSubBoss) {
                mbIsSubBoss = false;
                Vector3 pos = InGameUIController.GetInstance().mMapPlayerGroup.transform.localPosition;
                pos.x = 250.0f;
                InGameUIController.GetInstance().mMapPlayerGroup.transform.localPosition = pos;
                player.mScore.defeatedMonsters.Add(mGeneratedEnemyData.mEnemyID);
                SerializeManager.GetInstance().profile.EvaluateQuest(QuestType.KillMonsters);
            } else if (mbIsBoss) {
                mbIsBoss = false;
                player.AddStarBlock();
                InGameUIController.GetInstance().FinishMap();
                // Bosses are recorded by their EnemyData UID; other enemies are recorded by the
                // generated enemy ID.
                player.mScore.defeatedBosses.Add(mEnemyData.mUID);
                serializeManager.profile.EvaluateQuest(QuestType.KillBosses);
            } else {
                player.mScore.defeatedMonsters.Add(mGeneratedEnemyData.mEnemyID);
                serializeManager.profile.EvaluateQuest(QuestType.KillMonsters);
            }
            serializeManager.profile.EvaluateQuest(QuestType.DefeatEnemyTurn, mNumTurnsPassed.ToString());
            serializeManager.profile.EvaluateQuest(QuestType.DefeatEnemyTime, mNumTimePassed.ToString());
            if (player.numDamageTaken == 0) {
            	serializeManager.profile.EvaluateQuest(QuestType.NoDamage);
            }
            // Integer Random.Range excludes the upper bound, so this is 4 to 7.
            Player.GetInstance().mTurnsToBattle = UnityEngine.Random.Range(4,8); 
        } 
    }

    /// <summary>
    /// Has no effect in multiplayer. Each call counts one turn. The turn text starts pulsing one
    /// turn before the attack, and the attack starts when the count reaches mMaxTurn while the
    /// enemy is alive.
    /// </summary>
    public void PassTurn() {
		if (Grid.GetInstance().mbIsMultiplayer) {
			return;
		}
        mNumTurnsPassed += 1;
        SerializeManager.GetInstance().profile.EvaluateQuest(QuestType.LastTurns, mNumTurnsPassed.ToString());
        mCurrentTurn += 1;
        // With mMaxTurn 3, the pulse starts when mCurrentTurn becomes 2 and the attack when it
        // becomes 3.
        if (mCurrentTurn + 1 == mMaxTurn) {
            mTurnTweenScale.enabled = true;            
            mTurnText.transform.localScale = new Vector3(32.0f, 32.0f, 1.0f);
        }
        // The damage is rolled now but applied to the player only when the animation finishes; a
        // dead enemy never attacks.
        if (mCurrentTurn == mMaxTurn && mHealth > 0) {
			mLastCalculatedDamage = Player.GetInstance().CalculatePlayerDamage(-mAttack);
			PlayAttackAnimation();
			mbAttacking = true;
        }
    }

    /// <summary>
    /// Grows the enemy then shrinks it back, fades in the attack overlay, and sends the damage
    /// label along its iTweenPath. When that move completes, FinishAttackAnimation runs on this
    /// object. mLastCalculatedDamage must already be set.
    /// </summary>
    public void PlayAttackAnimation() {
        if (mEnemySprite.gameObject.GetComponent<iTween>() != null) {
		    Destroy(mEnemySprite.gameObject.GetComponent<iTween>());
        }
        GameObject toShakeObject = mEnemySprite.transform.parent.gameObject;
        float maxScaleX = 3.0f;
        float maxScaleY = 3.0f;
        // A regular enemy's parent is scaled to a fixed 3, while a boss sprite is scaled to twice
        // its own current scale.
        if (mbIsBoss) {
            toShakeObject = mEnemySprite;
            maxScaleX = mEnemySprite.transform.localScale.x * 2;
            maxScaleY = mEnemySprite.transform.localScale.y * 2;
        }
        Hashtable hash = new Hashtable();
        hash.Add("x", maxScaleX);
        hash.Add("y", maxScaleY);
        hash.Add("isLocal", true);
        hash.Add("time", 0.6f);
        iTween.ScaleTo(toShakeObject, hash);
        // The return tween captures the scale from before the grow began and waits 0.6 s so it
        // starts after the first tween ends.
        hash = new Hashtable();
        hash.Add("x", toShakeObject.transform.localScale.x);
        hash.Add("y", toShakeObject.transform.localScale.y);
        hash.Add("isLocal", true);
        hash.Add("time", 0.6f);
        hash.Add("delay", 0.6f);
        iTween.ScaleTo(toShakeObject, hash);
        mTurnTweenScale.enabled = false;
        mTurnText.transform.localScale = new Vector3(32.0f, 32.0f, 1.0f);
        mAttackEffectGroup.SetActive(true);

        // These TweenAlpha components are added on every attack and removed in
        // FinishAttackAnimation.
        TweenAlpha tweenAlpha = mAttackEffectBackground.AddComponent<TweenAlpha>();
        tweenAlpha.from = 0.001f;
        // The background fades to 86 of 255 alpha, about a third opaque.
        tweenAlpha.to = 86.0f / 255.0f;
        tweenAlpha.duration = 0.35f;
        tweenAlpha = mAttackTitle.AddComponent<TweenAlpha>();
        tweenAlpha.from = 0.001f;
        tweenAlpha.to = 1.0f;
        tweenAlpha.duration = 0.35f;
        tweenAlpha = mAttackDamageMovement.AddComponent<TweenAlpha>();
        tweenAlpha.from = 0.001f;
        tweenAlpha.to = 1.0f;
        tweenAlpha.duration = 0.35f;
        // A miss shows the enemy's name and the miss text; a hit shows the damage as a positive
        // number.
        if (mLastCalculatedDamage.mbMissed) {
            mAttackTitle.GetComponent<UILabel>().text = mAdjective + " " + mName;
            mAttackDamageMovement.GetComponent<UILabel>().text = LocalizationManager.GetInstance().GetStringForKey("MISSEDNOTIFICATION_TEXT");
        } else {
            string attackFormat = LocalizationManager.GetInstance().GetStringForKey("ATTACK_TEXT");
            attackFormat = String.Format(attackFormat, mAdjective, mName);
            mAttackTitle.GetComponent<UILabel>().text = attackFormat;
            mAttackDamageMovement.GetComponent<UILabel>().text = Mathf.Abs(mLastCalculatedDamage.mBaseDamage) + " dmg";
        }
        // The damage label starts large above the enemy, then after 0.7 s shrinks from 120 to 30
        // while moving along the path.
        mAttackDamageMovement.transform.localPosition = new Vector3(0, 70.0f, 0);
        mAttackDamageMovement.transform.localScale = new Vector3(120.0f, 120.0f, 1.0f);
        hash = new Hashtable();
        hash.Add("x", 30.0f);
        hash.Add("y", 30.0f);
        hash.Add("isLocal", true);
        hash.Add("time", 0.55f);
        hash.Add("delay", 0.7f);
        iTween.ScaleTo(mAttackDamageMovement.gameObject, hash); 
        hash = new Hashtable();
        hash.Add("path", mAttackDamageMovement.GetComponent<iTweenPath>().nodes.ToArray());
        hash.Add("isLocal", true);
        hash.Add("time", 0.55f);
        hash.Add("delay", 0.7f);
        // Ending the attack on the move's completion ties the dialogue and the damage to the
        // player to the end of the animation.
        hash.Add("OnComplete", "FinishAttackAnimation");
        hash.Add("OnCompleteTarget",this.gameObject);
        iTween.MoveTo(mAttackDamageMovement.gameObject, hash);
    }

    /// <summary>
    /// Posts the miss or hit dialogue, applies the stored damage to the player on a hit, resets the
    /// turn count to start the next cycle, and removes the overlay tweens added by
    /// PlayAttackAnimation.
    /// </summary>
    public void FinishAttackAnimation() {
        LocalizationManager localizationManager = LocalizationManager.GetInstance();
        if (mLastCalculatedDamage.mbMissed) {
            string missFormat = localizationManager.GetStringForKey("ENEMYMISS_TEXT");
            missFormat = String.Format(missFormat, mAdjective, mName);
            DialogueManager.GetInstance().AddDialogue(missFormat);
        } else {
            string attackFormat = localizationManager.GetStringForKey("ENEMYATTACK_TEXT");
            attackFormat = String.Format(attackFormat, mAdjective, mName, Mathf.Abs(mLastCalculatedDamage.mBaseDamage));
            DialogueManager.GetInstance().AddDialogue(attackFormat);
            AudioManager.GetInstance().PlaySE("EnemyHit", false);
            Player.GetInstance().AddCalculatedDamage(mLastCalculatedDamage);
        }
        mCurrentTurn = 0;
        Destroy(mAttackEffectBackground.GetComponent<TweenAlpha>());
        Destroy(mAttackTitle.GetComponent<TweenAlpha>());
        Destroy(mAttackDamageMovement.GetComponent<TweenAlpha>());
        mAttackEffectGroup.SetActive(false);
        mbAttacking = false;
    }

    /// <summary>
    /// Refreshes the ATK, HP and level labels, colours the turn counters and tweens the health bar
    /// when health has changed.
    /// </summary>
    public void UpdateLabels() {
        mAttackText.GetComponent<UILabel>().text = "ATK " + mAttack.ToString();
        mHealthText.GetComponent<UILabel>().text = "HP " + mHealth.ToString() + "/" + mMaxHealth.ToString();
        for (int index=mTurnCounters.Count-1;index>=0;index--) {
            GameObject turnCounter = mTurnCounters[index];                
            UISprite turnCounterSprite = turnCounter.GetComponent<UISprite>();
            // Counters below the remaining turn count get the first sprite. For example, mMaxTurn
            // 4 and mCurrentTurn 1 give counters 0 to 2 "p 17" and counter 3 "p 18".
            if (index < mMaxTurn - mCurrentTurn) {
                turnCounterSprite.spriteName = "p 17";
            } else {
                turnCounterSprite.spriteName = "p 18";
            }
        }
        mLevelText.GetComponent<UILabel>().text = "Lv." + mLevel.ToString();
        if (mLastHealthBarUpdate != mHealth) {
            mLastHealthBarUpdate = mHealth;
            // The full bar is 153 wide, so 15 of 30 HP scales it to 76.5.
            float newHealthBarValue = 153.0f * ((float)mHealth / (float)mMaxHealth);
            iTween.ScaleTo(mHealthBar, iTween.Hash("x", newHealthBarValue, "time", 1.0f, "OnComplete", "FinishHealthAdd", "OnCompleteTarget", mEnemySprite.gameObject));
        }
    }    

    public void FinishHealthAdd() {
    }

    /// <summary>
    /// Accumulates battle time for the DefeatEnemyTime quest and refreshes the display every frame.
    /// </summary>
    void Update() {
        mNumTimePassed += Time.deltaTime;
        UpdateLabels();
    }

    /// <summary>
    /// Sets up a new enemy. Level, ID and adjective are rolled, then values from inEnemySaveData
    /// override them. A non-empty inEnemyID overrides the ID even over save data. Stats, turn
    /// limit, sprites, turn counters and labels are then rebuilt, and the sighting is recorded in
    /// the profile.
    /// </summary>
    public void InitializeCurrentEnemy(string inEnemyID="", EnemySaveData inEnemySaveData=null) {
        // DestroyImmediate is needed in this loop, because Destroy is deferred to the end of the
        // frame and GetComponent would keep finding the same component.
        while(mEnemySprite.GetComponent<TweenAlpha>() != null) {
		    DestroyImmediate(mEnemySprite.GetComponent<TweenAlpha>());
        }
        mEnemySprite.GetComponent<UISprite>().alpha = 1.0f;
        // Level range starts 3 per reached region minus 2. With 3 regions that is 7, so Range(7,
        // 9) gives 7 or 8. With no regions the start is raised to 1.
        int randomLowBound = Player.GetInstance().mScore.regionsReached.Count * 3 - 2;
        if (randomLowBound < 1) {
            randomLowBound = 1;
        }
        if (InGameUIController.GetInstance().InDungeon()) {
            randomLowBound += InGameUIController.GetInstance().mDungeonGroup.GetComponent<DungeonController>().mDungeonDifficulty;
        }
        mLevel = UnityEngine.Random.Range(randomLowBound, randomLowBound + 2);
        if (mLevel < 1) {
            mLevel = 1;
        }
        // A saved battle keeps its level instead of the rolled one.
        if (inEnemySaveData != null) {
            mLevel = inEnemySaveData.mGeneratedEnemyData.mLevel;
        }
        mGeneratedEnemyData = new GeneratedEnemyData();
        mGeneratedEnemyData.mLevel = mLevel;
        
        mNumTurnsPassed = 0;
        mNumTimePassed = 0.0f;
        
        // Starting both the last value and the bar at 0 makes the next UpdateLabels grow the bar
        // from empty to the current health.
        mLastHealthBarUpdate = 0;
        Vector3 localScale = mHealthBar.transform.localScale;
        localScale.x = 0;
        mHealthBar.transform.localScale = localScale;
        
		mbUpdatingDamageAnimation = false;
		mEnemySprite.GetComponent<UISprite>().alpha = 1.0f;

		EnvironmentType environmentType = GameObject.Find("EnvironmentGroup").GetComponent<EnvironmentUIController>().mCurrentEnvironment;
		List<EnemyData> enemyDatasForRegion = EnemyManager.GetInstance().GetEnemiesForRegion(environmentType);
		// A random region enemy is picked first and then overwritten by the saved or requested ID
		// when one is given.
		mEnemyID = enemyDatasForRegion[UnityEngine.Random.Range(0,enemyDatasForRegion.Count)].mUID;
        if (inEnemySaveData != null) {
            mEnemyID = inEnemySaveData.mGeneratedEnemyData.mEnemyID;
            mbIsBoss = inEnemySaveData.mbIsBoss;
            mbIsSubBoss = inEnemySaveData.mbIsSubBoss;
        }
        mNextEnemyID = inEnemyID;
        if (mNextEnemyID.Length > 0) {
            mEnemyID = mNextEnemyID;
        }
        mGeneratedEnemyData.mEnemyID = mEnemyID;
        
        // A boss's data comes from the current region's boss ID, not from mEnemyID.
        if (mbIsBoss) {
            mEnemyData = EnemyManager.GetInstance().GetBossDataForUID(RegionManager.GetInstance().GetRegionDataForType(environmentType).mBossID);
        } else {
            mEnemyData = EnemyManager.GetInstance().GetEnemyDataForUID(mEnemyID);
        }
        
		// Rolled for every enemy, but only regular enemies use it. Sub-bosses are "Giant" and
		// bosses have no adjective.
		int adjectiveIndex = UnityEngine.Random.Range(0,mAdjectiveData[0].Count);
		mName = mEnemyData.mName;
        if (!mbIsSubBoss && !mbIsBoss) {
            mAdjective = mAdjectiveData[0][adjectiveIndex];
        } else if (mbIsSubBoss) {
            mAdjective = "Giant";
        } else {
            mAdjective = String.Empty;
        }
        if (inEnemySaveData != null) {
            mAdjective = inEnemySaveData.mGeneratedEnemyData.mAdjective;
        }
        mGeneratedEnemyData.mAdjective = mAdjective;
		// Health is 25 plus 6 per level above 1, times the enemy's modifier. At level 5 with
		// modifier 1.5 that is 49 * 1.5 = 73.5, truncated to 73.
		int baseHealth = 25 + (int)(6.0f * (mLevel - 1));
        mMaxHealth = (int)(baseHealth * mEnemyData.mHealthModifier);
		mHealth = mMaxHealth;
        if (inEnemySaveData != null) {
            mHealth = inEnemySaveData.mHealth;
        }
        
        // Attack is 3 plus 0.75 per level above 1, truncated, times the modifier, with a minimum
        // of 2. At level 5 with modifier 0.5 that is 6 * 0.5 = 3.
        float baseAttack = 3 + (int)(0.75f * (mLevel - 1));
		mAttack = (int)(baseAttack * mEnemyData.mAttackModifier);
        if (mAttack < 2) {
            mAttack = 2;
        }
        
        int playerEvade = Player.GetInstance().mAgility;
        int baseEnemyEvade = 3 + (int)(0.0125f * (mLevel - 1));
        float evadeMultiplier = 1.15f;
        if (Player.GetInstance().mHeroData.mSkill != null && Player.GetInstance().mHeroData.mSkill.mSkillType == SkillType.AgilityBonus) {
            baseEnemyEvade = (int)(baseEnemyEvade * evadeMultiplier);
        }
        int enemyEvade = (int)(baseEnemyEvade * mEnemyData.mAgilityModifier);
        if (enemyEvade < 1) {
            enemyEvade = 1;
        }
        // The evade difference is offset by 20 and clamped to 0 to 40. For example, player agility
        // 10 against enemy evade 3 gives 27.
        int evasionBonus = playerEvade - enemyEvade;
        evasionBonus += 20;
        if (evasionBonus > 40) {
            evasionBonus = 40;
        } else if (evasionBonus < 0) {
            evasionBonus = 0;
        }
        float evasionPercentBonus = (float)(evasionBonus) / 40.0f;
        float maxTurn = (float)(evasionBonus) / 40.0f;
        // The clamped bonus maps to 0 to 8 turns: 27 / 40 * 8 = 5.4, which truncates to 5. The
        // minimum is 1, the EnemyTurnCountBonus skill adds 1, and the cap is 8.
        mMaxTurn = (int)(maxTurn * 8);
        if (mMaxTurn < 1) {
            mMaxTurn = 1;
        }
        if (Player.GetInstance().mHeroData.mSkill != null && Player.GetInstance().mHeroData.mSkill.mSkillType == SkillType.EnemyTurnCountBonus) {
            mMaxTurn+=1;
        }
        if (mMaxTurn > 8) {
            mMaxTurn = 8;
        }
        mCurrentTurn = 0;
        if (inEnemySaveData != null) {
            mCurrentTurn = inEnemySaveData.mCurrentTurn;
        }
        if (mTurnTweenScale != null) {
		    mTurnTweenScale.enabled = false;
		    mTurnText.transform.localScale = new Vector3(32.0f, 32.0f, 1.0f);
        }
		
		// Only the group matching the enemy type is shown, and mEnemySprite is re-pointed into it.
		// Steps earlier in this method act on the previous enemy's sprite.
		mSlashEffect.SetActive(false);
		mSubBossGroup.SetActive(mbIsSubBoss);
		mBossGroup.SetActive(mbIsBoss);
		mEnemyGroup.SetActive(!mbIsSubBoss && !mbIsBoss);
        if (!mbIsSubBoss && !mbIsBoss) {
		    mEnemySprite = mEnemyGroup.transform.Find("EnemySprite").gameObject;
        } else if (mbIsBoss) {
            mEnemySprite = mBossGroup.transform.Find("BossSpriteClipping").Find("BossSprite").gameObject;
        } else {
            mEnemySprite = mSubBossGroup.transform.Find("BossSprite").gameObject;
        }
		if (mEnemySprite.GetComponent<TweenAlpha>() != null) {
		    Destroy(mEnemySprite.GetComponent<TweenAlpha>());
        }
        mEnemySprite.GetComponent<UISprite>().alpha = 1.0f;
		string article = "A";
        if (!mbIsBoss) {
            if (mAdjective.StartsWith("A") ||
                mAdjective.StartsWith("E") ||
                mAdjective.StartsWith("I") ||
                mAdjective.StartsWith("O") ||
                mAdjective.StartsWith("U")) {
                article += "n";
            }
        } else {
            if (mName.StartsWith("A") ||
                mName.StartsWith("E") ||
                mName.StartsWith("I") ||
                mName.StartsWith("O") ||
                mName.StartsWith("U")) {
                article += "n";
            }
        }
        string appearFormat = LocalizationManager.GetInstance().GetStringForKey("APPEAR_TEXT");
        appearFormat = String.Format(appearFormat, mAdjective, mName);
        DialogueManager.GetInstance().AddDialogue(appearFormat);
        // Bosses load their own atlas from Resources as the texture name plus "a" and use the
        // texture name plus "Head" as the sprite.
        if (mbIsBoss) {
            string overworldFilename = mEnemyData.mTextureName + "Head";
            mEnemySprite.GetComponent<UISprite>().atlas = ((Resources.Load(mEnemyData.mTextureName + "a") as GameObject).GetComponent<UIAtlas>());
            mEnemySprite.GetComponent<UISprite>().spriteName = overworldFilename;
        } else {
		    mEnemySprite.GetComponent<UISprite>().spriteName = mEnemyData.mTextureName;
        }
        // A sub-boss shows its texture on three extra mob sprites.
        if (mbIsSubBoss && !mbIsBoss) {
            for (int spriteCounter=0;spriteCounter<3;spriteCounter++) {
                mSubBossGroup.transform.Find("MobSprite" + spriteCounter.ToString()).GetComponent<UISprite>().spriteName = mEnemyData.mTextureName;
            }
        }
        if (!mbIsBoss) {
		    if (mEnemySprite.gameObject.GetComponent<iTween>() != null) {
		        Destroy(mEnemySprite.gameObject.GetComponent<iTween>());
            }
        }
        if (GetComponent<iTween>()) {
            DestroyImmediate(GetComponent<iTween>());
        }
        // A Golem gets a fixed size. Other regular enemies take their native sprite size and
        // bounce in from zero to 80 percent of it, since dividing by 1.25 gives 0.8.
        if (!mbIsSubBoss && !mbIsBoss) {
            if (mEnemyData.mTextureName.Equals("Golem")) {
		        mEnemySprite.transform.localScale = new Vector3(87.0f, 93.0f, 0);
		        mEnemySprite.transform.localPosition = new Vector3(0.0f,10.0f,-2.0f);
                iTween.ScaleTo(mEnemySprite.gameObject, iTween.Hash("x", 87.0f, "y", 93.0f, "time", kMax, "isLocal", true, "easetype", iTween.EaseType.easeInOutBounce));
            } else {
                mEnemySprite.GetComponent<UISprite>().MakePixelPerfect();
                Vector3 appropriateScale = mEnemySprite.transform.localScale;
		        mEnemySprite.transform.localPosition = new Vector3(0.0f,2.0f,-2.0f);
                mEnemySprite.transform.localScale = new Vector3(0.0f, 0.0f, 0);
                iTween.ScaleTo(mEnemySprite.gameObject, iTween.Hash("x", appropriateScale.x / 1.25f, "y", appropriateScale.y / 1.25f, "time", kMax, "isLocal", true, "easetype", iTween.EaseType.easeInOutBounce));
            }
        }
        // Clones from the previous enemy are destroyed, but the original counter is kept for reuse
        // as the template.
        for (int index=0;index<mTurnCounters.Count;index++) {
            if (mTurnCounters[index] != mOriginalTurnCounter) {
                Destroy(mTurnCounters[index]);
            }
        }
        mTurnCounters.Clear();
        // Up to 5 turns fit in one row at y -28, 28 apart. More turns use two rows of five at y
        // -18 and -41.
        if (mMaxTurn <= 5) {
            mOriginalTurnCounter.transform.localScale = new Vector3(30.0f, 28.0f, 1.0f);
            mOriginalTurnCounter.transform.localPosition = new Vector3(8.0f, -28.0f, 0.0f);
        } else {
            mOriginalTurnCounter.transform.localScale = new Vector3(25.0f, 22.0f, 1.0f);
            mOriginalTurnCounter.transform.localPosition = new Vector3(10.0f, -18.0f, 0.0f);
        }
        mTurnCounters.Add(mOriginalTurnCounter);
        for (int index=1;index<mMaxTurn;index++) {
            GameObject turnCounter = Instantiate(mOriginalTurnCounter) as GameObject;
            turnCounter.transform.parent = mOriginalTurnCounter.transform.parent;
            turnCounter.transform.localScale = mOriginalTurnCounter.transform.localScale;
            Vector3 newPosition = Vector3.zero;    
            if (mMaxTurn <= 5) {
                newPosition = new Vector3(8.0f + index * 28 , -28.0f, 0.0f);
            } else {
                // With mMaxTurn 7, counters 5 and 6 wrap to the second row at x 8 and 36.
                newPosition = new Vector3(8.0f + (index % 5) * 28, -18.0f, 0.0f);
                if (index >= 5) {
                    newPosition.y = -41.0f;
                }
            }
            turnCounter.transform.localPosition = newPosition;
            mTurnCounters.Add(turnCounter);
            
        }
        Profile profile = SerializeManager.GetInstance().profile;
        // The profile is saved and the encounter quest checked only on a first sighting; later
        // sightings just raise the count.
        if (!profile.mSeenEnemies.ContainsKey(mEnemyData.mUID)) {
            profile.mSeenEnemies.Add(mEnemyData.mUID, 1);
            SerializeManager.GetInstance().SaveProfile();
            SerializeManager.GetInstance().profile.EvaluateQuest(QuestType.EncounterMonsters);
        } else {
            profile.mSeenEnemies[mEnemyData.mUID]++;
        }
        if (mEnemyData != null) {
            mQuoteText.GetComponent<UILabel>().text = "\"" + mEnemyData.mQuote + "\"";
            mNameText.GetComponent<UILabel>().text = mEnemyData.mName;
            if (mbIsBoss) {
                mNameText.transform.localPosition = new Vector3(20, 153.0f, -3.0f);
            } else {
                mNameText.transform.localPosition = new Vector3(20, 140.0f, -3.0f);
            }
            mAdjectiveText.GetComponent<UILabel>().text = mAdjective;
            // Japanese adjectives longer than 7 characters are drawn smaller so they fit.
            if (LocalizationManager.GetInstance().mCurrentLanguage == LocalizationRegion.Japanese) {
                mAdjectiveText.GetComponent<FontSwitcher>().mbScaled = true;
                if (mAdjective.Length > 7) {
                    mAdjectiveText.transform.localScale = new Vector3(17.0f, 17.0f, 1.0f);
                } else {
                    mAdjectiveText.transform.localScale = new Vector3(22.0f, 22.0f, 1.0f);
                }
            } else {
                mAdjectiveText.transform.localScale = new Vector3(24.0f, 24.0f, 1.0f);
            }
        }
		mbUpdatingDamageAnimation = false;
		mNumFlashes = 0;
    }

    /// <summary>
    /// Resets the five adjective lists and loads the Japanese or default adjective asset by current
    /// language. Every non-empty comma-separated field of every line is added to list 0.
    /// </summary>
    public void InitializeEnemyData() {
        mAdjectiveData.Clear();
        mAdjectiveData.Add(new List<string>());
        mAdjectiveData.Add(new List<string>());
        mAdjectiveData.Add(new List<string>());
        mAdjectiveData.Add(new List<string>());
        mAdjectiveData.Add(new List<string>());
        string filename = "BlockLegendAdjectives";
        if (LocalizationManager.GetInstance().mCurrentLanguage == LocalizationRegion.Japanese) {
            filename = "BlockLegendAdjectivesJapanese";
        }
        TextAsset enemyTextAsset = Resources.Load(filename) as TextAsset;
        // Lines are split on '\n' only, and an empty field is skipped by the length check below.
        string[] enemyNames = enemyTextAsset.ToString().Split('\n');
        for (int index=0;index<enemyNames.Length;index++) {
            string[] enemyDataStrings = enemyNames[index].Split(',');
            for (int listIndex=0;listIndex<mAdjectiveData.Count;listIndex++) {
                if (enemyDataStrings.Length > listIndex &&
                    enemyDataStrings[listIndex].ToString().Length > 0) {
                    mAdjectiveData[0].Add(enemyDataStrings[listIndex]);	
                }
            }
        }
    }
    private void GenerateRandomPath () {
        rootPosition = new Vector3 (0.0f, 0.0f, -100.0f);
        path = new Vector3[6];
        path[0] = Vector3.zero;
        path[1] = new Vector3 (-0.7f, 200.0f, -100.0f);
        path[2] = new Vector3 (-1.0f, 200.0f, -100.0f);
        path[3] = new Vector3 (-1.0f, 200.0f, -100.0f);
        path[4] = new Vector3 (-1.0f, 200.0f, -100.0f);
        path[5] = new Vector3 (-1.0f, 200.0f, -100.0f);
    }
}
