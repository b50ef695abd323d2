/// <summary>
/// Customization UI controller.
///
/// Controller for the Character and Region select screen UI. Handles the scrolling and item unlocking.
/// Populates the UI to display equipment and hero stats.
/// </summary>
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Drives a four-step pre-game menu: pick a hero, pick a region, pick an optional usable item and
/// equipment piece in a shop, then confirm and load the main game. Start builds a portrait button
/// for every hero, every region and every seen item, tinting locked entries black. After that,
/// Update snaps the hero or region scroll panel to the nearest entry and keeps the highlighted
/// portrait in step with mSelectedHeroIndex or mSelectedRegion. The button handlers move
/// mCustomizationState forward and back, slide the UI groups with iTween, and write selections,
/// unlocks and star block spending into the saved profile.
/// </summary>
public class CustomizationUIController : MonoBehaviour
{
	public GameObject mPlayerDescription = null;
	public GameObject mPlayerNameLabel = null;

	public GameObject mRegionSelectName = null;
	public GameObject mRegionBoss = null;
	public GameObject mRegionSelectDescription = null;
	public GameObject mPortraitPrefab = null;
	public GameObject mGridCells = null;
	public GameObject mClippingPanel = null;
	public GameObject mPanRegion = null;

	public GameObject mRegionPrefab = null;
	public GameObject mRegionGridCells = null;
	public GameObject mRegionClippingPanel = null;
	public GameObject mRegionPanRegion = null;
	
	public GameObject mItemPrefab = null;
	public GameObject mUsableItemGridCells = null;
	public GameObject mEquipItemGridCells = null;
	
	
	/// <summary>
	/// True while the active scroll panel is held, set by OnPanDown, OnPanRelease and SetPanning;
	/// Update only snaps when it is false.
	/// </summary>
	public bool mbPanning = false;
	/// <summary>
	/// Cleared by Update while panning and set once a snap or jump lands, so Update stops nudging
	/// the panel and stops reselecting every frame.
	/// </summary>
	public bool mbLocationReached = false;
	
	/// <summary>
	/// Base star block price of an unlock; SelectHero, SelectRegion and UnlockButton add a step per
	/// already unlocked entry, so the shown and charged prices match.
	/// </summary>
	const int kMinRequiredBlocks = 5;
	
	private const float kNormalXSize = 1.7f;
	private const float kNormalYSize = 1.7f;
	private const float kMoveTime = 0.3f; // All the objects move at the same time, so don't adjust this individually
	
	/// <summary>
	/// Panel y position that centres the first entry; every slot position is this plus the slot
	/// index times the item spacing.
	/// </summary>
	private const float kMinPosition = -8.5f;
	/// <summary>
	/// Start overwrites this with kMinPosition + 180 * (heroCount - 1), which makes the hero
	/// spacing exactly 180 units.
	/// </summary>
	private float kMaxPosition = 1792.5f;
	/// <summary>
	/// Start sets this to 1611.5, so over the fixed 10 regions the spacing is (1611.5 + 8.5) / 9 =
	/// 180 units, the same as the hero list.
	/// </summary>
	private float kMaxRegionPosition = 1591.5f;
	
	/// <summary>
	/// Hero buttons in HeroManager order, so a list index is also a hero data index and a page
	/// index.
	/// </summary>
	protected List<GameObject> mHeroPortraits = new List<GameObject>();
	/// <summary>
	/// Region buttons in EnvironmentType order 0 to 9; the index is cast back to EnvironmentType to
	/// look up region data.
	/// </summary>
	protected List<GameObject> mRegionItems = new List<GameObject>();
	
	/// <summary>
	/// Currently highlighted hero; JumpToPage and Update change it and always call SelectHero
	/// afterwards so the text, stats and buttons match.
	/// </summary>
	protected int mSelectedHeroIndex;
	protected int mSelectedRegion;
	
	/// <summary>
	/// UID of the chosen usable item, empty for none; the star cost is looked up again from this
	/// every time it is needed.
	/// </summary>
	protected string mSelectedItemUID = string.Empty;
	protected string mSelectedEquipUID = string.Empty;
	
	/// <summary>
	/// Entry 0 is always the "None" button added first by Start, so shop loops start at 1 and a
	/// count of 1 means no item has been seen yet.
	/// </summary>
	protected List<GameObject> mItemPortraits = new List<GameObject>();
	protected List<GameObject> mEquipPortraits = new List<GameObject>();
	
	public GameObject mPlayerText = null;
	public GameObject mRegionText = null;
	public GameObject mStarBlockText = null;
	public GameObject mStarBlockCostText = null;
	
	public GameObject mCharacterGroup = null;
	public GameObject mRegionGroup = null;
	public GameObject mDescriptionBar = null;
	public GameObject mQuestGroups = null;
	public GameObject mShopGroup = null;
	public GameObject mConfirmationGroup = null;
	public GameObject mNextButton = null;
	public GameObject mUnlockButton = null;
	public GameObject mPageTitle = null;
	
	/// <summary>
	/// One label per quest slot; UpdateQuestLabels reads profile.mQuests at the same index and
	/// finds the star label on each label's parent.
	/// </summary>
	public GameObject[] mQuestDescriptions = new GameObject[3];
	
	public GameObject mSTRGroup = null;
	public GameObject mVITGroup = null;
	public GameObject mINTGroup = null;
	public GameObject mAGIGroup = null;
	
	public GameObject mNoItemsText = null;
	public GameObject mNoEquipmentText = null;

	/// <summary>
	/// Screen step that every button handler branches on; it changes only in ShowRegion, ShowShop
	/// and ShowConfirmation.
	/// </summary>
	private CustomizationState mCustomizationState = CustomizationState.CharacterSelect;
	
	public GameObject mQuestRewardGroup = null;
	public GameObject mHelpGroup = null;
	
	public GameObject mSelectedRegionPicture = null;
	public GameObject mSelectedCharacterPicture = null;
	
	public GameObject mSelectedItemPicture = null;
	public GameObject mSelectedItemName = null;
	public GameObject mSelectedItemDescription = null;
	
	public GameObject mSelectedEquipPicture = null;
	public GameObject mSelectedEquipName = null;
	public GameObject mSelectedEquipDescription = null;
	
	public GameObject mConfirmationItemPicture = null;
	public GameObject mConfirmationEquipPicture = null;
	
