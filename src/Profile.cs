/*
 * Keeps the persistent profile: three quest slots holding quest UIDs, beaten quests, what has been
 * seen and unlocked, the current selections, tutorial flags and high scores. Slots are turned into
 * quests through QuestManager. EvaluateQuest hands progress parameters to each held quest of one
 * type. ReplaceQuest refills a slot with QuestManager's random pick for questTier.
 */
using System.Collections.Generic;

public class Profile
{
	public int starBlocks;
	public int questTier;
	/// <summary>
	/// An empty string marks an empty slot; ReplaceQuest leaves one when QuestManager returns no
	/// quest.
	/// </summary>
	public string[] mQuests = new string[] { string.Empty, string.Empty, string.Empty };
	public List<string> mBeatenQuests = new List<string>();

	public List<string> mSeenItems = new List<string>();
	public Dictionary<string, int> mSeenEnemies = new Dictionary<string, int>();
	public List<string> mSeenNPCs = new List<string>();

	public List<string> mUnlockedCharacters = new List<string>();
	public List<string> mUnlockedRegions = new List<string>();

	public string mSelectedItemID = string.Empty;
	public string mSelectedEquipID = string.Empty;
	public string selectedCharacterID = string.Empty;
	public string selectedRegionID = "REGION_FOREST";

	public bool mbSeenCharacterTutorial;
	public bool mbSeenRegionTutorial;
	public bool mbSeenShopTutorial;
	public bool mbSeenStarblockTutorial;
	public bool mbSeenInGameTutorial;

	public List<Score> mHighScores = new List<Score>();

	public Quest GetQuestForIndex(int inIndex)
	{
		return QuestManager.GetInstance().GetQuestForUID(mQuests[inIndex]);
	}

	public void EvaluateQuest(QuestType inQuestType, params string[] inParameters)
	{
		// A completed quest is replaced in mQuests while it is rewarded, so go over the quests held now
		// and skip one that an earlier completion has already replaced.
		string[] currentQuests = (string[])mQuests.Clone();
		for (int i = 0; i < currentQuests.Length; ++i)
		{
			Quest quest = QuestManager.GetInstance().GetQuestForUID(currentQuests[i]);
			if (quest != null && quest.mQuestType == inQuestType && mQuests[i].Equals(currentQuests[i]))
			{
				quest.Evaluate(inParameters);
			}
		}
	}

	public void ReplaceQuest(int inIndex)
	{
		Quest quest = QuestManager.GetInstance().GetRandomUnbeatenQuestForTier(questTier);
		if (quest == null)
		{
			mQuests[inIndex] = string.Empty;
			return;
		}

		mQuests[inIndex] = quest.mUID;
		// questTier only ever rises. For example, at tier 1 a tier 2 quest makes it 2, while a
		// lower-tier quest leaves it unchanged.
		if (quest.mQuestTier > questTier)
		{
			questTier = quest.mQuestTier;
		}
	}
}
