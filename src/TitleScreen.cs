/*
 * Runs the title screen: on start it loads the saved hero's walking sprite and slides the title
 * halves, sword and hero into place. Two tween callbacks set flags that Update waits for before it
 * scrolls the background layers. FinishTitleAnimation fires when the sword lands; it starts the
 * music and unlocks the credits toggle. FinishMove fires when the hero arrives. The public methods
 * serve menu buttons: they show overlay groups, store a VS flag in PlayerPrefs and load a
 * customization scene, toggle the credits slide, or ask before quitting.
 */
using UnityEngine;

public class TitleScreen : MonoBehaviour
{
	/// <summary>
	/// Fast background layers; Update moves indexes 0 to 2, so all three slots must be assigned.
	/// </summary>
	public GameObject[] mBackgroundMoveGroups = new GameObject[3];
	/// <summary>
	/// Slower layers, moved the same way at a lower speed.
	/// </summary>
	public GameObject[] mSlowMoveGroups = new GameObject[3];
	
	public GameObject mDebugMenu = null;
	
	public GameObject mSlowMovingGroup = null;
	
	public GameObject mCreditsGroup = null;
	public GameObject mButtonsGroup = null;
	public GameObject mSocialButtonsGroup = null;
	public GameObject mBackCreditsButton = null;
	public GameObject mQuitButton = null;
	
	public GameObject mContinueGroup = null;
	public GameObject mOptionsGroup = null;
	public GameObject mScoreGroup = null;
	public GameObject mCollectionGroup = null;
	
	public GameObject mSpriteMain = null;
	public GameObject mDinosaur = null;
	public GameObject mTitleSword = null;
	public GameObject mTopTitle = null;
	public GameObject mBottomTitle = null;
	
	/// <summary>
	/// Set by FinishTitleAnimation; gates both scrolling and the credits toggle.
	/// </summary>
	private bool mbFinishedStart = false;
	/// <summary>
	/// Set by FinishMove; scrolling waits for this and the start flag.
	/// </summary>
	private bool mbFinishedMove = false;
	/// <summary>
	/// Flipped by OpenCredits on each accepted press.
	/// </summary>
	private bool mbCreditsOpen = false;
	
	[SerializeField] private GameObject mQuitConfirmationScreen;
	
	//for demo purposes
	float update = 0.0f;
	bool waitingattack = false;
	bool waitingmagic = false;
	bool waitingwalk = false;
	
	bool bAuthenticated = false;
	
