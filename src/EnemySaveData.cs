/// <summary>
/// Saved state of one enemy: generated data, health, attack, turn counters, identifier and boss
/// flags.
/// </summary>
public class EnemySaveData
{
	public GeneratedEnemyData mGeneratedEnemyData;
	public int mHealth;
	public int mMaxHealth;
	public int mAttack;
	public int mCurrentTurn;
	public int mMaxTurn;
	public string mEnemyID;
	public bool mbIsBoss;
	public bool mbIsSubBoss;
}
