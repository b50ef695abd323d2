/*
 * Runs a town screen that places three NPCs on a map and shows one at a time, typing its quote out
 * letter by letter and filling three offer panels according to the NPC's type. Initialize either
 * draws three distinct NPC UIDs or restores them from save data, together with one parameter list
 * per NPC. InitializeNPC and PopulateChoices then build the panels for mCurrentNPCIndex, and they
 * generate stock only when that NPC's list is empty, so a restored or revisited NPC shows the same
 * offers. OKNPCChoice applies whichever panel is marked selected, deducts its cost, saves the
 * profile and closes the window through CancelNPCWindow. Initialize must run before any NPC is
 * selected, because every later step indexes mNPCUIDs and mNPCParameters.
 */
using UnityEngine;
using System.Collections.Generic;

public class NPCController : MonoBehaviour 
{
	/// <summary>
	/// One map marker per NPC slot. Initialize swaps each marker's sprite to its NPC's texture, and
	/// InitializeNPC reads the current marker's parent x to place the player marker.
	/// </summary>
	public GameObject[] mNPCMapObjects = new GameObject[3];
	/// <summary>
	/// The three offer panels. Every method here finds their children by name (NPCChoiceBG with
	/// NPCChoice and UIButtonScale, ChoiceIcon, ChoiceName, ChoiceText), so each panel needs all of
	/// these children.
	/// </summary>
	public GameObject[] mNPCOptions = new GameObject[3];	
	public GameObject mMapSelectionAtlas;
	public GameObject mItemAtlas;
	public GameObject mTileAtlas;
	public GameObject mStarBlockAtlas;
	public GameObject mGambleGroup;
	public GameObject mOKButton;
	public GameObject mNPCMapGroup;
	public GameObject mNPCName;
	public GameObject mNPCText;	
	public GameObject mNPCSprite;
	public EncounterEvent mEncounterEvent;	
    public GameObject mTownName;	
	
    /// <summary>
    /// UIDs of the town's NPCs, index-aligned with mNPCMapObjects and mNPCParameters, and rebuilt
    /// on every Initialize.
    /// </summary>
    public List<string> mNPCUIDs = new List<string>();
    /// <summary>
    /// One inner list per NPC slot. An empty inner list means its stock has not been generated yet.
    /// The entries are item UIDs, environment numbers as text, or buff codes such as "STR_2_1",
    /// depending on the NPC type.
    /// </summary>
    public List<List<string>> mNPCParameters = new List<List<string>>();

    NPCData mNPCData;
	/// <summary>
	/// Full quoted line being typed out. mNPCText shows the part typed so far, and mNPCTextIndex is
	/// the next character to add.
	/// </summary>
	string mNPCSetText = string.Empty;
	string mCurrentNPCText = string.Empty;
	int mNPCTextIndex;
	/// <summary>
	/// Seconds left before the next character of the quote appears.
	/// </summary>
	float mCurrentDialogueTimer;
	/// <summary>
	/// Slot 0–2 of the NPC now shown. It selects both the UID and the parameter list.
	/// </summary>
	int mCurrentNPCIndex;

    /// <summary>
    /// Slot count used by the parameter and save-data loops. The random draw and the array sizes
    /// use a literal 3, so the two must stay equal.
    /// </summary>
    int kNumNPCs = 3;
	
    /// <summary>
    /// Passing null builds a fresh town with three distinct random NPCs, empty stock lists and a
    /// random name. Passing save data restores the name, the UIDs and copies of the three stored
    /// parameter lists. Both paths then show NPC 0.
    /// </summary>
    public void Initialize(TownSaveData inTownData = null)
    {
        // Re-arms the OK button, whose collider OKNPCChoice turns off when the window closes.
        mOKButton.transform.Find("OKOptionsBG").collider.enabled = true;
		
        // Both branches below only Add, so without this clear a second Initialize would leave the
        // previous town's entries at indices 0–2.
        mNPCUIDs.Clear();
        mNPCParameters.Clear();
		
        if (inTownData == null)
        {
			//pick random towns and replace sprites
			for (int i = 0; i < 3; ++i)
            {
				NPCData data = NPCManager.GetInstance().GetRandomNPC();
				// Redraws until the UID is not already taken, which keeps the three NPCs distinct.
				while (mNPCUIDs.Contains(data.mUID))
                {
					data = NPCManager.GetInstance().GetRandomNPC();
				}
				
				mNPCMapObjects[i].GetComponent <UISprite>().spriteName = data.mTextureName;
				// Resizes the marker to the new sprite's native size after the sprite is swapped.
				mNPCMapObjects[i].GetComponent <UISprite>().MakePixelPerfect();
				
               mNPCUIDs.Add(data.mUID);
			}

            // Empty lists tell PopulateChoices to generate each NPC's stock the first time it is
            // viewed.
            for (int i = 0; i < kNumNPCs; ++i)
            {
                mNPCParameters.Add(new List<string>());
            }
		
			//assign town names
			LocalizationManager localization = LocalizationManager.GetInstance();
			
			List<string> townTypes = new List<string>();
			
			// Collects TOWNTITLE_0, TOWNTITLE_1 and so on, stopping at the first missing key, so
			// only a contiguous run of keys is used.
			for (int i = 0; localization.HasKey("TOWNTITLE_" + i.ToString()); ++i)
				townTypes.Add(localization.GetStringForKey("TOWNTITLE_" + i.ToString()));

	        // The integer form of Random.Range excludes its maximum, so with four titles the
	        // suffix index is 0–3. The name is a random base name, a space and that suffix.
	        mTownName.GetComponent <UILabel>().text = NPCManager.GetInstance().GetRandomTownName() + " " + townTypes[UnityEngine.Random.Range(0, townTypes.Count)];
		}
		else
        {
            mTownName.GetComponent <UILabel>().text = inTownData.townName;

            //set up data if we have data and we're loading
            for (int i = 0; i < kNumNPCs; ++i)
            {
                // Looks NPCs up by saved UID instead of drawing them, so the same NPCs return. The
                // save must hold at least kNumNPCs UIDs.
                NPCData data = NPCManager.GetInstance().GetNPCFromUID(inTownData.npcUIDs[i]);

                mNPCMapObjects[i].GetComponent<UISprite>().spriteName = data.mTextureName;
                mNPCMapObjects[i].GetComponent<UISprite>().MakePixelPerfect();

                mNPCUIDs.Add(data.mUID);
            }

            //and set up the saved parameters
            for (int i = 0; i < kNumNPCs; ++i)
            {
                mNPCParameters.Add(new List<string>());

                // The save keeps each slot's list in its own field, so slot numbers are mapped to
                // fields by hand below. Another slot would need its own field and branch.
                List<string> parameters = null;

                if (i == 0)
                {
                    parameters = inTownData.npcParameters0;
                }
                else if (i == 1)
                {
                    parameters = inTownData.npcParameters1;
                }
                else if (i == 2)
                {
                    parameters = inTownData.npcParameters2;
                }

                // Copies entries into the fresh list rather than holding the saved list itself.
                for (int j = 0; j < parameters.Count; ++j)
                {
                    mNPCParameters[i].Add(parameters[j]);
                }
            }
        }

		mCurrentNPCIndex = 0;
		// Shows the first NPC right away, so the window never opens empty.
		InitializeNPC(mNPCUIDs[mCurrentNPCIndex]);
		
		// In debug mode the window closes immediately after setup, which also unpauses the grid.
		if (Grid.GetInstance().mbDebugging == true)
			CancelNPCWindow();		
	}
	
