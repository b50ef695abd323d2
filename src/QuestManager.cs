/*
 * Holds the quest table, read from a text resource when the single instance is first created and
 * kept across scene loads. Quests are found by UID, or drawn at random for a tier by checking the
 * profile's beaten and held quest lists. The climb through tiers is bounded by mHighestTier, which
 * is worked out while loading.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuestManager : MonoBehaviour
{
	private List<Quest> mQuests = new List<Quest>();
	private int mHighestTier = 0;

	static QuestManager instance;
	public static QuestManager GetInstance()
	{
		if(instance == null)
		{
			instance = FindObjectOfType(typeof(QuestManager)) as QuestManager;
			if(instance == null)
			{
				instance = (new GameObject("QuestManager")).AddComponent<QuestManager>();
				instance.InitializeQuestList();

				DontDestroyOnLoad(instance.gameObject);
			}
		}
		return instance;
	}

	public Quest GetQuestForUID(string inUID)
	{
		for(int counter = 0; counter < mQuests.Count; ++counter)
		{
			if(mQuests[counter].mUID.Equals(inUID))
			{
				return mQuests[counter];
			}
		}
		return null;
	}

	// A random quest of the tier that the profile has neither beaten nor holds; when the tier has none left, the next tier up.
	public Quest GetRandomUnbeatenQuestForTier(int inTier)
	{
		Profile profile = SerializeManager.GetInstance().profile;

		// Tiers are tried upward. With inTier 2 and mHighestTier 4, tiers 2, 3 and 4 are scanned,
		// and the first tier with any candidate wins. An inTier above the highest returns null at
		// once.
		for(int tier = inTier; tier <= mHighestTier; ++tier)
		{
			List<Quest> candidates = new List<Quest>();
			for(int counter = 0; counter < mQuests.Count; ++counter)
			{
				Quest quest = mQuests[counter];
				if(quest.mQuestTier == tier &&
				   !profile.mBeatenQuests.Contains(quest.mUID) &&
				   System.Array.IndexOf(profile.mQuests, quest.mUID) < 0)
				{
					candidates.Add(quest);
				}
			}

			if(candidates.Count > 0)
			{
				return candidates[Random.Range(0, candidates.Count)];
			}
		}
		return null;
	}

	public void InitializeQuestList()
	{
		// Fetch the localization first: creating it reloads this list too
		LocalizationManager locManager = LocalizationManager.GetInstance();

		mQuests.Clear();
		// This is reset together with the list, so a reload works out the highest tier from the
		// new table only.
		mHighestTier = 0;
		TextAsset asset = Resources.Load("BlockLegendQuests") as TextAsset;
		string[] temp = asset.ToString().Split(new char[] {'\n'}, System.StringSplitOptions.RemoveEmptyEntries);

		for(int counter = 0; counter < temp.Length; ++counter)
		{
			string[] questStrings = temp[counter].Split('~');

			Quest quest = new Quest();
			quest.mUID = questStrings[0];
			quest.mQuestType = (QuestType)System.Enum.Parse(typeof(QuestType), questStrings[2]);
			quest.mQuestTier = int.Parse(questStrings[3]);
			quest.mRewardParameter = questStrings[4];
			// Each field from the sixth on becomes a parameter, so a line of seven fields gives
			// two; field 1 is not read.
			for(int parameter = 5; parameter < questStrings.Length; ++parameter)
			{
				quest.mParameters.Add(questStrings[parameter]);
			}
			quest.mDescription = locManager.GetStringForKey(quest.mUID + "_DESC");

			if(quest.mQuestTier > mHighestTier)
			{
				mHighestTier = quest.mQuestTier;
			}
			mQuests.Add(quest);
		}
	}
}
