// The scenes by build index: ControllerManager casts Application.loadedLevel to it.
public enum SceneEnum
{
	MainMenu,
	TitleScreen,
	ConfigurationScreen,
	ConfigurationScreenMultiplayer,
	MainGame,
	MainGameVS
}