	/// <summary>
	/// Each time the window activates, the player marker is hidden and the NPC markers are shown.
	/// CancelNPCWindow reverses both, and InitializeNPC turns the player marker back on.
	/// </summary>
	void OnEnable()
    {
		InGameUIController.GetInstance().mMapPlayerGroup.SetActive(false);
		InGameUIController.GetInstance().mNPCMapGroup.SetActive(true);

        HookupController();
	}
    //Adding interactables to use gamepad to select options
    public void HookupController()
    {
        // Hands the three NPCChoiceBG buttons to the controller manager so a gamepad can move
        // between the offers. Nothing is registered when the scene has no interactables.
        ControllerManager CM = ControllerManager.GetInstance();
        if (CM.mSceneInteractables != null)
        {
            CM.mSceneInteractables.mTownSelectionButtons = new List<UIButtonScale> {

          mNPCOptions[0].transform.Find("NPCChoiceBG").GetComponent<UIButtonScale>(),
          mNPCOptions[1].transform.Find("NPCChoiceBG").GetComponent<UIButtonScale>(),
          mNPCOptions[2].transform.Find("NPCChoiceBG").GetComponent<UIButtonScale>()
            };
        }


    }
	/// <summary>
	/// Loads the NPC's data, restarts the quote crawl, records the NPC as seen and met, checks the
	/// MeetNPC quest, sets the portrait, rebuilds the panels and slides the player marker to the
	/// NPC. Callers must set mCurrentNPCIndex first, because PopulateChoices and the marker target
	/// read the index, not this UID.
	/// </summary>
	public void InitializeNPC(string inNPCUID)
    {
        mNPCData = NPCManager.GetInstance().GetNPCFromUID(inNPCUID);
		
		mNPCName.GetComponent <UILabel>().text = mNPCData.mName;
		mNPCText.GetComponent <UILabel>().text = string.Empty;
		// The quote is wrapped in literal double quotes, and this is the string Update types out.
		mNPCSetText = "\"" + mNPCData.mQuote + "\"";
		
		//reset levels
		mNPCTextIndex = 0;
		mCurrentDialogueTimer = 0.0f;
		
		//make sure this profile knows about the town
	    if (!SerializeManager.GetInstance().profile.mSeenNPCs.Contains(mNPCData.mUID))
        {
	        SerializeManager.GetInstance().profile.mSeenNPCs.Add(mNPCData.mUID);
			
		    SerializeManager.GetInstance().SaveProfile();
	    }
		
        // The score keeps its own met list apart from the profile's seen list. The quest check
        // below runs on every call with that list's count as text; for example, a third distinct
        // NPC passes "3".
        if (!Player.GetInstance().mScore.metNPCS.Contains(mNPCData.mUID))
            Player.GetInstance().mScore.metNPCS.Add(mNPCData.mUID);

	    SerializeManager.GetInstance().profile.EvaluateQuest(QuestType.MeetNPC, new string[]{Player.GetInstance().mScore.metNPCS.Count.ToString()});
	
		mNPCSprite.GetComponent <UISprite>().spriteName = mNPCData.mTextureName;		
		mNPCSprite.GetComponent <UISprite>().MakePixelPerfect();
		
		PopulateChoices();
		
		InGameUIController.GetInstance().mMapPlayerGroup.SetActive(true);		
		// Only x is animated: the marker moves to 10 units left of the NPC marker's parent, over
		// 0.75 s with sine easing.
		Vector3 targetLocal = InGameUIController.GetInstance().mMapPlayerGroup.transform.localPosition;
		targetLocal.x = mNPCMapObjects[mCurrentNPCIndex].transform.parent.localPosition.x - 10;		
		iTween.MoveTo(InGameUIController.GetInstance().mMapPlayerGroup, iTween.Hash("x", targetLocal.x, "isLocal", true, "time", 0.75f, "easetype", iTween.EaseType.easeInOutSine));
	}
	
