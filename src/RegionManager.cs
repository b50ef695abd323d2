/*
 * Holds the region table and a list of localized death names, both read from text resources when
 * the single instance is first created and kept across scene loads. Regions are found by UID or by
 * environment type, the first match winning, with null when none matches.
 */
using UnityEngine;
using System.Collections.Generic;

public class RegionManager : MonoBehaviour
{
	public List<RegionData> mRegionData = new List<RegionData>();
	public List<string> mDeathlist = new List<string>();

	static RegionManager instance;
	public static RegionManager GetInstance()
	{
		if(instance == null)
		{
			instance = FindObjectOfType(typeof(RegionManager)) as RegionManager;
			if(instance == null)
			{
				// Load the regions right away: EnemyManager reads them before LocalizationManager reloads them
				instance = (new GameObject("RegionManager")).AddComponent<RegionManager>();
				instance.InitializeRegionData();
				// This runs after the region data is loaded, so the LocalizationManager already
				// exists when the death names are read.
				instance.InitializeDeaths();

				DontDestroyOnLoad(instance.gameObject);
			}
		}
		return instance;
	}

	public RegionData GetRegionDataForUID(string inUID)
	{
		for(int counter = 0; counter < mRegionData.Count; ++counter)
		{
			if(mRegionData[counter].mUID.Equals(inUID))
			{
				return mRegionData[counter];
			}
		}
		return null;
	}

	public RegionData GetRegionDataForType(EnvironmentType inEnvironmentType)
	{
		for(int counter = 0; counter < mRegionData.Count; ++counter)
		{
			// Several regions may share a type; only the first in table order is returned.
			if(mRegionData[counter].mEnvironmentType == inEnvironmentType)
			{
				return mRegionData[counter];
			}
		}
		return null;
	}

	public void InitializeRegionData()
	{
		mRegionData.Clear();
		TextAsset asset = Resources.Load("BlockLegendRegions") as TextAsset;
		string[] temp = asset.ToString().Split(new char[] {'\n'}, System.StringSplitOptions.RemoveEmptyEntries);

		for(int counter = 0; counter < temp.Length; ++counter)
		{
			// Fields are split on '~': 0 is the UID, 2 the texture name, 3 an environment name
			// turned into a type and 4 the boss ID; field 1 is not read. Name and description stay
			// unset in this pass.
			string[] regionStrings = temp[counter].Split('~');

			RegionData regionData = new RegionData();
			regionData.mUID = regionStrings[0];
			regionData.mTextureName = regionStrings[2];
			regionData.mEnvironmentType = EnvironmentUIController.GetEnvironmentTypeForName(regionStrings[3]);
			regionData.mBossID = regionStrings[4];

			mRegionData.Add(regionData);
		}

		// Names come after the table: when this creates the LocalizationManager, it loads the enemies, which need the regions
		LocalizationManager locManager = LocalizationManager.GetInstance();
		// The second pass fills each region's localized name and description from its UID plus
		// _NAME and _DESC.
		for(int counter = 0; counter < mRegionData.Count; ++counter)
		{
			mRegionData[counter].mName = locManager.GetStringForKey(mRegionData[counter].mUID + "_NAME");
			mRegionData[counter].mDescription = locManager.GetStringForKey(mRegionData[counter].mUID + "_DESC");
		}
	}

	public void InitializeDeaths()
	{
		LocalizationManager locManager = LocalizationManager.GetInstance();

		mDeathlist.Clear();
		TextAsset asset = Resources.Load("BlockLegendDeaths") as TextAsset;
		string[] temp = asset.ToString().Split(new char[] {'\n'}, System.StringSplitOptions.RemoveEmptyEntries);

		for(int counter = 0; counter < temp.Length; ++counter)
		{
			string[] deathStrings = temp[counter].Split('~');
			// Only the first field of each line is used, as the key prefix.
			mDeathlist.Add(locManager.GetStringForKey(deathStrings[0] + "_NAME"));
		}
	}
}
