/*
 * Drives a paged help overlay. OnEnable pauses the main game, finds the help groups once, shows
 * the first page of group 0, slides the panel in, fades the background up and registers Close as
 * the cancel action. ShowGroup switches groups, and NextButton and BackButton step through the
 * pages of the current group. Close reverses both animations, and the object deactivates itself
 * when the slide ends.
 */
using UnityEngine;
using System.Collections.Generic;

public class HelpController : MonoBehaviour {

	#region Variables
	
	/// <summary>
	/// Filled only once, from children named HelpGroup0, HelpGroup1 and so on.
	/// </summary>
	private List<GameObject>	mHelpGroups = new List<GameObject>();
	private int					mHelpGroupIndex;
	
	/// <summary>
	/// Holds the current group's children, in child order, except the one named PageTitle.
	/// </summary>
	private List<GameObject> 	mHelpPages = new List<GameObject>();
	private int					mHelpPageIndex;
	private GameObject			mPageLabel;
	
	public GameObject 			mBackButton;
	public GameObject			mNextButton;
	
	public GameObject			mBackground;
	public GameObject 			mMoveGroup;
	
	#endregion
	
	#region Unity Functions
	
	void Start () {
		
	}
	
	void Update () {
		
	}
	
	#endregion
	
	#region Help Group Functions
	
	public void ShowGroup( int inGroupIndex ) {
		// An index at or past the group count leaves the current group and page unchanged.
		if ( inGroupIndex < mHelpGroups.Count ) {
			// The old group's pages are all reactivated before that group is hidden, which is the
			// same state Close leaves them in.
			for ( int i = 0; i < mHelpPages.Count; i++ ) {
				mHelpPages[i].SetActive( true );
			}
			mHelpGroups[mHelpGroupIndex].SetActive (false);
			mHelpGroupIndex = inGroupIndex;
			mHelpGroups[mHelpGroupIndex].SetActive( true );
			mHelpPages.Clear();
			for ( int i = 0; i < mHelpGroups[mHelpGroupIndex].transform.childCount; i++ ) {
				if ( !mHelpGroups[mHelpGroupIndex].transform.GetChild ( i ).gameObject.name.Equals ( "PageTitle" ) ) {
					mHelpPages.Add( mHelpGroups[mHelpGroupIndex].transform.GetChild( i ).gameObject );
					// A page starts visible only if it is the group's first child, so the first
					// page has to come before PageTitle in the hierarchy.
					mHelpGroups[mHelpGroupIndex].transform.GetChild ( i ).gameObject.SetActive( ( i == 0 ) );
				}
			}	
			mHelpPageIndex = 0;
			mBackButton.SetActive ( false );
			// Next is offered only when the group has more than one page.
			mNextButton.SetActive ( mHelpPages.Count > 1 );
			UpdatePageLabel();
		}
	}
	
	#endregion
	
	#region Open / Close Functions
	
	void OnEnable() {
		AudioManager.GetInstance().PlaySE("MenuOpen",Vector3.zero,false);
		
		if ( Application.loadedLevelName.Equals ( "MainGame" ) ) {
			Grid.GetInstance().Pause(true);
		}
		
		if ( mHelpGroups.Count == 0 ) {
			GameObject mainHelpGroup = transform.Find ( "MainHelpGroup" ).gameObject;
			// Probing stops at the first missing number, so groups HelpGroup0 and HelpGroup2 with
			// no HelpGroup1 keep only HelpGroup0.
			for ( int i = 0; mainHelpGroup.transform.Find ( "HelpGroup" + i.ToString() ) != null; i++ ) {
				mHelpGroups.Add ( mainHelpGroup.transform.Find ( "HelpGroup" + i.ToString() ).gameObject );
			}
		}
		
		mHelpGroupIndex = 0;
		mHelpPageIndex = 0;
		mBackButton.SetActive ( false );
		mNextButton.SetActive ( true );
	
		mHelpPages.Clear();
		for ( int j = 0; j < mHelpGroups.Count; j++ ) {
			if ( j == 0 ) {
				mHelpGroups[j].SetActive( true );
				for ( int i = 0; i < mHelpGroups[j].transform.childCount; i++ ) {
					if ( !mHelpGroups[j].transform.GetChild ( i ).gameObject.name.Equals ( "PageTitle" ) ) {
						mHelpPages.Add( mHelpGroups[j].transform.GetChild( i ).gameObject );
						mHelpGroups[j].transform.GetChild ( i ).gameObject.SetActive( ( i == 0 ) );
					}
				}
			}
			else {
				mHelpGroups[j].SetActive( false );
			}
		}
		
		// A single page needs no paging, so the Next button shown above is hidden again.
		if ( mHelpPages.Count == 1 ) {
			mNextButton.SetActive ( false );	
		}
		
		// The label is looked up on every open; UpdatePageLabel does nothing while it is null.
		mPageLabel = transform.Find ( "MainHelpGroup" ).Find ( "PageLabel" ).gameObject;
		UpdatePageLabel();
		
		// The panel starts 700 units above its rest position and slides to 0 in half a second.
		mMoveGroup.transform.localPosition = new Vector3( 0, 700, 0 );
		iTween.MoveTo( mMoveGroup, iTween.Hash ( "y", 0f, "time", 0.5f,"isLocal", true ) ); 
		
		TweenColor tweenComponent = mBackground.GetComponent<TweenColor>();
		if ( tweenComponent == null ) {
			tweenComponent = mBackground.AddComponent<TweenColor>();
		}
		
		tweenComponent.duration = 0.5f;
		Color fromColor = Color.white;
		fromColor.a = 0.001f;
		tweenComponent.from = fromColor;
		fromColor.a = 0.5f;
		tweenComponent.to = fromColor;
		// The sprite is set to the tween's start alpha directly, so it already matches the from
		// color when the reset tween begins.
		mBackground.GetComponent<UISprite>().alpha = 0.001f;
		tweenComponent.enabled = true;
		tweenComponent.Reset();	
		
		// Registers this object and the method name Close as ControllerManager's cancel target.
		ControllerManager.GetInstance().mCancelTarget = gameObject;
		ControllerManager.GetInstance().mCancelCallBack = "Close";
	}
	