	/// <summary>
	/// Each frame the OK button is shown only while some panel is selected, because AllowSelect
	/// returns false in that case, and the quote advances when the timer runs out.
	/// </summary>
	void Update()
    {		
		mOKButton.SetActive(!AllowSelect());
		
		//text crawl	
		if (mNPCTextIndex < mNPCSetText.Length)
        {
			mCurrentDialogueTimer -= Time.deltaTime;
			
			if (mCurrentDialogueTimer < 0.0f)
            {
				// Resetting the timer to 0.01 s allows at most one character per frame. At 60 fps
				// a frame already lasts longer than that, so a 30-character quote takes about half
				// a second.
				mCurrentDialogueTimer = 0.01f;
				mNPCText.GetComponent <UILabel>().text += mNPCSetText[mNPCTextIndex];
				mNPCTextIndex++;
			}
		}
	}
	
	/// <summary>
	/// Prepares each of the three panels. It clears any selection, then fills the icon, name,
	/// description, cost and mChoiceParameter by NPC type; OKNPCChoice later parses
	/// mChoiceParameter. Stock-based types fill the current NPC's list with three entries only when
	/// it is empty, and panel i shows entry i. The cost is then discounted for Thrifty, appended to
	/// the name, and compared with the player's gold.
	/// </summary>
	void PopulateChoices()
    {
		LocalizationManager localization = LocalizationManager.GetInstance();
		
		for (int i = 0; i < mNPCOptions.Length; ++i)
        {
			int cost = 0;			
			string spriteName = "Scroll";			
			string name = string.Empty;
			string description = string.Empty;
			// Default scale for the description label. Several cases reassign it.
			Vector3 targetScale = new Vector3(20.0f, 20.0f, 1.0f); 
			
			// Clears the selection so a rebuilt panel never keeps an earlier choice armed.
			mNPCOptions[i].transform.Find("NPCChoiceBG").GetComponent <NPCChoice>().mbSelected = false;
			mNPCOptions[i].transform.Find("NPCChoiceBG").GetComponent <NPCChoice>().collider.enabled = true;			
			
			// set defaults
			mNPCOptions[i].transform.Find("ChoiceIcon").GetComponent <UISprite>().atlas = mItemAtlas.GetComponent <UIAtlas>();
			mNPCOptions[i].transform.Find("ChoiceIcon").GetComponent <UISprite>().color = Color.white;
			
			switch (mNPCData.mNPCType)
            {
				case NPCType.Shop:
					ItemManager itemManager = ItemManager.GetInstance();
				
			        // Shop stock is mixed: each of the three draws is a coin flip between a
			        // useable item and equipment, redrawn until its UID is not already in the
			        // list.
			        if (mNPCParameters[mCurrentNPCIndex].Count == 0)
                    {
				        for (int j = 0; j < 3; ++j)
                        {
				            if (Random.Range(0,2) == 0)
                            {
						        int itemIndex = Random.Range(0, itemManager.GetNumUseableItems());
						
						        while (mNPCParameters[mCurrentNPCIndex].Contains(itemManager.GetUseableItemForIndex(itemIndex).mUID))
							        itemIndex = Random.Range(0, itemManager.GetNumUseableItems()) ;

					            mNPCParameters[mCurrentNPCIndex].Add(itemManager.GetUseableItemForIndex(itemIndex).mUID);
				            }
                            else
                            {
						        int itemIndex = Random.Range(0, itemManager.GetNumEquipmentItems());

						        while (mNPCParameters[mCurrentNPCIndex].Contains(itemManager.GetEquipmentItemForIndex(itemIndex).mUID))
							        itemIndex = Random.Range(0, itemManager.GetNumEquipmentItems()) ;

                                mNPCParameters[mCurrentNPCIndex].Add(itemManager.GetEquipmentItemForIndex(itemIndex).mUID);
				            }
				        }
			        }
					
                    // Because the list mixes both kinds, the lookup tries useable items first and
                    // falls back to equipment by UID.
                    Item item = ItemManager.GetInstance().GetUseableItemForUID(mNPCParameters[mCurrentNPCIndex][i]);
					
                    if (item == null)
                        item = ItemManager.GetInstance().GetEquipItemForUID(mNPCParameters[mCurrentNPCIndex][i]);

					mNPCOptions[i].transform.Find("NPCChoiceBG").GetComponent <NPCChoice>().mChoiceParameter = mNPCParameters[mCurrentNPCIndex][i];
					
					spriteName = item.mTextureName;
					name = item.mName;
					description = item.mDescription;
					cost = item.mCost;
					break;
				
				case NPCType.ItemShop:
					ItemManager itemShopManager = ItemManager.GetInstance();
				
				    // ItemShop draws three distinct UIDs from useable items only.
				    if (mNPCParameters[mCurrentNPCIndex].Count == 0)
                    {
				        for (int j = 0; j < 3; ++j)
                        {
						    int itemIndex = Random.Range(0, itemShopManager.GetNumUseableItems());
						
						    while (mNPCParameters[mCurrentNPCIndex].Contains(itemShopManager.GetUseableItemForIndex(itemIndex).mUID))
							    itemIndex = Random.Range(0, itemShopManager.GetNumUseableItems()) ;
						    
						    mNPCParameters[mCurrentNPCIndex].Add(itemShopManager.GetUseableItemForIndex(itemIndex).mUID);
				        }
			        }
					
					Item shopItem = ItemManager.GetInstance().GetUseableItemForUID(mNPCParameters[mCurrentNPCIndex][i]);
					mNPCOptions[i].transform.Find("NPCChoiceBG").GetComponent <NPCChoice>().mChoiceParameter = shopItem.mUID;
					
					spriteName = shopItem.mTextureName;
					name = shopItem.mName;
					description = shopItem.mDescription;
					cost = shopItem.mCost;
					break;		
				
				case NPCType.QuestReplacer:
					// Panel i offers to replace the profile's quest at index i for 100 gold. The
					// parameter is that index as text, and a missing quest is shown as "None".
					Quest quest = SerializeManager.GetInstance().profile.GetQuestForIndex(i);					
						
					mNPCOptions[i].transform.Find("NPCChoiceBG").GetComponent <NPCChoice>().mChoiceParameter = i.ToString();
					
					name = localization.GetStringForKey("QUESTCHANGER_TEXT");
					
					if (quest != null)
						description = quest.mDescription;
					else
						description = "None";
				
					targetScale.x = 20.0f;
					targetScale.y = 20.0f;					
				
					spriteName = "Quest Icon";
					cost = 100;
					break;

                case NPCType.StarblockShop:
                    // Every panel offers the same starblock for 1000 gold. It uses the starblock
                    // atlas and a larger text scale of 27.
                    mNPCOptions[i].transform.Find("ChoiceIcon").GetComponent<UISprite>().atlas = mStarBlockAtlas.GetComponent<UIAtlas>();
					spriteName = "Starblock";
					name = localization.GetStringForKey("STARBLOCKBUY_TEXT");
					description = string.Empty;
					targetScale.x = 27.0f;
					targetScale.y = 27.0f;
					cost = 1000;
					break;

				case NPCType.EquipShop:
					ItemManager equipManager = ItemManager.GetInstance();
				
					// EquipShop draws three distinct UIDs from equipment only.
					if (mNPCParameters[mCurrentNPCIndex].Count == 0)
                    {
				        for (int j = 0; j < 3; ++j)
                        {
						    int itemIndex = Random.Range(0, equipManager.GetNumEquipmentItems());
						
						    while (mNPCParameters[mCurrentNPCIndex].Contains(equipManager.GetEquipmentItemForIndex(itemIndex).mUID))
							    itemIndex = Random.Range(0, equipManager.GetNumEquipmentItems()) ;
						    
						    mNPCParameters[mCurrentNPCIndex].Add(ItemManager.GetInstance().GetEquipmentItemForIndex(itemIndex).mUID);
				        }
			        }
					
					Item shopEquipItem = ItemManager.GetInstance().GetEquipItemForUID(mNPCParameters[mCurrentNPCIndex][i]);
					mNPCOptions[i].transform.Find("NPCChoiceBG").GetComponent <NPCChoice>().mChoiceParameter = shopEquipItem.mUID;
					
					spriteName = shopEquipItem.mTextureName;
					name = shopEquipItem.mName;
					description = shopEquipItem.mDescription;
					cost = shopEquipItem.mCost;
					break;
				
				case NPCType.Location:
					mNPCOptions[i].transform.Find("ChoiceIcon").GetComponent <UISprite>().atlas = mMapSelectionAtlas.GetComponent <UIAtlas>();
				
					// Draws three distinct environment numbers from 0–9 (Range excludes 10),
					// skipping the current environment, and stores them as text.
					if (mNPCParameters[mCurrentNPCIndex].Count == 0)
                    {
				        for (int j = 0; j < 3; ++j)
                        {
						    int mapRandom = Random.Range(0, 10);
						
						    while (mNPCParameters[mCurrentNPCIndex].Contains(mapRandom.ToString()) || (int)(InGameUIController.GetInstance().mEnvironmentUIController.mCurrentEnvironment) == mapRandom)
							    mapRandom = Random.Range(0, 10) ;
						    
						    mNPCParameters[mCurrentNPCIndex].Add(mapRandom.ToString());
				        }
			        }
				
					// Parses the stored number back to an EnvironmentType to fetch the region's
					// art, name and text. Every destination costs 100.
					EnvironmentType envType = (EnvironmentType)int.Parse(mNPCParameters[mCurrentNPCIndex][i]);

					mNPCOptions[i].transform.Find("NPCChoiceBG").GetComponent <NPCChoice>().mChoiceParameter = mNPCParameters[mCurrentNPCIndex][i];
					
					RegionData nextRegion = RegionManager.GetInstance().GetRegionDataForType(envType);
					
					spriteName = nextRegion.mTextureName;
					name = nextRegion.mName;
					description = nextRegion.mDescription;
					cost = 100;
					break;
				
				case NPCType.TileSorter:
					// The parameter is the panel index, which OKNPCChoice maps to a grid action.
					// Index 0 costs 250, and indices 1 and 2 share the same text and cost 500.
					mNPCOptions[i].transform.Find("NPCChoiceBG").GetComponent <NPCChoice>().mChoiceParameter = i.ToString();
					spriteName = "GridItem";
				
				    if (i == 0)
                    {
					    name = localization.GetStringForKey("SHUFFLEBOARD_NAME");
					    description = localization.GetStringForKey("SHUFFLEBOARD_DESC");
					    cost = 250;
				    }
                    else if (i == 1)
                    {
					    name = localization.GetStringForKey("GENERATEBOARD_NAME");
					    description = localization.GetStringForKey("GENERATEBOARD_DESC");
					    cost = 500;
				    }
                    else if (i == 2)
                    {
					    name = localization.GetStringForKey("GENERATEBOARD_NAME");
					    description = localization.GetStringForKey("GENERATEBOARD_DESC");
					    cost = 500;
				    }
					
					targetScale.x = 20.0f;
					targetScale.y = 20.0f;					
					break;
				
				case NPCType.Gambler:
					// Index 0 wagers starblocks, 1 gold and 2 experience, each for 100 gold. Panel
					// 0 replaces the tile atlas with the starblock atlas.
					mNPCOptions[i].transform.Find("NPCChoiceBG").GetComponent <NPCChoice>().mChoiceParameter = i.ToString();
					mNPCOptions[i].transform.Find("ChoiceIcon").GetComponent <UISprite>().atlas = mTileAtlas.GetComponent <UIAtlas>();
				
				    if (i == 0)
                    {
						mNPCOptions[i].transform.Find("ChoiceIcon").GetComponent <UISprite>().atlas = mStarBlockAtlas.GetComponent <UIAtlas>();
					    spriteName = "Starblock";
					    name = localization.GetStringForKey("GAMBLESTARBLOCKS_NAME");
					    description = localization.GetStringForKey("GAMBLESTARBLOCKS_DESC");
				    }
                    else if (i == 1)
                    {
						spriteName = "Block_Coin";
					    name = localization.GetStringForKey("GAMBLEGOLD_NAME");
					    description = localization.GetStringForKey("GAMBLEGOLD_DESC");
				    }
                    else if (i == 2)
                    {
						spriteName = "Block_EXP";
					    name = localization.GetStringForKey("GAMBLEEXP_NAME");
					    description = localization.GetStringForKey("GAMBLEEXP_DESC");
				    }
					
					targetScale.x = 20.0f;
					targetScale.y = 20.0f;				
					
					cost = 100;
					break;
				
				case NPCType.Dungeon:
					mNPCOptions[i].transform.Find("ChoiceIcon").GetComponent <UISprite>().atlas = mMapSelectionAtlas.GetComponent <UIAtlas>();
					// This name is replaced by localized text for indices 0–2. The cost grows with
					// the index, 100, 200 or 300 gold, and the index becomes the dungeon level.
					name = "Go to a dungeon.";
					spriteName = "Dungeon";

                    if (i == 0)
                    {
						name = localization.GetStringForKey("DUNGEONNORMAL_NAME");
						description = localization.GetStringForKey("DUNGEONNORMAL_DESC");
                    }
                    else if (i == 1)
                    {
						name = localization.GetStringForKey("DUNGEONTOUGH_NAME");
						description = localization.GetStringForKey("DUNGEONTOUGH_DESC");
                    }
                    else if (i == 2)
                    {
						name = localization.GetStringForKey("DUNGEONTOUGHER_NAME");
						description = localization.GetStringForKey("DUNGEONTOUGHER_DESC");
                    }
					
					mNPCOptions[i].transform.Find("NPCChoiceBG").GetComponent <NPCChoice>().mChoiceParameter = i.ToString();					
					cost = 100*(i+1);
					break;
				
				case NPCType.Advice:
					name = "Advice";
					description = "So I guess I'm like, completely useless. Sorry brah!";
					// Cost stays 0, and the affordability branch below skips Advice, so these
					// panels stay disabled.
					mNPCOptions[i].transform.Find("NPCChoiceBG").GetComponent <NPCChoice>().collider.enabled = false;
					break;
							
				case NPCType.BuffShop:
				    mNPCOptions[i].transform.Find("ChoiceIcon").GetComponent <UISprite>().atlas = mTileAtlas.GetComponent <UIAtlas>();
					
					// Each code is built as STAT_power_time, with the stat drawn from four choices
					// by Range(0,4).
					if (mNPCParameters[mCurrentNPCIndex].Count == 0)
                    {
						for (int j = 0; j < 3; ++j)
                        {
							int stat = UnityEngine.Random.Range(0,4);
							int buffAmount = UnityEngine.Random.Range(2,5);							
							int turns = UnityEngine.Random.Range(2,5);
							
							string itemToAdd = string.Empty;
							
							switch (stat)
                            {
								case 0:
								    itemToAdd = "STR_";
								    break;
								case 1:
								    itemToAdd = "VIT_";
								    break;
								case 2:
									itemToAdd = "AGI_";
								    break;
								case 3:
									itemToAdd = "INT_";
									break;
							}
							
							// Power and time each come from Range(1,3), so each is 1 or 2; a code
							// might be "AGI_2_1".
							int power = UnityEngine.Random.Range(1,3);
							itemToAdd += power;
							
							int time = UnityEngine.Random.Range(1,3);
							itemToAdd += "_" + time;
							
							mNPCParameters[mCurrentNPCIndex].Add(itemToAdd);
						}
					}
					
					// Splitting "VIT_1_2" gives ["VIT", "1", "2"]. Elements 1 and 2 fill the {0}
					// and {1} placeholders of the localized description.
					string[] splitString = mNPCParameters[mCurrentNPCIndex][i].Split(new char[] {'_'});
					
					if (mNPCParameters[mCurrentNPCIndex][i].StartsWith("STR_"))
                    {
						spriteName = "Block_Sword";
						name = localization.GetStringForKey("STRENGTHBUFF_NAME");
						description = localization.GetStringForKey("STRENGTHBUFF_DESC");
						
						description = string.Format(description, splitString[1], splitString[2]);
					}
					else if (mNPCParameters[mCurrentNPCIndex][i].StartsWith("VIT_"))
                    {
						spriteName = "Block_Shield";
						name = localization.GetStringForKey("VITALITYBUFF_NAME");
						description = localization.GetStringForKey("VITALITYBUFF_DESC");
						
						description = string.Format(description, splitString[1], splitString[2]);
					}
					else if (mNPCParameters[mCurrentNPCIndex][i].StartsWith("AGI_"))
                    {
						spriteName = "Block_Coin";
						name = localization.GetStringForKey("AGILITYBUFF_NAME");
						description = localization.GetStringForKey("AGILITYBUFF_DESC");
						
						description = string.Format(description, splitString[1], splitString[2]);
					}
					else if (mNPCParameters[mCurrentNPCIndex][i].StartsWith("INT_"))
                    {
						spriteName = "Block_Boost";
						name = localization.GetStringForKey("INTELLIGENCEBUFF_NAME");
						description = localization.GetStringForKey("INTELLIGENCEBUFF_DESC");

						description = string.Format(description, splitString[1], splitString[2]);
					}
						
					// The price is 30 per power point plus 30 per turn, so "VIT_1_2" costs 30 + 60
					// = 90. Prices range from 60 to 120.
					cost = (int.Parse(splitString[1]) * 30) + (int.Parse(splitString[2]) * 30);
						
					mNPCOptions[i].transform.Find("NPCChoiceBG").GetComponent <NPCChoice>().mChoiceParameter = mNPCParameters[mCurrentNPCIndex][i];					
					break;
			}

            // Thrifty takes 25% off, and the int cast truncates, so 250 becomes 187.
            if (Player.GetInstance() != null && Player.GetInstance().mHeroData.mSkill != null && Player.GetInstance().mHeroData.mSkill.mSkillType == SkillType.Thrifty)
            {
                cost = (int)(cost * 0.75f);
            }

            // Stores the discounted cost, which OKNPCChoice deducts, so the player pays the price
            // that is shown.
            mNPCOptions[i].transform.Find("NPCChoiceBG").GetComponent <NPCChoice>().mCost = cost;
			mNPCOptions[i].transform.Find("ChoiceIcon").GetComponent <UISprite>().spriteName = spriteName;	
			// Every icon gets the same scale. The type-specific targetScale applies only to the
			// description label.
			mNPCOptions[i].transform.Find("ChoiceIcon").transform.localScale = new Vector3(100.0f,100.0f,1.0f);			
			name += "\n" + cost.ToString() + " Gold";
			
			// Offers priced above the player's gold are tinted red and disabled, while an exact
			// match stays buyable. Advice panels are not re-enabled by the else branch.
			if (cost > Player.GetInstance().gold)
            {
				mNPCOptions[i].transform.Find("ChoiceIcon").GetComponent <UISprite>().color = Color.red;
				mNPCOptions[i].transform.Find("NPCChoiceBG").GetComponent <NPCChoice>().collider.enabled = false;				
			}
			else if (mNPCData.mNPCType != NPCType.Advice)
            {
				mNPCOptions[i].transform.Find("ChoiceIcon").GetComponent <UISprite>().color = Color.white;
				mNPCOptions[i].transform.Find("NPCChoiceBG").GetComponent <NPCChoice>().collider.enabled = true;
			}
			
			mNPCOptions[i].transform.Find("ChoiceName").GetComponent <UILabel>().text = name;
			mNPCOptions[i].transform.Find("ChoiceText").GetComponent <UILabel>().text = description;
			mNPCOptions[i].transform.Find("ChoiceText").localScale = targetScale;
		}
	}
	
