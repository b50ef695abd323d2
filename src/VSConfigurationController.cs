using UnityEngine;
using Newtonsoft.Json;

// The versus configuration screen: picks the match and stores it as the VSSettings pref that MainGameVS reads.
public class VSConfigurationController : MonoBehaviour
{
	private const int kVersusLevel = 5;
	private const int kBossLevel = 10;

	void Start()
	{
		ControllerManager.GetInstance();
		AudioManager.GetInstance().PlayBGM("Customization", true);
	}

	public void VSHumanButton()
	{
		StartVersus(false, kVersusLevel);
	}

	public void VSCPUButton()
	{
		StartVersus(true, kVersusLevel);
	}

	// The computer plays a far stronger hero
	public void VSBossButton()
	{
		StartVersus(true, kBossLevel);
	}

	void StartVersus(bool inbVSCPU, int inOpponentLevel)
	{
		Profile profile = SerializeManager.GetInstance().profile;

		VersusSettings settings = new VersusSettings();
		settings.mbVSCPU = inbVSCPU;

		// Player 1 is the selected hero, player 2 the next unlocked one
		int heroIndex = profile.mUnlockedCharacters.IndexOf(profile.selectedCharacterID);
		settings.mPlayerIDs[0] = profile.selectedCharacterID;
		settings.mPlayerIDs[1] = profile.mUnlockedCharacters[(heroIndex + 1) % profile.mUnlockedCharacters.Count];
		settings.mPlayerLevels[0] = kVersusLevel;
		settings.mPlayerLevels[1] = inOpponentLevel;

		PlayerPrefs.SetString("VSSettings", JsonConvert.SerializeObject(settings));
		PlayerPrefs.Save();

		Application.LoadLevel("MainGameVS");
	}

	public void BackButton()
	{
		Application.LoadLevel("TitleScreen");
	}
}
