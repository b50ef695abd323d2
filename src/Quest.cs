/*
 * Holds one quest's type, string targets and reward, and checks whether a game event completes it.
 * Evaluate picks a check by mQuestType and compares a current count with a target parsed from
 * mParameters. The count comes either from the caller's inParameters or from the Player and
 * SerializeManager singletons, and the method returns early if the goal is not reached. When the
 * check passes, control falls through to RewardQuest. That method adds the reward to the saved
 * profile, marks the quest beaten, swaps it out of its slot, updates whichever scene is loaded and
 * saves.
 */
using UnityEngine;
using System.Collections.Generic;

public class Quest
{
	/// <summary>
	/// Chooses which branch of Evaluate runs; types without their own case use the positional
	/// string match in the default branch.
	/// </summary>
	public QuestType mQuestType;
	public string mDescription;
	/// <summary>
	/// Parsed with int.Parse in RewardQuest as the number of star blocks granted, so it must hold
	/// an integer string.
	/// </summary>
	public string mRewardParameter;
	public int mQuestTier;
	/// <summary>
	/// Matched against the profile's quest slots and appended to its beaten list when the quest is
	/// rewarded.
	/// </summary>
	public string mUID = string.Empty;
	public bool mbGoldReward = true;
	
	/// <summary>
	/// Targets kept as strings; most cases read index 0, the two tile cases read index 0 as the
	/// tile type and index 1 as the count, and the default case compares every entry.
	/// </summary>
	public List<string> mParameters = new List<string>();
	