	/// <summary>
	/// Returns false as soon as any panel is marked selected, and true otherwise.
	/// </summary>
	public bool AllowSelect()
    {		
		for (int i = 0; i < mNPCOptions.Length; ++i)
        {			
			if (mNPCOptions[i].transform.Find("NPCChoiceBG").GetComponent <NPCChoice>().mbSelected == true)
				return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Unselects every panel that is currently marked selected.
	/// </summary>
	public void OverrideSelect()
    {
		for (int i = 0; i < mNPCOptions.Length; ++i)
        {
			if (mNPCOptions[i].transform.Find("NPCChoiceBG").GetComponent <NPCChoice>().mbSelected == true)
				mNPCOptions[i].transform.Find("NPCChoiceBG").GetComponent <NPCChoice>().UnSelect();
		}
	}
	
	/// <summary>
	/// Zero-argument entry point that closes the window and unpauses the grid.
	/// </summary>
	public void CancelNPCWindow()
    {
		CancelNPCWindow(true);
	}
	
	/// <summary>
	/// Hides the window and optionally unpauses the grid. It also swaps the map back to the player
	/// marker and sets the next battle 4–7 turns away (Range excludes 8). Unless the player is
	/// leaving for a dungeon, it strips the marker's tweens and resets its position.
	/// </summary>
	void CancelNPCWindow(bool inbUnpause, bool inbFromDungeon = false)
    {	
		gameObject.SetActive(false);
		
		if (inbUnpause)
			Grid.GetInstance().Pause(false);		
		
		InGameUIController.GetInstance().mMapPlayerGroup.SetActive(true);
		InGameUIController.GetInstance().mNPCMapGroup.SetActive(false);
        Player.GetInstance().mTurnsToBattle = UnityEngine.Random.Range(4,8);

		if (!inbFromDungeon)
        {		
			// DestroyImmediate is needed because Destroy only removes the component at frame end,
			// so GetComponent would keep finding it and this loop would not end. The loop removes
			// every iTween on the marker, so the slide started in InitializeNPC cannot move it
			// after the reset.
			while (InGameUIController.GetInstance().mMapPlayerGroup.GetComponent <iTween>() != null)
				DestroyImmediate(InGameUIController.GetInstance().mMapPlayerGroup.GetComponent <iTween>());
			
			InGameUIController.GetInstance().ResetPlayerMapPosition();
		}
	}
	
	/// <summary>
	/// Applies the first selected panel, deducts its cost and saves once; with nothing selected it
	/// only closes. Gambler closes without unpausing, because PlayGambleResult handles the pause. A
	/// taken Dungeon choice skips the marker reset.
	/// </summary>
	public void OKNPCChoice()
    {
		bool enablePause = true;
		
		NPCChoice choice = null;
		
		for (int i = 0; i < mNPCOptions.Length; ++i)
        {			
			if (mNPCOptions[i].transform.Find("NPCChoiceBG").GetComponent <NPCChoice>().mbSelected == true)
            {
				choice = mNPCOptions[i].transform.Find("NPCChoiceBG").GetComponent <NPCChoice>();
				break;
			}
		}
		
		//if nothing is selected then just exit, otherwise decide based on what type of NPC we are
		if (choice != null)
        {
			Player player = Player.GetInstance();
			
			switch (mNPCData.mNPCType)
            {
				case NPCType.Shop:
				case NPCType.ItemShop:
					Item item = ItemManager.GetInstance().GetUseableItemForUID(choice.mChoiceParameter);
					
                    if (item == null)
                        item = ItemManager.GetInstance().GetEquipItemForUID(choice.mChoiceParameter);
			
					player.gold -= choice.mCost;
					
					// Item type 0 fills the player's item slot, and any other type fills the
					// equipment slot.
					if ((int)item.mItemType == 0)
						player.itemID = item.mUID;
					else
						player.equipmentID = item.mUID;
					
					player.mScore.numItemsBought++;	
		            SerializeManager.GetInstance().profile.EvaluateQuest(QuestType.BuyItems, new string[]{player.mScore.numItemsBought.ToString()});					
					break;
					
				case NPCType.EquipShop:
					Item equipItem = ItemManager.GetInstance().GetEquipItemForUID(choice.mChoiceParameter);
					player.gold -= choice.mCost;
					player.equipmentID = equipItem.mUID;
					player.mScore.numItemsBought++;
		            SerializeManager.GetInstance().profile.EvaluateQuest(QuestType.BuyItems, new string[]{player.mScore.numItemsBought.ToString()});							
					break;
				
				case NPCType.Location:
					// Switches the environment through the EnvironmentGroup object, clears the
					// boss flag and places the player at x = -250.
					int location = int.Parse(choice.mChoiceParameter);				
					
					GameObject.Find("EnvironmentGroup").GetComponent <EnvironmentUIController>().SetEnvironment((EnvironmentType)location);
					
					Vector3 startPosition = InGameUIController.GetInstance().mMapPlayerGroup.transform.localPosition;
					startPosition.x = -250.0f;
					
					InGameUIController.GetInstance().mbCreatedBoss = false;
					
					InGameUIController.GetInstance().CurrentPlayerPosition = startPosition.x;
					player.gold -= choice.mCost;
					break;
					
				case NPCType.Dungeon:
					int dungeonLevel = int.Parse(choice.mChoiceParameter);
					
					// The dungeon level is the panel index, 0–2.
					InGameUIController.GetInstance().ActivateDungeon(null, dungeonLevel);
					player.gold -= choice.mCost;
					break;
					
				case NPCType.StarblockShop:
					player.gold -= choice.mCost;
					Player.GetInstance().AddStarBlock();
					break;

				case NPCType.TileSorter:
					int sortParameter = int.Parse(choice.mChoiceParameter);
					
					// Index 0 shuffles the tiles, and indices 1 and 2 both call ClearBoard.
					if (sortParameter == 0)
						Grid.GetInstance().ShuffleTiles();
					else if (sortParameter == 1)
						Grid.GetInstance().ClearBoard();
					else if (sortParameter == 2)
						Grid.GetInstance().ClearBoard();
						
					player.gold -= choice.mCost;
					break;
				
				case NPCType.Gambler:
					enablePause = false;
					
					int gambleTypeInt = int.Parse(choice.mChoiceParameter);
					// A roll below 0.5 wins. The same roll also picks the branch inside each
					// wager.
					float randomValue = Random.Range(0.0f, 1.0f);
					bool bGambleWin = false;
					string gambleResultString = string.Empty;
					
					if (randomValue < 0.5f)
						bGambleWin = true;
				
					if (gambleTypeInt == 0)
                    {
						if (randomValue < 0.5f)
                        {
							// A win adds half the starblocks rounded down, with a minimum of 1, so
							// 7 gives +3 and 1 gives +1. A loss removes half rounded down, so 7
							// loses 3 and 1 loses 0.
							int gainAmount = SerializeManager.GetInstance().profile.starBlocks/2;
							
							if (gainAmount < 1)
								gainAmount = 1;
							
							gambleResultString = "+" + gainAmount.ToString();
							SerializeManager.GetInstance().profile.starBlocks += gainAmount;
						}
						else
                        {			
							gambleResultString = "-" + (SerializeManager.GetInstance().profile.starBlocks/2).ToString();
							SerializeManager.GetInstance().profile.starBlocks -= SerializeManager.GetInstance().profile.starBlocks/2;
						}
						
						gambleResultString += " Starblocks";
					}
                    else if (gambleTypeInt == 1)
                    {
						if (randomValue < 0.5f)
                        {
							int gainAmount = Player.GetInstance().gold/2;
							
							if (gainAmount < 1)
								gainAmount = 1;
							
							gambleResultString = "+" + gainAmount.ToString();
							Player.GetInstance().gold += gainAmount;
						}
						else
                        {					
							// Loss halves the gold left after the fee, computed before the fee is
							// taken at the end. With 500 gold and a cost of 100, the player loses
							// 200 and then pays 100, leaving 200. A win at 500 adds 250, then the
							// fee leaves 650.
							gambleResultString = "-" + ((Player.GetInstance().gold - choice.mCost)/2).ToString();
							Player.GetInstance().gold -= (Player.GetInstance().gold - choice.mCost)/2;
						}		

						gambleResultString += " Gold";
					}
                    else if (gambleTypeInt == 2)
                    {
						if (randomValue < 0.5f)
                        {
							int gainAmount = Player.GetInstance().mExperience/2;
							
							if (gainAmount < 1)
								gainAmount = 1;
							
							gambleResultString = "+" + gainAmount.ToString();
							Player.GetInstance().AddExperience(gainAmount);
						}
						else
                        {						
							gambleResultString = "-" + (Player.GetInstance().mExperience/2).ToString();
							// Loss passes a negative amount of half the experience, truncated
							// toward zero, to AddExperience.
							Player.GetInstance().AddExperience(-Player.GetInstance().mExperience/2);
						}				
						
						gambleResultString += " Experience";
					}
					
					// The banner is shown before the fee is deducted below.
					PlayGambleResult(bGambleWin, gambleResultString);
					
					player.gold -= choice.mCost;
					break;
					
				case NPCType.QuestReplacer:
					int questIndex = int.Parse(choice.mChoiceParameter);
					SerializeManager profile = SerializeManager.GetInstance();
					profile.profile.ReplaceQuest(questIndex);
					player.gold -= choice.mCost;
					break;
					
				case NPCType.BuffShop:
					// Parses "STAT_power_time". STR, VIT and AGI set their matching modifier, and
					// INT sets mMAGmod; the buff lasts the parsed number of turns.
					string[] buffParse = choice.mChoiceParameter.Split(new char[] {'_'});
					int powerMod = int.Parse(buffParse[1]);
					int buffTime = int.Parse(buffParse[2]);
					
					StatusEffect buff = new StatusEffect();							
					buff.mTurns = buffTime;
					
					if (buffParse[0].Equals("STR"))
						buff.mSTRmod = powerMod;
					else if (buffParse[0].Equals("VIT"))
						buff.mVITmod = powerMod;
					else if (buffParse[0].Equals("AGI"))
						buff.mAGImod = powerMod;
					else if (buffParse[0].Equals("INT"))
						buff.mMAGmod = powerMod;
					
					Player.GetInstance().AddStatusEffect(buff);
					
					player.gold -= choice.mCost;
					break;
			}
			// A single profile save covers whichever choice was applied.
			SerializeManager.GetInstance().SaveProfile();
		}
		
		// Disarms OK until the next Initialize re-enables it.
		mOKButton.transform.Find("OKOptionsBG").collider.enabled = false;
		
		// The from-dungeon flag is true only when a dungeon option was actually taken.
		CancelNPCWindow(enablePause, mNPCData.mNPCType == NPCType.Dungeon && choice != null);
	}
	
	/// <summary>
	/// Sets the banner's colour and text for the outcome, then places it at x = -1000. It slides to
	/// 0 over 1 s, waits 1.25 s, then leaves to 1000 over 0.5 s, and iTween calls FinishGamble on
	/// this object when that last move ends. The grid is unpaused here unless the level-up dialogue
	/// is showing.
	/// </summary>
	void PlayGambleResult(bool inSuccess, string inbResultString)
    {
		mGambleGroup.SetActive(true);
		mGambleGroup.transform.localPosition = new Vector3(-1000.0f, 0.0f, -800.0f);
		
		if (inSuccess)
        {
			mGambleGroup.transform.Find("GambleResult").GetComponent <UILabel>().color = Color.green;
			mGambleGroup.transform.Find("GambleResult").GetComponent <UILabel>().text = "SUCCESS!";
		}
		else
        {
			mGambleGroup.transform.Find("GambleResult").GetComponent <UILabel>().color = Color.red;
			mGambleGroup.transform.Find("GambleResult").GetComponent <UILabel>().text = "FAILURE...";
		}
		
		mGambleGroup.transform.Find("GambleText").GetComponent <UILabel>().text = inbResultString;
		
		iTween.MoveTo(mGambleGroup, iTween.Hash("x", 0.0f, "isLocal", true, "time", 1.0f, "EaseType", iTween.EaseType.easeOutCirc));
		iTween.MoveTo(mGambleGroup, iTween.Hash("x", 1000.0f, "isLocal", true, "time", 0.5f, "delay", 1.25f, "EaseType", iTween.EaseType.easeInCirc, "OnComplete", "FinishGamble", "OnCompleteTarget", gameObject));
		
		if (Grid.GetInstance().mLevelUpDialogue.activeSelf == false)
			Grid.GetInstance().Pause(false);		
	}
	
	/// <summary>
	/// Fixed-slot shortcut that shows NPC 0; NPC1 and NPC2 do the same for their slots.
	/// </summary>
	void NPC0()
    {
		mCurrentNPCIndex = 0;
		InitializeNPC(mNPCUIDs[mCurrentNPCIndex]);
	}
	
	void NPC1()
    {
		mCurrentNPCIndex = 1;
		InitializeNPC(mNPCUIDs[mCurrentNPCIndex]);
	}
	
	void NPC2()
    {
		mCurrentNPCIndex = 2;
		InitializeNPC(mNPCUIDs[mCurrentNPCIndex]);
	}

    /// <summary>
    /// inIndex must be 0–2, the range of mNPCUIDs, and it is stored before InitializeNPC reads it.
    /// </summary>
    public void SelectNPC(int inIndex)
    {
        mCurrentNPCIndex = inIndex;
        InitializeNPC(mNPCUIDs[mCurrentNPCIndex]);
    }
}