	void Start()
	{
		ControllerManager.GetInstance();
		SerializeManager.GetInstance().SetPlatform();
		
		AudioManager.GetInstance().StopBGM();	
		
		// Requests 60 frames per second; the per-frame dinosaur step in Update depends on the
		// frame rate.
		Application.targetFrameRate = 60;
		
		mOptionsGroup.SetActive(false);
		
		// The hero for the saved selected character supplies the walking frames; its fields are
		// read directly, so the lookup must return data.
		string heroID = SerializeManager.GetInstance().profile.selectedCharacterID;
		UISprite playerSprite = mSpriteMain.transform.GetChild(0).GetComponent<UISprite>();
		
		HeroManager manager = HeroManager.GetInstance();
		HeroData heroData = manager.GetHeroDataForUID(heroID);
		
		// An atlas resource named after the texture plus "a" replaces the sprite's atlas when
		// present.
		if(Resources.Load(heroData.mTextureName + "a") != null)
			playerSprite.atlas = (Resources.Load(heroData.mTextureName + "a") as GameObject).GetComponent<UIAtlas>();
		
		playerSprite.GetComponent<UISpriteAnimation>().namePrefix = heroData.mTextureName + "walk";
		
		float delay = 0.0f;
		
		// Both title halves drop to their rest heights over 0.5 seconds; the region block below
		// issues the final targets again.
		iTween.MoveTo(mTopTitle,			iTween.Hash("y",248.0f,
		                                                "isLocal",true,
		                                                "delay",delay, 
		                                                "time",0.5f,
		                                                "easetype",iTween.EaseType.easeInOutBounce));
		iTween.MoveTo(mBottomTitle,			iTween.Hash("y",68.0f,
		                                                "isLocal",true,
		                                                "delay",delay, 
		                                                "time",0.5f,
		                                                "easetype",iTween.EaseType.easeInOutBounce));
		// The sword starts after the 0.5 second title drop and takes 0.4 seconds, so
		// FinishTitleAnimation fires about 0.9 seconds in.
		iTween.MoveTo(mTitleSword,			iTween.Hash("x",0.0f,
		                                                "isLocal",true,
		                                                "delay",0.5f+delay, 
		                                                "time",0.4f,
		                                                "OnCompleteTarget",this.gameObject,
		                                                "OnComplete","FinishTitleAnimation", "easetype",iTween.EaseType.spring));
		// The hero walks to x 0 over 1 second and FinishMove fires at the end, so scrolling starts
		// once both tweens are done, about 1 second in.
		iTween.MoveTo(mSpriteMain,iTween.Hash("x",0.0f,
		                                                        "isLocal",true,
		                                                        "delay",delay, 
		                                                        "time",1.0f,
		                                                        "OnCompleteTarget",this.gameObject,
		                                                        "OnComplete","FinishMove", "easetype",iTween.EaseType.easeInOutSine));
		
		LocalizationRegion region = LocalizationManager.GetInstance().mCurrentLanguage;
		// Japanese uses its own title sprites, resized to their native pixel size, and the top
		// half rests at y 246 instead of 248.
		if(region == LocalizationRegion.Japanese)
		{
			mTopTitle.GetComponent<UISprite>().spriteName = "TitleTopJapanese";
			mBottomTitle.GetComponent<UISprite>().spriteName = "TitleBottomJapanese";
			mTopTitle.GetComponent<UISprite>().MakePixelPerfect();
			mBottomTitle.GetComponent<UISprite>().MakePixelPerfect();
			
			iTween.MoveTo(mTopTitle,			iTween.Hash("y",246.0f,
			                                                "isLocal",true,
			                                                "delay",delay, 
			                                                "time",0.5f,
			                                                "easetype",iTween.EaseType.easeInOutBounce));
			iTween.MoveTo(mBottomTitle,			iTween.Hash("y",68.0f,
			                                                "isLocal",true,
			                                                "delay",delay, 
			                                                "time",0.5f,
			                                                "easetype",iTween.EaseType.easeInOutBounce));
		}
		else
		{
			iTween.MoveTo(mTopTitle,			iTween.Hash("y",248.0f,
			                                                "isLocal",true,
			                                                "delay",delay, 
			                                                "time",0.5f,
			                                                "easetype",iTween.EaseType.easeInOutBounce));
			iTween.MoveTo(mBottomTitle,			iTween.Hash("y",68.0f,
			                                                "isLocal",true,
			                                                "delay",delay, 
			                                                "time",0.5f,
			                                                "easetype",iTween.EaseType.easeInOutBounce));
		}
		
		mQuitButton.SetActive(true);
	}
	
	public void QuitGame()
	{
		Application.Quit();
	}
	
	public void Quit()
	{
		// Quitting goes through a confirmation screen; QuitGame ends the application and
		// CancelQuit hides the screen again.
		mQuitConfirmationScreen.SetActive(true);
	}
	
	public void CancelQuit()
	{
		mQuitConfirmationScreen.SetActive(false);
	}
	
	private void FinishTitleAnimation()
	{
		mbFinishedStart = true;
		// Plays the slash effect as the sword lands and starts the looping title theme after Start
		// stopped any playing music.
		AudioManager.GetInstance().PlaySE("slash",false);
		AudioManager.GetInstance().PlayBGM("Title_Theme",true);
		
	}
	
	private void FinishMove()
	{
		mbFinishedMove = true;
	}
	
	void Update()
	{
		//DEMO CODE
		Vector3 pos = mDinosaur.transform.localPosition;
		// The dinosaur moves 5 units every frame regardless of frame time, about 300 units a
		// second at 60 frames per second, and wraps from past -700 back to 700.
		pos.x -= 5.0f;
		if(pos.x < -700.0f)
		{
			pos.x = 700.0f;
		}
		mDinosaur.transform.localPosition = pos;
		// DEMO CODE END 
		
		if(!mbFinishedStart || !mbFinishedMove)
			return;
		
		// Fast layers move 200 units a second using the smoothed frame time, about 3.3 units a
		// frame at 60 frames per second.
		float delta = Time.smoothDeltaTime * 200.0f;
		for(int i = 0; i < 3; i++)
		{
			Vector3 pos2 = mBackgroundMoveGroups[i].transform.localPosition;
			pos2.x -= delta;
			// Past -1704 a layer jumps to 1698 minus this frame's step, so it still advances on
			// the frame it wraps.
			if(pos2.x < -1704)
				pos2.x = 1698-delta;	
			mBackgroundMoveGroups[i].transform.localPosition = pos2;
		}
		
		// Slow layers move 125 units a second with the same wrap, five eighths of the fast layers'
		// speed.
		float delta2 = Time.smoothDeltaTime * 125.0f;
		for(int i = 0; i < 3; i++)
		{
			Vector3 pos2 = mSlowMoveGroups[i].transform.localPosition;
			pos2.x -= delta2;
			if(pos2.x < -1704)
				pos2.x = 1698-delta2;	
			mSlowMoveGroups[i].transform.localPosition = pos2;
		}
	}
	