	void Start()
	{
		// Called for their side effects before any profile data is read; SetPlatform comes before
		// SerializeManager's profile is used further down.
		ControllerManager.GetInstance();
		SerializeManager.GetInstance().SetPlatform();
		
		Application.targetFrameRate = 60;

		AudioManager.GetInstance().PlayBGM("Customization", true);

		List<HeroData> heroList = HeroManager.GetInstance().mHeroData;
		// One button per hero. The portrait script stores the loop index, so taps map straight to
		// a hero index.
		for (int i = 0; i < heroList.Count; i++)
		{
			HeroData heroData = heroList[i];
			
			GameObject heroButton = Object.Instantiate(mPortraitPrefab) as GameObject;
			heroButton.transform.parent = mGridCells.transform;
			heroButton.transform.localScale = new Vector3(kNormalXSize, kNormalYSize, 1);
			heroButton.transform.localPosition = new Vector3(0, 0, 0);
			
			GameObject portraitSprite = heroButton.transform.Find("HeroSprite").gameObject;
			portraitSprite.GetComponent<PortraitScript>().mHeroIndex = i;
			
			portraitSprite.GetComponent<UISprite>().spriteName = heroData.mTextureName;
			portraitSprite.transform.localScale = new Vector3(80, 80, 1);

			// Locked heroes stay on the grid but are drawn black; UnlockButton turns the sprite
			// white again once bought.
			if (!SerializeManager.GetInstance().profile.mUnlockedCharacters.Contains(heroData.mUID))
			{
				portraitSprite.GetComponent<UISprite>().color = Color.black;
			}
			mHeroPortraits.Add(heroButton);
		}
		// Asks the grid to lay out the new children; the hero spacing computed on the next line
		// assumes the grid places them 180 units apart.
		mGridCells.GetComponent<UIGrid>().repositionNow = true;
		kMaxPosition = kMinPosition + 180 * (heroList.Count - 1);
		// Forced because mSelectedHeroIndex starts at 0, and without force a saved hero at index 0
		// would skip the panel move and the highlight.
		JumpToPage(HeroManager.GetInstance().GetIndexForUID(SerializeManager.GetInstance().profile.selectedCharacterID), true);
		
		
		// Region count is fixed at 10 here, in JumpToRegionPage and in Update; each index is read
		// as an EnvironmentType.
		for (int i = 0; i < 10; i++)
		{
			RegionData regionData = RegionManager.GetInstance().GetRegionDataForType((EnvironmentType) i);
			
			GameObject regionButton = Object.Instantiate(mRegionPrefab) as GameObject;
			regionButton.transform.parent = mRegionGridCells.transform;
			regionButton.transform.localScale = new Vector3(kNormalXSize, kNormalYSize, 1);
			regionButton.transform.localPosition = new Vector3(0, 0, 0);
			
			GameObject portraitSprite = regionButton.transform.Find("RegionPicture").gameObject;
			portraitSprite.GetComponent<RegionPortraitScript>().mRegionIndex = i;
			
			portraitSprite.GetComponent<UISprite>().spriteName = EnvironmentUIController.GetEnvironmentNameForType((EnvironmentType) i);

			mRegionItems.Add(regionButton);

			if (!SerializeManager.GetInstance().profile.mUnlockedRegions.Contains(regionData.mUID))
			{
				portraitSprite.GetComponent<UISprite>().color = Color.black;
			}
		}
		mRegionGridCells.GetComponent<UIGrid>().repositionNow = true;
		// Fixed maximum that gives 180 units per slot for 10 regions (see the field).
		kMaxRegionPosition = 1591.5f + 20;
		JumpToRegionPage(0, true);
		
		UpdateQuestLabels();
		
		Profile profile = SerializeManager.GetInstance().profile;
		
		// Starts at -1 to add the "None" entry first. Items not yet in profile.mSeenItems are
		// skipped, so list positions do not follow ItemManager indexes.
		for (int i = -1; i < ItemManager.GetInstance().GetNumUseableItems(); i++)
		{
			Item item = null;

			if (i > -1)
			{
				item = ItemManager.GetInstance().GetUseableItemForIndex(i);
				if (!profile.mSeenItems.Contains(item.mUID))
				{
					continue;
				}
			}
			
			GameObject itemButton = Object.Instantiate(mItemPrefab) as GameObject;
			itemButton.transform.parent = mUsableItemGridCells.transform;
			itemButton.transform.localScale = new Vector3(1, 1, 1);
			itemButton.transform.localPosition = new Vector3(0, 0, 0);
			
			GameObject itemSprite = itemButton.transform.Find("ItemIcon").gameObject;

			// The "None" entry has an empty UID, hides its star icon and shows localized text in
			// the cost label; UpdateShopLists never parses that label because it starts at index
			// 1.
			if (i == -1)
			{
				itemSprite.GetComponent<ItemPortraitScript>().mItemUID = string.Empty;
				itemSprite.GetComponent<UISprite>().spriteName = "None";

				itemButton.transform.Find("Star").gameObject.SetActive(false);
				itemButton.transform.Find("StarCost").GetComponent<UILabel>().text = LocalizationManager.GetInstance().GetStringForKey("NONE_TEXT");
				itemButton.transform.Find("StarCost").transform.localPosition = new Vector3(-40, 20, -50);
			}
			else
			{
				itemSprite.GetComponent<ItemPortraitScript>().mItemUID = item.mUID;
				itemSprite.GetComponent<UISprite>().spriteName = item.mTextureName;
				
				// UpdateShopLists reads the price back from this label with int.Parse, so it must
				// hold the plain number.
				itemButton.transform.Find("StarCost").GetComponent<UILabel>().text = item.mStarCost.ToString();
			}
			
			
			mItemPortraits.Add(itemButton);
		}
		// Only the "None" entry exists, so the grid is hidden and the "no items" text shown in its
		// place.
		if (mItemPortraits.Count == 1)
		{
			mNoItemsText.SetActive(true);
			mUsableItemGridCells.SetActive(false);
		}
		else
		{
			mNoItemsText.SetActive(false);
			mUsableItemGridCells.GetComponent<UIGrid>().repositionNow = true;
			
			mUsableItemGridCells.transform.parent.GetComponent<UIDraggablePanel>().Drag();
		}
		
		// Same build as the usable list, but every button is flagged as equipment through
		// mbIsUsableItem = false, including the "None" entry.
		for (int i = -1; i < ItemManager.GetInstance().GetNumEquipmentItems(); i++)
		{
			Item item = null;
			
			if (i > -1)
			{
				item = ItemManager.GetInstance().GetEquipmentItemForIndex(i);
				if (!profile.mSeenItems.Contains(item.mUID))
				{
					continue;
				}
			}
			
			GameObject itemButton = Object.Instantiate(mItemPrefab) as GameObject;
			itemButton.transform.parent = mEquipItemGridCells.transform;
			itemButton.transform.localScale = new Vector3(1, 1, 1);
			itemButton.transform.localPosition = new Vector3(0, 0, 0);
			
			GameObject itemSprite = itemButton.transform.Find("ItemIcon").gameObject;
			if (i == -1)
			{
				itemSprite.GetComponent<ItemPortraitScript>().mItemUID = string.Empty;
				itemSprite.GetComponent<ItemPortraitScript>().mbIsUsableItem = false;
				itemSprite.GetComponent<UISprite>().spriteName = "None";

				itemButton.transform.Find("Star").gameObject.SetActive(false);
				itemButton.transform.Find("StarCost").GetComponent<UILabel>().text = LocalizationManager.GetInstance().GetStringForKey("NONE_TEXT");
				itemButton.transform.Find("StarCost").transform.localPosition = new Vector3(-40, 20, -50);
			}
			else
			{
				itemSprite.GetComponent<ItemPortraitScript>().mItemUID = item.mUID;
				itemSprite.GetComponent<ItemPortraitScript>().mbIsUsableItem = false;
				itemSprite.GetComponent<UISprite>().spriteName = item.mTextureName;
				itemButton.transform.Find("StarCost").GetComponent<UILabel>().text = item.mStarCost.ToString();
			}
			
			mEquipPortraits.Add(itemButton);
		}
		if (mEquipPortraits.Count == 1)
		{
			mNoEquipmentText.SetActive(true);
			mEquipItemGridCells.SetActive(false);
		}
		else
		{
			mNoEquipmentText.SetActive(false);
			mEquipItemGridCells.GetComponent<UIGrid>().repositionNow = true;
		}
		
		// Clearing both selections also runs UpdateStarBlockLabel and UpdateShopLists, which sets
		// the first affordability tint on every shop button.
		SelectItem(string.Empty);
		SelectEquip(string.Empty);
		
		UpdateStarBlockLabel();

		// Only show help if the player is new
		if (!SerializeManager.GetInstance().profile.mbSeenCharacterTutorial)
		{
			// Opens help page 0 because the state is still CharacterSelect at this point; the flag
			// is saved at once so the tutorial shows only on a first visit.
			HelpButton();
			SerializeManager.GetInstance().profile.mbSeenCharacterTutorial = true;
			SerializeManager.GetInstance().SaveProfile();
		}
		
		JumpToPage(HeroManager.GetInstance().GetIndexForUID(SerializeManager.GetInstance().profile.selectedCharacterID), false);
	}
	
