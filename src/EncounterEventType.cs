/// <summary>
/// What an encounter is: an enemy, an NPC or a building.
/// </summary>
public enum EncounterEventType
{
	Enemy,
	NPC,
	Building
}
