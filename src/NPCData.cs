/// <summary>
/// Holds one NPC's UID, name, texture name, quote, description and type.
/// </summary>
public class NPCData
{
	public string mUID;
	public string mName;
	public string mTextureName;
	public string mQuote;
	public string mDescription;
	public NPCType mNPCType;
}
