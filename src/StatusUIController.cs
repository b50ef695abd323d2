/*
 * Fills a status panel with the current hero's portrait, name, level, experience, health, gold,
 * skill, four stats, three quest slots, equipment and usable item whenever its object is enabled.
 * It slides the panel in and fades a backdrop while the grid stays paused. Update then cycles the
 * portrait animation every three seconds. The controller manager is told to call CloseStatus by
 * name on cancel; that method reverses both transitions, and when the slide ends FinishClose
 * deactivates the object, so the next activation runs OnEnable and refreshes every field.
 */
using UnityEngine;

public class StatusUIController : MonoBehaviour
{
	public GameObject mPlayerSprite = null;

	public GameObject mNameText = null;
	public GameObject mLevelText = null;
	public GameObject mEXPText = null;
	public GameObject mGoldText = null;
	public GameObject mHealthText = null;
	
	public GameObject mStatsText = null;
	public GameObject mSkillText = null;
	
	public GameObject mSTRStat = null;
	public GameObject mVITStat = null;
	public GameObject mAGIStat = null;
	public GameObject mINTStat = null;
	
	public GameObject mItemIcon = null;
	public GameObject mItemDescription = null;
	public GameObject mEquipmentIcon = null;
	public GameObject mEquipmentDescription = null;
	
	public GameObject[] mQuestDescriptions = new GameObject[3];
	
	public GameObject mBackground = null;
	public GameObject mStatusGroup = null;
	
	/// <summary>
	/// Shared by the open and close slide and fade, in seconds.
	/// </summary>
	public const float kTransitionTime = 0.5f;
	
	/// <summary>
	/// Selects the portrait animation Update shows; counts 0 to 4 and is set back to 0 on each
	/// enable.
	/// </summary>
	private int mAnimationIndex = 0;
	
	private const float kMaxAnimationSwitchTimer = 3.0f;
	/// <summary>
	/// Seconds until the next portrait switch; Update counts it down by frame time and refills it
	/// to 3.
	/// </summary>
	private float mAnimationSwitchTimer = kMaxAnimationSwitchTimer;
	