	void UpdatePageLabel() {
		if ( mPageLabel != null ) {
			if ( mHelpPages.Count > 1 ) {
				// For index 1 of 5 pages the label reads 2/5; with one page or none it is blank.
				mPageLabel.GetComponent<UILabel>().text = ( mHelpPageIndex + 1 ).ToString() + "/" + mHelpPages.Count.ToString();
			}
			else {
				mPageLabel.GetComponent<UILabel>().text = string.Empty;
			}
		}
	}
	
	void Close() {
		for ( int i = 0; i < mHelpPages.Count; i++ ) {
			mHelpPages[i].SetActive( true );
		}
		
		// Play resumes only if neither the level-up dialogue nor the NPC group is open, so closing
		// help does not unpause the game underneath those panels.
		if ( Application.loadedLevelName.Equals ( "MainGame" ) && !Grid.GetInstance().mLevelUpDialogue.activeSelf && !InGameUIController.GetInstance().mNPCGroup.activeSelf ) {
			Grid.GetInstance().Pause(false);
		}
		
		TweenColor tweenComponent = mBackground.GetComponent<TweenColor>();
		if ( tweenComponent == null ) {
			tweenComponent = mBackground.AddComponent<TweenColor>();
		}
		
		tweenComponent.duration = 0.5f;
		Color fromColor = Color.white;
		fromColor.a = 0.5f;
		tweenComponent.from = fromColor;
		fromColor.a = 0.001f;
		tweenComponent.to = fromColor;
		mBackground.GetComponent<UISprite>().alpha = 0.5f;
		tweenComponent.enabled = true;
		tweenComponent.Reset();
		
		// FinishClose runs when the 700-unit slide down ends, so the object stays active for the
		// whole animation.
		iTween.MoveTo( mMoveGroup, iTween.Hash ( "y", -700f, "time", 0.5f, "isLocal", true, "OnCompleteTarget", gameObject, "OnComplete", "FinishClose" ) );
		
		AudioManager.GetInstance().PlaySE("MenuClose",Vector3.zero,false);
	}
	
	void FinishClose() {
		gameObject.SetActive ( false );
	}
	
	#endregion
	
	#region Button Functions
	
	public void NextButton() {
		// On the last page nothing changes, but the label is still refreshed.
		if ( mHelpPageIndex < mHelpPages.Count - 1 ) {
			mHelpPages[mHelpPageIndex].SetActive ( false );
			mHelpPageIndex++;
			mHelpPages[mHelpPageIndex].SetActive ( true );
			
			mBackButton.SetActive( true );
			if ( mHelpPageIndex == mHelpPages.Count - 1) {
				mNextButton.SetActive( false );
			}
		}
		
		UpdatePageLabel();
	}
	
	public void BackButton() {
		if ( mHelpPageIndex > 0 ) {
			mHelpPages[mHelpPageIndex].SetActive( false );
			mHelpPageIndex--;
			mHelpPages[mHelpPageIndex].SetActive( true );
			
			mNextButton.SetActive( true );
			if ( mHelpPageIndex == 0 ) {
				mBackButton.SetActive( false );
			}
		}
		
		UpdatePageLabel();		
	}
	
	#endregion
}
