/// <summary>
/// The kind of an NPC; NPCManager parses each NPC line's fourth field by member name.
/// </summary>
public enum NPCType
{
	Shop,
	ItemShop,
	QuestReplacer,
	StarblockShop,
	EquipShop,
	Location,
	TileSorter,
	Gambler,
	Dungeon,
	Advice,
	BuffShop
}
