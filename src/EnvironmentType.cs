/// <summary>
/// Eleven environment kinds, ending with Dungeon.
/// </summary>
public enum EnvironmentType
{
	Forest,
	Cave,
	Sea,
	Castle,
	Desert,
	Geartown,
	Ghosthouse,
	Snowmountain,
	Tokyo,
	Volcano,
	Dungeon
}