	void OnEnable()
	{
		AudioManager.GetInstance().PlaySE("MenuOpen",Vector3.zero);
		
		// The panel starts 700 units above its resting place and tweens to local y 0, the reverse
		// of the y -700 exit in CloseStatus.
		mStatusGroup.transform.localPosition = new Vector3(0.0f,700.0f,0.0f);
		iTween.MoveTo(mStatusGroup,iTween.Hash("y",0.0f,
											  "time",kTransitionTime,
											  "isLocal",true));		
		
		// The fade component is created on first use and reused afterwards; alpha runs from 0.001
		// to 0.5 over the transition.
		TweenColor tween = mBackground.GetComponent<TweenColor>();
		if(tween == null)
			tween = mBackground.AddComponent<TweenColor>();
		tween.duration = kTransitionTime;
		Color col = Color.white;
		col.a = 0.001f;
		tween.from = col;
		col.a = 0.5f;
		tween.to = col;
		
		// Setting the sprite to the starting alpha before enabling and resetting the tween keeps
		// the backdrop transparent from the first frame instead of showing its last alpha.
		mBackground.GetComponent<UICustomSlicedSprite>().alpha = 0.001f;
		tween.enabled = true;
		tween.Reset();
		
		// The grid stays paused while the panel is open; CloseStatus decides whether to resume it.
		Grid.GetInstance().Pause(true);
		
		Player player = Player.GetInstance();
		
		mAnimationIndex = 0;
		mAnimationSwitchTimer = kMaxAnimationSwitchTimer;
		
		UISpriteAnimation anim = mPlayerSprite.GetComponent<UISpriteAnimation>();
		
		// When a resource named after the hero texture plus "a" exists, its atlas replaces the
		// portrait's atlas; otherwise the current atlas stays.
		if(Resources.Load(player.mHeroData.mTextureName + "a") != null)
			mPlayerSprite.GetComponent<UISprite>().atlas = (Resources.Load(player.mHeroData.mTextureName + "a") as GameObject).GetComponent<UIAtlas>();
		
		anim.framesPerSecond = 10;
		anim.namePrefix = player.mHeroData.mTextureName + "stand";
		anim.Reset();
		anim.loop = true;
		
		mNameText.GetComponent<UILabel>().text = player.mHeroData.mName;
		
		// Names longer than the limit, 9 characters or 6 in Japanese, are drawn at a narrower 19
		// by 25 scale; a 10-letter name in another language shrinks, while a 9-letter one stays at
		// 30 by 30.
		int charlimit = 9;
		if(LocalizationManager.GetInstance().mCurrentLanguage == LocalizationRegion.Japanese)
			charlimit = 6;
		
		if(player.mHeroData.mName.Length > charlimit)
			mNameText.transform.localScale = new Vector3(19.0f,25.0f,1.0f);
		else
			mNameText.transform.localScale = new Vector3(30.0f,30.0f,1.0f);
			
		
		// Level and health are copied from the player's own labels, so they match what that
		// display shows.
		mLevelText.GetComponent<UILabel>().text = player.mLevelText.GetComponent<UILabel>().text;
		UILabel lab = mEXPText.GetComponent<UILabel>();
		// Experience always reads against a fixed 100, for example "42/100".
		string text = Player.GetInstance().mExperience.ToString() + "/100";
		mEXPText.GetComponent<UILabel>().text = text;
		lab.text = text;
		mHealthText.GetComponent<UILabel>().text = player.mHealthText.GetComponent<UILabel>().text;
		mGoldText.GetComponent<UILabel>().text = player.gold.ToString();
		
		// A hero without a skill shows the localized none string between dashes.
		if(player.mHeroData.mSkill != null)
		{
			string skillText = player.mHeroData.mSkill.mName + ":\n";
			skillText += player.mHeroData.mSkill.mDescription;
			mSkillText.GetComponent<UILabel>().text = skillText;
		}
		else
		{
			mSkillText.GetComponent<UILabel>().text = " - " + LocalizationManager.GetInstance().GetStringForKey("None_NAME") + " - ";
		}
		
		// Each stat shows the base value followed by the signed difference to its final value:
		// base 10 with final 13 reads "10+3", final 8 reads "10-2" because the negative number
		// carries its own sign, and equal values show just "10".
		mSTRStat.GetComponent<UILabel>().text = player.mStrength.ToString();
		if(player.finalStrength != player.mStrength)
		{
			if(player.finalStrength - player.mStrength > 0)
			{
				UILabel label = mSTRStat.GetComponent<UILabel>();
				label.text = label.text + "+" + (player.finalStrength - player.mStrength).ToString();
			}
			else
				mSTRStat.GetComponent<UILabel>().text += (player.finalStrength - player.mStrength).ToString();
		}
		
		mVITStat.GetComponent<UILabel>().text = player.mVitality.ToString();
		if(player.finalVitality != player.mVitality)
		{
			if(player.finalVitality - player.mVitality > 0)
			{
				UILabel label = mVITStat.GetComponent<UILabel>();
				label.text = label.text + "+" + (player.finalVitality - player.mVitality).ToString();
			}
			else
				mVITStat.GetComponent<UILabel>().text += (player.finalVitality - player.mVitality).ToString();
		}
		
		mAGIStat.GetComponent<UILabel>().text = player.mAgility.ToString();
		if(player.finalAgility != player.mAgility)
		{
			if(player.finalAgility - player.mAgility > 0)
			{
				UILabel label = mAGIStat.GetComponent<UILabel>();
				label.text = label.text + "+" + (player.finalAgility - player.mAgility).ToString();
			}
			else
				mAGIStat.GetComponent<UILabel>().text += (player.finalAgility - player.mAgility).ToString();
		}
		
		mINTStat.GetComponent<UILabel>().text = player.mMagic.ToString();
		if(player.finalMagic != player.mMagic)
		{
			if(player.finalMagic - player.mMagic > 0)
			{
				UILabel label = mINTStat.GetComponent<UILabel>();
				label.text = label.text + "+" + (player.finalMagic - player.mMagic).ToString();
			}
			else
				mINTStat.GetComponent<UILabel>().text += (player.finalMagic - player.mMagic).ToString();
		}
		
		// Each slot reads the profile's quest UID at the same index, so the profile's quest list
		// needs at least as many entries as there are slots; an unknown UID shows the none text
		// and a dash in the sibling star label.
		Profile profile = SerializeManager.GetInstance().profile;
		for(int i = 0; i < mQuestDescriptions.Length; i++)
		{
			Quest quest = QuestManager.GetInstance().GetQuestForUID(profile.mQuests[i]);
			if(quest != null)
			{
				mQuestDescriptions[i].GetComponent<UILabel>().text = quest.mDescription;
				mQuestDescriptions[i].transform.parent.Find("QuestStarLabel").GetComponent<UILabel>().text = quest.mRewardParameter;
			}
			else
			{
				mQuestDescriptions[i].GetComponent<UILabel>().text = LocalizationManager.GetInstance().GetStringForKey("NONE_TEXT");
				mQuestDescriptions[i].transform.parent.Find("QuestStarLabel").GetComponent<UILabel>().text = "-";
			}
		}
		
		// An empty equipment ID means nothing is equipped and hides the icon; otherwise the
		// looked-up item supplies the sprite and name.
		if(player.equipmentID.Length > 0)
		{
			EquipmentItem item = (EquipmentItem)ItemManager.GetInstance().GetEquipItemForUID(player.equipmentID);
			mEquipmentIcon.SetActive(true);
			mEquipmentIcon.GetComponent<UISprite>().spriteName = item.mTextureName;
			mEquipmentDescription.GetComponent<UILabel>().text = item.mName;
		}
		else
		{
			mEquipmentIcon.SetActive(false);
			mEquipmentDescription.GetComponent<UILabel>().text = LocalizationManager.GetInstance().GetStringForKey("NONE_TEXT");
		}
		
		// The usable item follows the same rule through its own lookup.
		if(player.itemID.Length > 0)
		{
			UseableItem item = (UseableItem)ItemManager.GetInstance().GetUseableItemForUID(player.itemID);
			mItemIcon.SetActive(true);
			mItemIcon.GetComponent<UISprite>().spriteName = item.mTextureName;
			mItemDescription.GetComponent<UILabel>().text = item.mName;
		}
		else
		{
			mItemIcon.SetActive(false);
			mItemDescription.GetComponent<UILabel>().text = LocalizationManager.GetInstance().GetStringForKey("NONE_TEXT");
		}		
		
		
		// Cancel input is routed to this object and the method named CloseStatus, so renaming that
		// method breaks closing by cancel.
		ControllerManager.GetInstance().mCancelTarget = this.gameObject;
		ControllerManager.GetInstance().mCancelCallBack = "CloseStatus";
	}
	
