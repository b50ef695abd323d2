/*
 * Plain data holder, not a MonoBehaviour, that keeps button lists for several screens alongside
 * their selection indices.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneInteractables
{
	public List<UIButtonScale> mTitleScreenButtons;
	/// <summary>
	/// The -1 starting values lie outside every list's range, unlike the options and town fields,
	/// which start at 1 or 0.
	/// </summary>
	public int mCurrentTitleScreenSelected = -1;

	public int mCollectionTypeIndex;

	public List<UIButtonScale> mContinueScreenButtons;
	public int mContinueScreenIndex = -1;

	public List<UIButtonScale> mQuitScreenButtons;
	public int mQuitScreenIndex = -1;

	public List<List<UIButtonScale>> mOptionsScreenButtons;
	public int mOptionsCurrentPosition = 1;
	public int mOptionsXIndex = 1;
	public int mOptionsYIndex = -1;
	public bool mbEditingVolume;
	public bool mbEditingControls;
	public bool mbEditingResolution;

	public List<UIButtonScale> mLevelUpScreenButtons;
	public int mLevelUpIndex;

	public List<UIButtonScale> mVSConfigurationScreenButtons;
	public int mVSConfigurationScreenIndex = -1;

	public List<UIButtonScale> mGameOverScreenButtons;
	public int mGameOverScreenIndex = -1;

	public int mTownXIndex;
	public int mTownYIndex = -1;
	public UIButtonScale mTownOKButton;
	public List<UIButtonScale> mTownSelectionButtons;
}
