/*
 * Turns keyboard input read through cInput into navigation of the game's menus, overlays and tile
 * grid. GetInstance lazily finds or creates a single instance. Start writes default key bindings
 * when they are missing, then runs the same scene setup as OnLevelWasLoaded. That setup maps the
 * loaded level index to a SceneEnum and builds a fresh SceneInteractables, which holds the button
 * lists and selection indexes. Each frame, Update dispatches to a per-scene handler. The handler
 * finds the active overlay group by name and then moves hover highlights with OnHover, clicks
 * buttons with SendMessage("OnClick"), or calls methods on scene controllers. Accept and cancel
 * targets registered by other code are sent their callback once and then cleared.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps all input-routing state for the current scene in mSceneInteractables, and keeps one-shot
/// accept and cancel callbacks in the public target and name fields.
/// </summary>
public class ControllerManager : MonoBehaviour
{    	
	
	/// <summary>
	/// Cached result of GetInstance; stays null until the first call.
	/// </summary>
	private static ControllerManager instance = null;
	
	/// <summary>
	/// Returns the cached instance, otherwise an existing ControllerManager in the scene, otherwise
	/// a new GameObject carrying one. DontDestroyOnLoad is applied only to an instance created
	/// here, not to one found in the scene.
	/// </summary>
	public static ControllerManager GetInstance() {
		if(instance == null) {
			instance = FindObjectOfType(typeof(ControllerManager)) as ControllerManager;
			if(instance == null) {
				GameObject obj = new GameObject("ControllerManager");
				instance = obj.AddComponent(typeof(ControllerManager)) as ControllerManager;
				DontDestroyOnLoad(instance.gameObject);
			}
		}
		return instance;
	}
	
	/// <summary>
	/// Replaced with a new object on every level load, so every button list and index it holds
	/// starts over in each scene.
	/// </summary>
	public SceneInteractables mSceneInteractables; 
	
	/// <summary>
	/// Object that receives mAcceptCallBack by SendMessage when Accept is pressed. Handlers set it
	/// back to null after sending, so each registration fires at most once.
	/// </summary>
	public GameObject mAcceptTarget;
	/// <summary>
	/// Method name sent to mAcceptTarget; it is only used while mAcceptTarget is non-null.
	/// </summary>
	public string mAcceptCallBack;
	/// <summary>
	/// Object that receives mCancelCallBack on Cancel. Like the accept target, it is cleared right
	/// after the message is sent.
	/// </summary>
	public GameObject mCancelTarget;
	/// <summary>
	/// Method name sent to mCancelTarget when Cancel is pressed.
	/// </summary>
	public string mCancelCallBack;
	
	/// <summary>
	/// Overwritten in Start by the scene setup, so this initial value only matters for frames
	/// before Start runs.
	/// </summary>
	private SceneEnum mCurrentScene = SceneEnum.TitleScreen;
	
	// Use this for initialization
	void Start () {	
		
		//Setup Inputs if First Time
		if(!cInput.IsKeyDefined(InputEnum.P1KEY_UP.ToString())) {
			
			// Player 1 Key Bindings
			cInput.SetKey(InputEnum.P1KEY_UP.ToString(), "UpArrow");
			// This block runs only when P1KEY_UP has no binding yet, so bindings that are already
			// defined are left alone. Player 1 also gets START and STATS, which only the player 1
			// handlers read.
			cInput.SetKey(InputEnum.P1KEY_DOWN.ToString(), "DownArrow");
			cInput.SetKey(InputEnum.P1KEY_LEFT.ToString(), "LeftArrow");
			cInput.SetKey(InputEnum.P1KEY_RIGHT.ToString(), "RightArrow");
			cInput.SetKey(InputEnum.P1KEY_ACCEPT.ToString(),"X");
			cInput.SetKey(InputEnum.P1KEY_CANCEL.ToString(), "Z");
			cInput.SetKey(InputEnum.P1KEY_ITEM.ToString(), "C");
			cInput.SetKey(InputEnum.P1KEY_START.ToString(), "Return");
			cInput.SetKey(InputEnum.P1KEY_STATS.ToString(), "A");
		}
		
		// Gated on P2KEY_UP alone. If that key is defined, none of the other player 2 keys are set
		// here, even if they are missing.
		if(!cInput.IsKeyDefined(InputEnum.P2KEY_UP.ToString())) {
			
			// Player 2 Key Bindings
			cInput.SetKey(InputEnum.P2KEY_UP.ToString(), "I");
			cInput.SetKey(InputEnum.P2KEY_DOWN.ToString(), "K");
			cInput.SetKey(InputEnum.P2KEY_LEFT.ToString(), "J");
			cInput.SetKey(InputEnum.P2KEY_RIGHT.ToString(), "L");
			cInput.SetKey(InputEnum.P2KEY_ACCEPT.ToString(),"P");
			cInput.SetKey(InputEnum.P2KEY_CANCEL.ToString(), "O");
			cInput.SetKey(InputEnum.P2KEY_ITEM.ToString(), "U");
		}
		
		// Unity does not send OnLevelWasLoaded for the scene that is open at startup, so it is
		// called by hand here to build that scene's button lists.
		OnLevelWasLoaded(Application.loadedLevel);
	}
	
	/// <summary>
	/// Casts the build index straight to SceneEnum, so the enum values must match the build order
	/// of the scenes.
	/// </summary>
	void OnLevelWasLoaded(int level) {
		mCurrentScene = (SceneEnum) level;
		
		// A fresh object means the lazily built lists (quit, continue, options, level-up) are
		// rebuilt on their first use in the new scene.
		mSceneInteractables = new SceneInteractables();
		
		switch(mCurrentScene) {
			case SceneEnum.TitleScreen:
				
				mSceneInteractables.mTitleScreenButtons = new List<UIButtonScale>();
				
				// The order of the Add calls sets the Left/Right order on the title screen, with
				// StartButtonBG at index 0. GameObject.Find only returns active objects, so each
				// of these must be active when the scene loads.
				mSceneInteractables.mTitleScreenButtons.Add(GameObject.Find("StartButtonBG").GetComponent<UIButtonScale>());
				mSceneInteractables.mTitleScreenButtons.Add(GameObject.Find("VSButtonBG").GetComponent<UIButtonScale>());
				mSceneInteractables.mTitleScreenButtons.Add(GameObject.Find("ScoreButtonBG").GetComponent<UIButtonScale>());
				mSceneInteractables.mTitleScreenButtons.Add(GameObject.Find("CollectionButtonBG").GetComponent<UIButtonScale>());	
				mSceneInteractables.mTitleScreenButtons.Add(GameObject.Find("OptionsButtonBG").GetComponent<UIButtonScale>());	
				
			break;
			
			case SceneEnum.ConfigurationScreenMultiplayer:
			
				mSceneInteractables.mVSConfigurationScreenButtons = new List<UIButtonScale>();
				
				// Indexes 0, 1 and 2 are Human, CPU and Boss. ConfigurationVSUpdate hardcodes 2 as
				// the last index, so it depends on exactly these three entries.
				mSceneInteractables.mVSConfigurationScreenButtons.Add(GameObject.Find("VSHumanButtonBG").GetComponent<UIButtonScale>());
				mSceneInteractables.mVSConfigurationScreenButtons.Add(GameObject.Find("VSCPUButtonBG").GetComponent<UIButtonScale>());
				mSceneInteractables.mVSConfigurationScreenButtons.Add(GameObject.Find("VSBossButtonBG").GetComponent<UIButtonScale>());
			
			
			break;
			// Nothing is prebuilt for the main game; its handlers read Grid and build their
			// overlay lists on demand.
			case SceneEnum.MainGame:
				
			break;
		}
	}
	
	// Update is called once per frame
	void Update () {
		// MainMenu and any scene value not listed here get no input handling.
		switch(mCurrentScene) {
			case SceneEnum.TitleScreen:
				TitleScreenUpdate();
			break;
			
			case SceneEnum.MainMenu:
			break;
			
			case SceneEnum.ConfigurationScreen:
				ConfigurationUpdate();
			break;
			
			case SceneEnum.ConfigurationScreenMultiplayer:
				ConfigurationVSUpdate();
			break;
			
			case SceneEnum.MainGame:
				MainGameUpdate();
			break;
			
			case SceneEnum.MainGameVS:
				MainGameVSUpdate();
			break;
		}
		
	}
	
	/// <summary>
	/// Clears the title-screen highlight so other code can drop the current selection. Setting the
	/// index to -1 also switches off the accept and cancel handling at the end of
	/// TitleScreenUpdate.
	/// </summary>
	public void CancelTitleScreenSelection() {
		if(mSceneInteractables.mCurrentTitleScreenSelected != -1) {
			mSceneInteractables.mTitleScreenButtons[mSceneInteractables.mCurrentTitleScreenSelected].OnHover(false);
			mSceneInteractables.mCurrentTitleScreenSelected = -1;
		}
	}
	
	/// <summary>
	/// Only the first active overlay in this order takes directional input: options, quit
	/// confirmation, continue, collection. If none is active, the base title menu does. An overlay
	/// counts only if GameObject.Find locates it and activeSelf is true.
	/// </summary>
	private void TitleScreenUpdate() {
		if(GameObject.Find("OptionsGroup") != null && GameObject.Find ("OptionsGroup").activeSelf == true) {
			OptionsUpdate();
		}
		else if(GameObject.Find("QuitConfirmationGroup") != null && GameObject.Find ("QuitConfirmationGroup").activeSelf == true) {
			// Built the first time the quit overlay is seen: index 0 is Yes and index 1 is No.
			if(mSceneInteractables.mQuitScreenButtons == null) {
				mSceneInteractables.mQuitScreenButtons = new List<UIButtonScale>();
				mSceneInteractables.mQuitScreenButtons.Add (GameObject.Find ("YesQuitButton").GetComponent<UIButtonScale>());
				mSceneInteractables.mQuitScreenButtons.Add (GameObject.Find ("NoQuitButton").GetComponent<UIButtonScale>());
			}
			
			// Left and Right jump straight to Yes or No rather than stepping. The old highlight is
			// cleared first, so two buttons never stay hovered at once.
			if(cInput.GetKeyDown(InputEnum.P1KEY_LEFT.ToString())) {
				if(mSceneInteractables.mQuitScreenIndex != -1) {
					mSceneInteractables.mQuitScreenButtons[mSceneInteractables.mQuitScreenIndex].OnHover(false);
				}
				mSceneInteractables.mQuitScreenIndex = 0;
				mSceneInteractables.mQuitScreenButtons[mSceneInteractables.mQuitScreenIndex].OnHover(true);
				
			}
			else if(cInput.GetKeyDown(InputEnum.P1KEY_RIGHT.ToString())) {
				if(mSceneInteractables.mQuitScreenIndex != -1) {
					mSceneInteractables.mQuitScreenButtons[mSceneInteractables.mQuitScreenIndex].OnHover(false);
				}
				mSceneInteractables.mQuitScreenIndex = 1;
				mSceneInteractables.mQuitScreenButtons[mSceneInteractables.mQuitScreenIndex].OnHover(true);
			}
			else if(cInput.GetKeyDown(InputEnum.P1KEY_ACCEPT.ToString())) {
				// Accept does nothing until Left or Right has chosen a button, because the index
				// stays -1 until then.
				if(mSceneInteractables.mQuitScreenIndex !=-1) {
					mSceneInteractables.mQuitScreenButtons[mSceneInteractables.mQuitScreenIndex].gameObject.SendMessage("OnClick");
				}
			}
			else if(cInput.GetKeyDown(InputEnum.P1KEY_CANCEL.ToString())) {
				// Cancel always clicks No, at index 1, whatever is highlighted. The current
				// highlight is cleared first.
				if(mSceneInteractables.mQuitScreenIndex != -1) mSceneInteractables.mQuitScreenButtons[mSceneInteractables.mQuitScreenIndex].OnHover(false);
				mSceneInteractables.mQuitScreenButtons[1].gameObject.SendMessage("OnClick");
			}
		}
		else if(GameObject.Find("ContinueGroup") != null && GameObject.Find ("ContinueGroup").activeSelf == true) {
			// Built on first sight of the overlay: index 0 is Continue and index 1 is No.
			if(mSceneInteractables.mContinueScreenButtons == null) {
				mSceneInteractables.mContinueScreenButtons = new List<UIButtonScale>();
				mSceneInteractables.mContinueScreenButtons.Add (GameObject.Find ("ContinueButtonBG").GetComponent<UIButtonScale>());
				mSceneInteractables.mContinueScreenButtons.Add (GameObject.Find ("NoButtonBG").GetComponent<UIButtonScale>());	
			}
			
			if(cInput.GetKeyDown(InputEnum.P1KEY_LEFT.ToString())) {
				if(mSceneInteractables.mContinueScreenIndex != -1) {
					mSceneInteractables.mContinueScreenButtons[mSceneInteractables.mContinueScreenIndex].OnHover(false);
				}
				mSceneInteractables.mContinueScreenIndex = 0;
				mSceneInteractables.mContinueScreenButtons[mSceneInteractables.mContinueScreenIndex].OnHover(true);
				
			}
			else if(cInput.GetKeyDown(InputEnum.P1KEY_RIGHT.ToString())) {
				if(mSceneInteractables.mContinueScreenIndex != -1) {
					mSceneInteractables.mContinueScreenButtons[mSceneInteractables.mContinueScreenIndex].OnHover(false);
				}
				mSceneInteractables.mContinueScreenIndex = 1;
				mSceneInteractables.mContinueScreenButtons[mSceneInteractables.mContinueScreenIndex].OnHover(true);
			}
			else if(cInput.GetKeyDown(InputEnum.P1KEY_ACCEPT.ToString())) {
				if(mSceneInteractables.mContinueScreenIndex !=-1) {
					mSceneInteractables.mContinueScreenButtons[mSceneInteractables.mContinueScreenIndex].gameObject.SendMessage("OnClick");
				}
			}
			else if(cInput.GetKeyDown(InputEnum.P1KEY_CANCEL.ToString())) {
				// Cancel closes the overlay through CloseContinueBG instead of clicking the No
				// button.
				GameObject.Find ("CloseContinueBG").SendMessage("OnClick");
			}
		}
		else if(GameObject.Find ("CollectionGroup") != null && GameObject.Find ("CollectionGroup").activeSelf == true) {
			// The collection type index is clamped to 0 through 6. UpdateTypeButton is called even
			// when the clamp stops movement; for example, Down at 6 keeps 6 and sends 6 again.
			if(cInput.GetKeyDown(InputEnum.P1KEY_UP.ToString())) {
				if(mSceneInteractables.mCollectionTypeIndex > 0) {
					mSceneInteractables.mCollectionTypeIndex--;
				}
				GameObject.Find ("CollectionGroup").GetComponent<CollectionUIController>().UpdateTypeButton(mSceneInteractables.mCollectionTypeIndex);
			}
			else if(cInput.GetKeyDown(InputEnum.P1KEY_DOWN.ToString())) {
				if(mSceneInteractables.mCollectionTypeIndex < 6) {
					mSceneInteractables.mCollectionTypeIndex++;
				}
				GameObject.Find ("CollectionGroup").GetComponent<CollectionUIController>().UpdateTypeButton(mSceneInteractables.mCollectionTypeIndex);
			}
			else if(cInput.GetKeyDown(InputEnum.P1KEY_LEFT.ToString())) {
				// Left and Right page through the collection using the controller's Back and Next
				// buttons.
				GameObject.Find ("CollectionGroup").GetComponent<CollectionUIController>().BackButton();
			}
			else if(cInput.GetKeyDown(InputEnum.P1KEY_RIGHT.ToString())) {
				GameObject.Find ("CollectionGroup").GetComponent<CollectionUIController>().NextButton();
			}
		}
		else {
		
			// The first Left or Right press from -1 only highlights button 0 without moving. Later
			// presses step and stop at the ends. For example, with five buttons at index 4, Right
			// clears 4, stays at 4 and highlights 4 again.
			if(cInput.GetKeyDown(InputEnum.P1KEY_LEFT.ToString())) {
				if(mSceneInteractables.mCurrentTitleScreenSelected == -1) {
					mSceneInteractables.mCurrentTitleScreenSelected = 0;
				}
				else {
					mSceneInteractables.mTitleScreenButtons[mSceneInteractables.mCurrentTitleScreenSelected].OnHover(false);
					if(mSceneInteractables.mCurrentTitleScreenSelected > 0) {
						mSceneInteractables.mCurrentTitleScreenSelected--;
					}
				}
				mSceneInteractables.mTitleScreenButtons[mSceneInteractables.mCurrentTitleScreenSelected].OnHover(true);
			}
			else if(cInput.GetKeyDown(InputEnum.P1KEY_RIGHT.ToString())) {
				if(mSceneInteractables.mCurrentTitleScreenSelected == -1) {
					mSceneInteractables.mCurrentTitleScreenSelected = 0;
				}
				else {
					mSceneInteractables.mTitleScreenButtons[mSceneInteractables.mCurrentTitleScreenSelected].OnHover(false);
					if(mSceneInteractables.mCurrentTitleScreenSelected < mSceneInteractables.mTitleScreenButtons.Count-1) {
						mSceneInteractables.mCurrentTitleScreenSelected++;
					}
				}
				mSceneInteractables.mTitleScreenButtons[mSceneInteractables.mCurrentTitleScreenSelected].OnHover(true);
			}
			
			// Start quits through the TitleScreen component found in the scene. Only the base menu
			// branch checks for it.
			if(cInput.GetKeyDown(InputEnum.P1KEY_START.ToString())) {
				GameObject.FindObjectOfType<TitleScreen>().Quit();
			}
		}
		
		// Runs after whichever branch above handled input, not just after the base menu, whenever
		// a title button is selected.
		if(mSceneInteractables.mCurrentTitleScreenSelected >= 0) {
			if(cInput.GetKeyDown(InputEnum.P1KEY_ACCEPT.ToString())) {
				// A registered accept target takes priority over clicking the highlighted title
				// button and is cleared after it fires.
				if(mAcceptTarget != null) {
					mAcceptTarget.SendMessage(mAcceptCallBack);
					mAcceptTarget = null;
				}
				else {
					mSceneInteractables.mTitleScreenButtons[mSceneInteractables.mCurrentTitleScreenSelected].gameObject.SendMessage("OnClick");
				}
			}
			else if(cInput.GetKeyDown(InputEnum.P1KEY_CANCEL.ToString())) {
				// Cancel does nothing on the title screen unless a cancel target is registered.
				if(mCancelTarget != null) {
						mCancelTarget.SendMessage(mCancelCallBack);
						mCancelTarget = null;
				}
			}
		}
	}
	
	/// <summary>
	/// Keeps no selection state; each press is forwarded to the CustomizationUIController found in
	/// the scene. While a cancel target is registered, Accept is ignored and Cancel fires that
	/// target instead of BackButton.
	/// </summary>
	private void ConfigurationUpdate() {
		if(cInput.GetKeyDown(InputEnum.P1KEY_ACCEPT.ToString())) {
			if(mCancelTarget == null) {
				GameObject.FindObjectOfType<CustomizationUIController>().NextButton();
			}
		}
		else if(cInput.GetKeyDown(InputEnum.P1KEY_CANCEL.ToString())) {
			if(mCancelTarget == null) {
				GameObject.FindObjectOfType<CustomizationUIController>().BackButton();
			}
			else {
				mCancelTarget.SendMessage(mCancelCallBack);
				mCancelTarget = null;
			}
		}
		else if(cInput.GetKeyDown(InputEnum.P1KEY_UP.ToString())) {
			GameObject.FindObjectOfType<CustomizationUIController>().UpButton();
		}
		else if(cInput.GetKeyDown(InputEnum.P1KEY_DOWN.ToString())) {
			GameObject.FindObjectOfType<CustomizationUIController>().DownButton();
		}
		else if(cInput.GetKeyDown(InputEnum.P1KEY_START.ToString())) {
			GameObject.FindObjectOfType<CustomizationUIController>().HelpButton();
		}
	}
	
	/// <summary>
	/// An inPlayerUpdateIndex of 0 means player 1 keys and selection box 0; any other value means
	/// player 2 keys and box 1. Overlay handlers run only on the player 1 call, so the two calls
	/// made in VS mode don't handle a menu twice in one frame.
	/// </summary>
	private void MainGameUpdate(int inPlayerUpdateIndex = 0) {
		if(GameObject.Find("OptionsGroup") != null && GameObject.Find ("OptionsGroup").activeSelf == true) {
			if(inPlayerUpdateIndex == 0) OptionsUpdate();
		}
		else if(GameObject.Find ("LevelUpDialogueGroup") != null && GameObject.Find ("LevelUpDialogueGroup").activeSelf == true) {
			if(inPlayerUpdateIndex == 0) LevelUpUpdate();
		}
		else if(GameObject.Find ("GameOverGroup") != null && GameObject.Find ("GameOverGroup").activeSelf == true) {
			if(inPlayerUpdateIndex == 0) GameOverUpdate();
		}
		else if(GameObject.Find ("HelpGroup") != null && GameObject.Find ("HelpGroup").activeSelf == true) {
			// Help pages turn only on the player 1 call. Cancel here is checked on both calls, but
			// the target is cleared after the first send, so it fires once.
			HelpController helpController = GameObject.Find ("HelpGroup").GetComponent<HelpController>();
		
			if(inPlayerUpdateIndex == 0 && cInput.GetKeyDown(InputEnum.P1KEY_LEFT.ToString())) {
				helpController.BackButton();
			}
			else if(inPlayerUpdateIndex == 0 && cInput.GetKeyDown(InputEnum.P1KEY_RIGHT.ToString())) {
				helpController.NextButton();
			}
			else if(cInput.GetKeyDown(InputEnum.P1KEY_CANCEL.ToString())) {
				if(mCancelTarget != null) {
						mCancelTarget.SendMessage(mCancelCallBack);
						mCancelTarget = null;
				}
			}
			
		}
		else if(GameObject.Find ("NPCGroup") != null && GameObject.Find ("NPCGroup").activeSelf == true) {
			if(inPlayerUpdateIndex == 0) NPCUpdate();
		}
		else {
			// Grid input is blocked while the grid is paused, tiles are clearing, or the enemy is
			// attacking.
			bool bShouldExit = false;
			
			if(Grid.GetInstance().mbPaused || Grid.GetInstance().mbClearingTiles || Enemy.GetInstance().mbAttacking) {
				bShouldExit = true;
			}
			
			// In multiplayer the block set above is always lifted, so those three flags never stop
			// input in VS games.
			if(Grid.GetInstance().mbIsMultiplayer) {
				bShouldExit = false;
			}
			
			if(!(bShouldExit)) {
				// Because of the else-if chain, at most one action per player is applied each
				// frame, with Up checked first.
				if(inPlayerUpdateIndex == 0) {
					if(cInput.GetKeyDown(InputEnum.P1KEY_UP.ToString())) {
						Grid.GetInstance().mGridSelectionBox[0].UpdateDirection(ControlEnum.KEY_UP);
					}
					else if(cInput.GetKeyDown(InputEnum.P1KEY_DOWN.ToString())) {
						Grid.GetInstance().mGridSelectionBox[0].UpdateDirection(ControlEnum.KEY_DOWN);
					}
					else if(cInput.GetKeyDown(InputEnum.P1KEY_LEFT.ToString())) {
						Grid.GetInstance().mGridSelectionBox[0].UpdateDirection(ControlEnum.KEY_LEFT);
					}
					else if(cInput.GetKeyDown(InputEnum.P1KEY_RIGHT.ToString())) {
						Grid.GetInstance().mGridSelectionBox[0].UpdateDirection(ControlEnum.KEY_RIGHT);
					}
					else if(cInput.GetKeyDown(InputEnum.P1KEY_ACCEPT.ToString())) {
						Grid.GetInstance().mGridSelectionBox[0].SelectTile();
					}
				}
				else {
					if(cInput.GetKeyDown(InputEnum.P2KEY_UP.ToString())) {
						Grid.GetInstance().mGridSelectionBox[1].UpdateDirection(ControlEnum.KEY_UP);
					}
					else if(cInput.GetKeyDown(InputEnum.P2KEY_DOWN.ToString())) {
						Grid.GetInstance().mGridSelectionBox[1].UpdateDirection(ControlEnum.KEY_DOWN);
					}
					else if(cInput.GetKeyDown(InputEnum.P2KEY_LEFT.ToString())) {
						Grid.GetInstance().mGridSelectionBox[1].UpdateDirection(ControlEnum.KEY_LEFT);
					}
					else if(cInput.GetKeyDown(InputEnum.P2KEY_RIGHT.ToString())) {
						Grid.GetInstance().mGridSelectionBox[1].UpdateDirection(ControlEnum.KEY_RIGHT);
					}
					else if(cInput.GetKeyDown(InputEnum.P2KEY_ACCEPT.ToString())) {
						Grid.GetInstance().mGridSelectionBox[1].SelectTile();
					}
				}
			}
			
			// Checked even when grid input is blocked, so the menu and status screen can still
			// open during pauses or attacks.
			if(inPlayerUpdateIndex == 0 && cInput.GetKeyDown(InputEnum.P1KEY_START.ToString())) {
				Grid.GetInstance().OpenMenu();
			}
			else if(inPlayerUpdateIndex == 0 && cInput.GetKeyDown(InputEnum.P1KEY_STATS.ToString())) {
				Grid.GetInstance().ShowStatusScreen();
			}
		}
		
		// Runs after every branch, overlays included. When an earlier check in the same frame has
		// already fired and cleared the target, this finds null and does nothing.
		if(cInput.GetKeyDown(InputEnum.P1KEY_CANCEL.ToString())) {
			if(mCancelTarget != null) {
					mCancelTarget.SendMessage(mCancelCallBack);
					mCancelTarget = null;
			}
		}
	}
	
	/// <summary>
	/// HookupController is called on every frame while mTownSelectionButtons is still null.
	/// </summary>
	private void NPCUpdate() {
		NPCController npcController = GameObject.FindObjectOfType<NPCController>();
		if(mSceneInteractables.mTownSelectionButtons == null) {
			npcController.HookupController();
		}
		
		// Up and Down move through the town choices. From -1 the first press highlights row 0, and
		// later presses stop at the first and last rows.
		if(cInput.GetKeyDown(InputEnum.P1KEY_UP.ToString())) {
			if(mSceneInteractables.mTownYIndex == -1) {
				mSceneInteractables.mTownYIndex = 0;
			}
			else {
				mSceneInteractables.mTownSelectionButtons[mSceneInteractables.mTownYIndex].OnHover(false);
				if(mSceneInteractables.mTownYIndex > 0) {
					mSceneInteractables.mTownYIndex--;
				}
			}
			mSceneInteractables.mTownSelectionButtons[mSceneInteractables.mTownYIndex].OnHover(true);
		}
		else if(cInput.GetKeyDown(InputEnum.P1KEY_DOWN.ToString())) {
			if(mSceneInteractables.mTownYIndex == -1) {
				mSceneInteractables.mTownYIndex = 0;
			}
			else {
				mSceneInteractables.mTownSelectionButtons[mSceneInteractables.mTownYIndex].OnHover(false);
				if(mSceneInteractables.mTownYIndex < mSceneInteractables.mTownSelectionButtons.Count-1) {
					mSceneInteractables.mTownYIndex++;
				}
			}
			mSceneInteractables.mTownSelectionButtons[mSceneInteractables.mTownYIndex].OnHover(true);
		}
		else if(cInput.GetKeyDown(InputEnum.P1KEY_LEFT.ToString())) {
			// The column index wraps over 0, 1 and 2: Left from 0 goes to 2, and Right from 2 goes
			// to 0. After selecting the NPC, any row highlight is cleared and reset to -1, so
			// vertical navigation starts fresh for that NPC.
			mSceneInteractables.mTownXIndex--;
			if(mSceneInteractables.mTownXIndex < 0) {
				mSceneInteractables.mTownXIndex = 2;
			}
			npcController.SelectNPC(mSceneInteractables.mTownXIndex);
			if(mSceneInteractables.mTownYIndex != -1) {
				mSceneInteractables.mTownSelectionButtons[mSceneInteractables.mTownYIndex].OnHover(false);
				mSceneInteractables.mTownYIndex = -1;
			}
		}
		else if(cInput.GetKeyDown(InputEnum.P1KEY_RIGHT.ToString())) {
			mSceneInteractables.mTownXIndex++;
			if(mSceneInteractables.mTownXIndex > 2) {
				mSceneInteractables.mTownXIndex = 0;
			}
			npcController.SelectNPC(mSceneInteractables.mTownXIndex);
			if(mSceneInteractables.mTownYIndex != -1) {
				mSceneInteractables.mTownSelectionButtons[mSceneInteractables.mTownYIndex].OnHover(false);
				mSceneInteractables.mTownYIndex = -1;
			}
		}
		else if(cInput.GetKeyDown(InputEnum.P1KEY_ACCEPT.ToString())) {
			// Accept needs a highlighted row whose collider is enabled. It clicks the NPCChoice
			// and then calls OKNPCChoice, in that order.
			if(mSceneInteractables.mTownYIndex != -1) {
				if(mSceneInteractables.mTownSelectionButtons[mSceneInteractables.mTownYIndex].collider.enabled) {
					mSceneInteractables.mTownSelectionButtons[mSceneInteractables.mTownYIndex].GetComponent<NPCChoice>().OnClick();
					npcController.OKNPCChoice();
				}
			}
			
		}
		else if(cInput.GetKeyDown(InputEnum.P1KEY_CANCEL.ToString())) {
			// Cancel closes the NPC window whatever is highlighted.
			npcController.CancelNPCWindow();
		}
		
	}
	
	/// <summary>
	/// Has two phases, chosen by ShowingTally(). When it returns false, Left, Right and Cancel map
	/// to Back, Next and Skip on the controller. When it returns true, Left and Right move a
	/// clamped highlight over mGameOverScreenButtons, which must already hold buttons at that
	/// point.
	/// </summary>
	private void GameOverUpdate() {
		GameOverController gameOverController = GameObject.FindObjectOfType<GameOverController>();
		
		if(gameOverController.ShowingTally() == false) {
			if(cInput.GetKeyDown(InputEnum.P1KEY_LEFT.ToString())) {
				gameOverController.BackButton();
			}
			else if(cInput.GetKeyDown(InputEnum.P1KEY_RIGHT.ToString())) {
				gameOverController.NextButton();
			}
			else if(cInput.GetKeyDown(InputEnum.P1KEY_CANCEL.ToString())) {
				gameOverController.SkipButton();
			}
		}
		else if(cInput.GetKeyDown(InputEnum.P1KEY_LEFT.ToString())) {
			// From -1 the first press highlights index 0. Later presses step and stop at 0 and at
			// the last index.
			if(mSceneInteractables.mGameOverScreenIndex == -1) {
				mSceneInteractables.mGameOverScreenIndex = 0;
			}
			else {
				mSceneInteractables.mGameOverScreenButtons[mSceneInteractables.mGameOverScreenIndex].OnHover(false);
				if(mSceneInteractables.mGameOverScreenIndex > 0) {
					mSceneInteractables.mGameOverScreenIndex--;
				}
			}
			mSceneInteractables.mGameOverScreenButtons[mSceneInteractables.mGameOverScreenIndex].OnHover(true);
		}
		else if(cInput.GetKeyDown(InputEnum.P1KEY_RIGHT.ToString())) {
			if(mSceneInteractables.mGameOverScreenIndex == -1) {
				mSceneInteractables.mGameOverScreenIndex = 0;
			}
			else {
				mSceneInteractables.mGameOverScreenButtons[mSceneInteractables.mGameOverScreenIndex].OnHover(false);
				if(mSceneInteractables.mGameOverScreenIndex < mSceneInteractables.mGameOverScreenButtons.Count-1) {
					mSceneInteractables.mGameOverScreenIndex++;
				}
			}
			mSceneInteractables.mGameOverScreenButtons[mSceneInteractables.mGameOverScreenIndex].OnHover(true);
		}
		else if(mSceneInteractables.mGameOverScreenIndex >= 0) {
			if(cInput.GetKeyDown(InputEnum.P1KEY_ACCEPT.ToString())) {
				if(mAcceptTarget != null) {
					mAcceptTarget.SendMessage(mAcceptCallBack);
					mAcceptTarget = null;
				}
				else {
					mSceneInteractables.mGameOverScreenButtons[mSceneInteractables.mGameOverScreenIndex].gameObject.SendMessage("OnClick");
				}
			}
		}
	}
	
	/// <summary>
	/// Up and Down move over the three VS choices, clamped at 0 and 2. From -1 the first press only
	/// highlights 0. The old highlight is cleared only when the index actually moves.
	/// </summary>
	private void ConfigurationVSUpdate() {
		if(cInput.GetKeyDown(InputEnum.P1KEY_UP.ToString())) {
			if(mSceneInteractables.mVSConfigurationScreenIndex == -1) {
				mSceneInteractables.mVSConfigurationScreenIndex = 0;
			}
			else if(mSceneInteractables.mVSConfigurationScreenIndex > 0) {
				mSceneInteractables.mVSConfigurationScreenButtons[mSceneInteractables.mVSConfigurationScreenIndex].OnHover(false);
				mSceneInteractables.mVSConfigurationScreenIndex--;
			}
			mSceneInteractables.mVSConfigurationScreenButtons[mSceneInteractables.mVSConfigurationScreenIndex].OnHover(true);
		}
		else if(cInput.GetKeyDown(InputEnum.P1KEY_DOWN.ToString())) {
			if(mSceneInteractables.mVSConfigurationScreenIndex == -1) {
				mSceneInteractables.mVSConfigurationScreenIndex = 0;
			}
			else if(mSceneInteractables.mVSConfigurationScreenIndex < 2) {
				mSceneInteractables.mVSConfigurationScreenButtons[mSceneInteractables.mVSConfigurationScreenIndex].OnHover(false);
				mSceneInteractables.mVSConfigurationScreenIndex++;
			}
			mSceneInteractables.mVSConfigurationScreenButtons[mSceneInteractables.mVSConfigurationScreenIndex].OnHover(true);
		}
		else if(cInput.GetKeyDown(InputEnum.P1KEY_ACCEPT.ToString()) && mSceneInteractables.mVSConfigurationScreenIndex != -1) {
			mSceneInteractables.mVSConfigurationScreenButtons[mSceneInteractables.mVSConfigurationScreenIndex].gameObject.SendMessage("OnClick");
		}
		else if(cInput.GetKeyDown(InputEnum.P1KEY_CANCEL.ToString())) {
			GameObject.Find("BackButtonIcon").SendMessage("OnClick");
		}
	}
	
	/// <summary>
	/// Player 1 is handled first and then player 2, in the same frame, so a shared cancel target
	/// fires only on the first call.
	/// </summary>
	private void MainGameVSUpdate() {
		MainGameUpdate();
		MainGameUpdate(1);
	}
	
	/// <summary>
	/// Built once per scene with five entries: the LevelUpBG child of LevelUpOption0 through
	/// LevelUpOption3 at indexes 0 to 3, then ApplyLevelUpBG at index 4. Entry 0 is highlighted as
	/// soon as the list is built.
	/// </summary>
	private void LevelUpUpdate() {
		if(mSceneInteractables.mLevelUpScreenButtons == null) {
			mSceneInteractables.mLevelUpScreenButtons = new List<UIButtonScale>();
			for(int i=0; i<4; i++) {
				string cardName = "LevelUpOption" + i;
				GameObject card = GameObject.Find(cardName);
				mSceneInteractables.mLevelUpScreenButtons.Add(card.transform.Find("LevelUpBG").GetComponent<UIButtonScale>());
			}
			
			mSceneInteractables.mLevelUpScreenButtons.Add(GameObject.Find("ApplyLevelUpBG").GetComponent<UIButtonScale>());
			mSceneInteractables.mLevelUpScreenButtons[0].OnHover(true);
		}
		
		// Up clears the current highlight and steps toward 0, stopping there. From -1 it only
		// selects row 0.
		if(cInput.GetKeyDown(InputEnum.P1KEY_UP.ToString())) {
			if(mSceneInteractables.mLevelUpIndex == -1) {
				mSceneInteractables.mLevelUpIndex = 0;
			}
			else {
				mSceneInteractables.mLevelUpScreenButtons[mSceneInteractables.mLevelUpIndex].OnHover(false);
				if(mSceneInteractables.mLevelUpIndex > 0) {
					mSceneInteractables.mLevelUpIndex--;
				}
			}
			mSceneInteractables.mLevelUpScreenButtons[mSceneInteractables.mLevelUpIndex].OnHover(true);
		}
		else if(cInput.GetKeyDown(InputEnum.P1KEY_DOWN.ToString())) {
			if(mSceneInteractables.mLevelUpIndex == -1) {
				mSceneInteractables.mLevelUpIndex = 0;
			}
			else {
				LevelUpController levelUpController = GameObject.FindObjectOfType<LevelUpController>();
				// Moving down from the last card, index 3, to Apply is blocked while the
				// LevelUpController's mSelectedIndex is -1. The highlight stays on card 3 and is
				// shown again.
				if(mSceneInteractables.mLevelUpIndex == 3 && levelUpController.mSelectedIndex == -1) {
					//Stay here
				}
				else {
					mSceneInteractables.mLevelUpScreenButtons[mSceneInteractables.mLevelUpIndex].OnHover(false);
					// Clamps at 4, the Apply entry, so Down on Apply stays on Apply.
					if(mSceneInteractables.mLevelUpIndex < 4) {
						mSceneInteractables.mLevelUpIndex++;
					}	
				}
			}
			mSceneInteractables.mLevelUpScreenButtons[mSceneInteractables.mLevelUpIndex].OnHover(true);
		}
		else if(cInput.GetKeyDown(InputEnum.P1KEY_ACCEPT.ToString())) {
			// Accept clicks whatever entry the index points at, with no check for -1.
			mSceneInteractables.mLevelUpScreenButtons[mSceneInteractables.mLevelUpIndex].gameObject.SendMessage("OnClick");
		}
	}
	
	/// <summary>
	/// Options form a grid where mOptionsXIndex picks a column and mOptionsYIndex a row. Column 0
	/// is language, 1 is audio and visual, 2 is controls. The language column is filled only when
	/// level 1 is loaded and is empty otherwise. The third audio entry is ResetProfileButton on
	/// level 1 and HomeOptionsBG elsewhere.
	/// </summary>
	private void OptionsUpdate() {
		
		if(mSceneInteractables.mOptionsScreenButtons == null) {
			mSceneInteractables.mOptionsScreenButtons = new List<List<UIButtonScale>>();
			
			List<UIButtonScale> languageOptions = new List<UIButtonScale>();
			if(Application.loadedLevel == 1) {
				languageOptions.Add(GameObject.Find("EnglishButton").GetComponent<UIButtonScale>());
				languageOptions.Add(GameObject.Find("JapaneseButton").GetComponent<UIButtonScale>());	
			}
			
			List<UIButtonScale> audioVisualOptions = new List<UIButtonScale>();
			audioVisualOptions.Add(GameObject.Find("MusicThumb").GetComponent<UIButtonScale>());
			audioVisualOptions.Add(GameObject.Find("SFXThumb").GetComponent<UIButtonScale>());
			if(Application.loadedLevel == 1) {
				audioVisualOptions.Add(GameObject.Find("ResetProfileButton").GetComponent<UIButtonScale>());
			}
			else {
				audioVisualOptions.Add(GameObject.Find("HomeOptionsBG").GetComponent<UIButtonScale>());
			}
			
			List<UIButtonScale> controlOptions = new List<UIButtonScale>();
			controlOptions.Add(GameObject.Find("ChangeControlsButton").GetComponent<UIButtonScale>());
			controlOptions.Add(GameObject.Find("ChangeResolutionButton").GetComponent<UIButtonScale>());
			
			mSceneInteractables.mOptionsScreenButtons.Add(languageOptions);
			mSceneInteractables.mOptionsScreenButtons.Add(audioVisualOptions);
			mSceneInteractables.mOptionsScreenButtons.Add(controlOptions);
		}
		
		// While a volume thumb is being edited, Left and Right move its parent UISlider by 0.1 per
		// press. Accept or Cancel ends editing and restores the thumb's alpha to full.
		if(mSceneInteractables.mbEditingVolume) {
			//adjust the volume slider
			UISlider slider = mSceneInteractables.mOptionsScreenButtons[mSceneInteractables.mOptionsXIndex][mSceneInteractables.mOptionsYIndex].transform.parent.GetComponent<UISlider>();
			if(cInput.GetKeyDown(InputEnum.P1KEY_LEFT.ToString())) {
				slider.sliderValue -= 0.1f;
			}
			else if(cInput.GetKeyDown(InputEnum.P1KEY_RIGHT.ToString())) {
				slider.sliderValue += 0.1f;
			}
			else if(cInput.GetKeyDown(InputEnum.P1KEY_ACCEPT.ToString()) || cInput.GetKeyDown(InputEnum.P1KEY_CANCEL.ToString())) {
				mSceneInteractables.mOptionsScreenButtons[mSceneInteractables.mOptionsXIndex][mSceneInteractables.mOptionsYIndex].GetComponent<UIWidget>().alpha = 1.0f;
				mSceneInteractables.mbEditingVolume = false;
			}
		}
		else if(!mSceneInteractables.mbEditingResolution && !mSceneInteractables.mbEditingControls) {
			if(cInput.GetKeyDown(InputEnum.P1KEY_UP.ToString())) {
				// Up and Down stay within the current column. From -1 the first press highlights
				// row 0, and later presses stop at the top and bottom rows.
				if(mSceneInteractables.mOptionsYIndex == -1) {
					mSceneInteractables.mOptionsYIndex = 0;
				}
				else {
					mSceneInteractables.mOptionsScreenButtons[mSceneInteractables.mOptionsXIndex][mSceneInteractables.mOptionsYIndex].OnHover(false);
					if(mSceneInteractables.mOptionsYIndex > 0) {
						mSceneInteractables.mOptionsYIndex--;
					}
				}
				mSceneInteractables.mOptionsScreenButtons[mSceneInteractables.mOptionsXIndex][mSceneInteractables.mOptionsYIndex].OnHover(true);
			}
			else if(cInput.GetKeyDown(InputEnum.P1KEY_DOWN.ToString())) {
				if(mSceneInteractables.mOptionsYIndex == -1) {
					mSceneInteractables.mOptionsYIndex = 0;
				}
				else {
					mSceneInteractables.mOptionsScreenButtons[mSceneInteractables.mOptionsXIndex][mSceneInteractables.mOptionsYIndex].OnHover(false);
					if(mSceneInteractables.mOptionsYIndex < mSceneInteractables.mOptionsScreenButtons[mSceneInteractables.mOptionsXIndex].Count-1) {
						mSceneInteractables.mOptionsYIndex++;
					}
				}
				mSceneInteractables.mOptionsScreenButtons[mSceneInteractables.mOptionsXIndex][mSceneInteractables.mOptionsYIndex].OnHover(true);
			}
			else if(cInput.GetKeyDown(InputEnum.P1KEY_LEFT.ToString())) {
				if(mSceneInteractables.mOptionsXIndex > 0) {
					// On level 4 Left is ignored from the audio column, so column 0 is not entered
					// there.
					if(Application.loadedLevel == 4 && mSceneInteractables.mOptionsXIndex == 1) {
						//don't let him go left, in the title screen this one is the AV thing
					}
					else {
						// Before changing column, a row of -1 becomes 0. If the old row is past
						// the new column's end, it is clamped; for example, row 2 in a three-entry
						// column becomes row 1 in a two-entry column.
						if(mSceneInteractables.mOptionsYIndex == -1) {
						mSceneInteractables.mOptionsYIndex = 0;
						}
						mSceneInteractables.mOptionsScreenButtons[mSceneInteractables.mOptionsXIndex][mSceneInteractables.mOptionsYIndex].OnHover(false);
						mSceneInteractables.mOptionsXIndex--;
						if(mSceneInteractables.mOptionsYIndex >= mSceneInteractables.mOptionsScreenButtons[mSceneInteractables.mOptionsXIndex].Count) {
							mSceneInteractables.mOptionsYIndex = mSceneInteractables.mOptionsScreenButtons[mSceneInteractables.mOptionsXIndex].Count-1;
						}
					}
				}
				
				// Highlights only when both indexes fall within the list bounds, so a press that
				// leaves the indexes out of range does not index past the end.
				if(mSceneInteractables.mOptionsXIndex < mSceneInteractables.mOptionsScreenButtons.Count &&
					mSceneInteractables.mOptionsYIndex < mSceneInteractables.mOptionsScreenButtons[mSceneInteractables.mOptionsXIndex].Count) {
					mSceneInteractables.mOptionsScreenButtons[mSceneInteractables.mOptionsXIndex][mSceneInteractables.mOptionsYIndex].OnHover(true);
				}
			}
			else if(cInput.GetKeyDown(InputEnum.P1KEY_RIGHT.ToString())) {
				if(mSceneInteractables.mOptionsYIndex == -1) {
						mSceneInteractables.mOptionsYIndex = 0;
				}
				// Right stops at column 2, the last. The row is clamped the same way as for Left;
				// for example, row 2 of the audio column becomes row 1 of the two-entry controls
				// column.
				if(mSceneInteractables.mOptionsXIndex < 2) {
					mSceneInteractables.mOptionsScreenButtons[mSceneInteractables.mOptionsXIndex][mSceneInteractables.mOptionsYIndex].OnHover(false);
					mSceneInteractables.mOptionsXIndex++;
					if(mSceneInteractables.mOptionsYIndex >= mSceneInteractables.mOptionsScreenButtons[mSceneInteractables.mOptionsXIndex].Count) {
						mSceneInteractables.mOptionsYIndex = mSceneInteractables.mOptionsScreenButtons[mSceneInteractables.mOptionsXIndex].Count -1;
					}
				}
				mSceneInteractables.mOptionsScreenButtons[mSceneInteractables.mOptionsXIndex][mSceneInteractables.mOptionsYIndex].OnHover(true);
			}
			else if(cInput.GetKeyDown(InputEnum.P1KEY_ACCEPT.ToString())) {
				
				// Entries are told apart by GameObject name. The two volume thumbs enter slider
				// editing, dimmed to half alpha, instead of being clicked.
				string itemName = mSceneInteractables.mOptionsScreenButtons[mSceneInteractables.mOptionsXIndex][mSceneInteractables.mOptionsYIndex].name;
				if(itemName.Equals("MusicThumb") || itemName.Equals("SFXThumb")) {
					mSceneInteractables.mOptionsScreenButtons[mSceneInteractables.mOptionsXIndex][mSceneInteractables.mOptionsYIndex].GetComponent<UIWidget>().alpha = 0.5f;
					mSceneInteractables.mbEditingVolume = true;
				}
				else {
					mSceneInteractables.mOptionsScreenButtons[mSceneInteractables.mOptionsXIndex][mSceneInteractables.mOptionsYIndex].gameObject.SendMessage("OnClick");
				}
			}
			else if(cInput.GetKeyDown(InputEnum.P1KEY_CANCEL.ToString())) {
				// Cancel in the options grid only fires a registered cancel target.
				if(mCancelTarget != null) {
					mCancelTarget.SendMessage(mCancelCallBack);
					mCancelTarget = null;
				}
			}
		}
	}
}