	/// <summary>
	/// Precondition: inParameters holds at least as many entries as the chosen case reads, and
	/// numeric entries must parse, or int.Parse and float.Parse throw before any reward is given.
	/// </summary>
	public void Evaluate(params string[] inParameters)
	{
		switch(mQuestType)
		{
		case QuestType.DefeatEnemyTurn://				Defeat an enemy in fewer than X turns
		{
			// Reversed test, since the goal is fewer turns: reaching the target fails. With target
			// "5", 4 turns rewards and 5 turns returns.
			int numTurns = int.Parse(inParameters[0]);
			int targetNumTurns = int.Parse(mParameters[0]);
			if(numTurns >= targetNumTurns)
				return;
		}
			break;
		case QuestType.DefeatEnemyTime://				Defeat an enemy in less than X time
		{
			// Also strict, so a time equal to the target does not count.
			float timeElapsed = float.Parse(inParameters[0]);
			float targetTime = float.Parse(mParameters[0]);
			if(timeElapsed >= targetTime)
				return;
		}break;
		case QuestType.ClearTilesTotal://				Clear X tiles across all stages
		{
			// Reads the player's running score rather than inParameters, so this case ignores
			// whatever the caller passes.
			int totalTilesCleared = Player.GetInstance().mScore.numTilesCleared;
			int targetTotalTilesCleared = int.Parse(mParameters[0]);
			if(totalTilesCleared < targetTotalTilesCleared)
				return;
		}break;
		case QuestType.ClearTiles://					Clear X [color] tiles
		{
			TileType tileType = Tile.GetTileTypeFromString(inParameters[0]);
			TileType targetTileType = Tile.GetTileTypeFromString(mParameters[0]);
			
			int numTilesCleared = int.Parse(inParameters[1]);
			int targetTilesCleared = int.Parse(mParameters[1]);
			// A target tile type of None accepts any tile type; otherwise the types must match and
			// the count must reach the target. With targets "None" and "10", clearing 12 tiles of
			// any type rewards.
			if((targetTileType != TileType.None && tileType != targetTileType) || numTilesCleared < targetTilesCleared)
				return;
		}break;
		case QuestType.ClearTilesBattle://				Clear X [color] tiles in Y stage
		{
			TileType tileType = Tile.GetTileTypeFromString(inParameters[0]);
			TileType targetTileType = Tile.GetTileTypeFromString(mParameters[0]);
			
			int numTilesCleared = int.Parse(inParameters[1]);
			int targetTilesCleared = int.Parse(mParameters[1]);
			// Unlike ClearTiles, None gets no wildcard treatment here, so the two types must be
			// equal.
			if(tileType != targetTileType || numTilesCleared < targetTilesCleared)
				return;
		}break;
		case QuestType.KillBosses://						Kill X bosses
		{
			int numBossesDefeated = Player.GetInstance().mScore.defeatedBosses.Count;
			int targetNumBossesDefeated = int.Parse(mParameters[0]);
			if(numBossesDefeated < targetNumBossesDefeated)
				return;
		}break;
		case QuestType.KillMonsters://					Kill X monsters
		{
			int numMonstersDefeated = Player.GetInstance().mScore.defeatedMonsters.Count;
			int targetNumMonstersDefeated = int.Parse(mParameters[0]);
			if(numMonstersDefeated < targetNumMonstersDefeated)
				return;
		}break;
		case QuestType.LastTurns://					Survive X turns in battle
		{
			// At least X turns: a count equal to the target passes.
			int numTurns = int.Parse(inParameters[0]);
			int targetNumTurns = int.Parse(mParameters[0]);
			if(numTurns < targetNumTurns)
				return;
		}break;
		case QuestType.GetItems://						Get X items in battle
		{
			int itemsAcquiredInBattle = int.Parse(inParameters[0]);
			int targetItemsInBattle = int.Parse(mParameters[0]);
			if(itemsAcquiredInBattle < targetItemsInBattle)
				return;
		}break;
		case QuestType.DiscoverItems://				Discover X different items
		{	
			// Counts come from the saved profile's collections, so they cover all play recorded in
			// the profile, not just this battle.
			int numItemsDiscovered = SerializeManager.GetInstance().profile.mSeenItems.Count;
			int targetNumItemsDiscovered = int.Parse(mParameters[0]);
			if(numItemsDiscovered < targetNumItemsDiscovered)
				return;
		}break;
		case QuestType.BuyItems://						Buy X items from the Trading Post without repeating
		{
			int numItemsBought = int.Parse(inParameters[0]);
			int targetNumItemsBought = int.Parse(mParameters[0]);
			if(numItemsBought < targetNumItemsBought)
				return;
		}break;
		case QuestType.ClearDungeon://					Clear X different Dungeons
		{
			int numClearedDungeons = int.Parse(inParameters[0]);
			int targetNumClearedDungeons = int.Parse(mParameters[0]);
			if(numClearedDungeons < targetNumClearedDungeons)
				return;
		}break;
		case QuestType.FinishStages://					Obliterate X stages
		{
			int numStagesCleared = int.Parse(inParameters[0]);
			int targetNumStagesCleared = int.Parse(mParameters[0]);
			if(numStagesCleared < targetNumStagesCleared)
				return;
		}break;
		case QuestType.MeetNPC://						Talk to X different NPCs 
		{	
			int numNPCsTalkedTo = int.Parse(inParameters[0]);
			int targetNumNPCsTalkedTo = int.Parse(mParameters[0]);
			if(numNPCsTalkedTo < targetNumNPCsTalkedTo)
				return;
		}break;
		case QuestType.EncounterMonsters://			Encounter X different monsters
		{
			int numMonstersEncountered = SerializeManager.GetInstance().profile.mSeenEnemies.Count;
			int targetNumMonstersEncountered = int.Parse(mParameters[0]);
			
			if(numMonstersEncountered < targetNumMonstersEncountered)
				return;
		}break;
		case QuestType.ReachLevel://					Reach Level X
		{
			int currentLevel = Player.GetInstance().mLevel;
			int targetLevel = int.Parse(mParameters[0]);
			if(currentLevel < targetLevel)
				return;
		}break;
		case QuestType.ClearRow://						Clear X rows
		{
			int numRowsCleared = Player.GetInstance().mScore.rowsCleared;
			int targetNumRowsCleared = int.Parse(mParameters[0]);
			if(numRowsCleared < targetNumRowsCleared)
				return;
		}break;
		case QuestType.ClearCol://						Clear X columns
		{	
			int numColsCleared = Player.GetInstance().mScore.colsCleared;
			int targetNumColsCleared = int.Parse(mParameters[0]);
			if(numColsCleared < targetNumColsCleared)
				return;
		}break;
		case QuestType.UseItems://						Use X items
		{
			int numItemsUsed = Player.GetInstance().mScore.itemsUsed;
			int targetNumItemsUsed = int.Parse(mParameters[0]);
			if(numItemsUsed < targetNumItemsUsed)
				return;
		}break;
		case QuestType.UnlockCharacters://			Unlock X characters
		{
			int numCharsUnlocked = SerializeManager.GetInstance().profile.mUnlockedCharacters.Count;
			int targetNumCharsUnlocked = int.Parse(mParameters[0]);
			if(numCharsUnlocked < targetNumCharsUnlocked)
				return;	
		}break;
		case QuestType.HealLife://						Heal X health
		{
			int lifeHealed = Player.GetInstance().mScore.healthHealed;
			int targetLifeToHeal = int.Parse(mParameters[0]);
			if(lifeHealed < targetLifeToHeal)
				return;
		}break;
		case QuestType.DealDamage://					Do X damage
		{
			int damageDone = Player.GetInstance().mScore.damageDealt;
			int targetDamageDone = int.Parse(mParameters[0]);
			if(damageDone < targetDamageDone)
				return;
		}break;
		case QuestType.GetGold://						Gather X gold
		{
			int goldGiven = Player.GetInstance().mScore.goldReceived;
			int targetGoldGiven = int.Parse(mParameters[0]);
			if(goldGiven < targetGoldGiven)
				return;
		}break;
		case QuestType.GetPoints://					Receive X points
		{
			int scoreEarned = Player.GetInstance().mScore.score;
			int targetScoreEarned = int.Parse(mParameters[0]);
			if(scoreEarned < targetScoreEarned)
				return;
		}break;
		case QuestType.GetStarBlocks:	//				Receive X StarBlocks
		{
			int numStarBlocksEarned = Player.GetInstance().mScore.starblocksReceived;
			int targetStarBlocksEarned = int.Parse(mParameters[0]);
			if(numStarBlocksEarned < targetStarBlocksEarned)
				return;
		}break;
		case QuestType.LowDamageTurns:	//				Deal X damage or less for X turns in a row
		{	
			int lowDamageTurns = Player.GetInstance().mScore.lowDamageTurns;
			int targetLowDamageTurns = int.Parse(mParameters[0]);
			if(lowDamageTurns < targetLowDamageTurns)
				return;
		}break;
		case QuestType.NoAttack:	//					Never attack in a battle with X or more turns
		{	
			int noAttackTurns = Player.GetInstance().mScore.noAttackTurns;
			int targetNoAttackTurns = int.Parse(mParameters[0]);
			if(noAttackTurns < targetNoAttackTurns)
				return;
		}break;
		case QuestType.GetCombo:	//					Receive a combo of X or more
		{
			// Uses the player's current combo rather than a stored best, so the check passes only
			// while the live combo is at or above the target.
			int combo = Player.GetInstance().mCurrentCombo;
			int targetCombo = int.Parse(mParameters[0]);
			if(combo < targetCombo)
				return;
		}break;
		// This case and KillMagic break straight away, so any call with either type rewards the
		// quest.
		case QuestType.NoDamage://						Beat a boss without taking damage
			break;
		case QuestType.KillMagic://					Kill X enemies, being damagedwith a Magic tile
			break;							
		case QuestType.DefendAttacks://				Defend against X attacks without taking any damage
		{
			int defendAttacks = Player.GetInstance().mScore.fullDefends;
			int targetDefendAttacks = int.Parse(mParameters[0]);
			if(defendAttacks < targetDefendAttacks)
				return;
		}break;
		default:
		{	
			// Positional exact match: every stored parameter must equal the caller's entry at the
			// same index. Extra caller entries are ignored, and an empty mParameters rewards on
			// any call.
			for(int i = 0; i < mParameters.Count; ++i)
			{
				if(i >= inParameters.Length || !mParameters[i].Equals(inParameters[i]))
					return;
			}	
		}break;
		}
		
		// Reached only when no branch returned early.
		RewardQuest();
	}
	
