/// <summary>
/// Two-slot match settings: the mbVSCPU flag, plus a level and an ID for each player.
/// </summary>
public class VersusSettings
{
	public bool mbVSCPU;
	public int[] mPlayerLevels = new int[2];
	public string[] mPlayerIDs = new string[2];
}
