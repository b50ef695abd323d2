// Coin to Shield are the six blocks of the board (Random.Range(0, 6)); None is no block.
public enum TileType
{
	Coin,
	Chest,
	Magic,
	Sword,
	Health,
	Shield,
	None
}

// RegionData.cs and Tile.cs carry "using SampleClassLibrary;": the namespace has to exist.
namespace SampleClassLibrary
{
}
