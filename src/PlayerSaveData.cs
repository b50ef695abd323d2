/*
 * Holds a player's state for a save: hero UID, level and stats, equipment and item with their
 * parameters, position, steps, battle flag, region, score and gold; statusEffects starts as an
 * empty list.
 */
using System.Collections.Generic;

public class PlayerSaveData
{
	public string mName;
	public string heroUID;
	public int mLevel;
	public int mExperience;
	public int mHealth;
	public int mMaxHealth;
	public int mShield;
	public int mMaxShield;
	public int mChest;
	public int mAttack;
	public int mMagic;
	public int mAgility;
	public int mVitality;
	public int mEquipmentParameter;
	public string mEquipmentID;
	public int mItemParameter;
	public string mItemID;
	public float mPlayerPosition;
	public float currentAllowedSteps;
	public bool mbInBattle;
	public int mCurrentRegion;
	public Score mScore;
	public int gold;
	public List<StatusEffect> statusEffects = new List<StatusEffect>();
}
