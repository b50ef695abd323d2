/*
 * Loads monster and boss definitions from '~'-separated text assets into two lists. It serves
 * lookups by region or UID, and fills localized name, description and quote from the UID. The
 * instance found or created by GetInstance persists across scenes; only a newly created one loads
 * both assets there.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EnemyManager : MonoBehaviour
{
    private static EnemyManager instance;
	public List<EnemyData> mEnemyData = new List<EnemyData>();
    public List<EnemyData> mBossData = new List<EnemyData>();
    
    /// <summary>
    /// Reuses an existing EnemyManager in the scene if there is one. Otherwise it creates one,
    /// loads monsters then bosses, and keeps it across scene loads.
    /// </summary>
    public static EnemyManager GetInstance() {
        if(!instance) {
            instance = FindObjectOfType(typeof(EnemyManager)) as EnemyManager;
            if (!instance)
            {
                instance = new GameObject("EnemyManager").AddComponent<EnemyManager>();
                instance.InitializeEnemyData("BlockLegendMonsters");
                instance.InitializeEnemyData("BlockLegendBosses");
                DontDestroyOnLoad(instance.gameObject);
            }
        }
        return instance;
    }

	/// <summary>
	/// Returns a new list of monsters whose regions include the given environment, in load order;
	/// it is empty when none match.
	/// </summary>
	public List<EnemyData> GetEnemiesForRegion(EnvironmentType inEnvironmentType) {
		List<EnemyData> returnEnemyData = new List<EnemyData>();
		for (int index=0;index<mEnemyData.Count;index++) {
            if (mEnemyData[index].mRegions.Contains(inEnvironmentType)) {
				returnEnemyData.Add(mEnemyData[index]);
            }
		}
		return returnEnemyData;
	}
	
    /// <summary>
    /// Linear search of the boss list that returns the first UID match, or null.
    /// </summary>
    public EnemyData GetBossDataForUID(string inUID) {
		for (int index=0;index<mBossData.Count;index++) {
            if (mBossData[index].mUID.Equals(inUID)) {
                return mBossData[index];
            }
		}
        return null;
    }
    
    public EnemyData GetEnemyDataForUID(string inUID) {
		for (int index=0;index<mEnemyData.Count;index++) {
            if (mEnemyData[index].mUID.Equals(inUID)) {
                return mEnemyData[index];
            }
		}
        return null;
    }
    
    /// <summary>
    /// Only the exact name "BlockLegendMonsters" fills the monster list, and any other asset fills
    /// the boss list. The target list is cleared first, so reloading replaces its entries.
    /// </summary>
    public void InitializeEnemyData(string inAssetName) {
        TextAsset enemyTextAsset = Resources.Load(inAssetName) as TextAsset;
        string[] enemyNames = enemyTextAsset.ToString().Split(new char[] {'\n'}, StringSplitOptions.RemoveEmptyEntries);
        LocalizationManager localizationManager = LocalizationManager.GetInstance();
        
        if (inAssetName.Equals("BlockLegendMonsters")) {
            mEnemyData.Clear();
        } else {
            mBossData.Clear();
        }
        for (int index=0;index<enemyNames.Length;index++) {
            // Fields used: 0 is the UID, 2 the texture name, 3 to 5 the health, attack and agility
            // modifiers, and 8 the '|'-separated region UIDs.
            string[] enemyDataStrings = enemyNames[index].Split('~');
		    EnemyData enemyData = new EnemyData();
		    enemyData.mUID = enemyDataStrings[0];
		    enemyData.mName = localizationManager.GetStringForKey(enemyData.mUID + "_NAME");
			enemyData.mDescription = localizationManager.GetStringForKey(enemyData.mUID+"_DESC");
		    enemyData.mQuote = localizationManager.GetStringForKey(enemyData.mUID + "_QUOTE");
		    enemyData.mTextureName = enemyDataStrings[2];
		    // InvariantCulture makes a value like "1.5" parse the same under any system locale.
		    enemyData.mHealthModifier = float.Parse(enemyDataStrings[3], System.Globalization.CultureInfo.InvariantCulture);
		    enemyData.mAttackModifier = float.Parse(enemyDataStrings[4], System.Globalization.CultureInfo.InvariantCulture);
		    enemyData.mAgilityModifier = float.Parse(enemyDataStrings[5], System.Globalization.CultureInfo.InvariantCulture);
            string[] allowedRegions = enemyDataStrings[8].Split('|');
            for (int regionIndex=0;regionIndex<allowedRegions.Length;regionIndex++) {
                enemyData.mRegions.Add(RegionManager.GetInstance().GetRegionDataForUID(allowedRegions[regionIndex]).mEnvironmentType);
            }
            // Entries with an empty texture name are parsed but not stored.
            if (enemyData.mTextureName.Length != 0) {        
                if (inAssetName.Equals("BlockLegendMonsters")) {
				    mEnemyData.Add(enemyData);
                } else {
                    mBossData.Add(enemyData);
                }
            }
        }
    }
}
