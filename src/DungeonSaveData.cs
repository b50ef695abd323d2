/*
 * Saved dungeon run: progress, difficulty, last player position and monster identifiers (list
 * starts empty).
 */
using System.Collections.Generic;

public class DungeonSaveData
{
	public int dungeonProgress;
	public int dungeonDifficulty;
	public float lastPlayerPosition;
	public List<string> dungeonMonsterUIDs = new List<string>();
}
