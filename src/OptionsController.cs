/*
 * Drives the options panel. Each time it is enabled, it plays a sound and pauses the grid in
 * scenes whose name starts with MainGame. It then shows the saved volumes on the sliders, slides
 * the panel in while the backdrop fades to half alpha, and makes CloseOptions the controller's
 * cancel action. Sliders and language buttons apply and save their choice at once. CloseOptions
 * runs the entry animation backwards, and FinishClose deactivates the panel when the slide ends,
 * so the next open runs OnEnable afresh.
 */
using UnityEngine;

// The options screen: on the title screen, and the in-game menu of MainGame and MainGameVS.
public class OptionsController : MonoBehaviour
{
	public const float kTransitionTime = 0.5f;

	public GameObject mMusicSlider = null;
	public GameObject mSFXSlider = null;
	public GameObject mResolutionGroup = null;
	public GameObject mMoveGroup = null;
	public GameObject mBackground = null;

	void OnEnable()
	{
		AudioManager audioManager = AudioManager.GetInstance();
		audioManager.PlaySE("MenuOpen", Vector3.zero);

		if(Application.loadedLevelName.StartsWith("MainGame"))
			Grid.GetInstance().Pause(true);

		// The volumes are reloaded first so the sliders show the saved values.
		audioManager.SetVolumeFromPlayerPrefs();
		mMusicSlider.GetComponent<UISlider>().sliderValue = audioManager.mMasterBGMVolume;
		mSFXSlider.GetComponent<UISlider>().sliderValue = audioManager.mMasterSEVolume;

		// The panel starts 700 units up, and CloseOptions sends it to -700.
		mMoveGroup.transform.localPosition = new Vector3(0.0f, 700.0f, 0.0f);
		iTween.MoveTo(mMoveGroup, iTween.Hash("y", 0.0f,
											  "time", kTransitionTime,
											  "isLocal", true));

		TweenColor tween = mBackground.GetComponent<TweenColor>();
		// The tween is added once and then reused, so opening and closing share one tween.
		if(tween == null)
			tween = mBackground.AddComponent<TweenColor>();
		tween.duration = kTransitionTime;
		Color col = Color.white;
		col.a = 0.001f;
		tween.from = col;
		col.a = 0.5f;
		tween.to = col;

		mBackground.GetComponent<UISprite>().alpha = 0.001f;
		tween.enabled = true;
		tween.Reset();

		ControllerManager.GetInstance().mCancelTarget = gameObject;
		// The cancel input calls this method by name, so the string must match it.
		ControllerManager.GetInstance().mCancelCallBack = "CloseOptions";
	}

	public void EnglishButton()
	{
		SetLanguage(LocalizationRegion.English);
	}

	public void JapaneseButton()
	{
		SetLanguage(LocalizationRegion.Japanese);
	}

	void SetLanguage(LocalizationRegion inRegion)
	{
		// The choice is saved first, then the manager reloads its settings, then OnLocalize goes
		// to the UI roots so shown text can update.
		PlayerPrefs.SetString("CurrentLocalization", LocalizationManager.GetStringForLocalizationRegion(inRegion));
		PlayerPrefs.Save();

		LocalizationManager.GetInstance().ReloadLocalizationSettings();
		UIRoot.Broadcast("OnLocalize", LocalizationManager.GetInstance());
	}

	// UISlider sends its new value
	public void OnMusicSliderChange(float inValue)
	{
		AudioManager.GetInstance().mMasterBGMVolume = inValue;
		PlayerPrefs.SetFloat("MusicVolume", inValue);
		PlayerPrefs.Save();
	}

	public void OnSFXSliderChange(float inValue)
	{
		AudioManager.GetInstance().mMasterSEVolume = inValue;
		PlayerPrefs.SetFloat("SFXVolume", inValue);
		PlayerPrefs.Save();
	}

	public void ResetProfileButton()
	{
		SerializeManager.GetInstance().ResetProfile();
	}

	public void HomeButton()
	{
		Application.LoadLevel("TitleScreen");
	}

	public void ChangeResolutionButton()
	{
		mResolutionGroup.SetActive(true);
	}

	public void CloseOptions()
	{
		// The game stays paused while the level-up dialogue or the NPC group is still open.
		if(Application.loadedLevelName.StartsWith("MainGame") && !Grid.GetInstance().mLevelUpDialogue.activeSelf && !InGameUIController.GetInstance().mNPCGroup.activeSelf)
			Grid.GetInstance().Pause(false);

		TweenColor tween = mBackground.GetComponent<TweenColor>();
		if(tween == null)
			tween = mBackground.AddComponent<TweenColor>();
		tween.duration = kTransitionTime;
		Color col = Color.white;
		col.a = 0.5f;
		tween.from = col;
		col.a = 0.001f;
		tween.to = col;

		mBackground.GetComponent<UISprite>().alpha = 0.5f;
		tween.enabled = true;
		tween.Reset();

		// FinishClose runs when the slide ends, so the panel stays active through the animation.
		iTween.MoveTo(mMoveGroup, iTween.Hash("y", -700.0f,
											  "time", kTransitionTime,
											  "isLocal", true,
											  "OnCompleteTarget", gameObject,
											  "OnComplete", "FinishClose"));
		AudioManager.GetInstance().PlaySE("MenuClose", Vector3.zero);
	}

	public void FinishClose()
	{
		gameObject.SetActive(false);
	}
}