	public void RewardQuest()
	{
		// Parsed before anything changes, so a bad value throws before the profile is touched.
		int starblocksEarned = int.Parse(mRewardParameter);
		if(Application.loadedLevelName.Equals("MainGame"))
		{
			Grid.GetInstance().PlayQuestReward();
		}
		
		SerializeManager serializeManager = SerializeManager.GetInstance();
		// The reward and the beaten mark are written to the profile before the slot search.
		serializeManager.profile.starBlocks += starblocksEarned;
		serializeManager.profile.mBeatenQuests.Add(mUID);
		QuestManager questManager = QuestManager.GetInstance();
		// Only the first three slots of profile.mQuests are searched, so that list must hold at
		// least three entries. The first slot holding mUID is replaced and any later duplicates
		// stay.
		for(int i = 0; i < 3; ++i)
		{
			if(serializeManager.profile.mQuests[i].Equals(mUID))
			{
				serializeManager.profile.ReplaceQuest(i);
				break;
			}
		}
		//evaluate the proper quests now
		
		if(Application.loadedLevelName.Equals("MainGame"))
		{
			Grid.GetInstance().PlayQuestFinish(starblocksEarned, mDescription);
			// Runs after the slot replacement, so this evaluation sees the slots as ReplaceQuest
			// left them.
			serializeManager.profile.EvaluateQuest(QuestType.GetStarBlocks);
			serializeManager.SaveProfile();
		}
		else if(Application.loadedLevelName.Equals("CustomizationScreen"))
		{
			// Finds the UI controller by object name on each call, so an object named
			// CustomizationGroup with that component must exist in this scene.
			GameObject.Find("CustomizationGroup").GetComponent<CustomizationUIController>().PlayQuestReward(starblocksEarned);
			GameObject.Find("CustomizationGroup").GetComponent<CustomizationUIController>().UpdateQuestLabels();
		}
		// Saves in every scene, including scenes other than the two handled above.
		SerializeManager.GetInstance().SaveProfile();
	}
}
