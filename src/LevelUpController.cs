/*
 * Runs the level-up window. OnEnable slides the panel in, fades the background up and shows each
 * of four stats with its next value, keeping the apply button disabled until SelectIndex records a
 * choice. FinishLevelUp raises the chosen stat, recalculates stats and adds max health, while
 * AutoApply leaves the choice to Player.AutoLevel. Both then call CloseWindow, which fades and
 * slides the panel out; when the slide completes, iTween calls FinishClose, which may unpause the
 * grid and deactivates the window.
 */
using UnityEngine;

public class LevelUpController : MonoBehaviour 
{
	public GameObject mFinishLevelUpButton = null;
	public GameObject mMoveGroup = null;
	public GameObject mBackground = null;
	
	/// <summary>
	/// Option positions map to stats as 0 strength, 1 vitality, 2 agility and 3 magic, both in the
	/// label switch and in FinishLevelUp. Several loops assume exactly four options.
	/// </summary>
	public GameObject[] mLevelUpOptions = new GameObject[4];
	public int mSelectedIndex = -1;
	
	// Use this for initialization
	void OnEnable ()
	{
		// Set our starting value 
		mMoveGroup.transform.localPosition = new Vector3(0, 700, 0);
		// The panel starts 700 units above its resting place and drops to y 0 over half a second.
		iTween.MoveTo(mMoveGroup, iTween.Hash("y", 0f, "time", 0.5f, "isLocal", true));
		
		// Background animation
		TweenColor colors = mBackground.GetComponent<TweenColor>();
		if (colors == null) colors = mBackground.AddComponent<TweenColor>();
		colors.duration = 0.5f;
		Color color = Color.white;
		// The fade runs from alpha 0.001 up to 0.5. The sprite is set to the start alpha and the
		// tween is reset, so each opening replays the fade from its start value.
		color.a = 0.001f;
		colors.from = color;
		color.a = 0.5f;
		colors.to = color;
		mBackground.GetComponent<UICustomSlicedSprite>().alpha = 0.001f;
		colors.enabled = true;
		colors.Reset();
		
		
		// Icon
		for(int counter = 0; counter < mLevelUpOptions.Length; ++counter)
		{
			mLevelUpOptions[counter].transform.Find("LevelUpOptionIcon").GetComponent<UISprite>().alpha = 1;
			
			// Each button learns its index here, so clicking it passes that index to SelectIndex.
			mLevelUpOptions[counter].transform.Find("LevelUpBG").GetComponent<LevelUpButton>().mLevelUpIndex = counter;
			mLevelUpOptions[counter].transform.Find("LevelUpBG").GetComponent<LevelUpButton>().mbSelected = false;
			
			UILabel label = mLevelUpOptions[counter].transform.Find("LevelUpLabel").GetComponent<UILabel>();
			switch(counter)
			{
			case 0:
				// Each label previews a one-point gain; for example, strength 7 shows "7 > 8".
				label.text = (Player.GetInstance().mStrength.ToString() + " > " + (Player.GetInstance().mStrength + 1).ToString());
				break;
			case 1:
				label.text = (Player.GetInstance().mVitality.ToString() + " > " + (Player.GetInstance().mVitality + 1).ToString());
				break;
			case 2:
				label.text = (Player.GetInstance().mAgility.ToString() + " > " + (Player.GetInstance().mAgility + 1).ToString());
				break;
			case 3:
				label.text = (Player.GetInstance().mMagic.ToString() + " > " + (Player.GetInstance().mMagic + 1).ToString());
				break;
			}
		}
		
		for(int counter = 0; counter < 4; ++counter )
		{
			NGUIUtilities.SetColorRecursively(mLevelUpOptions[counter], Color.white);
		}
		
		// With the index at -1 and the apply collider disabled, the apply button cannot be pressed
		// until SelectIndex runs. If FinishLevelUp ran at -1, its switch would raise no stat.
		mSelectedIndex = -1;
		mFinishLevelUpButton.transform.Find("ApplyLevelUpBG").collider.enabled = false;
		NGUIUtilities.SetColorRecursively(mFinishLevelUpButton, Color.gray);
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	public void SelectIndex(int inIndex)
	{
		mFinishLevelUpButton.SetActive(true);
		
		mFinishLevelUpButton.transform.Find("ApplyLevelUpBG").collider.enabled = true;
		NGUIUtilities.SetColorRecursively(mFinishLevelUpButton, Color.white);
		mSelectedIndex = inIndex;
		
		// Only the chosen option is tinted gray, so picking another option just moves the tint.
		for(int counter = 0; counter < 4; ++counter )
		{
			if(mSelectedIndex == counter)
			{
				NGUIUtilities.SetColorRecursively(mLevelUpOptions[counter], Color.gray);
			}
			else
			{
				NGUIUtilities.SetColorRecursively(mLevelUpOptions[counter], Color.white);
			}
		}
	}
	
	public void AutoApply()
	{
		Player player = Player.GetInstance();
		player.AutoLevel();
		
		CloseWindow();
	}
	
	public void FinishLevelUp()
	{
		Player player = Player.GetInstance();
		
		// An index outside 0 to 3 raises nothing, but stats are still recalculated and health is
		// still added.
		switch(mSelectedIndex)
		{
		case 0:
			player.mStrength++;
			break;
		case 1:
			player.mVitality++;
			break;
		case 2:
			player.mAgility++;
			break;
		case 3:
			player.mMagic++;
			break;
		}
		
		player.RecalculateStats();
		// The health added is mMaxHealth as it stands after the stat change and recalculation.
		player.AddHealth(player.mMaxHealth);
		
		CloseWindow();
	}
	
	void CloseWindow()
	{
		// Background animation
		TweenColor colors = mBackground.GetComponent<TweenColor>();
		if (colors == null) colors = mBackground.AddComponent<TweenColor>();
		colors.duration = 0.5f;
		Color color = Color.white;
		color.a = 0.5f;
		colors.from = color;
		color.a = 0.001f;
		colors.to = color;
		mBackground.GetComponent<UICustomSlicedSprite>().alpha = 0.5f;
		colors.enabled = true;
		colors.Reset();
		
		// FinishClose is named by string on this gameObject and runs only after the 0.5 second
		// slide to y -700 ends.
		iTween.MoveTo(mMoveGroup, iTween.Hash("y", -700f , "time", 0.5f, "isLocal", true, "OnCompleteTarget", gameObject, "OnComplete", "FinishClose"));
		AudioManager.GetInstance().PlaySE("MenuClose", Vector3.zero, false);
	}
	
	public void FinishClose()
	{
		// Haven't talked to any NPC's - unpause the grid and give control back to the player
		if(!InGameUIController.GetInstance().mNPCGroup.activeSelf)
		{
			Grid.GetInstance().Pause(false);
		}
		
		gameObject.SetActive(false);
	}
}
