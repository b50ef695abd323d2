using UnityEngine;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour
{
    // singleton instance of the prefab. access it and respond accordingly
    private static AudioManager instance; // handle to AudioManager static instance
	[SerializeField] public float mMasterBGMVolume;
	[SerializeField] public float mMasterSEVolume;

	public List<AudioInfo> mBGMList = new List<AudioInfo>();
	public List<AudioInfo> mSEList = new List<AudioInfo>();
	
	private float mCurrentMasterBGMVolume;
	private float mCurrentMasterSEVolume;
	private List<GameObject> mLiveSEList = new List<GameObject>();
	private bool mbSFXIsPlaying = false;

	/// <summary>
	/// Only the BGM methods set this flag; PlaySE never changes it.
	/// </summary>
	public bool sfxIsPlaying
	{
		get {return mbSFXIsPlaying;}
	}
	

    /* Static singleton property in order to creat an AudioManager instance */
    public static AudioManager GetInstance()
    {
        // create an AudioManager variable and assign it from a search of all existing objects
        // of AudioManager
        if (!instance)
        {
            // Search for existing instance.
			instance = (AudioManager) FindObjectOfType(typeof(AudioManager));

            // still not found? Create a new object
            if (!instance)
            {
				// Only a manager created here gets an added AudioSource and DontDestroyOnLoad. One
				// found in the scene must already carry its own AudioSource for the BGM methods.
				instance = new GameObject("AudioManager").AddComponent<AudioManager>();
				
				// Give the new instance an audio source for the BGM.
				instance.gameObject.AddComponent<AudioSource>();
				
				// Let this instance alive, even if we change our iPhone/iPad's active scene.
				DontDestroyOnLoad(instance.gameObject);
            }
        }
			
        // return the instance
        return instance;
    }

    /// <summary>
    /// Missing keys are written as 1 and saved, so later reads find a stored value.
    /// </summary>
    public void SetVolumeFromPlayerPrefs()
    {
		if( PlayerPrefs.HasKey( "MusicVolume" ) )
		{
			mMasterBGMVolume = PlayerPrefs.GetFloat( "MusicVolume" );
		}
		else
		{
			PlayerPrefs.SetFloat( "MusicVolume", 1f );
			mMasterBGMVolume = 1f;
			PlayerPrefs.Save();
		}

		if(PlayerPrefs.HasKey("SFXVolume"))
		{
			mMasterSEVolume = PlayerPrefs.GetFloat( "SFXVolume" );
		}
		else
		{
			PlayerPrefs.SetFloat( "SFXVolume", 1f );
			mMasterSEVolume = 1f;
			PlayerPrefs.Save();
		}
    }
	
	void Start() // Called before first call to update
	{
		SetVolumeFromPlayerPrefs();
		
		InitializeAudioInfo();
	}
	
	void OnDestroy()
	{
		// One-shot SE objects are separate GameObjects, so they are destroyed here rather than
		// outliving the manager.
		for(int i = mLiveSEList.Count - 1; i >= 0; i--)
		{
			Destroy(mLiveSEList[i]);
		}
		mLiveSEList.Clear();		
	}
	

	
	// Update is called once per frame
	void Update()
	{
		// If master volumes are different from what has been applied, then apply them.
		if( mMasterBGMVolume != mCurrentMasterBGMVolume )
		{
			// The applied copies start at 0, so the first Update pushes any nonzero loaded volume
			// to the source.
			ApplyMasterBGMVolume();
		}
		
		// If SE has been destroyed in the previous frame, remove
		// them from the GameObject list of SEs
		for(int i = mLiveSEList.Count - 1; i >= 0; i--)
		{
			// Unity objects whose timed Destroy has fired compare equal to null. The reverse loop
			// keeps the remaining indices valid while removing them.
			if(mLiveSEList[i] == null)
			{
				mLiveSEList.RemoveAt(i);
			}
		}

		// This runs after the prune, so only live SE sources receive the new volume.
		if(mMasterSEVolume != mCurrentMasterSEVolume)
		{
			ApplyMasterSEVolume();
		}
	}
	
	// Edits the volume on all of the live SEs
	private void ApplyMasterSEVolume()
	{
		for(int i = 0; i < mLiveSEList.Count; i++)
		{
			if(mLiveSEList[i] != null)
 			{
				mLiveSEList[i].GetComponent<AudioSource>().volume = mMasterSEVolume;
			}
		}
		mCurrentMasterSEVolume = mMasterSEVolume;
	}

	// Edits the volume on the current BGM
	public void ApplyMasterBGMVolume()
	{
		// Uses the AudioSource on this GameObject, which every BGM call shares.
		AudioSource src = GetComponent<AudioSource>();
		
		src.volume = mMasterBGMVolume;
		mCurrentMasterBGMVolume = mMasterBGMVolume;
	}
	
	// Helper method to get an audio clip from a resource.
	private AudioClip GetClip(string inClipName)
	{		
		return Resources.Load(inClipName, typeof(AudioClip)) as AudioClip;
	}
	
	// Stops the BGM
	public void StopBGM()
	{
		AudioSource src = GetComponent<AudioSource>();
		src.Stop();
		mbSFXIsPlaying = false;
	}
	
	// Plays the music of the current region, or the walk theme if it has none
	public void PlayWalkTheme()
	{
		RegionData regionData = RegionManager.GetInstance().GetRegionDataForType( InGameUIController.GetInstance().mEnvironmentUIController.mCurrentEnvironment );
		AudioSource src = GetComponent<AudioSource>();
		
		// Use the region's own music, falling back to the walk theme
		string bgmFilename = regionData.mUID; 
		// Resources.Load returns null when no clip exists at that path, so a region without its
		// own track plays WalkTheme.
		if( GetClip( bgmFilename ) == null )
		{
			bgmFilename = "WalkTheme";
		}
		src.clip = GetClip( bgmFilename );
		
		src.loop = true;
		// This uses the last applied volume, not a master value set since the last Update.
		src.volume = mCurrentMasterBGMVolume;
		src.Play();
		mbSFXIsPlaying = true;
	}
	
	// Plays the given piece of BGM.
	public void PlayBGM(string inBGMFilename, bool inbLoop)
	{
		AudioSource src = GetComponent<AudioSource>();

		src.clip = GetClip(inBGMFilename);
		src.loop = inbLoop;
		src.volume = mCurrentMasterBGMVolume;
		src.Play();
		mbSFXIsPlaying = true;
	}
	
	// Pauses the BGM
	public void PauseBGM()
	{
		GetComponent<AudioSource>().Pause();
	}
	
	// UnPauses the BGM
	public void UnpauseBGM()
	{
		GetComponent<AudioSource>().Play();
	}
	
	public void PlaySE(string inSFXFilename, bool inbOverrideVolume = false)
	{
		// Plays at the world origin.
		PlaySE(inSFXFilename, new Vector3(0, 0, 0), inbOverrideVolume);
	}

	// Plays a sound effect at a given location.
	public void PlaySE(string inSFXFilename, Vector3 inPosition, bool inbOverrideVolume = false)
	{
		// Create game object for this SE
	    GameObject soundGameObject = new GameObject("One shot audio");
		AudioSource src = soundGameObject.AddComponent<AudioSource>();
		soundGameObject.transform.position = inPosition;

		src.clip = GetClip(inSFXFilename);
		
		if(inbOverrideVolume)
		{
			// Overridden effects follow the BGM volume instead of the SE volume.
			src.volume = mCurrentMasterBGMVolume;
		}
		else
		{
			src.volume = mCurrentMasterSEVolume;
		}
		src.Play();

		// Have the GameObject self-destruct in this given time.
		if(src.clip != null)
		{
			// The object removes itself once the clip finishes. Tracking it lets SE volume changes
			// reach it until then.
			Destroy(soundGameObject, src.clip.length);
			mLiveSEList.Add(soundGameObject);
		}
		else
		{
			// With no clip there is nothing to play, so the object is removed at once and never
			// tracked.
			Destroy(soundGameObject);
		}
	}

	// Calls the text file and loads data into the manager for reference
	public void InitializeAudioInfo()
	{
		// The BlockLegendAudio text asset must exist in Resources for the parse below.
		var asset =	Resources.Load("BlockLegendAudio") as TextAsset;
		// Splitting on both CR and LF with empties removed keeps CRLF files from yielding blank
		// lines.
		string[] lines = asset.ToString().Split(new char[] {'\r', '\n'}, System.StringSplitOptions.RemoveEmptyEntries);
		for(int i = 0; i < lines.Length; ++i)
		{
			// Each line needs at least three '~'-separated fields: ID, file name, display name.
			string[] tokens = lines[i].Split('~');
			AudioInfo info = new AudioInfo();
			info.mAudioID = tokens[0];
			info.mFileName = tokens[1];
			info.mName = tokens[2];
			// Any ID containing "BGM" anywhere goes to the BGM list. Rows are appended, so a
			// second call duplicates every entry.
			if(info.mAudioID.Contains("BGM"))
			{
				info.mbIsBGM = true;
				mBGMList.Add(info);	
			}
			else
			{
				info.mbIsBGM = false;
				mSEList.Add(info);
			}
		}
	}
}