	public void OpenGame()
	{
		// Stores 0 under "VS" before taking the single-player path; OpenVS stores 1.
		PlayerPrefs.SetInt("VS",0);
		// If a "SaveGame" key exists, the continue prompt is shown; otherwise the customization
		// scene loads directly.
		if(PlayerPrefs.HasKey("SaveGame"))
		{
			mContinueGroup.SetActive(true);	
		}
		else
		{
			Application.LoadLevel("CustomizationScreen");
		}
	}
	
	public void OpenScore()
	{
		mScoreGroup.SetActive(true);	
	}
	
	public void OpenOptions()
	{
		mOptionsGroup.SetActive(true);	
	}
	
	public void OpenCollection()
	{
		mCollectionGroup.SetActive(true);
	}
	
	public void OpenVS()
	{
		PlayerPrefs.SetInt("VS",1);
		Application.LoadLevel("CustomizationScreenVS");
	}
	
	void OpenTwitterPage()
	{
		SocialMediaManager.GetInstance().OpenTwitterPage();
	}
	
	void OpenFacebookPage()
	{
		SocialMediaManager.GetInstance().OpenFacebookURL();
	}
	
	public void OpenCredits()
	{
		// Presses are ignored until the title animation has finished, so the credits slide never
		// overlaps the opening tweens.
		if(!mbFinishedStart)
			return;
		
		// Each accepted press flips the state, and opening and closing use mirrored 0.75 second
		// tweens.
		mbCreditsOpen = !mbCreditsOpen;
		
		if(mbCreditsOpen)
		{
			// Opening cancels the current title menu selection, then slides the hero out to x
			// -1200, the credits in to x 0, the buttons down to y -220 and the social buttons to x
			// 400.
			ControllerManager.GetInstance().CancelTitleScreenSelection();
			AudioManager.GetInstance().PlaySE("MenuOpen",Vector3.zero);
			
			//Bring over walking guy
			iTween.MoveTo(mSpriteMain,iTween.Hash("x",-1200.0f,
			                                      "isLocal",true,
			                                      "time",0.75f, 
			                                      "easetype",iTween.EaseType.easeInOutSine));
			
			//Bring over credits
			iTween.MoveTo(mCreditsGroup,iTween.Hash("x",0.0f,
			                                      "isLocal",true,
			                                      "time",0.75f, 
			                                      "easetype",iTween.EaseType.easeInOutSine));
			
			//Move down buttons
			iTween.MoveTo(mButtonsGroup,iTween.Hash("y",-220.0f,
			                                      "isLocal",true,
			                                      "time",0.75f, 
			                                      "easetype",iTween.EaseType.easeInOutSine));
			
			//Move over social buttons
			iTween.MoveTo(mSocialButtonsGroup,iTween.Hash("x",400.0f,
			                                      "isLocal",true,
			                                      "time",0.75f, 
			                                      "easetype",iTween.EaseType.easeInOutSine));
			
		}
		else
		{
			// Closing returns each group to its rest position: hero x 0, credits x -1200, buttons
			// y -65, social buttons x 50.
			AudioManager.GetInstance().PlaySE("MenuClose",Vector3.zero);
			
			//Bring back walking guy
			iTween.MoveTo(mSpriteMain,iTween.Hash("x",-0.0f,
			                                      "isLocal",true,
			                                      "time",0.75f, 
			                                      "easetype",iTween.EaseType.easeInOutSine));
			
			//Bring back credits
			iTween.MoveTo(mCreditsGroup,iTween.Hash("x",-1200.0f,
			                                      "isLocal",true,
			                                      "time",0.75f, 
			                                      "easetype",iTween.EaseType.easeInOutSine));
			
			//Move back buttons
			iTween.MoveTo(mButtonsGroup,iTween.Hash("y",-65.0f,
			                                      "isLocal",true,
			                                      "time",0.75f, 
			                                      "easetype",iTween.EaseType.easeInOutSine));
			
			//Bring back social buttons
			iTween.MoveTo(mSocialButtonsGroup,iTween.Hash("x",50.0f,
			                                      "isLocal",true,
			                                      "time",0.75f, 
			                                      "easetype",iTween.EaseType.easeInOutSine));	
		}
	}
}
