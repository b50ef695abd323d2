/*
 * Chooses the player's language and builds a key-to-string table from a text resource, then makes
 * the other managers reload their data. When the singleton is first created, the region comes from
 * PlayerPrefs, or else from the system language, which is then saved. LoadLocalization is called
 * next, and OnLocalize is broadcast to the UI. Text lookups go through HasKey and GetStringForKey.
 */
using UnityEngine;
using System.Collections.Generic;

public class LocalizationManager : Localization
{	
	// Where am I?
	public LocalizationRegion mCurrentLanguage;
	
    // For quick localized string look-ups
    private Dictionary<string, string> mLocalizationTable = new Dictionary<string,string>();
	
	static LocalizationManager instance;
	public static LocalizationManager GetInstance()
	{
		if(instance == null)
		{
			instance = FindObjectOfType(typeof(LocalizationManager)) as LocalizationManager;
			if(instance == null)
			{
				// ReloadLocalizationSettings works through the static instance, so the instance
				// must be assigned before that call.
				instance = (new GameObject("LocalizationManager")).AddComponent<LocalizationManager>();
				instance.ReloadLocalizationSettings();
				UIRoot.Broadcast( "OnLocalize", instance);
				DontDestroyOnLoad(instance.gameObject);
			}
		}
		
		
		return instance;
	}
	
	/// <summary>
	/// Any region other than Japanese maps to "English", and these strings convert back through
	/// GetLocalizationRegionForString.
	/// </summary>
	public static string GetStringForLocalizationRegion(LocalizationRegion inRegion)
	{
		if(inRegion == LocalizationRegion.Japanese)
		{
			return "Japanese";
		}
		
		return "English";
	}
	
	
	public static LocalizationRegion GetLocalizationRegionForString(string inLanguageString)
	{
		// The match is exact and case-sensitive, so any other string, such as "japanese", gives
		// English.
		if(inLanguageString.Equals("Japanese"))
		{
			return LocalizationRegion.Japanese;
		}
		
		return LocalizationRegion.English;
	}
	
	
	
	public static LocalizationRegion GetLocalizationRegionForLanguage(SystemLanguage inLanguage)
	{
		if(inLanguage == SystemLanguage.Japanese)
		{
			return LocalizationRegion.Japanese;
		}
		
		return LocalizationRegion.English;
	}
	
	
	public void ReloadLocalizationSettings()
	{
		LocalizationRegion determineRegion = GetLocalizationRegionForLanguage(Application.systemLanguage);
		
		// Check to see if it's set in PlayerPrefs
		if(PlayerPrefs.HasKey("CurrentLocalization"))
		{
			string localizationRegionString = PlayerPrefs.GetString("CurrentLocalization");
			determineRegion = GetLocalizationRegionForString(localizationRegionString);
		}
		else
		{
			// The first run stores the region taken from the system language, and later runs use
			// that saved value instead.
			PlayerPrefs.SetString("CurrentLocalization", GetStringForLocalizationRegion(determineRegion));
            PlayerPrefs.Save();
		}
		
		// Load language
		instance.LoadLocalization(determineRegion);
	}
	
	public void LoadLocalization(LocalizationRegion inLanguage)
	{
		mCurrentLanguage = inLanguage;
		
		// Load all localized strings
		mLocalizationTable = new Dictionary<string, string>();
		TextAsset asset = Resources.Load("BlockLegendLocalize") as TextAsset;
		// Each line is split on the backquote: field 0 is the key, field 1 is not read, and a
		// region's text sits at index 2 plus the region's enum value. For a value of 1, a line
		// needs at least 4 fields, and field 3 is used.
		string[] temp = asset.ToString().Split('\n');
		for(int counter = 0; counter < temp.Length; ++counter )
		{
			List<string> locStrings = new List<string>(temp[counter].Split('`'));
		
			// Lines with too few fields are skipped, and for a duplicate key the first line wins.
			if( locStrings.Count > 0 && locStrings.Count >= 3 + (int)inLanguage )
			{
				if( ! mLocalizationTable.ContainsKey( locStrings[0] ) )
				{
					mLocalizationTable.Add(locStrings[0], locStrings[2 + (int)inLanguage]);
				}
			}
		}
	
        // Load NPCs
        NPCManager.GetInstance().LoadNPCs();
        NPCManager.GetInstance().LoadTowns();
		
		// Reload Characters
        HeroManager.GetInstance().InitializeHeroData();
		
		// These reloads run after the table is built; ItemManager, for one, reads item names
		// through GetStringForKey while loading.
		ItemManager.GetInstance().LoadItems();
		
		// Reload Enemies
        EnemyManager.GetInstance().InitializeEnemyData("BlockLegendMonsters");
        EnemyManager.GetInstance().InitializeEnemyData("BlockLegendBosses");
		
		// Load quest list
		QuestManager.GetInstance().InitializeQuestList();
		
		
		// Load regions
        RegionManager.GetInstance().InitializeRegionData();
        RegionManager.GetInstance().InitializeDeaths();
		
		
	}
	
	public bool HasKey(string inKey)
	{
		return mLocalizationTable.ContainsKey(inKey);
	}
	
	
	public string GetStringForKey(string inKey)
	{
		if(mLocalizationTable.ContainsKey(inKey))
		{
			return mLocalizationTable[inKey];
		}
		
		// A missing key returns the marker string "NOTLOCALIZED" rather than null.
		return "NOTLOCALIZED";
	}
}
