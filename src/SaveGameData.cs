/*
 * Bundles one saved game: player and enemy state, the tiles, town and dungeon data, and the
 * environment type.
 */
using System.Collections.Generic;

public class SaveGameData
{
	public PlayerSaveData mPlayerSave;
	public EnemySaveData mEnemySave;
	public List<TileSaveData> mTiles = new List<TileSaveData>();
	public TownSaveData townSaveData;
	public DungeonSaveData dungeonSaveData;
	public EnvironmentType mEnvironmentType;
}
