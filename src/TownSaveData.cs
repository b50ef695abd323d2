/*
 * Saved state of a town: its name, its NPCs' UIDs and three string lists of NPC parameters.
 */
using System.Collections.Generic;

public class TownSaveData
{
	public string townName;
	public List<string> npcUIDs = new List<string>();
	public List<string> npcParameters0 = new List<string>();
	public List<string> npcParameters1 = new List<string>();
	public List<string> npcParameters2 = new List<string>();
}
