/*
 * Tallies one run's score: a total with its kill, gold and treasure parts, plus counters and lists
 * of what happened. Tile and combo amounts are scaled here by Player's modifiers, while kill, gold
 * and treasure amounts go unchanged into both their part and the total.
 */
using System.Collections.Generic;

public class Score
{
	public int score;
	public string name = string.Empty;
	public string heroID = string.Empty;

	public int killScore;
	public int goldScore;
	public int teasureScore;

	public int numTilesCleared;
	public int goldReceived;
	public int healthHealed;
	public int damageDealt;
	public int itemsUsed;
	public int lowDamageTurns;
	public int noAttackTurns;
	public int numItemsBought;
	public int numItemsReceived;
	public int rowsCleared;
	public int colsCleared;
	public int dungeonsCleared;
	public int fullDefends;
	public int stagesCleared;
	public int starblocksReceived;

	public List<int> regionsReached = new List<int>();
	public List<string> collectedItems = new List<string>();
	public List<string> defeatedMonsters = new List<string>();
	public List<string> defeatedBosses = new List<string>();
	public List<string> metNPCS = new List<string>();
	public Dictionary<string, int> brokenTiles = new Dictionary<string, int>();

	public void AddTileScore(int inNumTiles)
	{
		numTilesCleared += inNumTiles;
		// For example, clearing 3 tiles adds 3 to numTilesCleared and 3 × kTileScoreModifier to
		// score.
		score += inNumTiles * Player.kTileScoreModifier;
	}

	public void AddComboScore(int inCombo)
	{
		// The combo count itself is not recorded, only its points.
		score += inCombo * Player.kComboScoreModifier;
	}

	// The callers already apply Player's modifiers to these amounts
	public void AddKillScore(int inAmount)
	{
		killScore += inAmount;
		score += inAmount;
	}

	public void AddGoldScore(int inAmount)
	{
		goldScore += inAmount;
		score += inAmount;
	}

	public void AddTreasureScore(int inAmount)
	{
		teasureScore += inAmount;
		score += inAmount;
	}
}