	void Update()
	{
		mAnimationSwitchTimer -= Time.deltaTime;
		if(mAnimationSwitchTimer <= 0.0f)
		{
			mAnimationSwitchTimer = kMaxAnimationSwitchTimer;
			mAnimationIndex += 1;
			// Index 4 has no case and keeps the default "stand", then wraps to 0, which is also
			// stand; the cycle runs stand, walk, attack, magic, stand, stand, with stand on screen
			// for six seconds in a row.
			if(mAnimationIndex > 4)
				mAnimationIndex = 0;
			
			string animType = "stand";
			switch(mAnimationIndex)
			{
			case 0:
				animType = "stand";
				break;
			case 1:
				animType = "walk";
				break;
			case 2:
				animType = "attack";
				break;
			case 3:
				animType = "magic";
				break;	
			}
			
			UISpriteAnimation anim = mPlayerSprite.GetComponent<UISpriteAnimation>();
			// The new prefix selects a different set of frames from the current atlas, and Reset
			// restarts from the first frame.
			anim.namePrefix = Player.GetInstance().mHeroData.mTextureName + animType;
			anim.Reset();
			anim.loop = true;
		}
	}
	
	public void CloseStatus()
	{
		// The grid resumes only when neither the level-up dialogue nor the NPC group is active, so
		// closing this panel does not unpause play under another overlay.
		if(!Grid.GetInstance().mLevelUpDialogue.activeSelf && !InGameUIController.GetInstance().mNPCGroup.activeSelf)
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
		
		// Mirrors the open fade: alpha starts at 0.5 and runs to 0.001.
		mBackground.GetComponent<UICustomSlicedSprite>().alpha = 0.5f;
		tween.enabled = true;
		tween.Reset();
		
		// When the slide down to y -700 ends, iTween calls FinishClose on this object.
		iTween.MoveTo(mStatusGroup,iTween.Hash("y",-700.0f,
											  "time",kTransitionTime,
											  "isLocal",true,
											  "OnCompleteTarget",this.gameObject,
											  "OnComplete","FinishClose"));
		AudioManager.GetInstance().PlaySE("MenuClose",Vector3.zero);
	}
	
	public void FinishClose()
	{
		// Deactivating keeps the panel for reuse; the next activation runs OnEnable again.
		gameObject.SetActive(false);
	}
}
