/// <summary>
/// Sorts items into useable ones, equipment or none, with Useable as 0.
/// </summary>
public enum ItemType
{
	Useable = 0,
	Equipment,
	None
}
