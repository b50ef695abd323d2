/// <summary>
/// Saved state of one board tile: its block type and its special flag.
/// </summary>
public class TileSaveData
{
	public TileType mTileType;
	public bool mbSpecial;
}
