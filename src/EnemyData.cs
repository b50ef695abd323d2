/*
 * Plain data records: EnemyData describes an enemy type keyed by mUID; GeneratedEnemyData gives a
 * spawned enemy's id, level and adjective.
 */
using UnityEngine;
using System.Collections.Generic;


public class EnemyData
{
	public string mUID;
	public string mName;
	public string mTextureName;
	public float mHealthModifier;
	public float mAttackModifier;
	public float mAgilityModifier;
	public string mQuote;
	public string mDescription;
	public List<EnvironmentType> mRegions = new List<EnvironmentType>();
}

public class GeneratedEnemyData
{
	public string mEnemyID;
	public int mLevel;
	public string mAdjective;
}