	/// <summary>
	/// Shows a "quest complete" banner with the star reward, e.g. inNumStars 3 gives "+3
	/// Starblocks!".
	/// </summary>
	public void PlayQuestReward(int inNumStars)
	{
		mQuestRewardGroup.transform.Find("VictoryText").GetComponent<UISprite>().spriteName = "questcomplete";
		mQuestRewardGroup.transform.Find("VictoryText").GetComponent<UISprite>().MakePixelPerfect();
		
		mQuestRewardGroup.SetActive(true);
		mQuestRewardGroup.transform.localPosition = new Vector3(-1200, 0, -301);
		
		mQuestRewardGroup.transform.Find("VictoryEXP").GetComponent<UILabel>().text = "+" + inNumStars.ToString() + " Starblocks!";
		
		// Two queued tweens: the banner slides in from x -1200 to 0 over 2 seconds, then after a
		// 2.5 second delay slides out to x 1200 over 1 second.
		iTween.MoveTo(mQuestRewardGroup, iTween.Hash("x", 0f, "isLocal", true, "time", 2f, 
			"EaseType", iTween.EaseType.easeOutCirc));
		iTween.MoveTo(mQuestRewardGroup, iTween.Hash("x", 1200f, "isLocal", true, "time", 1f, 
			"delay", 2.5f, 
			"EaseType", iTween.EaseType.easeInCirc));
	}
	
