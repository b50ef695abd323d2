/*
 * Runs the end-of-run screen. On enable it pauses the grid, slides the panel in and fades the
 * backdrop, and when the slide ends it shows page 0. The buttons move through pages 0 to 4 (death,
 * regions, treasure, kills, NPCs met). Each page sets the player pose and queues a caption that
 * Update types out one character at a time. The region, treasure and kill pages build their icon
 * grids only once, tracked in mbGenerated. Any index outside 0 to 4, reached by paging forward or
 * through SkipButton, opens the score tally and registers the final buttons with the controller
 * manager.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameOverController : MonoBehaviour
{
    const string kGooglePlayerLeaderBoardID = "LEADERBOARD_ID_PLACEHOLDER";

    /// <summary>
    /// Seconds between typed characters. At 60 fps a frame lasts about 0.0167 s, which already
    /// exceeds this value, so Update adds one character per frame.
    /// </summary>
    const float kMaxDialogueTimer = 0.01f;
    public GameObject mNewHighscoreMessage;
    public GameObject mGameOverMessage;
    public GameObject mGameOverMoveGroup;
    public GameObject mGameOverBackground;
    public GameObject mScoreTallyGroup;
    public GameObject mButtonMoveGroup;
    public GameObject mTotalText;
    public GameObject mKillsText;
    public GameObject mTreasureText;
    public GameObject mStagesText;
    public GameObject mTilesText;
    public GameObject mGameOverText;
    public GameObject mPageExtrasGroup;
    /// <summary>
    /// Typewriter state: mNextDialogue holds the full caption, mCurrentDialogueIndex the next
    /// character to append, and mCurrentDialogueTimer the wait before it.
    /// </summary>
    private int mCurrentDialogueIndex = 0;
    private float mCurrentDialogueTimer = 0.0f;

    private string mNextDialogue = string.Empty;

    public GameObject[] mPageGroups;
    private int mCurrentPageIndex = 0;
    public GameObject mPlayerSprite;
    public GameObject mSkipButton;
    public GameObject mLeftButton;
    public GameObject mRightButton;
    private bool mbHighScore = false;
    /// <summary>
    /// One flag per page, appended in OnEnable. The region, treasure and kill pages set their flag
    /// after building their icon grid and check it before building again.
    /// </summary>
    public List<bool> mbGenerated = new List<bool>();

    void OnEnable()
    {
        // Cleared first so that no caption from an earlier showing stays visible while the panel
        // slides in.
        mGameOverText.GetComponent<UILabel>().text = string.Empty;

        // Evaluated once here. The result only decides whether the tally shows the new-highscore
        // banner.
        mbHighScore = SerializeManager.GetInstance().EvaluateHighScore(Player.GetInstance().mScore);

        mCurrentPageIndex = 0;
        mLeftButton.SetActive(false);

        if (Grid.GetInstance() != null)
        {
           Grid.GetInstance().Pause(true);
        }

        // The panel starts 700 units above and tweens to y = 0 in 0.5 s. iTween then calls
        // ShowCurrentPage on this object by name, so that method must keep its name.
        mGameOverMoveGroup.transform.localPosition = new Vector3(0.0f, 700.0f, 0.0f);

        iTween.MoveTo(mGameOverMoveGroup,
                      iTween.Hash("y", 0.0f,
                                  "time", 0.5f, 
                                  "isLocal", true,
                                  "OnCompleteTarget", gameObject,
                                  "OnComplete", "ShowCurrentPage"));

        TweenColor tweenComponent = mGameOverBackground.GetComponent<TweenColor>();

        if (tweenComponent == null)
        {
            tweenComponent = mGameOverBackground.AddComponent<TweenColor>();
        }

        tweenComponent.duration = 0.5f;

        // The backdrop fades from nearly transparent white to half-transparent white. The sprite
        // alpha is set to the tween's starting value before the tween is enabled and reset.
        Color tempColor = Color.white;
        tempColor.a = 0.001f;
        tweenComponent.from = tempColor;
        tempColor = Color.white;
        tempColor.a = 0.5f;
        tweenComponent.to = tempColor;
        mGameOverBackground.GetComponent<UISprite>().alpha = 0.001f;

        tweenComponent.enabled = true;
        tweenComponent.Reset();

        // The button group is parked below the screen and hidden until StartTally tweens it up to
        // y = 0.
        mButtonMoveGroup.transform.localPosition = new Vector3(0.0f, -400.0f, -300.0f);
        mButtonMoveGroup.SetActive(false);

        mScoreTallyGroup.SetActive(false);

        HeroData playerHeroData = Player.GetInstance().mHeroData;

        // The hero's atlas is looked up as its texture name plus "a". If nothing loads, the sprite
        // keeps the atlas it already has.
        if (Resources.Load(playerHeroData.mTextureName + "a") != null)
        {
            mPlayerSprite.GetComponent<UISprite>().atlas = (Resources.Load(playerHeroData.mTextureName + "a") as GameObject).GetComponent<UIAtlas>();
        }

        for (int index = 0; index < mPageGroups.Length; index++)
        {
            mPageGroups[index].SetActive(false);
            mbGenerated.Add(false);
        }
    }

    void Update()
    {
        // Appends one character whenever the timer drops below zero. QueueDialogue zeroes the
        // timer, so the first character appears on the next frame, and a 40-character caption at
        // 60 fps finishes in about 40 frames.
        if (mCurrentDialogueIndex < mNextDialogue.Length)
        {
            mCurrentDialogueTimer -= Time.deltaTime;

            if (mCurrentDialogueTimer < 0.0f)
            {
                mCurrentDialogueTimer = kMaxDialogueTimer;
                mGameOverText.GetComponent<UILabel>().text += mNextDialogue[mCurrentDialogueIndex];
                mCurrentDialogueIndex++;
            }
        }
    }

    void QueueDialogue(string inDialogue)
    {
        // Resets the index, the timer and the label, so a new caption replaces any caption still
        // being typed and starts from its first character.
        mCurrentDialogueIndex = 0;
        mCurrentDialogueTimer = 0.0f;
        mNextDialogue = inDialogue;
        mGameOverText.GetComponent<UILabel>().text = string.Empty;
    }

    /// <summary>
    /// There is no upper bound here. Stepping past page 4 lands in the switch's default case, which
    /// opens the tally.
    /// </summary>
    public void NextButton()
    {
        mCurrentPageIndex++;
        ShowCurrentPage();
        mLeftButton.SetActive(true);
    }

    public void BackButton()
    {
        // The guard keeps the index at 0 or above, and the back button hides itself on the first
        // page.
        if (mCurrentPageIndex > 0)
        {
            mCurrentPageIndex--;
            ShowCurrentPage();

            if (mCurrentPageIndex == 0)
            {
                mLeftButton.SetActive(false);
            }
        }
    }

    void ShowCurrentPage()
    {
        // Hides every page and the player sprite, shows the page at mCurrentPageIndex when it is
        // in range, then fills that page by index. Each caption key is "GAMEOVER_TEXT_" plus the
        // page number, so the treasure page reads GAMEOVER_TEXT_2.
        Score currentScore = Player.GetInstance().mScore;
        HeroData currentPlayerData = Player.GetInstance().mHeroData;

        for (int index = 0; index < mPageGroups.Length; index++)
        {
            mPageGroups[index].SetActive(false);
        }

        mPlayerSprite.transform.parent.gameObject.SetActive(false);

        if (mCurrentPageIndex >= 0
            && mCurrentPageIndex < mPageGroups.Length)
        {
            mPageGroups[mCurrentPageIndex].SetActive(true);
        }

        LocalizationManager localizationManager = LocalizationManager.GetInstance();

        switch (mCurrentPageIndex)
        {
            case 0:
                {
                    QueueDialogue(localizationManager.GetStringForKey("GAMEOVER_TEXT_" + mCurrentPageIndex.ToString()));

                    mPlayerSprite.transform.parent.gameObject.SetActive(true);
                    mPlayerSprite.GetComponent<UISprite>().spriteName = currentPlayerData.mTextureName
                                                                        + "damage";

                    // The death panel is filled only when an enemy is recorded, and it is refilled
                    // on every visit. Bosses show their head sprite from an atlas named after the
                    // enemy texture plus "a", while other enemies use their texture name on the
                    // sprite's current atlas.
                    if (Enemy.GetInstance().mEnemyData != null)
                    {
	                    GameObject deathMessageObject = mPageGroups[mCurrentPageIndex].transform.Find("DeathMessage").gameObject;
	                    GameObject monsterScaleObject = mPageGroups[mCurrentPageIndex].transform.Find("MonsterScale").GetChild(0).gameObject;
	
	                    if (Enemy.GetInstance().mbIsBoss)
	                    {
	                        string bossHeadTexture = Enemy.GetInstance().mEnemyData.mTextureName + "Head";
	
	                        monsterScaleObject.GetComponent<UISprite>().atlas = (UnityEngine.Resources.Load(Enemy.GetInstance().mEnemyData.mTextureName + "a") as GameObject).GetComponent<UIAtlas>();
	                        monsterScaleObject.GetComponent<UISprite>().spriteName = bossHeadTexture;
	                    }
	                    else
	                    {
	                        monsterScaleObject.GetComponent<UISprite>().spriteName = Enemy.GetInstance().mEnemyData.mTextureName;
	                    }

	                    // The localized template takes three arguments in order: a random
	                    // death-list entry, the generated adjective and the enemy name.
	                    string deathMessage = localizationManager.GetStringForKey("GAMEOVERDEATH_TEXT");
	                    
	                    deathMessage = string.Format(deathMessage, RegionManager.GetInstance().mDeathlist[Random.Range(0, RegionManager.GetInstance().mDeathlist.Count)], 
	                                                 Enemy.GetInstance().mGeneratedEnemyData.mAdjective, 
	                                                 Enemy.GetInstance().mEnemyData.mName);
	
	                    GameObject gameOverMessage = mPageGroups[mCurrentPageIndex].transform.Find("DeathMessage").gameObject;
	                    gameOverMessage.GetComponent<UILabel>().text = deathMessage;
                    }
                }
                break;
            case 1:
                {
                    QueueDialogue(localizationManager.GetStringForKey("GAMEOVER_TEXT_" + mCurrentPageIndex.ToString()));
                    mPlayerSprite.transform.parent.gameObject.SetActive(true);
                    mPlayerSprite.GetComponent<UISprite>().spriteName = currentPlayerData.mTextureName
                                                                        + "walk1";

                    // The scene's template becomes the first thumbnail, and each further region
                    // gets a clone under the same parent. UIGrid then repositions them all in
                    // order.
                    if (mbGenerated[mCurrentPageIndex] == false)
                    {
                        mbGenerated[mCurrentPageIndex] = true;

                        GameObject regionThumbnailPrefab = mPageGroups[mCurrentPageIndex].transform.Find("RegionThumbScale").Find("RegionThumb").gameObject;
                        Vector3 regionThumbReferencePosition = regionThumbnailPrefab.transform.localPosition;

                        for (int regionIndex = 0; regionIndex < currentScore.regionsReached.Count; regionIndex++)
                        {
                            GameObject currentObject = regionThumbnailPrefab;

                            if (regionIndex > 0)
                            {
                                currentObject = Instantiate(regionThumbnailPrefab) as GameObject;
                                currentObject.transform.parent = regionThumbnailPrefab.transform.parent;
                            }

                            currentObject.GetComponent<UISprite>().spriteName = EnvironmentUIController.GetEnvironmentNameForType((EnvironmentType)currentScore.regionsReached[regionIndex]);
                            // The position is zeroed because the UIGrid layout decides where each
                            // thumbnail finally sits.
                            currentObject.transform.localPosition = new Vector3(0, 0, 0);
                            currentObject.GetComponent<UISprite>().MakePixelPerfect();
                        }

                        regionThumbnailPrefab.transform.parent.GetComponent<UIGrid>().repositionNow = true;

                        GameObject regionScore = mPageGroups[mCurrentPageIndex].transform.Find("Score").gameObject;
                        string scoreRegions = localizationManager.GetStringForKey("REGIONSCORE_TEXT");
                        // The first region reached earns no bonus, so 4 regions show 3 ×
                        // kRegionScoreModifier.
                        scoreRegions = string.Format(scoreRegions, (Player.GetInstance().mScore.regionsReached.Count - 1) * Player.kRegionScoreModifier);
                        regionScore.GetComponent<UILabel>().text = scoreRegions;
                    }
                }
                break;
            case 2:
                {
                    QueueDialogue(localizationManager.GetStringForKey("GAMEOVER_TEXT_" + mCurrentPageIndex.ToString()));
                    mPlayerSprite.transform.parent.gameObject.SetActive(true);
                    mPlayerSprite.GetComponent<UISprite>().spriteName = currentPlayerData.mTextureName
                                                                        + "magic";

                    if (mbGenerated[mCurrentPageIndex] == false)
                    {
                        mbGenerated[mCurrentPageIndex] = true;

                        GameObject itemIconPrefab = mPageGroups[mCurrentPageIndex].transform.Find("ItemGrid").Find("ItemPrefab").gameObject;
                        GameObject goldIconPrefab = mPageGroups[mCurrentPageIndex].transform.Find("CoinGrid").Find("CoinPrefab").gameObject;
                        Vector3 itemIconReferencePosition = itemIconPrefab.transform.localPosition;

                        // With no items the template is hidden. Otherwise the template itself
                        // shows the first item.
                        if (currentScore.collectedItems.Count == 0)
                        {
                            itemIconPrefab.SetActive(false);
                        }

                        for (int itemIndex = 0; itemIndex < currentScore.collectedItems.Count; itemIndex++)
                        {
                            // Caps the grid at 16 icons, indices 0 through 15.
                            if (itemIndex > 15)
                                break;

                            GameObject currentObject = itemIconPrefab;

                            if (itemIndex > 0)
                            {
                                currentObject = Instantiate(itemIconPrefab) as GameObject;
                                currentObject.transform.parent = itemIconPrefab.transform.parent;
                            }

                            string textureName = ItemManager.GetInstance().GetItemForUID(currentScore.collectedItems[itemIndex]).mTextureName;

                            currentObject.GetComponent<UISprite>().spriteName = textureName;
                            currentObject.GetComponent<UISprite>().MakePixelPerfect();
                        }

                        itemIconPrefab.transform.parent.GetComponent<UIGrid>().repositionNow = true;

                        Vector3 goldIconReferencePosition = goldIconPrefab.transform.localPosition;

                        // One coin icon per 100 gold, truncated. For example, 250 gold gives 2
                        // coins, and 50 gives 0, which is raised to 1. With 0 gold the template is
                        // hidden and no coin is drawn.
                        int numCoins = currentScore.goldReceived / 100;

                        if (currentScore.goldReceived == 0)
                        {
                            goldIconPrefab.SetActive(false);
                        }

                        else if (numCoins == 0)
                        {
                            numCoins = 1;
                        }

                        for (int itemIndex = 0; itemIndex < numCoins; itemIndex++)
                        {
                            if (itemIndex > 15)
                                break;

                            GameObject currentObject = goldIconPrefab;

                            if (itemIndex > 0)
                            {
                                currentObject = Instantiate(goldIconPrefab) as GameObject;
                                currentObject.transform.parent = goldIconPrefab.transform.parent;
                                currentObject.transform.localPosition = new Vector3(0, 0, -100);
                            }

                            currentObject.GetComponent<UISprite>().MakePixelPerfect();
                        }

                        goldIconPrefab.transform.parent.GetComponent<UIGrid>().repositionNow = true;

                        GameObject collectionScore = mPageGroups[mCurrentPageIndex].transform.Find("Score").gameObject;
                        string scoreCollect = localizationManager.GetStringForKey("TREASURESCORE_TEXT");
                        // The treasure score counts each received item as 100 points on top of
                        // goldScore.
                        scoreCollect = string.Format(scoreCollect, Player.GetInstance().mScore.goldScore + (Player.GetInstance().mScore.numItemsReceived * 100));
                        collectionScore.GetComponent<UILabel>().text = scoreCollect;
                    }
                }
                break;
            case 3:
                {
                    QueueDialogue(localizationManager.GetStringForKey("GAMEOVER_TEXT_" + mCurrentPageIndex.ToString()));
                    mPlayerSprite.transform.parent.gameObject.SetActive(true);
                    mPlayerSprite.GetComponent<UISprite>().spriteName = currentPlayerData.mTextureName
                                                                        + "attack0";

                    if (mbGenerated[mCurrentPageIndex] == false)
                    {
                        mbGenerated[mCurrentPageIndex] = true;

                        GameObject monsterIconPrefab = mPageGroups[mCurrentPageIndex].transform.Find("MonsterGrid").Find("MonsterPrefab").gameObject;
                        Vector3 monsterIconReferencePosition = monsterIconPrefab.transform.localPosition;

                        if (currentScore.defeatedMonsters.Count == 0)
                        {
                            monsterIconPrefab.SetActive(false);
                        }

                        for (int itemIndex = 0; itemIndex < currentScore.defeatedMonsters.Count; itemIndex++)
                        {
                            // Caps the grid at 31 icons, indices 0 through 30.
                            if (itemIndex > 30)
                                break;

                            GameObject currentObject = monsterIconPrefab;

                            if (itemIndex > 0)
                            {
                                currentObject = Instantiate(monsterIconPrefab) as GameObject;
                                currentObject.transform.parent = monsterIconPrefab.transform.parent;
                                currentObject.transform.localPosition = new Vector3(0, 0, -100);
                            }

                            // Each defeated-monster UID is resolved to its enemy data to get the
                            // texture name.
                            EnemyData currentEnemy = EnemyManager.GetInstance().GetEnemyDataForUID(currentScore.defeatedMonsters[itemIndex]);
                            string monsterName = currentEnemy.mTextureName;

                            currentObject.GetComponent<UISprite>().spriteName = monsterName;
                            currentObject.GetComponent<UISprite>().MakePixelPerfect();
                        }

                        monsterIconPrefab.transform.parent.GetComponent<UIGrid>().repositionNow = true;

                        GameObject killScore = mPageGroups[mCurrentPageIndex].transform.Find("Score").gameObject;
                        string scoreKill = localizationManager.GetStringForKey("KILLSCORE_TEXT");
                        scoreKill = string.Format(scoreKill, Player.GetInstance().mScore.killScore);
                        killScore.GetComponent<UILabel>().text = scoreKill;
                    }
                }
                break;
            case 4:
                {
                    QueueDialogue(localizationManager.GetStringForKey("GAMEOVER_TEXT_" + mCurrentPageIndex.ToString()));
                    mPlayerSprite.transform.parent.gameObject.SetActive(true);
                    mPlayerSprite.GetComponent<UISprite>().spriteName = currentPlayerData.mTextureName
                                                                        + "stand0";

                    mbGenerated[mCurrentPageIndex] = true;

                    // The first child of NPCGroup serves as the template, with clones added for
                    // each further NPC met, up to 31 icons.
                    GameObject npcIconPrefab = mPageGroups[mCurrentPageIndex].transform.Find("NPCScale").Find("NPCGroup").GetChild(0).gameObject;
                    Vector3 npcIconReferencePosition = npcIconPrefab.transform.localPosition;

                    for (int itemIndex = 0; itemIndex < currentScore.metNPCS.Count; itemIndex++)
                    {
                        if (itemIndex > 30)
                            break;

                        GameObject currentObject = npcIconPrefab;

                        if (itemIndex > 0)
                        {
                            currentObject = Instantiate(npcIconPrefab) as GameObject;
                            currentObject.transform.parent = npcIconPrefab.transform.parent;
                            currentObject.transform.localPosition = new Vector3(0, 0, -100);
                        }

                        NPCData currentNPC = NPCManager.GetInstance().GetNPCFromUID(currentScore.metNPCS[itemIndex]);
                        string npcName = currentNPC.mTextureName;

                        currentObject.GetComponent<UISprite>().spriteName = npcName;
                        currentObject.GetComponent<UISprite>().MakePixelPerfect();
                    }

                    npcIconPrefab.transform.parent.GetComponent<UIGrid>().repositionNow = true;

                    // The template is hidden after layout only when no NPC was met. Otherwise it
                    // shows the first NPC.
                    if (currentScore.metNPCS.Count == 0)
                        npcIconPrefab.SetActive(false);
                }
                break;
            default:
                {
                    // Any index outside 0 to 4, including the 5 set by SkipButton, ends paging and
                    // opens the tally.
                    StartTally();
                }
                break;
        }

        // Resizes the player sprite to the pixel size of the sprite name just chosen for this
        // page.
        mPlayerSprite.GetComponent<UISprite>().MakePixelPerfect();
    }

    /// <summary>
    /// The tally counts as showing once StartTally has activated its group.
    /// </summary>
    public bool ShowingTally()
    {
        return mScoreTallyGroup.activeSelf;
    }

    void StartTally()
    {
        // Hides the paging extras and the skip button, then shows the tally and slides the button
        // group up to y = 0 in 0.5 s.
        mPageExtrasGroup.SetActive(false);
        mSkipButton.SetActive(false);
        mScoreTallyGroup.SetActive(true);
        mButtonMoveGroup.SetActive(true);

        iTween.MoveTo(mButtonMoveGroup,
                      iTween.Hash("y", 0.0f,
                                  "time", 0.5f,
                                  "isLocal", true));
        Score scoreRef = Player.GetInstance().mScore;

        mKillsText.GetComponent<UILabel>().text = "+" + scoreRef.killScore.ToString();
        mStagesText.GetComponent<UILabel>().text = "+" + ((scoreRef.regionsReached.Count - 1) * Player.kRegionScoreModifier).ToString();
        mTreasureText.GetComponent<UILabel>().text = "+" + (scoreRef.teasureScore + scoreRef.goldScore).ToString();

        // Tiles receive whatever part of the total is not explained by kills, stages and treasure.
        // For example, a total of 5000 with 1200 from kills, 1000 from stages and 800 from
        // treasure leaves 2000.
        int remainderScore = scoreRef.score - (scoreRef.killScore + ((scoreRef.regionsReached.Count - 1) * Player.kRegionScoreModifier) + (scoreRef.teasureScore + scoreRef.goldScore));

        mTilesText.GetComponent<UILabel>().text = "+" + remainderScore.ToString();

        mTotalText.GetComponent<UILabel>().text = scoreRef.score.ToString();
        
        mNewHighscoreMessage.SetActive(mbHighScore);

        // The button list is rebuilt from scratch on each tally. GameObject.Find only returns
        // active objects, so each named button must be active at this point, or GetComponent is
        // called on null and throws.
        ControllerManager controllerManager = ControllerManager.GetInstance();
        controllerManager.mSceneInteractables.mGameOverScreenButtons = new List<UIButtonScale>();
        controllerManager.mSceneInteractables.mGameOverScreenButtons.Add(GameObject.Find("RetryButton").GetComponent<UIButtonScale>());
        controllerManager.mSceneInteractables.mGameOverScreenButtons.Add(GameObject.Find("TwitterButton").GetComponent<UIButtonScale>());
        controllerManager.mSceneInteractables.mGameOverScreenButtons.Add(GameObject.Find("FacebookButton").GetComponent<UIButtonScale>());
        controllerManager.mSceneInteractables.mGameOverScreenButtons.Add(GameObject.Find("TitleButton").GetComponent<UIButtonScale>());
    }

    /// <summary>
    /// Loads the title scene, removes the SaveGame key and saves PlayerPrefs at once so the removal
    /// persists.
    /// </summary>
    void ToTitle()
    {
        Application.LoadLevel("TitleScreen");
        
        PlayerPrefs.DeleteKey("SaveGame");
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Deactivates this screen, then reloads the main game scene and removes the SaveGame key the
    /// same way ToTitle does.
    /// </summary>
    void ResetGame()
    {
        //Reset all the state!!!
        gameObject.SetActive(false);
        Application.LoadLevel("MainGame");
        
        PlayerPrefs.DeleteKey("SaveGame");
        PlayerPrefs.Save();
    }

    void OnTwitterButton()
    {
    }

    void OnFacebookButton()
    {
        Application.OpenURL("http://social.example/game-page");
    }

    /// <summary>
    /// Jumps straight to index 5, which has no page case, so the tally opens.
    /// </summary>
    public void SkipButton()
    {
        mCurrentPageIndex = 5;
        ShowCurrentPage();
    }
}
