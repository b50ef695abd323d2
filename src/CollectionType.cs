/// <summary>
/// Kinds of collection entries, from characters and monsters to equipment, items and audio.
/// </summary>
public enum CollectionType
{
	Character,
	NPC,
	Boss,
	Monster,
	Equipment,
	Item,
	Audio
}