	/// <summary>
	/// Fills each quest slot from the profile's quest UIDs; profile.mQuests needs at least as many
	/// entries as mQuestDescriptions.
	/// </summary>
	public void UpdateQuestLabels()
	{
		Profile profile = SerializeManager.GetInstance().profile;
		
		for (int i = 0; i < mQuestDescriptions.Length; i++)
		{
			Quest quest = QuestManager.GetInstance().GetQuestForUID(profile.mQuests[i]);
			
			// A UID with no matching quest shows the localized "none" text and a "-" reward.
			if (quest != null)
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
	}
	
	/// <summary>
	/// Opens the help overlay on the page that matches the current step: 0 hero, 1 region, 2 shop,
	/// 3 confirmation.
	/// </summary>
	public void HelpButton()
	{
		// Only start the help if one one is not already active
		if (mHelpGroup.active)
		{
			return;
		}
		
		mHelpGroup.SetActive(true);
		
		HelpController helpController = mHelpGroup.GetComponent<HelpController>();
		
		if (mCustomizationState == CustomizationState.CharacterSelect)
		{
			helpController.ShowGroup(0);
		}
		else if (mCustomizationState == CustomizationState.RegionSelect)
		{
			helpController.ShowGroup(1);
		}
		else if (mCustomizationState == CustomizationState.ShopView)
		{
			helpController.ShowGroup(2);
		}
		else if (mCustomizationState == CustomizationState.Confirmation)
		{
			helpController.ShowGroup(3);
		}
	}
	
	/// <summary>
	/// Sets the usable item choice, where an empty UID means none, then refreshes the cost label
	/// and the shop grids, since both depend on the selection.
	/// </summary>
	public void SelectItem(string inUID)
	{
		mSelectedItemUID = inUID;
		
		if (inUID.Length == 0)
		{
			mSelectedItemPicture.SetActive(false);
			mSelectedItemName.GetComponent<UILabel>().text = LocalizationManager.GetInstance().GetStringForKey("NONE_TEXT");
			mSelectedItemDescription.GetComponent<UILabel>().text = "- " + LocalizationManager.GetInstance().GetStringForKey("NONE_TEXT") + " -";
		}
		else
		{
			// A non-empty UID must resolve through GetUseableItemForUID; the result is used
			// without a null check.
			Item item = ItemManager.GetInstance().GetUseableItemForUID(mSelectedItemUID);
			mSelectedItemPicture.SetActive(true);

			mSelectedItemPicture.GetComponent<UISprite>().spriteName = item.mTextureName;
			mSelectedItemName.GetComponent<UILabel>().text = item.mName;
			mSelectedItemDescription.GetComponent<UILabel>().text = item.mDescription;
		}
		
		UpdateStarBlockLabel();
		UpdateShopLists();
	}

	/// <summary>
	/// Equipment twin of SelectItem, with the same empty-means-none rule and the same refresh
	/// order.
	/// </summary>
	public void SelectEquip(string inUID)
	{
		mSelectedEquipUID = inUID;
		
		if (inUID.Length == 0)
		{
			mSelectedEquipPicture.SetActive(false);
			mSelectedEquipName.GetComponent<UILabel>().text = LocalizationManager.GetInstance().GetStringForKey("NONE_TEXT");
			mSelectedEquipDescription.GetComponent<UILabel>().text = "- " + LocalizationManager.GetInstance().GetStringForKey("NONE_TEXT") + " -";
		}
		else
		{
			Item item = ItemManager.GetInstance().GetEquipItemForUID(mSelectedEquipUID);
			mSelectedEquipPicture.SetActive(true);

			mSelectedEquipPicture.GetComponent<UISprite>().spriteName = item.mTextureName;
			mSelectedEquipName.GetComponent<UILabel>().text = item.mName;
			mSelectedEquipDescription.GetComponent<UILabel>().text = item.mDescription;
		}
		
		UpdateStarBlockLabel();
		UpdateShopLists();
	}
	
	/// <summary>
	/// Tints and enables shop buttons by what the player could still buy. Each category is checked
	/// against the balance left after both selections, with that category's own current choice
	/// added back.
	/// </summary>
	public void UpdateShopLists()
	{
		int itemCost = 0;
		int equipCost = 0;
		
		if (!string.IsNullOrEmpty(mSelectedItemUID))
		{
			itemCost += ItemManager.GetInstance().GetUseableItemForUID(mSelectedItemUID).mStarCost;
		}
		
		if (!string.IsNullOrEmpty(mSelectedEquipUID))
		{
			equipCost += ItemManager.GetInstance().GetEquipItemForUID(mSelectedEquipUID).mStarCost;
		}
		
		// Example: 10 blocks with a 3-cost item and a 4-cost equip selected gives totalBlocks 3.
		int totalBlocks = SerializeManager.GetInstance().profile.starBlocks - (itemCost + equipCost);
		
		// Continuing the example, item buttons costing up to 3 + 3 = 6 stay white, since picking
		// one replaces the current item; the button already selected is greyed and loses its
		// collider so it cannot be picked again.
		for (int i = 1; i < mItemPortraits.Count; i++)
		{
			int itemCost2 = int.Parse(mItemPortraits[i].transform.Find("StarCost").GetComponent<UILabel>().text);
			
			if (itemCost2 <= totalBlocks + itemCost && !mSelectedItemUID.Equals(mItemPortraits[i].transform.Find("ItemIcon").GetComponent<ItemPortraitScript>().mItemUID))
			{
				mItemPortraits[i].transform.Find("ItemIcon").GetComponent<UISprite>().color = Color.white;
				mItemPortraits[i].transform.Find("ItemIcon").collider.enabled = true;
			}
			else
			{
				mItemPortraits[i].transform.Find("ItemIcon").GetComponent<UISprite>().color = Color.gray;
				mItemPortraits[i].transform.Find("ItemIcon").collider.enabled = false;
			}
		}
		
		// Same rule for equipment; in the example, equip buttons costing up to 3 + 4 = 7 are
		// enabled.
		for (int i = 1; i < mEquipPortraits.Count; i++)
		{
			int itemCost2 = int.Parse(mEquipPortraits[i].transform.Find("StarCost").GetComponent<UILabel>().text);
			
			if (itemCost2 <= totalBlocks + equipCost && !mSelectedEquipUID.Equals(mEquipPortraits[i].transform.Find("ItemIcon").GetComponent<ItemPortraitScript>().mItemUID))
			{
				mEquipPortraits[i].transform.Find("ItemIcon").GetComponent<UISprite>().color = Color.white;
				mEquipPortraits[i].transform.Find("ItemIcon").collider.enabled = true;
			}
			else
			{
				mEquipPortraits[i].transform.Find("ItemIcon").GetComponent<UISprite>().color = Color.gray;
				mEquipPortraits[i].transform.Find("ItemIcon").collider.enabled = false;
			}
		}
	}
	
	/// <summary>
	/// Shows the unspent balance and the pending cost apart. Example: 12 blocks, item 3, equip 4
	/// gives "x 12" and "-7"; with nothing selected the cost label is empty.
	/// </summary>
	private void UpdateStarBlockLabel()
	{
		mStarBlockText.GetComponent<UILabel>().text = "x " + SerializeManager.GetInstance().profile.starBlocks.ToString();
		
		int totalStarCost = 0;
		if (!string.IsNullOrEmpty(mSelectedItemUID))
		{
			totalStarCost += ItemManager.GetInstance().GetUseableItemForUID(mSelectedItemUID).mStarCost;
		}
		if (!string.IsNullOrEmpty(mSelectedEquipUID))
		{
			totalStarCost += ItemManager.GetInstance().GetEquipItemForUID(mSelectedEquipUID).mStarCost;
		}
		
		if (totalStarCost > 0)
		{
			mStarBlockCostText.GetComponent<UILabel>().text = "-" + totalStarCost.ToString();
		}
		else
		{
			mStarBlockCostText.GetComponent<UILabel>().text = string.Empty;
		}
	}
	
	/// <summary>
	/// Set while the hero or region panel is pressed, so Update tracks the entry under the centre
	/// instead of snapping.
	/// </summary>
	private void OnPanDown()
	{
		mbPanning = true;
	}
	
	private void OnPanRelease()
	{
		mbPanning = false;
	}
	
	// This is so we can reset the scroll view load after dragging the list and running this, also to reset the normal state which would constantly try to snap to a picture
	public void SetPanning() 
	{
		// Force pressing down on the drag panel to keep it from snapping
		mbPanning = true;
		// Clears the current press, then points both press and drag at the pan region of the
		// active list; any state other than CharacterSelect uses the region panel.
		UICamera.currentTouch.pressed = null;
		if (mCustomizationState == CustomizationState.CharacterSelect)
		{
			UICamera.currentTouch.pressed = mPanRegion;
			UICamera.currentTouch.dragged = mPanRegion;
			mPanRegion.SendMessage ("OnPress", true);
		}
		else
		{
			UICamera.currentTouch.pressed = mRegionPanRegion;
			UICamera.currentTouch.dragged = mRegionPanRegion;
			mRegionPanRegion.SendMessage ("OnPress", true);
		}
	}
	
	/// <summary>
	/// Used only from the confirmation step. For an unlocked hero it saves the hero, region and
	/// both selections to the profile and deducts their star costs; the level loads either way.
	/// </summary>
	private void StartButton()
	{
		SerializeManager serializeManager = SerializeManager.GetInstance();
		if (serializeManager.profile.mUnlockedCharacters.Contains(HeroManager.GetInstance().mHeroData[mSelectedHeroIndex].mUID))
		{
			serializeManager.profile.selectedCharacterID = HeroManager.GetInstance().mHeroData[mSelectedHeroIndex].mUID;
			serializeManager.profile.selectedRegionID = RegionManager.GetInstance().GetRegionDataForType((EnvironmentType) mSelectedRegion).mUID;

			if (!string.IsNullOrEmpty(mSelectedItemUID))
			{
				// Costs are paid only here, when play starts; before this the shop only shows them
				// as pending.
				serializeManager.profile.starBlocks -= ItemManager.GetInstance().GetUseableItemForUID(mSelectedItemUID).mStarCost;
			}
			serializeManager.profile.mSelectedItemID = mSelectedItemUID;

			if (!string.IsNullOrEmpty(mSelectedEquipUID))
			{
				serializeManager.profile.starBlocks -= ItemManager.GetInstance().GetEquipItemForUID(mSelectedEquipUID).mStarCost;
			}
			serializeManager.profile.mSelectedEquipID = mSelectedEquipUID;
			
			serializeManager.SaveProfile();
		}
		
		// One last time to make sure
		PlayerPrefs.DeleteKey("SaveGame");
		PlayerPrefs.Save();
		
		Application.LoadLevel("MainGame");
	}
	
	/// <summary>
	/// Steps back one screen. From hero select it keeps the hero only if unlocked, saves, and
	/// returns to the title scene.
	/// </summary>
	public void BackButton()
	{
		AudioManager.GetInstance().PlaySE("MenuClose", Vector3.zero, false);
		
		if (mCustomizationState == CustomizationState.CharacterSelect)
		{
			Profile profile = SerializeManager.GetInstance().profile;
			HeroData heroData = HeroManager.GetInstance().mHeroData[mSelectedHeroIndex];
			if (profile.mUnlockedCharacters.Contains(heroData.mUID))
			{
				SerializeManager.GetInstance().profile.selectedCharacterID = HeroManager.GetInstance().mHeroData[mSelectedHeroIndex].mUID;
			}
			SerializeManager.GetInstance().SaveProfile();
			
			Application.LoadLevel("TitleScreen");
		}
		else if (mCustomizationState == CustomizationState.RegionSelect)
		{
			ShowRegion(false);
		}
		else if (mCustomizationState == CustomizationState.ShopView)
		{
			ShowShop(false);
		}
		else if (mCustomizationState == CustomizationState.Confirmation)
		{
			// Going back from confirmation reopens the shop through ShowShop(true), which clears
			// both item selections.
			ShowConfirmation(false);
			ShowShop(true);
		}
		
		UpdateTitle();
	}
	
	/// <summary>
	/// Moves the highlight one entry up in the active list, stopping at index 0; the shop and
	/// confirmation steps ignore it.
	/// </summary>
	public void UpButton()
	{
		if (mCustomizationState == CustomizationState.CharacterSelect)
		{
			if (mSelectedHeroIndex > 0)
			{
				JumpToPage(mSelectedHeroIndex - 1);
			}
		}
		else if (mCustomizationState == CustomizationState.RegionSelect)
		{
			if (mSelectedRegion > 0)
			{
				JumpToRegionPage(mSelectedRegion - 1);
			}
		}
	}
	
	/// <summary>
	/// Moves the highlight one entry down, stopping at the last hero or region.
	/// </summary>
	public void DownButton()
	{
		if (mCustomizationState == CustomizationState.CharacterSelect)
		{
			if (mSelectedHeroIndex < mHeroPortraits.Count - 1)
			{
				JumpToPage(mSelectedHeroIndex + 1);
			}
		}
		else if (mCustomizationState == CustomizationState.RegionSelect)
		{
			if (mSelectedRegion < mRegionItems.Count - 1)
			{
				JumpToRegionPage(mSelectedRegion + 1);
			}
		}
	}
	
	/// <summary>
	/// Advances one screen and opens each screen's help on the first visit. A locked hero blocks
	/// the step; at confirmation it starts the game.
	/// </summary>
	public void NextButton()
	{
		AudioManager.GetInstance().PlaySE("MenuOpen", Vector3.zero, false);
		
		if (mCustomizationState == CustomizationState.CharacterSelect)
		{
			if (SerializeManager.GetInstance().profile.mUnlockedCharacters.Contains(HeroManager.GetInstance().mHeroData[mSelectedHeroIndex].mUID))
			{
				ShowRegion(true);
				
				// First time seeing this screen, start the help
				if (!SerializeManager.GetInstance().profile.mbSeenRegionTutorial)
				{
					HelpButton();
					SerializeManager.GetInstance().profile.mbSeenRegionTutorial = true;
					SerializeManager.GetInstance().SaveProfile();
				}
			}
		}
		else if (mCustomizationState == CustomizationState.RegionSelect)
		{
			ShowShop(true);
			
			// First time seeing this screen, start the help
			if (!SerializeManager.GetInstance().profile.mbSeenShopTutorial)
			{
				HelpButton();
				SerializeManager.GetInstance().profile.mbSeenShopTutorial = true;
				SerializeManager.GetInstance().SaveProfile();
			}
			
			// This is for the item grids having a momentum when using the keyboard or arrows
			mUsableItemGridCells.transform.parent.GetComponent<UIDraggablePanel>().ResetPosition();
			mEquipItemGridCells.transform.parent.GetComponent<UIDraggablePanel>().ResetPosition();
		}
		else if (mCustomizationState == CustomizationState.ShopView)
		{
			ShowConfirmation(true);
	
			// First time seeing this screen, start the help
			if (!SerializeManager.GetInstance().profile.mbSeenStarblockTutorial)
			{
				HelpButton();
				SerializeManager.GetInstance().profile.mbSeenStarblockTutorial = true;
				SerializeManager.GetInstance().SaveProfile();
			}
		}
		else
		{
			StartButton();
		}
		
		UpdateTitle();
	}

	/// <summary>
	/// Sets the page heading for the current step; state values outside the four named cases leave
	/// it unchanged.
	/// </summary>
	private void UpdateTitle()
	{
		switch (mCustomizationState)
		{
		case CustomizationState.CharacterSelect: mPageTitle.GetComponent<UILabel>().text = "CHARACTER"; break;
		case CustomizationState.RegionSelect: mPageTitle.GetComponent<UILabel>().text = "REGION"; break;
		case CustomizationState.ShopView: mPageTitle.GetComponent<UILabel>().text = "LOADOUT"; break;
		case CustomizationState.Confirmation: mPageTitle.GetComponent<UILabel>().text = "READY?"; break;
		default: break;
		}
	}
	
	/// <summary>
	/// Buys the highlighted hero or region if the profile holds enough star blocks, then refreshes
	/// the balance label in every case.
	/// </summary>
	private void UnlockButton()
	{
		if (mCustomizationState == CustomizationState.CharacterSelect)
		{
			// Check to see if we can unlock it
			int characterCost = kMinRequiredBlocks;
			// Hero price grows 2 per unlocked hero beyond two: with 2 unlocked it costs 5, with 3
			// it costs 7, with 4 it costs 9.
			characterCost += (SerializeManager.GetInstance().profile.mUnlockedCharacters.Count - 2) * 2;
			if (SerializeManager.GetInstance().profile.starBlocks >= characterCost)
			{
				SerializeManager.GetInstance().profile.mUnlockedCharacters.Add(HeroManager.GetInstance().mHeroData[mSelectedHeroIndex].mUID);
				mHeroPortraits[mSelectedHeroIndex].transform.Find(("HeroSprite")).gameObject.GetComponent<UISprite>().color = Color.white;
				// The UID is already added, so SelectHero takes its unlocked branch, showing stats
				// and the next button and hiding the unlock button.
				SelectHero(mSelectedHeroIndex);
				SerializeManager.GetInstance().profile.EvaluateQuest(QuestType.UnlockCharacters);
				
				// Don't update until we have checked if we made any
				SerializeManager.GetInstance().profile.starBlocks -= characterCost;
				SerializeManager.GetInstance().SaveProfile();
			}
		}
		else if (mCustomizationState == CustomizationState.RegionSelect)
		{
			// Check to see if we can unlock it
			// 5, 9, 13, ... 
			int regionCost = kMinRequiredBlocks;
			// Region price grows 4 per unlocked region beyond the first: 1 unlocked costs 5, 2
			// cost 9.
			regionCost += (SerializeManager.GetInstance().profile.mUnlockedRegions.Count - 1) * 2 * 2;
			if (SerializeManager.GetInstance().profile.starBlocks >= regionCost)
			{
				SerializeManager.GetInstance().profile.mUnlockedRegions.Add(RegionManager.GetInstance().GetRegionDataForType((EnvironmentType) mSelectedRegion).mUID);
				mRegionItems[mSelectedRegion].transform.Find(("RegionPicture")).gameObject.GetComponent<UISprite>().color = Color.white;
				SelectRegion(mSelectedRegion);
				mNextButton.SetActive(true);

				// Don't update until we have checked if we made any
				SerializeManager.GetInstance().profile.starBlocks -= regionCost;
				SerializeManager.GetInstance().SaveProfile();
			}
		}
		UpdateStarBlockLabel();
	}
	
	/// <summary>
	/// Slides between the hero screen and the region screen. Running tweens on both groups are
	/// removed first so an earlier slide cannot fight the new one.
	/// </summary>
	private void ShowRegion(bool inbShow)
	{
		mPlayerText.SetActive(!inbShow);
		mRegionText.SetActive(inbShow);

		if (mCharacterGroup.gameObject.GetComponent<iTween>() != null)
		{
			Object.DestroyImmediate(mCharacterGroup.gameObject.GetComponent<iTween>());
		}
		
		if (mRegionGroup.gameObject.GetComponent<iTween>() != null)
		{
			Object.DestroyImmediate(mRegionGroup.gameObject.GetComponent<iTween>());
		}
		
		if (inbShow)
		{
			// Both slides take kMoveTime. The screen leaving moves to x -1600 and the screen
			// arriving moves to x -360.
			iTween.MoveTo(mCharacterGroup, iTween.Hash("x", -1600f, "time", kMoveTime, "isLocal", true, "easetype", iTween.EaseType.linear));
			iTween.MoveTo(mRegionGroup, iTween.Hash("x", -360f, "time", kMoveTime, "isLocal", true, "easetype", iTween.EaseType.linear));
		}
		else
		{
			iTween.MoveTo(mRegionGroup, iTween.Hash("x", -1600f, "time", kMoveTime, "isLocal", true, "easetype", iTween.EaseType.linear));
			iTween.MoveTo(mCharacterGroup, iTween.Hash("x", -360f, "time", kMoveTime, "isLocal", true, "easetype", iTween.EaseType.linear));
		}
		
		if (inbShow)
		{
			mCustomizationState = CustomizationState.RegionSelect;
		}
		else
		{
			mCustomizationState = CustomizationState.CharacterSelect;
			// The unlock and next buttons are shared with the region screen, so SelectHero
			// restores their state for the highlighted hero.
			SelectHero(mSelectedHeroIndex);
		}
	}

	/// <summary>
	/// Enters or leaves the shop. Entering clears both selections and slides the region group away;
	/// leaving slides it back and restores the description bar and quests.
	/// </summary>
	private void ShowShop(bool inbShow)
	{
		if (inbShow)
		{
			SelectItem(string.Empty);
			SelectEquip(string.Empty);
			mCustomizationState = CustomizationState.ShopView;
			iTween.MoveTo(mRegionGroup, iTween.Hash("x", -1600f, "time", kMoveTime, "isLocal", true, "easetype", iTween.EaseType.linear));
			
			mDescriptionBar.SetActive(false);
			mQuestGroups.SetActive(false);
			mShopGroup.SetActive(true);
		}
		else
		{
			mCustomizationState = CustomizationState.RegionSelect;
			iTween.MoveTo(mRegionGroup, iTween.Hash("x", -360f, "time", kMoveTime, "isLocal", true, "easetype", iTween.EaseType.linear));
			
			mDescriptionBar.SetActive(true);
			mQuestGroups.SetActive(true);
			mShopGroup.SetActive(false);
		}
	}
	
	/// <summary>
	/// Builds the summary screen from the current hero, region and selections, and renames the next
	/// button to START; NextButton calls StartButton in this state.
	/// </summary>
	void ShowConfirmation(bool inbShow)
	{
		if (inbShow)
		{
			mCustomizationState = CustomizationState.Confirmation;
			
			mNextButton.transform.Find("ButtonLabel").GetComponent<UILabel>().text = "START";
			
			mConfirmationGroup.SetActive(true);
			mQuestGroups.SetActive(true);
			mShopGroup.SetActive(false);
			
			mSelectedCharacterPicture.GetComponent<UISprite>().spriteName = HeroManager.GetInstance().mHeroData[mSelectedHeroIndex].mTextureName;
			mSelectedCharacterPicture.GetComponent<UISprite>().MakePixelPerfect();
			mSelectedRegionPicture.GetComponent<UISprite>().spriteName = EnvironmentUIController.GetEnvironmentNameForType((EnvironmentType) mSelectedRegion);
			
			// An empty selection hides its confirmation picture instead of looking up an item.
			if (mSelectedItemUID.Length == 0)
			{
				mConfirmationItemPicture.SetActive(false);
			}
			else
			{
				mConfirmationItemPicture.SetActive(true);
				
				Item item = ItemManager.GetInstance().GetUseableItemForUID(mSelectedItemUID);
				mConfirmationItemPicture.GetComponent<UISprite>().spriteName = item.mTextureName;
			}
			
			if (mSelectedEquipUID.Length == 0)
			{
				mConfirmationEquipPicture.SetActive(false);
			}
			else
			{
				mConfirmationEquipPicture.SetActive(true);
				
				Item item = ItemManager.GetInstance().GetEquipItemForUID(mSelectedEquipUID);
				mConfirmationEquipPicture.GetComponent<UISprite>().spriteName = item.mTextureName;
			}
		}
		else
		{
			mCustomizationState = CustomizationState.ShopView;
			
			mNextButton.transform.Find("ButtonLabel").GetComponent<UILabel>().text = "NEXT";
			
			mConfirmationGroup.SetActive(false);
			mQuestGroups.SetActive(false);
			mShopGroup.SetActive(true);
		}
	}

	/// <summary>
	/// Scrolls the hero panel so the given index is centred, then moves the enlarged highlight to
	/// it. An index equal to the current one is ignored unless inbForce is set.
	/// </summary>
	public void JumpToPage(int inPageIndex, bool inbForce = false)
	{
		if (inPageIndex == mSelectedHeroIndex && !inbForce)
		{
			return;
		}
		
		// Move it
		GameObject panel = mClippingPanel.gameObject;
		
		float currentLoc = panel.transform.localPosition.y;
		float kMaxPositionTemp;
		
		kMaxPositionTemp = kMaxPosition;
		
		float kMinPositionTemp = kMinPosition;
		int kNumItems = HeroManager.GetInstance().mHeroData.Count;
		
		// With kMaxPosition from Start this is 180; for index 3 the goal is -8.5 + 540 = 531.5,
		// and the panel moves by the goal minus its current y.
		float kItemWidth = (kMaxPositionTemp - kMinPositionTemp)/(kNumItems - 1);
		
		float goalLoc = kMinPositionTemp + kItemWidth * inPageIndex;
		float changeNeeded = goalLoc - currentLoc;
		
		// Momentum is zeroed before the move so the panel does not keep drifting after the jump.
		panel.GetComponent<UIDraggablePanel>().currentMomentum = new Vector3(0, 0, 0);
		panel.GetComponent<UIDraggablePanel>().MoveRelative(new Vector3(0, changeNeeded, 0));
		
		// The previous portrait shrinks back to normal size and returns to z 0 before the index
		// changes.
		iTween.ScaleTo(mHeroPortraits[mSelectedHeroIndex], iTween.Hash("x", kNormalXSize, "y", kNormalYSize, "time", 0.1f, "easetype", iTween.EaseType.linear));
		Vector3 temp = mHeroPortraits[mSelectedHeroIndex].transform.localPosition;
		temp.z = 0;
		mHeroPortraits[mSelectedHeroIndex].transform.localPosition = temp;
		
		mSelectedHeroIndex = inPageIndex;
		SelectHero(mSelectedHeroIndex);
		
		// Any running tween on the new portrait is removed so the grow tween below starts cleanly.
		if (mHeroPortraits[mSelectedHeroIndex].gameObject.GetComponent<iTween>() != null)
		{
			Object.DestroyImmediate(mHeroPortraits[mSelectedHeroIndex].gameObject.GetComponent<iTween>());
		}
		
		iTween.ScaleTo(mHeroPortraits[mSelectedHeroIndex], iTween.Hash("x", kNormalXSize + 0.6f, "y", kNormalYSize + 0.6f, "time", 0.1f, "easetype", iTween.EaseType.linear));
		temp = mHeroPortraits[mSelectedHeroIndex].transform.localPosition;
		// We need the desired selection to to appear on top, so move it in the Z direction a little bit
		temp.z = -4;
		mHeroPortraits[mSelectedHeroIndex].transform.localPosition = temp;
		
		// Marks the snap as done so Update does not pull the panel elsewhere.
		mbLocationReached = true;
	}
	
	/// <summary>
	/// Region version of JumpToPage, using the region panel and the fixed count of 10. Example:
	/// index 2 aims at -8.5 + 2 * 180 = 351.5.
	/// </summary>
	public void JumpToRegionPage(int inPageIndex, bool inbForce = false)
	{
		if (inPageIndex == mSelectedRegion && !inbForce)
		{
			return;
		}
		
		// Move it
		GameObject panel = mRegionClippingPanel.gameObject;
		
		float currentLoc = panel.transform.localPosition.y;
		float kMaxPositionTemp;
		
		kMaxPositionTemp = kMaxRegionPosition;
		
		float kMinPositionTemp = kMinPosition;
		int kNumItems = 10;
		
		float kItemWidth = (kMaxPositionTemp - kMinPositionTemp)/(kNumItems - 1);
		
		float goalLoc = kMinPositionTemp + kItemWidth * inPageIndex;
		float changeNeeded = goalLoc - currentLoc;
		
		panel.GetComponent<UIDraggablePanel>().currentMomentum = new Vector3(0, 0, 0);
		panel.GetComponent<UIDraggablePanel>().MoveRelative(new Vector3(0, changeNeeded, 0));
		
		iTween.ScaleTo(mRegionItems[mSelectedRegion], iTween.Hash("x", kNormalXSize, "y", kNormalYSize, "time", 0.1f, "easetype", iTween.EaseType.linear));
		Vector3 temp = mRegionItems[mSelectedRegion].transform.localPosition;
		temp.z = 0;
		mRegionItems[mSelectedRegion].transform.localPosition = temp;
		
		mSelectedRegion = inPageIndex;
		SelectRegion(mSelectedRegion);
		
		if (mRegionItems[mSelectedRegion].gameObject.GetComponent<iTween>() != null)
		{
			Object.DestroyImmediate(mRegionItems[mSelectedRegion].gameObject.GetComponent<iTween>());
		}
		
		iTween.ScaleTo(mRegionItems[mSelectedRegion], iTween.Hash("x", kNormalXSize + 0.6f, "y", kNormalYSize + 0.6f, "time", 0.1f, "easetype", iTween.EaseType.linear));
		temp = mRegionItems[mSelectedRegion].transform.localPosition;
		// We need the desired selection to to appear on top, so move it in the Z direction a little bit
		temp.z = -200;
		mRegionItems[mSelectedRegion].transform.localPosition = temp;
		
		mbLocationReached = true;
	}
	
	/// <summary>
	/// Fills the hero panel for one index. An unlocked hero shows description, skill and stat pips
	/// with the next button; a locked one shows its unlock price and a button tinted by
	/// affordability.
	/// </summary>
	private void SelectHero(int inHeroIndex)
	{
		// Set the region info for the selected character
		HeroData heroData = HeroManager.GetInstance().mHeroData[inHeroIndex];
		if (SerializeManager.GetInstance().profile.mUnlockedCharacters.Contains(heroData.mUID))
		{
			string description = heroData.mDescription;
			// Hero descriptions use '|' as a line separator, which becomes a real newline for the
			// label.
			description = description.Replace('|', '\n');
			mPlayerDescription.GetComponent<UILabel>().text = description;
			
			// Get the skill information
			mPlayerDescription.GetComponent<UILabel>().text += "\n" + LocalizationManager.GetInstance().GetStringForKey("SKILL_TEXT") + " ";
			if (heroData.mSkill != null)
			{
				mPlayerDescription.GetComponent<UILabel>().text += heroData.mSkill.mName + " - " + heroData.mSkill.mDescription;
			}
			else
			{
				mPlayerDescription.GetComponent<UILabel>().text += (" - " + LocalizationManager.GetInstance().GetStringForKey("None_NAME") + " - ");
			}
			
			string strAtk = string.Empty;
			string strDef = string.Empty;
			string strMag = string.Empty;
			string strAgi = string.Empty;

			for (int currentBlocks = 0; currentBlocks < heroData.mAttackModifier; currentBlocks++) 
			{
				strAtk += "*";
			}
			for (int currentBlocks = 0; currentBlocks < heroData.mDefenseModifier; currentBlocks++) 
			{
				strDef += "*";
			}
			for (int currentBlocks = 0; currentBlocks < heroData.mMagicModifier; currentBlocks++) 
			{
				strMag += "*";
			}
			for (int currentBlocks = 0; currentBlocks < heroData.mAgilityModifier; currentBlocks++) 
			{
				strAgi += "*";
			}
			
			mSTRGroup.SetActive(true);
			mVITGroup.SetActive(true);
			mINTGroup.SetActive(true);
			mAGIGroup.SetActive(true);
			
			// Each stat group is expected to have at least six child pips; child i shows while i
			// is below the modifier, so a modifier of 3 shows pips 0 to 2.
			for (int i = 0; i < 6; ++i)
			{
				mSTRGroup.transform.GetChild(i).gameObject.SetActive(i < heroData.mAttackModifier);
				mVITGroup.transform.GetChild(i).gameObject.SetActive(i < heroData.mDefenseModifier);
				mINTGroup.transform.GetChild(i).gameObject.SetActive(i < heroData.mMagicModifier);
				mAGIGroup.transform.GetChild(i).gameObject.SetActive(i < heroData.mAgilityModifier);
			}
			
			mPlayerNameLabel.GetComponent<UILabel>().text = heroData.mName;
			
			mUnlockButton.SetActive(false);
			mNextButton.SetActive(true);
		}
		else 
		{
			mPlayerDescription.GetComponent<UILabel>().text = LocalizationManager.GetInstance().GetStringForKey("LOCKED_TEXT");
			
			mSTRGroup.SetActive(false);
			mVITGroup.SetActive(false);
			mINTGroup.SetActive(false);
			mAGIGroup.SetActive(false);
			
			mPlayerNameLabel.GetComponent<UILabel>().text = "?????";
			
			// Same formula that UnlockButton charges, so the shown price matches the price paid.
			int characterCost = kMinRequiredBlocks;
			characterCost += (SerializeManager.GetInstance().profile.mUnlockedCharacters.Count - 2) * 2;
			mUnlockButton.SetActive(true);
			string tapToUnlock = LocalizationManager.GetInstance().GetStringForKey("TAPTOUNLOCK_TEXT");
			tapToUnlock = string.Format(tapToUnlock, characterCost);
			mUnlockButton.transform.Find("UnlockText").GetComponent<UILabel>().text = tapToUnlock;
			
			// Greys the unlock button's widgets and disables its box colliders when the balance is
			// short, so a locked entry the player cannot afford cannot be tapped.
			for (int i = 0; i < mUnlockButton.transform.childCount; i++)
			{
				if (mUnlockButton.transform.GetChild(i).GetComponent<UIWidget>() != null)
				{
					if (SerializeManager.GetInstance().profile.starBlocks >= characterCost)
					{
						mUnlockButton.transform.GetChild(i).GetComponent<UIWidget>().color = Color.white;
					}
					else
					{
						mUnlockButton.transform.GetChild(i).GetComponent<UIWidget>().color = Color.gray;
					}
				}
				
				if (mUnlockButton.transform.GetChild(i).GetComponent<BoxCollider>() != null)
				{
					if (SerializeManager.GetInstance().profile.starBlocks >= characterCost)
					{
						mUnlockButton.transform.GetChild(i).GetComponent<BoxCollider>().enabled = true;
					}
					else
					{
						mUnlockButton.transform.GetChild(i).GetComponent<BoxCollider>().enabled = false;
					}
				}
			}
			
			mNextButton.SetActive(false);
		}
	}
	
	/// <summary>
	/// Region twin of SelectHero: an unlocked region shows name and description with the next
	/// button; a locked one shows the unlock price. The boss label is cleared either way.
	/// </summary>
	private void SelectRegion(int inRegionIndex)
	{
		RegionData regionData = RegionManager.GetInstance().GetRegionDataForType((EnvironmentType) inRegionIndex);
		if (SerializeManager.GetInstance().profile.mUnlockedRegions.Contains(regionData.mUID))
		{
			mRegionSelectName.GetComponent<UILabel>().text = regionData.mName;
			mRegionBoss.GetComponent<UILabel>().text = string.Empty;
			mRegionSelectDescription.GetComponent<UILabel>().text = regionData.mDescription;
			
			mUnlockButton.SetActive(false);
			mNextButton.SetActive(true);
		}
		else 
		{
			mRegionSelectName.GetComponent<UILabel>().text = "?????";
			mRegionBoss.GetComponent<UILabel>().text = string.Empty;
			mRegionSelectDescription.GetComponent<UILabel>().text = LocalizationManager.GetInstance().GetStringForKey("LOCKED_TEXT");
			
			mUnlockButton.SetActive(true);
			
			// Check to see if we can unlock it
			int regionCost = kMinRequiredBlocks;
			// Same formula as the region branch of UnlockButton.
			regionCost += (SerializeManager.GetInstance().profile.mUnlockedRegions.Count - 1) * 2 * 2;
			for (int i = 0; i < mUnlockButton.transform.childCount; i++)
			{
				if (mUnlockButton.transform.GetChild(i).GetComponent<UIWidget>() != null)
				{
					if (SerializeManager.GetInstance().profile.starBlocks >= regionCost)
					{
						mUnlockButton.transform.GetChild(i).GetComponent<UIWidget>().color = Color.white;
					}
					else
					{
						mUnlockButton.transform.GetChild(i).GetComponent<UIWidget>().color = Color.gray;
					}
				}
				
				if (mUnlockButton.transform.GetChild(i).GetComponent<BoxCollider>() != null)
				{
					if (SerializeManager.GetInstance().profile.starBlocks >= regionCost)
					{
						mUnlockButton.transform.GetChild(i).GetComponent<BoxCollider>().enabled = true;
					}
					else
					{
						mUnlockButton.transform.GetChild(i).GetComponent<BoxCollider>().enabled = false;
					}
				}
			}
		
			mNextButton.SetActive(false);
			
			mUnlockButton.SetActive(true);
			string tapToUnlock = LocalizationManager.GetInstance().GetStringForKey("TAPTOUNLOCK_TEXT");
			tapToUnlock = string.Format(tapToUnlock, regionCost);
			mUnlockButton.transform.Find("UnlockText").GetComponent<UILabel>().text = tapToUnlock;
		}
	}
	
	/// <summary>
	/// Each frame, finds which slot the active panel is nearest to. While held it only moves the
	/// highlight; once released it pulls the panel 10 units per frame onto that slot. Steps other
	/// than region select read the hero panel.
	/// </summary>
	void Update() 
	{
		GameObject panel = mClippingPanel.gameObject;
		if (mCustomizationState == CustomizationState.RegionSelect)
		{
			panel = mRegionClippingPanel.gameObject;
		}
		
		float currentLoc = panel.transform.localPosition.y;
		
		float kMaxPositionTemp = kMaxPosition;
		if (mCustomizationState == CustomizationState.RegionSelect)
		{
			kMaxPositionTemp = kMaxRegionPosition;
		}
		float kMinPositionTemp = kMinPosition;
		int kNumItems = HeroManager.GetInstance().mHeroData.Count;
		if (mCustomizationState == CustomizationState.RegionSelect)
		{
			kNumItems = 10;
		}
		
		float kItemWidth = (kMaxPositionTemp - kMinPositionTemp)/(kNumItems - 1);

		// Slot guess from the panel position. Example: y 400 with spacing 180 rounds 2.22 to 2,
		// whose slot position is -8.5 + 360 = 351.5.
		int expectedSnapping = Mathf.Abs(Mathf.RoundToInt(currentLoc / kItemWidth));
		// Positions before the first slot or past the last one clamp to the first or last entry.
		if (currentLoc < kMinPosition || expectedSnapping < 0)
		{
			expectedSnapping = 0;
		}
		else if (currentLoc > kMaxPositionTemp || expectedSnapping > kNumItems - 1)
		{
			expectedSnapping = kNumItems - 1;
		}
		
		float expectedLocation = kMinPositionTemp + kItemWidth * expectedSnapping;
		
		float changeNeeded = 0;
		
		// When released, the panel steps 10 units per frame toward the slot. The last step is cut
		// short to land exactly, and only then are momentum cleared and the location marked
		// reached. From 400 it goes 390, 380 and so on, down to 351.5.
		if (!mbPanning)
		{
			if (!mbLocationReached)
			{
				if (currentLoc < expectedLocation)
				{
					changeNeeded += 10f;
					
					if (currentLoc + changeNeeded > expectedLocation)
					{
						changeNeeded = expectedLocation - currentLoc;
						panel.GetComponent<UIDraggablePanel>().currentMomentum = new Vector3(0, 0, 0);
					
						mbLocationReached = true;
					}
				}
				else if (currentLoc > expectedLocation)
				{
					changeNeeded -= 10f;
					
					if (currentLoc + changeNeeded < expectedLocation)
					{
						changeNeeded = expectedLocation - currentLoc;
						panel.GetComponent<UIDraggablePanel>().currentMomentum = new Vector3(0, 0, 0);
	
						mbLocationReached = true;
					}
				}
				
				// Until the slot is reached, the highlight is reset and set on the slot every
				// frame, so the enlarged portrait follows the slot being snapped to.
				if (mCustomizationState == CustomizationState.CharacterSelect)
				{
					if (mHeroPortraits[mSelectedHeroIndex].gameObject.GetComponent<iTween>() != null)
					{
						Object.DestroyImmediate(mHeroPortraits[mSelectedHeroIndex].gameObject.GetComponent<iTween>());
					}
					iTween.ScaleTo(mHeroPortraits[mSelectedHeroIndex], iTween.Hash("x", kNormalXSize, "y", kNormalYSize, "time", 0.1f, "easetype", iTween.EaseType.linear));
					Vector3 temp = mHeroPortraits[mSelectedHeroIndex].transform.localPosition;
					temp.z = 0;
					mHeroPortraits[mSelectedHeroIndex].transform.localPosition = temp;
					
					mSelectedHeroIndex = expectedSnapping;
					SelectHero(mSelectedHeroIndex);
					
					if (mHeroPortraits[mSelectedHeroIndex].gameObject.GetComponent<iTween>() != null)
					{
						Object.DestroyImmediate(mHeroPortraits[mSelectedHeroIndex].gameObject.GetComponent<iTween>());
					}
					
					iTween.ScaleTo(mHeroPortraits[mSelectedHeroIndex], iTween.Hash("x", kNormalXSize + 0.6f, "y", kNormalYSize + 0.6f, "time", 0.1f, "easetype", iTween.EaseType.linear));
					temp = mHeroPortraits[mSelectedHeroIndex].transform.localPosition;
					// We need the desired selection to to appear on top, so move it in the Z direction a little bit
					temp.z = - 4;
					mHeroPortraits[mSelectedHeroIndex].transform.localPosition = temp;
				}
				else if (mCustomizationState == CustomizationState.RegionSelect)
				{
					if (mRegionItems[mSelectedRegion].gameObject.GetComponent<iTween>() != null)
					{
						Object.DestroyImmediate(mRegionItems[mSelectedRegion].gameObject.GetComponent<iTween>());
					}
					iTween.ScaleTo(mRegionItems[mSelectedRegion], iTween.Hash("x", kNormalXSize, "y", kNormalYSize, "time", 0.1f, "easetype", iTween.EaseType.linear));
					Vector3 temp = mRegionItems[mSelectedRegion].transform.localPosition;
					temp.z = 0;
					mRegionItems[mSelectedRegion].transform.localPosition = temp;
					
					mSelectedRegion = expectedSnapping;
					SelectRegion(mSelectedRegion);
				
					if (mRegionItems[mSelectedRegion].gameObject.GetComponent<iTween>() != null)
					{
						Object.DestroyImmediate(mRegionItems[mSelectedRegion].gameObject.GetComponent<iTween>());
					}
					
					iTween.ScaleTo(mRegionItems[mSelectedRegion], iTween.Hash("x", kNormalXSize + 0.6f, "y", kNormalYSize + 0.6f, "time", 0.1f, "easetype", iTween.EaseType.linear));
					temp = mRegionItems[mSelectedRegion].transform.localPosition;
					// We need the desired selection to to appear on top, so move it in the Z direction a little bit
					temp.z = -200;
					mRegionItems[mSelectedRegion].transform.localPosition = temp;
				}
			}
			// Applied every frame that the panel is not held; once the location is reached
			// changeNeeded stays 0.
			panel.GetComponent<UIDraggablePanel>().MoveRelative(new Vector3(0, changeNeeded, 0));
		}
		else
		{
			// Explicit clear
			mbLocationReached = false;
			// Update the selected region (for the next time we stop)
			if (mCustomizationState == CustomizationState.CharacterSelect)
			{
				// While dragging, the highlight and panel text change only when the nearest slot
				// changes, so the selection is already right when the press ends.
				if (mSelectedHeroIndex != expectedSnapping)
				{
					if (mHeroPortraits[mSelectedHeroIndex].gameObject.GetComponent<iTween>() != null)
					{
						Object.DestroyImmediate(mHeroPortraits[mSelectedHeroIndex].gameObject.GetComponent<iTween>());
					}
					iTween.ScaleTo(mHeroPortraits[mSelectedHeroIndex], iTween.Hash("x", kNormalXSize, "y", kNormalYSize, "time", 0.1f, "easetype", iTween.EaseType.linear));
					Vector3 temp = mHeroPortraits[mSelectedHeroIndex].transform.localPosition;
					temp.z = 0;
					mHeroPortraits[mSelectedHeroIndex].transform.localPosition = temp;
						
					mSelectedHeroIndex = expectedSnapping;
					SelectHero(mSelectedHeroIndex);
					
					if (mHeroPortraits[mSelectedHeroIndex].gameObject.GetComponent<iTween>() != null)
					{
						Object.DestroyImmediate(mHeroPortraits[mSelectedHeroIndex].gameObject.GetComponent<iTween>());
					}
					
					iTween.ScaleTo(mHeroPortraits[mSelectedHeroIndex], iTween.Hash("x", kNormalXSize + 0.6f, "y", kNormalYSize + 0.6f, "time", 0.1f, "easetype", iTween.EaseType.linear));
					temp = mHeroPortraits[mSelectedHeroIndex].transform.localPosition;
					// We need the desired selection to to appear on top, so move it in the Z direction a little bit
					temp.z = - 4;
					mHeroPortraits[mSelectedHeroIndex].transform.localPosition = temp;
				}
			} 
			else if (mCustomizationState == CustomizationState.RegionSelect)
			{
				if (mSelectedRegion != expectedSnapping)
				{
					if (mRegionItems[mSelectedRegion].gameObject.GetComponent<iTween>() != null)
					{
						Object.DestroyImmediate(mRegionItems[mSelectedRegion].gameObject.GetComponent<iTween>());
					}
					iTween.ScaleTo(mRegionItems[mSelectedRegion], iTween.Hash("x", kNormalXSize, "y", kNormalYSize, "time", 0.1f, "easetype", iTween.EaseType.linear));
					Vector3 temp = mRegionItems[mSelectedRegion].transform.localPosition;
					temp.z = 0;
					mRegionItems[mSelectedRegion].transform.localPosition = temp;
					
					mSelectedRegion = expectedSnapping;
					SelectRegion(mSelectedRegion);
				
					if (mRegionItems[mSelectedRegion].gameObject.GetComponent<iTween>() != null)
					{
						Object.DestroyImmediate(mRegionItems[mSelectedRegion].gameObject.GetComponent<iTween>());
					}
					
					iTween.ScaleTo(mRegionItems[mSelectedRegion], iTween.Hash("x", kNormalXSize + 0.6f, "y", kNormalYSize + 0.6f, "time", 0.1f, "easetype", iTween.EaseType.linear));
					temp = mRegionItems[mSelectedRegion].transform.localPosition;
					// We need the desired selection to to appear on top, so move it in the Z direction a little bit
					temp.z = -100;
					mRegionItems[mSelectedRegion].transform.localPosition = temp;
				}
			}
		}
	}
}
