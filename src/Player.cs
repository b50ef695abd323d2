/*
 * Holds one hero's run state in a tile-matching game and keeps the HUD in step with it every
 * frame. That state covers stats, health, shield, gold, experience, the chest meter, the held item
 * and equipment, status effects, combo and score. Reset builds the hero from the profile, from
 * saved run data or from versus settings, and must run before any battle or tile handling, because
 * nearly every path reads mHeroData. MatchedTiles is the main gameplay entry: it scales each match
 * by the combo that CheckCombo tracks and turns it into gold, experience, healing, shield, chest
 * progress or damage, with damage passing through CalculateEnemyDamage. Incoming hits flow through
 * CalculatePlayerDamage, then AddCalculatedDamage, then AddHealth. In versus play two instances
 * exist, reached through GetInstance and GetInstance2, and each one damages the other.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;

public class Player : MonoBehaviour
{
    /// <summary>
    /// Score weights. This class reads only kComboScoreModifier and kTreasureScoreModifier, and it
    /// also uses them as plain numbers: 30 is the base of max health, and 100 is both the
    /// experience needed per level and the gold paid for a full chest when the item slot is taken.
    /// </summary>
    public const int kRegionScoreModifier = 500;
    public const int kTileScoreModifier = 10;
    public const int kComboScoreModifier = 30;
    public const int kKillScoreModifier = 50;
    public const int kTreasureScoreModifier = 100;
    public const int kGoldScoreModifier = 10;

    /// <summary>
    /// Full x scale of every HUD bar. The experience, health, shield and chest bars are all tweened
    /// to a fraction of 153.
    /// </summary>
    public const float kMaxEXPBar = 153f;
    public const float kHealthMovementTime = 1f;

    /// <summary>
    /// Seconds the score label takes to count up from the old score to the new one.
    /// </summary>
    private const float kScoreAddTime = 0.5f;
    private const float kMax = 1f;
    /// <summary>
    /// Seconds each status effect stays on the rotating status label. RecalculateStats also uses it
    /// as a plain 1.5 multiplier.
    /// </summary>
    private const float kMaxStatusEffectTimer = 1.5f;

    public GameObject mNearDeathIndicator;
    public GameObject mHealthText;
    public GameObject mHealthBar;
    public GameObject mShieldText;
    public GameObject mShieldBar;
    public GameObject mGoldText;
    public GameObject mEXPBar;
    public GameObject mLevelText;
    public GameObject mNameText;
    public GameObject mScoreText;
    public GameObject mChestBar;
    public GameObject mChestText;

    public GameObject mPlayerItemGroup;
    public GameObject mPlayerItemName;
    public GameObject mPlayerItemDescription;
    public GameObject mPlayerItemOKButton;
    public GameObject mPlayerItemIcon;
    public GameObject mEquipmentIcon;
    public GameObject mEquipmentName;
    public GameObject mItemIcon;
    public GameObject mItemName; 

    public GameObject mMainBackgroundLeft;
    public GameObject mMainBackgroundRight;
    public GameObject mMainBackgroundClip;

    public GameObject mStatusEffectText;

    /// <summary>
    /// Cached primary instance. Start sets it, or GetInstance finds it lazily by object name.
    /// </summary>
    private static Player instance = null;
    public int mLastHeal;
    /// <summary>
    /// Running total of damage points received. Setting inBattle to true resets it at the start of
    /// each battle.
    /// </summary>
    int mDamageTaken;
    public int numDamageTaken { get { return mDamageTaken; } }
    public int mCombo;
    public int mLastNumCount = 0;
    /// <summary>
    /// Backing field for inBattle. Start writes it directly in the versus scene, so the setter's
    /// background and animation changes are skipped there.
    /// </summary>
    bool mbInBattle = false;

    public int mExperience;
    /// <summary>
    /// Chest meter. It fills toward maxChest and resets to 0 each time it fills.
    /// </summary>
    int mChest = 0;

    public int mShield = 0;
    public int mMaxShield = 0;

    int mGold = 0;

    /// <summary>
    /// Score label tween state: the label counts from mFromScore to mToScore over kScoreAddTime,
    /// and mCurrentTextScore is the value currently shown.
    /// </summary>
    int mCurrentScoreAdd;
    int mCurrentTextScore;
    int mFromScore;
    int mToScore;
    float mCurrentScoreTime;
    public int mLastTileClearAmount;
    /// <summary>
    /// UID of the equipped item, where empty means nothing is equipped. The final stat getters read
    /// its Length, so it must not be null.
    /// </summary>
    string mEquipmentID = string.Empty;
    public int mEquipmentParameter;

    /// <summary>
    /// UID of the held usable item, where empty means the slot is free. MatchedTiles and
    /// UpdateLabels test it the same way.
    /// </summary>
    string mItemID = string.Empty;
    public int mItemParameter;
    /// <summary>
    /// True while the item panel opened by SelectItem is showing. CancelItem clears it.
    /// </summary>
    public bool mbUsingItem = false;

    public TileType mLastTileType = TileType.None;
    public List<StatusEffect> mStatusEffects = new List<StatusEffect>();

    public HeroData mHeroData;

    /// <summary>
    /// Sprite name prefix for the looping idle animation: the hero texture name plus walk or stand.
    /// Update restarts this loop whenever a one-shot animation ends.
    /// </summary>
    string mCurrentIdleAnimation = "walk";
    float timeInterval = 1.0f;

    public int mCurrentQuestProgress;

    public HeroData mAllyHeroData;

    public GameObject mAllySprite;

    public GameObject mPlayerMapSprite;

    /// <summary>
    /// Floating damage number for the most recent attack. While it still exists, further hits add
    /// into its number instead of spawning a new label.
    /// </summary>
    GameObject mLastAttackTextEffect = null;

    /// <summary>
    /// Cached second instance used in versus play, found by the name "PlayerSprite2".
    /// </summary>
    static Player instance2 = null;

    int characterIndex = 0;

    /// <summary>
    /// Countdown until the status label moves on to the next effect.
    /// </summary>
    float mCurrentStatusEffectTimer = kMaxStatusEffectTimer;
    int mCurrentStatusEffectIndex = 0;

    /// <summary>
    /// Reset rolls this as 4 to 7.
    /// </summary>
    public int mTurnsToBattle = 0;

    public string mName = "Hero";
    // Hero Stats
    public int mLevel = 1;
    int mHealth = 30;
    public int mMaxHealth = 30;
    /// <summary>
    /// Values last drawn into the bars. UpdateLabels retweens a bar only when its value differs
    /// from these, so -1 forces the chest bar to draw on the first frame.
    /// </summary>
    int mLastChestBarUpdate = -1;
    public int mLastHealthBarUpdate = 30;
    public int mLastShieldBarUpdate = 100;

    // Base Stats
    public int mStrength = 3;
    public int mMagic = 3;
    public int mAgility = 3;
    public int mVitality = 3;

    public Score mScore = new Score();

    /// <summary>
    /// Length of the current same-type chain, kept by CheckCombo. A value of 1 means no chain.
    /// </summary>
    public int mCurrentCombo = 1;
    public TileType mLastTileClearType = TileType.None;

    /// <summary>
    /// Switches between walking and battle modes. It swaps the three background sprites, toggles
    /// the dialogue box against the map group and changes the idle animation. It reads mHeroData,
    /// so Reset must already have run.
    /// </summary>
    public bool inBattle
    {
        get
        {
            return mbInBattle;
        }
        set
        {
            mbInBattle = value;

            // The walk prefix is set first so that only the battle branch needs to replace it with
            // stand.
            mCurrentIdleAnimation = mHeroData.mTextureName + "walk";

            if (mbInBattle)
            {
                mDamageTaken = 0;

                // Set battle background
                mCurrentIdleAnimation = mHeroData.mTextureName + "stand";

                // The boss check reads the current Enemy, so the enemy must be configured before
                // inBattle is set to true.
                if (Enemy.GetInstance().mbIsBoss)
                {
                    mMainBackgroundLeft.GetComponent<UISprite>().spriteName = "BossModeBG";
                    mMainBackgroundRight.GetComponent<UISprite>().spriteName = "BossModeBG";
                    mMainBackgroundClip.GetComponent<UISprite>().spriteName = "BossModeBG";
                }
                else
                {
                    mMainBackgroundLeft.GetComponent<UISprite>().spriteName = "BattleModeBG";
                    mMainBackgroundRight.GetComponent<UISprite>().spriteName = "BattleModeBG";
                    mMainBackgroundClip.GetComponent<UISprite>().spriteName = "BattleModeBG";
                }

                DialogueManager.GetInstance().gameObject.SetActive(true);
                InGameUIController.GetInstance().mMapGroup.SetActive(false);

                // Gives each battle a fresh tally of broken tiles.
                mScore.brokenTiles = new Dictionary<string, int>();
            }
            else
            {
                // Set walk background
                mMainBackgroundLeft.GetComponent<UISprite>().spriteName = "WalkModeBG";
                mMainBackgroundRight.GetComponent<UISprite>().spriteName = "WalkModeBG";
                mMainBackgroundClip.GetComponent<UISprite>().spriteName = "WalkModeBG";

                DialogueManager.GetInstance().gameObject.SetActive(false);
                InGameUIController.GetInstance().mMapGroup.SetActive(true);
            }

            // Restarts the animation now with the new prefix instead of waiting for Update to
            // notice it has stopped.
            UISpriteAnimation anim = GetComponent<UISpriteAnimation>();

            if (anim != null)
            {
                anim.framesPerSecond = 10;
                anim.namePrefix = mCurrentIdleAnimation;
                anim.Reset();
                anim.loop = true;
            }
        }
    }

    public int health
    {
        get
        {
            return mHealth;
        }
        set
        {
            mHealth = value;
        }
    }

    public int maxHealth
    {
        get
        {
            return mMaxHealth;
        }
        set
        {
            mMaxHealth = value;
        }
    }

    public int chest
    {
        get
        {
            return mChest;
        }
        set
        {
            mChest = value;
        }
    }

    public int shield
    {
        get
        {
            return mShield;
        }
        set
        {
            mShield = value;
        }
    }

    public int maxShield
    {
        get
        {
            return mMaxShield;
        }
        set
        {
            mMaxShield = value;
        }
    }

    /// <summary>
    /// Rebuilds max health and max shield from the hero's defense modifier and finalVitality, then
    /// clamps health. With defense modifier 3 and final vitality 5, max health is 3*2+30 = 36, plus
    /// ceil(4.5)=5 times (5-3), giving 46. Max shield is floor(1.5)=1 times 3 = 3, plus ceil(1.5)=2
    /// times 2, giving 7. When final vitality is below the modifier, both terms go negative.
    /// </summary>
    public void RecalculateStats()
    {
        mMaxHealth = (mHeroData.mDefenseModifier * 2) + kComboScoreModifier;

        mMaxHealth += Mathf.CeilToInt(mHeroData.mDefenseModifier * kMaxStatusEffectTimer) * (finalVitality - mHeroData.mDefenseModifier);

        mMaxShield = Mathf.FloorToInt(mHeroData.mDefenseModifier * 0.5f) * mHeroData.mDefenseModifier;

        mMaxShield += Mathf.CeilToInt(mHeroData.mDefenseModifier * 0.5f) * (finalVitality - mHeroData.mDefenseModifier);

        // Only health is clamped here. mShield keeps its value even when max shield drops.
        if (mHealth > mMaxHealth)
        {
            mHealth = mMaxHealth;
        }

        // Setting the cache one below the current value makes UpdateLabels see a mismatch, so both
        // bars are retweened against the new maxima.
        mLastHealthBarUpdate = health - 1;
        mLastShieldBarUpdate = shield - 1;
    }

    /// <summary>
    /// Base strength plus every status effect's STR modifier plus the equipment, floored at 1. A
    /// -100 debuff on base 3 gives 1. Reading this property also shows the equipment icon whenever
    /// an equipment UID is set.
    /// </summary>
    public int finalStrength
    {
        get
        {
            int final = mStrength;

            for (int i = 0; i < mStatusEffects.Count; ++i)
            {
                if (mStatusEffects[i].mSTRmod != 0)
                {
                    final += mStatusEffects[i].mSTRmod;
                }
            }

            if (mEquipmentID.Length > 0)
            {
                mEquipmentIcon.SetActive(true);
                EquipmentItem item = (EquipmentItem)ItemManager.GetInstance().GetEquipItemForUID(mEquipmentID);

                if (item != null)
                {

                    // A nonzero STR bonus takes precedence. Without one, the swap that moves
                    // strength into magic sets strength to 1, and finalMagic adds the base
                    // mStrength.
                    if (item.mSTRBonus != 0)
                    {
                        final += item.mSTRBonus;
                    }
                    else if (item.mSwapBonus.Equals("ADDSTRTOINT"))
                    {
                        final = 1;
                    }
                }
            }

            if (final < 1)
            {
                final = 1;
            }

            return final;
        }
    }

    /// <summary>
    /// Base magic plus status MAG modifiers plus equipment, floored at 1. Swap bonuses add the raw
    /// base stat, not the final one. With magic 3, agility 5 and the agility swap, this returns 8
    /// while finalAgility returns 1.
    /// </summary>
    public int finalMagic
    {
        get
        {
            int final = mMagic;

            for (int i = 0; i < mStatusEffects.Count; ++i)
            {
                if (mStatusEffects[i].mMAGmod != 0)
                {
                    final += mStatusEffects[i].mMAGmod;
                }
            }

            if (mEquipmentID.Length > 0)
            {
                mEquipmentIcon.SetActive(true);
                EquipmentItem item = (EquipmentItem)ItemManager.GetInstance().GetEquipItemForUID(mEquipmentID);

                if (item != null)
                {
                    // A nonzero INT bonus takes precedence over every swap bonus, so only one
                    // equipment effect ever applies.
                    if (item.mINTBonus != 0)
                    {
                        final += item.mINTBonus;
                    }
                    else if (item.mSwapBonus.Equals("ADDAGITOINT"))
                    {
                        final += mAgility;
                    }
                    else if (item.mSwapBonus.Equals("ADDSTRTOINT"))
                    {
                        final += mStrength;
                    }
                    else if (item.mSwapBonus.Equals("ADDVITTOINT"))
                    {
                        final += mVitality;
                    }
                }
            }

            if (final < 1)
            {
                final = 1;
            }

            return final;
        }
    }
    /// <summary>
    /// Base agility plus status AGI modifiers plus equipment, floored at 1. The agility-to-magic
    /// swap forces it to 1. Coin gold in MatchedTiles scales with this value.
    /// </summary>
    public int finalAgility
    {
        get
        {
            int final = mAgility;

            for (int i = 0; i < mStatusEffects.Count; ++i)
            {
                if (mStatusEffects[i].mAGImod != 0)
                {
                    final += mStatusEffects[i].mAGImod;
                }
            }

            if (mEquipmentID.Length > 0)
            {
                mEquipmentIcon.SetActive(true);
                EquipmentItem item = (EquipmentItem)ItemManager.GetInstance().GetEquipItemForUID(mEquipmentID);

                if (item != null)
                {
                    if (item.mAGIBonus != 0)
                    {
                        final += item.mAGIBonus;
                    }
                    else if (item.mSwapBonus.Equals("ADDAGITOINT"))
                    {
                        final = 1;
                    }
                }
            }

            if (final < 1)
            {
                final = 1;
            }

            return final;
        }
    }

    /// <summary>
    /// Base vitality plus status VIT modifiers plus equipment, floored at 1. RecalculateStats reads
    /// it, so a vitality change only reaches max health and shield after a recalculation.
    /// </summary>
    public int finalVitality
    {
        get
        {
            int final = mVitality;

            for (int i = 0; i < mStatusEffects.Count; ++i)
            {
                if (mStatusEffects[i].mVITmod != 0)
                {
                    final += mStatusEffects[i].mVITmod;
                }
            }

            if (mEquipmentID.Length > 0)
            {
                mEquipmentIcon.SetActive(true);
                EquipmentItem item = (EquipmentItem)ItemManager.GetInstance().GetEquipItemForUID(mEquipmentID);

                if (item != null)
                {
                    if (item.mVITBonus != 0)
                    {
                        final += item.mVITBonus;
                    }
                    else if (item.mSwapBonus.Equals("ADDVITTOINT"))
                    {
                        final= 1;
                    }
                }
            }

            if (final < 1)
            {
                final = 1;
            }

            return final;
        }
    }

    /// <summary>
    /// Only increases count toward the score's goldReceived and the gold quest. Going from 50 to 80
    /// adds 30, while spending simply stores the new value.
    /// </summary>
    public int gold
    {
        get
        {
            return mGold;
        }
        set
        {
            int delta = value - mGold;

            if (delta > 0)
            {
                mScore.goldReceived += delta;
                SerializeManager.GetInstance().profile.EvaluateQuest(QuestType.GetGold);
            }

            mGold = value;
        }
    }

    /// <summary>
    /// Chest meter capacity. It shrinks with base agility rather than finalAgility: 60 minus
    /// agility/80 of 50, truncated, and never below 10. Agility 3 gives 60-1 = 59, agility 40 gives
    /// 35, and agility 80 or more gives 10.
    /// </summary>
    public int maxChest
    {
        get
        {
            int max = 60;

            max -= (int)((mAgility / 80f) * 50f);

            if (max < 10)
            {
                max = 10;
            }

            return max;
        }
    }

    /// <summary>
    /// Equipping records the UID in the run's collected items, registers first sightings in the
    /// profile, and recalculates stats because equipment can change vitality. Reset assigns
    /// mEquipmentID directly to skip this recording.
    /// </summary>
    public string equipmentID
    {
        get
        {
            return mEquipmentID;
        }
        set
        {
            mEquipmentID = value;

            if (!string.IsNullOrEmpty(mEquipmentID))
            {
                mScore.collectedItems.Add(mEquipmentID);
            }

            // A first sighting adds the UID to the profile's seen list, evaluates the discovery
            // quest and saves the profile at once.
            if (!SerializeManager.GetInstance().profile.mSeenItems.Contains(mEquipmentID))
            {
                SerializeManager.GetInstance().profile.mSeenItems.Add(mEquipmentID);
                SerializeManager.GetInstance().profile.EvaluateQuest(QuestType.DiscoverItems, null);
                SerializeManager.GetInstance().SaveProfile();
            }

            RecalculateStats();
        }
    }

    /// <summary>
    /// Same recording as equipmentID, but with no stat recalculation, since usable items carry no
    /// stat bonus here.
    /// </summary>
    public string itemID
    {
        get
        {
            return mItemID;
        }
        set
        {
            mItemID = value;

            if (!string.IsNullOrEmpty(mItemID))
            {
                mScore.collectedItems.Add(mItemID);
            }

            if (!SerializeManager.GetInstance().profile.mSeenItems.Contains(mItemID))
            {
                SerializeManager.GetInstance().profile.mSeenItems.Add(mItemID);
                SerializeManager.GetInstance().profile.EvaluateQuest(QuestType.DiscoverItems, null);
                SerializeManager.GetInstance().SaveProfile();
            }
        }
    }

    /// <summary>
    /// Starts a new count-up of the score label. UpdateLabels calls this itself whenever the score
    /// changes.
    /// </summary>
    public void SetScoreAdds(int fromScore, int toScore)
    {
        mFromScore = fromScore;
        mToScore = toScore;
        mCurrentScoreTime = kScoreAddTime;
    }

    /// <summary>
    /// Health of exactly 0 counts as dead. AddHealth never lets health go below 0.
    /// </summary>
    public bool IsDead()
    {
        return mHealth <= 0;
    }

    /// <summary>
    /// Finds the object named "PlayerSprite" once and caches it. Later calls return the cached
    /// component.
    /// </summary>
    public static Player GetInstance()
    {
        if (instance == null)
        {
            instance = GameObject.Find("PlayerSprite").GetComponent<Player>();
        }

        return instance;
    }

    public static Player GetInstance2()
    {
        if (instance2 == null)
        {
            instance2 = GameObject.Find("PlayerSprite2").GetComponent<Player>();
        }

        return instance2;
    }

    public void Pause(bool inbPause)
    {
        GetComponent<UISpriteAnimation>().paused = inbPause;
    }

    /// <summary>
    /// Registers this component by object name: any name containing "2" fills the second slot, and
    /// every other name fills the primary one.
    /// </summary>
    void Start()
    {
        if (name.Contains("2"))
        {
            instance2 = this;
        }
        else
        {
            instance = this;
        }

        // The versus scene starts in battle mode through the backing field, without the inBattle
        // setter's scene changes.
        if (Application.loadedLevelName.Equals("MainGameVS"))
        {
            mbInBattle = true;
        }
    }

    /// <summary>
    /// Star blocks are a profile-wide counter. The profile is saved immediately, before the grid
    /// plays its animation.
    /// </summary>
    public void AddStarBlock()
    {
        SerializeManager serializeManager = SerializeManager.GetInstance();
        serializeManager.profile.starBlocks++;
        mScore.starblocksReceived++;
        serializeManager.profile.EvaluateQuest(QuestType.GetStarBlocks);
        serializeManager.SaveProfile();

        Grid.GetInstance().ShowStarBlockAnimation();
    }

    /// <summary>
    /// Closes the item panel and clears the using flag. The grid's parent is moved to z -60.
    /// </summary>
    public void CancelItem()
    {
        mbUsingItem = false;
        mPlayerItemGroup.SetActive(false);

        Vector3 p = Grid.GetInstance().transform.parent.transform.localPosition;
        p.z = -60f;
        Grid.GetInstance().transform.parent.transform.localPosition = p;
    }

    /// <summary>
    /// Opens the item panel only when an item is held and the NPC group is hidden. The OK button is
    /// hidden for items that need a target, so those items are applied by calling UseItem with that
    /// target.
    /// </summary>
    void SelectItem()
    {
        if (mItemID.Length > 0 && !InGameUIController.GetInstance().mNPCGroup.activeSelf)
        {
            mbUsingItem = true;
            Item itemRef = ItemManager.GetInstance().GetUseableItemForUID(mItemID);
            mPlayerItemGroup.SetActive(true);

            Item i = ItemManager.GetInstance().GetUseableItemForUID(mItemID);

            mPlayerItemIcon.GetComponent<UISprite>().spriteName = i.mTextureName;
            mPlayerItemName.GetComponent<UILabel>().text = itemRef.mName;
            mPlayerItemDescription.GetComponent<UILabel>().text = itemRef.mDescription;

            mPlayerItemOKButton.SetActive(!itemRef.RequiresTarget());

            // Tells ItemManager which item is currently selected.
            ItemManager.GetInstance().SelectItem(mItemID);
        }
    }

    /// <summary>
    /// Captures the UID before the slot may be cleared, so ItemManager still receives the used
    /// item. The ItemSave skill keeps the item on a roll above 0.5; otherwise the slot is emptied
    /// before the effect runs.
    /// </summary>
    public void UseItem(GameObject inTarget = null)
    {
        string itemID = mItemID;

        if (mHeroData.mSkill != null && mHeroData.mSkill.mSkillType == SkillType.ItemSave)
        {
            if (Random.Range(0f, 1f) > 0.5f)
            {
                mItemID = string.Empty;
            }
        }
        else
        {
            mItemID = string.Empty;
        }
        ItemManager.GetInstance().UseItem(itemID, inTarget);
        CancelItem();
        mScore.itemsUsed++;
        SerializeManager.GetInstance().profile.EvaluateQuest(QuestType.UseItems);
    }

    /// <summary>
    /// One-shot animations (damage, attack, magic) play with loop off and a play count. Once one
    /// finishes, this restores the idle loop, then the HUD is refreshed every frame.
    /// </summary>
    void Update()
    {
        UISpriteAnimation anim = GetComponent<UISpriteAnimation>();
        if (anim != null && !anim.isPlaying)
        {
            anim.framesPerSecond = 10;
            anim.namePrefix = mCurrentIdleAnimation;
            anim.Reset();
            anim.loop = true;
        }

        UpdateLabels();
    }

    /// <summary>
    /// Rebuilds the hero for a new or resumed run. It chooses the hero, loads its atlas, consumes
    /// the profile's pending item and equipment, sets stats from save data, versus settings or hero
    /// modifiers, then recalculates stats and refreshes the HUD.
    /// </summary>
    public void Reset(PlayerSaveData inPlayerSaveData = null)
    {
        // The environment comes from the profile's selected region unless restored save data
        // overrides it further down.
        RegionData rData = RegionManager.GetInstance().GetRegionDataForUID(SerializeManager.GetInstance().profile.selectedRegionID);
        EnvironmentUIController envCon = GameObject.FindObjectOfType<EnvironmentUIController>();
        if (envCon != null)
        {
            envCon.SetEnvironment(rData.mEnvironmentType);
        }

        // Empties the experience bar, because experience restarts at 0 or at the saved value.
        Vector3 sc = mEXPBar.transform.localScale;
        sc.x = 0;
        mEXPBar.transform.localScale = sc;

        if (Grid.GetInstance().mbIsMultiplayer)
        {
            // Versus settings are read from PlayerPrefs as JSON and hold a level and a hero UID
            // per player.
            string serializedVSSettings = PlayerPrefs.GetString("VSSettings");
            VersusSettings vsSettings = JsonConvert.DeserializeObject<VersusSettings>(serializedVSSettings);

            // Index 0 is the primary instance and index 1 is the object cached as GetInstance2.
            int index = (GetInstance2() != this ? 0 : 1);
            mLevel = vsSettings.mPlayerLevels[index];
            string charID = vsSettings.mPlayerIDs[index];
            mHeroData = HeroManager.GetInstance().GetHeroDataForUID(charID);

            // Each AutoLevel call adds one weighted stat point on top of the current base stats
            // and heals to full. Level 3 therefore grants three points.
            for (int i = 0; i < mLevel; ++i)
            {
                AutoLevel();
            }
        }
        else
        {
            // Uses the saved run's hero when present, otherwise the profile's selected character.
            if (inPlayerSaveData != null && !string.IsNullOrEmpty(inPlayerSaveData.heroUID))
            {
                mHeroData = HeroManager.GetInstance().GetHeroDataForUID(inPlayerSaveData.heroUID);
            }
            else
            {
                mHeroData = HeroManager.GetInstance().GetHeroDataForUID(SerializeManager.GetInstance().profile.selectedCharacterID);
            }
        }

        // Uses an atlas named after the texture name plus "a" when one exists in Resources.
        // Otherwise the current atlas stays.
        if (Resources.Load(mHeroData.mTextureName + "a") != null)
        {
            GetComponent<UISprite>().atlas = ((GameObject)Resources.Load(mHeroData.mTextureName + "a")).GetComponent<UIAtlas>();
        }

        if (mPlayerMapSprite != null)
        {
            if (Resources.Load(mHeroData.mTextureName + "a") != null)
            {
                mPlayerMapSprite.GetComponent<UISprite>().atlas = ((GameObject)Resources.Load(mHeroData.mTextureName + "a")).GetComponent<UIAtlas>();
            }
            mPlayerMapSprite.GetComponent<UISpriteAnimation>().namePrefix = mHeroData.mTextureName + "walk";
        }

        // Pending selections are consumed: they are copied here, cleared in the profile and saved,
        // so they apply to one run only.
        mItemID = SerializeManager.GetInstance().profile.mSelectedItemID;
        mEquipmentID = SerializeManager.GetInstance().profile.mSelectedEquipID;

        SerializeManager.GetInstance().profile.mSelectedItemID = string.Empty;
        SerializeManager.GetInstance().profile.mSelectedEquipID = string.Empty;
        SerializeManager.GetInstance().SaveProfile();

        transform.localPosition = new Vector3(0, 0, -2f);
        mName = mHeroData.mName;
        mNameText.GetComponent<UILabel>().text = mHeroData.mName;

        // Names longer than 9 characters, and every name in Japanese, get the smaller label scale.
        if (mHeroData.mName.Length > 9 || LocalizationManager.GetInstance().mCurrentLanguage == LocalizationRegion.Japanese)
        {
            mNameText.transform.localScale = new Vector3(19f, 25f, 1f);
        }
        else
        {
            mNameText.transform.localScale = new Vector3(30, 30f, 1f);
        }

        mCurrentIdleAnimation = mHeroData.mTextureName + "walk";

        UISpriteAnimation anim = GetComponent<UISpriteAnimation>();
        if (anim != null)
        {
            anim.framesPerSecond = 10;
            anim.namePrefix = mCurrentIdleAnimation;
            anim.Reset();
            anim.loop = true;
        }

        // Random step allowance, between 1500 and 3500, handed to InGameUIController.
        InGameUIController.GetInstance().mAllowedSteps = Random.Range(1500f, 3500f);

        // Restoring a single-player save overwrites every stat, including the item and equipment
        // UIDs taken from the profile above.
        if (!Grid.GetInstance().mbIsMultiplayer && inPlayerSaveData != null)
        {
            mMaxHealth = inPlayerSaveData.mMaxHealth;
            mHealth = inPlayerSaveData.mHealth;
            mLastHealthBarUpdate = 0;
            mStrength = inPlayerSaveData.mAttack;
            mVitality = inPlayerSaveData.mVitality;
            mMagic = inPlayerSaveData.mMagic;
            mAgility = inPlayerSaveData.mAgility;
            mMaxShield = inPlayerSaveData.mMaxShield;
            mShield = inPlayerSaveData.mShield;
            mChest = inPlayerSaveData.mChest;
            mExperience = inPlayerSaveData.mExperience;
            mLevel = inPlayerSaveData.mLevel;
            mScore = inPlayerSaveData.mScore;
            mCurrentTextScore = 0;

            // Assigned directly, so the setters' collection, seen-list and quest recording does
            // not run again on resume.
            mEquipmentID = inPlayerSaveData.mEquipmentID;
            mItemID = inPlayerSaveData.mItemID;
            
            mGold = inPlayerSaveData.gold;

            // Starts a new list and copies each effect field by field, so PassTurn's in-place
            // edits change these copies and not the save data's objects.
            mStatusEffects = new List<StatusEffect>();

            for (int i = 0; i < inPlayerSaveData.statusEffects.Count; ++i)
            {
                StatusEffect tmp = new StatusEffect();

                tmp.mSTRmod = (inPlayerSaveData.statusEffects[i].mSTRmod);
                tmp.mMAGmod = (inPlayerSaveData.statusEffects[i].mMAGmod);
                tmp.mAGImod = (inPlayerSaveData.statusEffects[i].mAGImod);
                tmp.mVITmod = (inPlayerSaveData.statusEffects[i].mVITmod);
                tmp.mTurns = (inPlayerSaveData.statusEffects[i].mTurns);
                tmp.mDebuffAfter = (inPlayerSaveData.statusEffects[i].mDebuffAfter);

                mStatusEffects.Add(tmp);
            }

            if (envCon != null)
            {
                envCon.SetEnvironment((EnvironmentType)inPlayerSaveData.mCurrentRegion);
            }
        }
        else
        {
            // A fresh single-player run takes base stats from the hero's modifiers. Vitality
            // equals the defense modifier, so RecalculateStats adds no extra health or shield at
            // level 1. In versus, the stats raised by AutoLevel above are kept.
            if (!Grid.GetInstance().mbIsMultiplayer)
            {
                mMaxHealth = (mHeroData.mDefenseModifier * 2) + kComboScoreModifier;
                mHealth = mMaxHealth;
                mLastHealthBarUpdate = 0;
                mStrength = mHeroData.mAttackModifier;
                mMagic = mHeroData.mMagicModifier;
                mAgility = mHeroData.mAgilityModifier;
                mVitality = mHeroData.mDefenseModifier;
                mMaxShield = Mathf.FloorToInt(mHeroData.mDefenseModifier * 0.5f) * mHeroData.mDefenseModifier;
                mLevel = 1;
            }

            // Every fresh run starts with 0 shield and 0 experience and a new score tagged with
            // the hero's name, UID and starting region.
            mShield = 0;
            mExperience = 0;
            mScore = new Score();
            mScore.name = mName;
            mScore.heroID = mHeroData.mUID;
            mCurrentTextScore = 0;
            mScore.regionsReached.Add((int)rData.mEnvironmentType);
        }

        RecalculateStats();

        // Without save data health is set to full, which also covers versus, where health was not
        // otherwise set.
        if (inPlayerSaveData == null)
        {
            mHealth = mMaxHealth;
        }

        // The integer Random.Range excludes its upper bound, so this gives 4 to 7.
        mTurnsToBattle = UnityEngine.Random.Range(4, 8);

        UpdateLabels();
    }

    /// <summary>
    /// Damage this player deals. Values are negative health deltas, so callers pass -attack. Magic
    /// cannot crit. A physical crit doubles the value on a 2% chance, or 10% with CriticalBonus.
    /// Then BossAttackBonus multiplies by 1.15 against bosses and sub-bosses, or DoubleSlash
    /// doubles on a 2.5% chance. A crit together with a double slash quadruples, turning -7 into
    /// -28.
    /// </summary>
    public CalculatedDamage CalculateEnemyDamage(int inBaseDamage, bool inbIsMagic)
    {
        CalculatedDamage cd = new CalculatedDamage();

        float p = UnityEngine.Random.Range(0f, 1f);
        cd.mBaseDamage = inBaseDamage;

        int finalDamage = inBaseDamage;

        if (!inbIsMagic)
        {
            float criticalChance = 0.02f;

            if (mHeroData.mSkill != null && mHeroData.mSkill.mSkillType == SkillType.CriticalBonus)
            {
                criticalChance += 0.08f;
            }

            bool critical = Random.Range(0f, 1f) < criticalChance;

            if (critical)
            {
                finalDamage = (int)(finalDamage * 2f);
                cd.mbCritical = true;
            }
        }

        // The hero has a single skill, so the boss bonus and the double slash never both apply.
        if (mHeroData.mSkill != null)
        {
            if (mHeroData.mSkill.mSkillType == SkillType.BossAttackBonus)
            {
                if (Enemy.GetInstance().mbIsBoss || Enemy.GetInstance().mbIsSubBoss)
                {
                    // The cast truncates toward zero: -7 * 1.15 = -8.05 becomes -8.
                    finalDamage = (int)(finalDamage * 1.15f);
                }
            }
            else if (mHeroData.mSkill.mSkillType == SkillType.DoubleSlash)
            {
                if (Random.Range(0f, 1f) < 0.025f)
                {
                    finalDamage *= 2;
                }
            }
        }

        cd.mFinalDamage = finalDamage;

        return cd;
    }

    /// <summary>
    /// Resolves an incoming hit. It changes nothing on the player except the full-defend count and
    /// its quest. Shield loss and health loss are applied later by AddCalculatedDamage.
    /// </summary>
    public CalculatedDamage CalculatePlayerDamage(int inBaseDamage)
    {
        CalculatedDamage cd = new CalculatedDamage();

        // A roll below this threshold hits: 98% normally, 80% with EvasionBonus.
        float evasion = 0.98f;

        if (mHeroData.mSkill != null && mHeroData.mSkill.mSkillType == SkillType.EvasionBonus)
        {
            evasion -= 0.18f;
        }

        float checkhitPercentage = UnityEngine.Random.Range(0f, 1f);
        // With AgilityBonus the roll is scaled by 0.85 before it is compared to the threshold.
        if (mHeroData.mSkill != null && mHeroData.mSkill.mSkillType == SkillType.AgilityBonus)
        {
            checkhitPercentage = checkhitPercentage * 0.85f;
        }
        if (checkhitPercentage < evasion)
        {
            cd.mBaseDamage = inBaseDamage;

            int finalDamage = inBaseDamage;
            int numNegated = 0;
            float addChance = 0f;

            if (mHeroData.mSkill != null && mHeroData.mSkill.mSkillType == SkillType.ShieldSave)
            {
                addChance = 0.2f;
            }

            // Each damage point rolls separately. Below 0.5, or below 0.3 with ShieldSave, it
            // consumes one shield point. Six damage costs about three shield points on average, or
            // about 1.8 with the skill.
            for (int i = 0; i < Mathf.Abs(inBaseDamage); ++i)
            {
                float chance = UnityEngine.Random.Range(0f, 1f);

                if (chance < 0.5f - addChance)
                {
                    ++numNegated;
                }
            }

            cd.mShieldsTaken = numNegated;

            // Current shield absorbs damage up to its value. -2 against shield 3 blocks 2 and
            // leaves 0. -5 against shield 3 blocks 3 and leaves -2. Equal values fall to the else
            // branch: -3 against 3 also leaves 0 with 3 blocked.
            if (Mathf.Abs(finalDamage) < mShield)
            {
                cd.mDamageReduced = Mathf.Abs(finalDamage);
                finalDamage = 0;
            }
            else
            {
                cd.mDamageReduced = mShield; 
                finalDamage += mShield;
            }

            // A full defend needs something blocked and nothing getting through.
            if (cd.mDamageReduced > 0 && finalDamage == 0)
            {
                mScore.fullDefends++;
                SerializeManager.GetInstance().profile.EvaluateQuest(QuestType.DefendAttacks);
            }

            cd.mFinalDamage = finalDamage;
        }
        else
        {
            // A miss leaves every damage field at its default.
            cd.mbMissed = true;
        }

        return cd;
    }

    /// <summary>
    /// Applies a result from CalculatePlayerDamage: it reports the blocked amount, removes consumed
    /// shield points, then passes any remaining damage to AddHealth.
    /// </summary>
    public void AddCalculatedDamage(CalculatedDamage inCalculatedDamage)
    {
        LocalizationManager loc = LocalizationManager.GetInstance();

        if (inCalculatedDamage.mDamageReduced > 0)
        {
            int t = Mathf.Abs(inCalculatedDamage.mDamageReduced);

            string text = loc.GetStringForKey("BLOCK_TEXT");
            DialogueManager.GetInstance().AddDialogue(string.Format(text, t.ToString()));
        }

        // Removes consumed shield points, floored at 0, and shows them as a blue number near the
        // shield bar.
        if (inCalculatedDamage.mShieldsTaken > 0)
        {
            mShield -= inCalculatedDamage.mShieldsTaken;

            if (mShield < 0)
            {
                mShield = 0;
            }

            GameObject txt = Instantiate(Grid.GetInstance().mDamageTextPrefab) as GameObject;
            txt.GetComponent<UILabel>().color = new Color(0f, 180f / 255f, 1f, 1f);
            txt.GetComponent<UILabel>().text = "-" + inCalculatedDamage.mShieldsTaken.ToString();

            txt.transform.parent = GameObject.Find("ShakeGroup").transform;

            Vector3 temp = new Vector3(-350f, -2f, -300f);

            txt.transform.localScale = new Vector3(40f, 40f, 1f);
            txt.transform.localPosition = temp;

            iTween.MoveTo(
                          txt,
                          iTween.Hash(
                                      new System.Object[]
                           {
                               "y", temp.y - 40f,
                               "time", 1.0f,
                               "isLocal", true,
                               "easetype", iTween.EaseType.linear
                           }
            )
                          );
            // The text is destroyed after 0.5 s, halfway through its 1 s drift.
            Destroy(txt, 0.5f);
        }
        // The final damage is negative here, so AddHealth takes its damage branch.
        if (Mathf.Abs(inCalculatedDamage.mFinalDamage) > 0)
        {
            AddHealth(inCalculatedDamage.mFinalDamage);
        }
    }

    /// <summary>
    /// Applies a signed health delta. Negative values add to the damage tally, show a red number,
    /// shake the HUD and play the damage animation. Zero or positive values count as healing.
    /// Health is then clamped to 0..max, and reaching 0 ends the game.
    /// </summary>
    public void AddHealth(int inHealth)
    {
        int p = inHealth;

        if (p < 0)
        {
            mDamageTaken += -p;

            GameObject txt = Instantiate(Grid.GetInstance().mDamageTextPrefab) as GameObject;
            txt.GetComponent<UILabel>().color = UnityEngine.Color.red;
            txt.GetComponent<UILabel>().text = p.ToString();

            txt.transform.parent = GameObject.Find("ShakeGroup").transform;

            Vector3 temp = new Vector3(-400f, 200f, -300f);

            txt.transform.localScale = new Vector3(64f, 64f, 1f);
            txt.transform.localPosition = temp;

            iTween.MoveTo(
                          txt,
                          iTween.Hash(
                                      new System.Object[]
                           {
                               "y", temp.y + 100f,
                               "time", 1.0f,
                               "isLocal", true,
                               "easetype", iTween.EaseType.linear
                           }
            )
                          );
            Destroy(txt, 0.5f);

            Hashtable hash = new Hashtable();
            hash.Add("x", 0.1f);
            hash.Add("y", 0.1f);
            hash.Add("time", 0.5f);

            // In versus, only the HUD group of the player who was hit shakes.
            if (Grid.GetInstance().mbIsMultiplayer)
            {
                if (GetInstance() == this)
                {
                    iTween.ShakePosition(GameObject.Find("Player1HUDGroup"), hash);
                }
                else
                {
                    iTween.ShakePosition(GameObject.Find("Player2HUDGroup"), hash);
                }
            }
            else
            {
                iTween.ShakePosition(GameObject.Find("ShakeGroup"), hash);
            }

            // Plays three frames-loops of the damage animation without looping. Update restores
            // the idle loop afterwards.
            GetComponent<UISpriteAnimation>().namePrefix = mHeroData.mTextureName + "damage";
            GetComponent<UISpriteAnimation>().framesPerSecond = 5;
            GetComponent<UISpriteAnimation>().Reset();
            GetComponent<UISpriteAnimation>().playCount = 3;
            GetComponent<UISpriteAnimation>().loop = false;

            AudioManager.GetInstance().PlaySE("EnemyHit", Vector3.zero, true);
        }
        else
        {
            // mLastHeal feeds the green number that the Health tile shows in MatchedTiles.
            mLastHeal = p;

            mScore.healthHealed += p;
            SerializeManager.GetInstance().profile.EvaluateQuest(QuestType.HealLife);

            // The ratio is read before the heal is added. At 5/30 (0.17) a heal keeps the
            // low-health streak. At 7/30 (0.23) it resets the streak.
            if ((float)mHealth / (float)mMaxHealth > 0.2f)
            {
                mScore.lowDamageTurns = 0;
            }
        }

        mHealth += p;

        // At 0 or below, health is clamped to 0, the death message is shown and the game-over flow
        // runs.
        if (mHealth <= 0)
        {
            mHealth = 0;
            DialogueManager.GetInstance().AddDialogue(LocalizationManager.GetInstance().GetStringForKey("DEATHMESSAGE_TEXT"));
            InGameUIController.GetInstance().GameOver();
        }

        // Overheal is discarded: 28/30 healed by 5 ends at 30.
        if (mHealth > mMaxHealth)
        {
            mHealth = mMaxHealth;
        }
    }

    /// <summary>
    /// Tweens the experience bar to 153 * experience/100, capped at full. 40 experience gives 61.2.
    /// The level-up check in FinishEXPAdd runs when the tween completes, so it waits for the
    /// animation.
    /// </summary>
    public void AddExperience(int inExperience)
    {
        mExperience += inExperience;


        float v = kMaxEXPBar * (mExperience / 100f);
        if (v > kMaxEXPBar)
        {
            v = kMaxEXPBar;
        }

        iTween.ScaleTo(
                       mEXPBar,
                       iTween.Hash(
                                   "x", v,
                                   "time", 0.5,
                                   "OnComplete", "FinishEXPAdd",
                                   "OnCompleteTarget", gameObject
            )
                       );
    }

    /// <summary>
    /// At 100 or more experience the level rises by one and experience resets to 0, discarding the
    /// excess: 130 gives one level and 0 experience. Versus levels automatically. Single player
    /// opens the level-up dialogue instead.
    /// </summary>
    public void FinishEXPAdd()
    {
        if (mExperience >= kTreasureScoreModifier)
        {
            Vector3 sc = mEXPBar.transform.localScale;
            sc.x = 0;
            mEXPBar.transform.localScale = sc;

            ++mLevel;

            if (Grid.GetInstance().mbIsMultiplayer)
            {
                AutoLevel();
            }
            else
            {
                Grid.GetInstance().ShowLevelUpDialogue();
            }

            mExperience = 0;
            DialogueManager.GetInstance().AddDialogue(LocalizationManager.GetInstance().GetStringForKey("LEVELGAIN_TEXT"));
            SerializeManager.GetInstance().profile.EvaluateQuest(QuestType.ReachLevel);
        }
    }

    /// <summary>
    /// Adds one point to a random base stat, weighted by the hero's modifiers. With attack 4,
    /// defense 3, magic 2 and agility 1 the roll is 0..9: 0-3 raises strength, 4-6 vitality, 7-8
    /// magic and 9 agility. It then recalculates stats and heals to full.
    /// </summary>
    public void AutoLevel()
    {
        int restTotal = mHeroData.mAttackModifier;
        restTotal += mHeroData.mDefenseModifier;
        restTotal += mHeroData.mAgilityModifier;
        restTotal += mHeroData.mMagicModifier;

        // The integer Random.Range excludes restTotal, so each band's width equals its modifier.
        int c = UnityEngine.Random.Range(0, restTotal);

        if (c >= 0 && c < mHeroData.mAttackModifier)
        {
            ++mStrength;
        }
        else if (c >= mHeroData.mAttackModifier && c < mHeroData.mAttackModifier + mHeroData.mDefenseModifier)
        {
            ++mVitality;
        }
        else if (c >= mHeroData.mAttackModifier + mHeroData.mDefenseModifier && c < mHeroData.mAttackModifier + mHeroData.mDefenseModifier + mHeroData.mMagicModifier)
        {
            ++mMagic;
        }
        else if (c >= mHeroData.mAttackModifier + mHeroData.mDefenseModifier + mHeroData.mMagicModifier)
        {
            ++mAgility;
        }

        RecalculateStats();

        // AddHealth clamps the result, so passing max health always ends at full health.
        AddHealth(mMaxHealth);
    }

    /// <summary>
    /// Runs every frame from Update. It rewrites the text labels, advances the score count-up,
    /// retweens bars only when their value changed, toggles the low-health warning, shows the held
    /// item and rotates the status effect label.
    /// </summary>
    public void UpdateLabels()
    {
        mLevelText.GetComponent<UILabel>().text = "Lv " + mLevel;
        mHealthText.GetComponent<UILabel>().text = mHealth + "/" + mMaxHealth;
        mGoldText.GetComponent<UILabel>().text = mGold.ToString();
        mShieldText.GetComponent<UILabel>().text = mShield + "/" + mMaxShield;

        mChestText.GetComponent<UILabel>().text = mChest + "/" + maxChest;

        // A score change during a count-up restarts the count from the value currently shown.
        if (mToScore != mScore.score) SetScoreAdds(mCurrentTextScore, mScore.score);
        if (mCurrentScoreTime > 0)
        {
            mCurrentScoreTime -= Time.deltaTime;

            if (mCurrentScoreTime <= 0)
            {
                mCurrentTextScore = mToScore;
            }
            else
            {
                // Linear count-up. From 100 to 600 with 0.25 s left, the progress is 1 - 0.25/0.5
                // = 0.5, which shows 350.
                mCurrentTextScore = mFromScore + (int)((1 - (mCurrentScoreTime / kScoreAddTime)) * (mToScore - mFromScore));
            }

            // The shown score never goes past the real score.
            if (mCurrentTextScore > mScore.score)
            {
                mCurrentTextScore = mScore.score;
            }
        }

        mScoreText.GetComponent<UILabel>().text = mCurrentTextScore.ToString();

        if (mLastHealthBarUpdate != mHealth)
        {
            mLastHealthBarUpdate = mHealth;

            // Health 15/30 scales the bar to 153 * 0.5 = 76.5.
            float p = kMaxEXPBar * ((float)mHealth / (float)mMaxHealth);
            iTween.ScaleTo(mHealthBar, iTween.Hash("x", p, "time", 1.0f));
        }

        if (mLastShieldBarUpdate != mShield)
        {
            mLastShieldBarUpdate = mShield;

            float p = kMaxEXPBar * ((float)mShield / (float)mMaxShield);
            iTween.ScaleTo(mShieldBar, iTween.Hash("x", p, "time", 1.0f));
        }

        if (mLastChestBarUpdate != mChest)
        {
            mLastChestBarUpdate = mChest;

            float p = kMaxEXPBar * ((float)mChest / (float)maxChest);
            iTween.ScaleTo(mChestBar, iTween.Hash("x", p, "time", 1.0f));
        }

        // The warning shows at 25% or below: visible at 7/30 (0.23), hidden at 8/30 (0.27). It is
        // always hidden once the hero is dead.
        mNearDeathIndicator.SetActive(((float)mHealth / (float)mMaxHealth <= 0.25f));

        if (IsDead())
        {
            mNearDeathIndicator.SetActive(false);
        }

        // The pulsing alpha tween is added only once, on the first frame that finds none.
        if (!mNearDeathIndicator.GetComponent<TweenAlpha>())
        {
            TweenAlpha t = mNearDeathIndicator.AddComponent<TweenAlpha>();
            t.from = 0;
            t.to = 1;
            t.style = UITweener.Style.PingPong;
            t.duration = 2f;
        }

        // Update Item
        if (mItemID.Length > 0)
        {
            // The held item's icon and name are looked up through ItemManager every frame. An
            // empty UID shows the localized "none" text instead.
            mItemIcon.SetActive(true);
            Item i = ItemManager.GetInstance().GetUseableItemForUID(mItemID);
            mItemIcon.GetComponent<UISprite>().spriteName = i.mTextureName;
            mItemName.GetComponent<UILabel>().text = i.mName;
        }
        else
        {
            mItemIcon.SetActive(false);
            mItemName.GetComponent<UILabel>().text = LocalizationManager.GetInstance().GetStringForKey("NONE_TEXT");
        }

        // Update Status Effect Reel
        if (mStatusEffects.Count > 0)
        {
            // While effects exist, the label advances every 1.5 s and wraps back to the first
            // effect. It names the first positive modifier in the order STR, AGI, VIT, INT, so an
            // effect with no positive modifier leaves the previous text showing.
            mCurrentStatusEffectTimer -= Time.deltaTime;

            if (mCurrentStatusEffectTimer <= 0)
            {
                mCurrentStatusEffectTimer = kMaxStatusEffectTimer;
                ++mCurrentStatusEffectIndex;

                if (mCurrentStatusEffectIndex >= mStatusEffects.Count)
                {
                    mCurrentStatusEffectIndex = 0;
                }

                // The label text lives on the first child of the status effect object.
                UILabel eText = mStatusEffectText.transform.GetChild(0).GetComponent<UILabel>();

                if (mStatusEffects[mCurrentStatusEffectIndex].mSTRmod > 0)
                {
                    eText.text = "STR+";
                }
                else if (mStatusEffects[mCurrentStatusEffectIndex].mAGImod > 0)
                {
                    eText.text = "AGI+";
                }
                else if (mStatusEffects[mCurrentStatusEffectIndex].mVITmod > 0)
                {
                    eText.text = "VIT+";
                }
                else if (mStatusEffects[mCurrentStatusEffectIndex].mMAGmod > 0)
                {
                    eText.text = "INT+";
                }
            }
        }
    }

    /// <summary>
    /// Turns a match of inNumMatched tiles of one type into its effect. The tile score is added
    /// first, then the result is scaled by the combo multiplier, and a floating number is spawned
    /// at the matched tile. Each tile type then has its own branch: gold or experience, chest
    /// progress, damage or healing, or shield.
    /// </summary>
    public void MatchedTiles(GameObject inOriginalObject, int inNumMatched)
    {
        mScore.AddTileScore(inNumMatched);

        Tile t = inOriginalObject.GetComponent<Tile>();

        TileType tileType = t.tileType;

        // A floating number at the matched tile drifts down, fades after 1.5 s and is destroyed at
        // 3 s. Each case below sets its text and colour.
        GameObject txt = Instantiate(Grid.GetInstance().mDamageTextPrefab) as GameObject;

        Vector3 tempPosition = inOriginalObject.transform.localPosition;
        tempPosition.z = -400f;
        txt.transform.parent = inOriginalObject.gameObject.transform.parent;
        txt.transform.localScale = new Vector3(40f, 40f, 1f);
        txt.transform.localPosition = tempPosition;

        iTween.MoveTo(
                      txt,
                      iTween.Hash(
                                  new System.Object[]
                    {
                        "y", tempPosition.y - 30f,
                        "time", 2.0f,
                        "isLocal", true,
                        "easetype", iTween.EaseType.easeOutSine
                    }
            )
                      );

        TweenAlpha ta = txt.AddComponent<TweenAlpha>();
        ta.delay = 1.5f;
        ta.duration = 1f;
        ta.to = 0f;

        // Combo multiplier: 1 plus the combo, capped at 5, divided by 5. Combo 1 gives 1.0, combo
        // 3 gives 1.6, and combo 5 or more gives 2.0.
        float mult = 1f;

        if (mCurrentCombo > 1)
        {
            int c = mCurrentCombo;
            if (c > 5)
            {
                c = 5;
            }

            mult += (c / 5f);
        }

        Destroy(txt, 3f);

        bool bAnimateAttack = true;

        LocalizationManager loc = LocalizationManager.GetInstance();

        switch (tileType)
        {
            case TileType.Coin:

                if (Grid.GetInstance().mbIsMultiplayer)
                {
                    // In versus, coins grant experience instead of gold. Four coins at combo 3
                    // give (int)(6.4) = 6, times 10, for 60.
                    int experience = ((int)(inNumMatched * mult)) * 10;
                    Color c = new Color(185f / 255f, 0f, 1f, 1f);

                    {
                        GameObject txtP = Instantiate(Grid.GetInstance().mDamageTextPrefab) as GameObject;
                        txtP.GetComponent<UILabel>().color = c;
                        txtP.GetComponent<UILabel>().text = "+" + experience.ToString();

                        txtP.transform.parent = GameObject.Find("ShakeGroup").transform;

                        Vector3 tempP = new Vector3(-400f, 200f, -300f);

                        txtP.transform.localScale = new Vector3(64f, 64f, 1f);
                        txtP.transform.localPosition = tempP;

                        iTween.MoveTo(
                                      txtP,
                                      iTween.Hash(
                                                  new System.Object[]
                       {
                           "y", tempP.y + 50f,
                           "time", 0.5f,
                           "isLocal", true,
                           "easetype", iTween.EaseType.linear
                       }
                        )
                                      );
                        Destroy(txtP, 0.5f);
                    }

                    AddExperience(experience);

                    string text = loc.GetStringForKey("EXPGAIN_TEXT");
                    DialogueManager.GetInstance().AddDialogue(string.Format(text, experience.ToString()));
                    txt.GetComponent<UILabel>().color = c;
                    txt.GetComponent<UILabel>().text = "+" + experience.ToString();
                    AudioManager.GetInstance().PlaySE("Experience");
                }
                else
                {
                    // Gold is matched count * finalAgility * 2, then combo-scaled, then
                    // skill-scaled with truncation at each step. Three coins with agility 3 give
                    // 18. AgilityBonus turns that into 20, and MoneyBonus into 22.
                    int newCash = inNumMatched * finalAgility * 2;
                    newCash = (int)(newCash * mult);

                    if (mHeroData.mSkill != null && mHeroData.mSkill.mSkillType == SkillType.AgilityBonus)
                    {
                        newCash = (int)(newCash * 1.15f);
                    }

                    if (mHeroData.mSkill != null && mHeroData.mSkill.mSkillType == SkillType.MoneyBonus)
                    {
                        newCash = (int)(newCash * 1.25f);
                    }

                    // Goes through the gold setter, so goldReceived and the gold quest are
                    // updated.
                    gold += newCash;

                    string text = loc.GetStringForKey("GOLDGAIN_TEXT");
                    DialogueManager.GetInstance().AddDialogue(string.Format(text, newCash.ToString()));
                    // The score gains ten times the gold earned.
                    mScore.AddGoldScore(newCash * 10);
                    txt.GetComponent<UILabel>().color = Color.yellow;
                    txt.GetComponent<UILabel>().text = "+" + newCash.ToString();

                    AudioManager.GetInstance().PlaySE("Coin");
                }
                break;
            case TileType.Chest:

                // Chest progress is twice the matched count, combo-scaled, and multiplied by 1.25
                // with ChestBonus.
                int mag = inNumMatched * 2;
                mag = (int)(mag * mult);

                if (mHeroData.mSkill != null && mHeroData.mSkill.mSkillType == SkillType.ChestBonus)
                {
                    mag = (int)(mag * 1.25f);
                }

                mChest += mag;

                // Filling the meter grants a random usable item when the slot is empty, otherwise
                // 100 gold. The meter then returns to 0 and any overflow is discarded.
                if (mChest >= maxChest)
                {
                    if (string.IsNullOrEmpty(mItemID))
                    {
                        Item itemRef = ItemManager.GetInstance().GetUseableItemForIndex(UnityEngine.Random.Range(0, ItemManager.GetInstance().GetNumUseableItems()));
                        // Uses the itemID setter so the item is recorded as collected and, on
                        // first sighting, as discovered.
                        itemID = itemRef.mUID;

                        mScore.numItemsReceived++;
                        SerializeManager.GetInstance().profile.EvaluateQuest(QuestType.GetItems, mScore.numItemsReceived.ToString());
                    }
                    else
                    {
                        gold += kTreasureScoreModifier;
                    }
                    mChest = 0;
                }
                else
                {
                    // The tile number shows only when the meter did not fill, and shows the
                    // unscaled twice-count.
                    txt.GetComponent<UILabel>().color = new Color(255f / 255f, 130f / 255f, 15f / 255f, 1f);
                    txt.GetComponent<UILabel>().text = "+" + (inNumMatched * 2).ToString();
                }

                // Treasure score is added on every chest match, whether or not the meter filled.
                mScore.AddTreasureScore(kTreasureScoreModifier);

                AudioManager.GetInstance().PlaySE("Coin");
                break;
            case TileType.Magic:

                txt.GetComponent<UILabel>().color = Color.green;

                // Magic power is the matched count times a quarter of finalMagic, truncated, plus
                // finalMagic. Four tiles with magic 3 give 3 + 3 = 6 before combo and skill
                // scaling.
                int magic = (int)((inNumMatched) * (finalMagic * 0.25f)) + finalMagic;

                magic = (int)(magic * mult);

                if (mHeroData.mSkill != null && mHeroData.mSkill.mSkillType == SkillType.MagicBonus)
                {
                    magic = (int)(magic * 1.15f);
                }

                if (mbInBattle)
                {
                    // Passed negated as a health delta, with the magic flag set so no crit is
                    // rolled.
                    CalculatedDamage dmg = CalculateEnemyDamage(-magic, true);

                    // In versus, the damage goes to the other player instead of the enemy.
                    if (Grid.GetInstance().mbIsMultiplayer)
                    {
                        if (GetInstance() == this)
                        {
                            GetInstance2().AddHealth(dmg.mFinalDamage);
                        }
                        else
                        {
                            GetInstance().AddHealth(dmg.mFinalDamage);
                        }
                    }
                    else
                    {
                        Enemy.GetInstance().AddHealth(dmg.mFinalDamage, false);
                    }

                    string text = loc.GetStringForKey("MAGICATTACK_TEXT");
                    DialogueManager.GetInstance().AddDialogue(string.Format(text, magic.ToString()));
                    GetComponent<UISpriteAnimation>().namePrefix = mHeroData.mTextureName + "magic";
                    GetComponent<UISpriteAnimation>().framesPerSecond = 10;
                    GetComponent<UISpriteAnimation>().Reset();
                    GetComponent<UISpriteAnimation>().playCount = 2;
                    GetComponent<UISpriteAnimation>().loop = false;

                    Enemy.GetInstance().mSlashEffect.SetActive(true);
                    Enemy.GetInstance().mSlashEffect.GetComponent<UISprite>().spriteName = "magic0";
                    Enemy.GetInstance().mSlashEffect.GetComponent<UISpriteAnimation>().disableOnFinish = true;
                    Enemy.GetInstance().mSlashEffect.GetComponent<UISpriteAnimation>().namePrefix = "magic";
                    Enemy.GetInstance().mSlashEffect.GetComponent<UISpriteAnimation>().playCount = 1;
                    Enemy.GetInstance().mSlashEffect.GetComponent<UISpriteAnimation>().Reset();

                    AudioManager.GetInstance().PlaySE("Magic");

                    txt.GetComponent<UILabel>().text = "+" + magic.ToString();

                    // A previous attack number that still exists absorbs this hit, so consecutive
                    // hits read as one growing total.
                    if (mLastAttackTextEffect == null)
                    {
                        mLastAttackTextEffect = Instantiate(Grid.GetInstance().mDamageTextPrefab) as GameObject;
                        mLastAttackTextEffect.GetComponent<UILabel>().text = (-magic).ToString();

                        mLastAttackTextEffect.transform.parent = GameObject.Find("ShakeGroup").transform;

                        Vector3 temp = new Vector3(400f, 200f, -100f);

                        mLastAttackTextEffect.transform.localScale = new Vector3(64f, 64f, 1f);
                        mLastAttackTextEffect.transform.localPosition = temp;

                        iTween.MoveTo(
                                      mLastAttackTextEffect,
                                      iTween.Hash(
                                                  new System.Object[]
                           {
                               "y", temp.y + 50f,
                               "time", 0.5f,
                               "isLocal", true,
                               "easetype", iTween.EaseType.linear
                           }
                            )
                                      );
                        Destroy(mLastAttackTextEffect, 0.5f);
                    }
                    else
                    {
                        // The label holds a plain negative integer written by this class, so
                        // parsing it back is how the running total is kept.
                        int cur = int.Parse(mLastAttackTextEffect.GetComponent<UILabel>().text);
                        cur -= magic;
                        mLastAttackTextEffect.GetComponent<UILabel>().text = cur.ToString();
                    }

                    // A kill landed by this magic hit counts toward the magic-kill quest.
                    if (Enemy.GetInstance().health <= 0)
                    {
                        SerializeManager.GetInstance().profile.EvaluateQuest(QuestType.KillMagic);
                    }
                }
                else
                {
                    // Outside battle, magic heals half its power, at least 1: power 7 heals 3.
                    int p = magic / 2;
                    if (p < 1)
                    {
                        p = 1;
                    }

                    AddHealth(p);
                    string text = loc.GetStringForKey("MAGICHEAL_TEXT");
                    DialogueManager.GetInstance().AddDialogue(string.Format(text, p.ToString()));
                    AudioManager.GetInstance().PlaySE("Life");

                    txt.GetComponent<UILabel>().text = "+" + p.ToString();
                }

                break;
            case TileType.Health:
                
                // Healing is the matched count times 0.35 of finalMagic, truncated, but never less
                // than the count. Three tiles with magic 3 give (int)3.15 = 3. It is then
                // combo-scaled, and multiplied by 1.25 with AdditionalHealing.
                int h = (int)((inNumMatched) * (finalMagic * 0.35f));
                if (h < inNumMatched)
                {
                    h = inNumMatched;
                }

                h = (int)(h * mult);

                if (mHeroData.mSkill != null && mHeroData.mSkill.mSkillType == SkillType.AdditionalHealing)
                {
                    h = (int)(h * 1.25f);
                }

                AddHealth(h);
                string text1 = loc.GetStringForKey("HEALTHGET_TEXT");
                DialogueManager.GetInstance().AddDialogue(string.Format(text1, h.ToString()));
                txt.GetComponent<UILabel>().color = Color.red;
                txt.GetComponent<UILabel>().text = "+" + h.ToString();

                GameObject txt1 = Instantiate(Grid.GetInstance().mDamageTextPrefab) as GameObject;
                txt1.GetComponent<UILabel>().color = Color.green;
                // Shows mLastHeal, which AddHealth has just set to this heal.
                txt1.GetComponent<UILabel>().text = "+" + mLastHeal.ToString();

                txt1.transform.parent = GameObject.Find("ShakeGroup").transform;

                Vector3 temp1 = new Vector3(-400f, 200f, -300f);

                txt1.transform.localScale = new Vector3(64f, 64f, 1f);
                txt1.transform.localPosition = temp1;

                iTween.MoveTo(
                              txt1,
                              iTween.Hash(
                                          new System.Object[]
                       {
                           "y", temp1.y + 50f,
                           "time", 0.5f,
                           "isLocal", true,
                           "easetype", iTween.EaseType.linear
                       }
                )
                              );
                Destroy(txt1, 0.5f);

                AudioManager.GetInstance().PlaySE("Life");
                break;
            case TileType.Sword:

                // Attack is the matched count times a quarter of finalStrength, truncated, plus
                // finalStrength, then combo-scaled.
                int attack = (int)((inNumMatched) * (finalStrength * 0.25f)) + finalStrength;

                attack = (int)(attack * mult);

                // Damage needs both battle mode and an existing enemy instance. Otherwise swords
                // grant experience.
                if (mbInBattle && Enemy.GetInstance() != null)
                {
                    CalculatedDamage dmg = CalculateEnemyDamage(-attack, false);

                    if (Grid.GetInstance().mbIsMultiplayer)
                    {
                        if (GetInstance() == this)
                        {
                            GetInstance2().AddHealth(dmg.mFinalDamage);
                        }
                        else
                        {
                            GetInstance().AddHealth(dmg.mFinalDamage);
                        }
                    }
                    else
                    {
                        Enemy.GetInstance().AddHealth(dmg.mFinalDamage, false);
                    }

                    // A critical hit chooses the critical dialogue line instead of the normal one.
                    if (dmg.mbCritical)
                    {
                        bAnimateAttack = false;
                        if (mHeroData.mTextureName.Equals("Baller"))
                        {
                            DialogueManager.GetInstance().AddDialogue("IT'S TIME TO SLAM JAM!");
                        }
                        else
                        {
                            string text = loc.GetStringForKey("ATTACKCRIT_TEXT");
                            DialogueManager.GetInstance().AddDialogue(string.Format(text, attack.ToString()));
                        }
                    }
                    else
                    {
                        string text = loc.GetStringForKey("ATTACKNORMAL_TEXT");
                        DialogueManager.GetInstance().AddDialogue(string.Format(text, attack.ToString()));
                    }

                    GetComponent<UISpriteAnimation>().namePrefix = mHeroData.mTextureName + "attack";
                    GetComponent<UISpriteAnimation>().framesPerSecond = 10;
                    GetComponent<UISpriteAnimation>().Reset();
                    GetComponent<UISpriteAnimation>().playCount = 2;
                    GetComponent<UISpriteAnimation>().loop = false;

                    Enemy.GetInstance().mSlashEffect.SetActive(true);
                    Enemy.GetInstance().mSlashEffect.GetComponent<UISprite>().spriteName = "slash0";
                    Enemy.GetInstance().mSlashEffect.GetComponent<UISpriteAnimation>().disableOnFinish = true;
                    Enemy.GetInstance().mSlashEffect.GetComponent<UISpriteAnimation>().namePrefix = "slash";
                    Enemy.GetInstance().mSlashEffect.GetComponent<UISpriteAnimation>().playCount = 1;
                    Enemy.GetInstance().mSlashEffect.GetComponent<UISpriteAnimation>().Reset();

                    AudioManager.GetInstance().PlaySE("slash");

                    txt.GetComponent<UILabel>().color = Color.white;
                    txt.GetComponent<UILabel>().text = "+" + attack.ToString();

                    if (mLastAttackTextEffect == null)
                    {
                        mLastAttackTextEffect = Instantiate(Grid.GetInstance().mDamageTextPrefab) as GameObject;
                        mLastAttackTextEffect.GetComponent<UILabel>().text = (-attack).ToString();

                        mLastAttackTextEffect.transform.parent = GameObject.Find("ShakeGroup").transform;

                        Vector3 temp = new Vector3(400f, 200f, -100f);

                        mLastAttackTextEffect.transform.localScale = new Vector3(64f, 64f, 1f);
                        mLastAttackTextEffect.transform.localPosition = temp;

                        iTween.MoveTo(
                                      mLastAttackTextEffect,
                                      iTween.Hash(
                                                  new System.Object[]
                           {
                               "y", temp.y + 50f,
                               "time", 0.5f,
                               "isLocal", true,
                               "easetype", iTween.EaseType.linear
                           }
                            )
                                      );
                        Destroy(mLastAttackTextEffect, 0.5f);
                    }
                }
                else
                {
                    // The side number shows the raw matched count, while the tile number below
                    // shows the combo-scaled experience.
                    Color c = new Color(185f / 255f, 0f, 1f, 1f);
                    GameObject txtP = Instantiate(Grid.GetInstance().mDamageTextPrefab) as GameObject;
                    txtP.GetComponent<UILabel>().color = c;
                    txtP.GetComponent<UILabel>().text = "+" + inNumMatched.ToString();

                    txtP.transform.parent = GameObject.Find("ShakeGroup").transform;

                    Vector3 tempP = new Vector3(-400f, 200f, -300f);

                    txtP.transform.localScale = new Vector3(64f, 64f, 1f);
                    txtP.transform.localPosition = tempP;

                    iTween.MoveTo(
                                  txtP,
                                  iTween.Hash(
                                              new System.Object[]
                           {
                               "y", tempP.y + 50f,
                               "time", 0.5f,
                               "isLocal", true,
                               "easetype", iTween.EaseType.linear
                           }
                    )
                                  );
                    Destroy(txtP, 0.5f);
                    
                    // Four swords at combo 3 give (int)(6.4) = 6 experience.
                    int experience = (int)(inNumMatched * mult);

                    AddExperience(experience);
                    string text = loc.GetStringForKey("EXPGAIN_TEXT");
                    DialogueManager.GetInstance().AddDialogue(string.Format(text, experience.ToString()));

                    txt.GetComponent<UILabel>().color = c;
                    txt.GetComponent<UILabel>().text = "+" + experience.ToString();
                    AudioManager.GetInstance().PlaySE("Experience");
                }
                break;
            case TileType.Shield:

                // Shield gained is the matched count, combo-scaled, times 1.25 with ShieldBonus,
                // and then capped at max shield.
                int shield = inNumMatched;

                shield = (int)(shield * mult);

                if (mHeroData.mSkill != null && mHeroData.mSkill.mSkillType == SkillType.ShieldBonus)
                {
                    shield = (int)(shield * 1.25f);
                }

                mShield += shield;

                if (mShield > mMaxShield)
                {
                    mShield = mMaxShield;
                }

                string txt1Text = loc.GetStringForKey("DEFEND_TEXT");

                // The dialogue line and the tile number report the raw count. The side number
                // shows the scaled amount before the cap.
                DialogueManager.GetInstance().AddDialogue(string.Format(txt1Text, inNumMatched.ToString()));

                txt.GetComponent<UILabel>().color = new Color(0f, 171f / 255f, 1f, 1f);
                txt.GetComponent<UILabel>().text = "+" + inNumMatched.ToString();

                GameObject txt2 = Instantiate(Grid.GetInstance().mDamageTextPrefab) as GameObject;
                txt2.GetComponent<UILabel>().color = new Color(0f, 171f / 255f, 1f, 1f);
                txt2.GetComponent<UILabel>().text = "+" + shield.ToString();

                txt2.transform.parent = GameObject.Find("ShakeGroup").transform;

                Vector3 temp2 = new Vector3(-400f, 200f, -300f);

                txt2.transform.localScale = new Vector3(64f, 64f, 1f);
                txt2.transform.localPosition = temp2;

                iTween.MoveTo(
                              txt2,
                              iTween.Hash(
                                          new System.Object[]
                       {
                           "y", temp2.y + 50f,
                           "time", 0.5f,
                           "isLocal", true,
                           "easetype", iTween.EaseType.linear
                       }
                )
                              );
                Destroy(txt2, 0.5f);

                AudioManager.GetInstance().PlaySE("Shield");
                break;
        }
    }

    /// <summary>
    /// The effect counts toward the final stats from the next read onwards, and the status label is
    /// shown.
    /// </summary>
    public void AddStatusEffect(StatusEffect inStatusEffect)
    {
        mStatusEffects.Add(inStatusEffect);

        mStatusEffectText.SetActive(true);
    }

    /// <summary>
    /// Ends a battle turn and does nothing outside battle. It ticks status effects, then updates
    /// the low-health and no-attack turn counts.
    /// </summary>
    public void PassTurn()
    {
        if (mbInBattle)
        {
            // Iterates backwards so that RemoveAt does not shift unvisited entries.
            for (int i = mStatusEffects.Count - 1; i >= 0; --i)
            {
                --mStatusEffects[i].mTurns;
                if (mStatusEffects[i].mTurns <= 0)
                {
                    // An expiring effect marked mDebuffAfter becomes a 3-turn debuff of -100 to
                    // agility, magic and vitality, which the final stat getters floor to 1.
                    // Strength is set to 0.
                    if (mStatusEffects[i].mDebuffAfter)
                    {
                        mStatusEffects[i].mAGImod = -100;
                        mStatusEffects[i].mMAGmod = -100;
                        mStatusEffects[i].mVITmod = -100;
                        mStatusEffects[i].mSTRmod = 0;
                        mStatusEffects[i].mTurns = 3;
                        mStatusEffects[i].mDebuffAfter = false;
                    }
                    else
                    {
                        mStatusEffects.RemoveAt(i);
                    }
                }
            }

            // Only shrinks the list's capacity. The contents are unchanged.
            mStatusEffects.TrimExcess();

            if (mStatusEffects.Count == 0)
            {
                mStatusEffectText.SetActive(false);
            }

            // Ending a turn at 20% health or below extends the low-health streak. A heal taken
            // above 20% resets it in AddHealth.
            if ((float)mHealth / (float)mMaxHealth <= 0.2f)
            {
                mScore.lowDamageTurns++;
            }

            // Every turn passed in battle adds one no-attack turn and evaluates that quest.
            mScore.noAttackTurns++;
            SerializeManager.GetInstance().profile.EvaluateQuest(QuestType.NoAttack);
        }
    }

    /// <summary>
    /// A match continues the chain only when it has the same type as the previous match and at
    /// least as many tiles. Sword 3 then sword 4 raises the combo to 2. A following sword 3 resets
    /// it to 1, because 3 is less than 4.
    /// </summary>
    public void CheckCombo(TileType inTileType, int inBreakCount)
    {
        if (mLastTileType == inTileType && inBreakCount >= mLastTileClearAmount)
        {
            ++mCurrentCombo;
            mScore.AddComboScore(mCurrentCombo);
            // The chain's minimum rises to the latest count, so each continuing match must equal
            // or beat the one before it.
            mLastTileClearAmount = inBreakCount;
            SerializeManager.GetInstance().profile.EvaluateQuest(QuestType.GetCombo);
        }
        else
        {
            mCurrentCombo = 1;
            mLastTileType = inTileType;
            mLastTileClearAmount = inBreakCount;
        }
    }
}
