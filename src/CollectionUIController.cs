/*
 * Runs a collection browser panel for characters, NPCs, bosses, monsters, equipment, items and
 * audio. OnEnable slides the panel in, fades the background, registers Close as the cancel handler
 * and shows the first character. A tab index passes through UpdateTypeButton to a per-type
 * handler, which sets mCollectionType and calls SetListForType to tint the tabs and reset mIndex.
 * NextButton and BackButton wrap mIndex within the current list and redraw through
 * SetScreenForIndex, which reads unlock state from the saved profile. Close reverses the slide and
 * fade, and FinishClose deactivates the object once the slide ends.
 */
using UnityEngine;

public class CollectionUIController : MonoBehaviour
{
	/// <summary>
	/// Tab buttons matched by position to the integer value of CollectionType: SetListForType greys
	/// the element at that position, so the array order has to follow the enum order.
	/// </summary>
	public GameObject[] mCollectionButtons = new GameObject[6];
	public GameObject mMonstersAtlas;
	public GameObject mItemsAtlas;
	public GameObject mNPCAtlas;
	public GameObject mCharacterAtlas;
	/// <summary>
	/// Shows the current entry. Its atlas is swapped per type, and its alpha drops to 0 while the
	/// entry is locked.
	/// </summary>
	public GameObject mObject;
	public GameObject mName;
	public GameObject mDescription;
	public GameObject mCountLabel;
	public GameObject mLockedLabel;
	public GameObject mObjectLabel;
	/// <summary>
	/// Slid vertically: it starts at local y 700 when opening, rests at 0, and leaves toward -700
	/// when closing.
	/// </summary>
	public GameObject mMoveGroup;
	public GameObject mBackground;
	/// <summary>
	/// SetScreenForIndex shows exactly one of these two groups, and the audio group only for the
	/// Audio type.
	/// </summary>
	public GameObject mNormalGroup;
	public GameObject mAudioGroup;
	
	/// <summary>
	/// Position in the current type's list. It returns to 0 on each type change, and NextButton and
	/// BackButton wrap it within 0 to count - 1 of that list.
	/// </summary>
	public int mIndex;
	public CollectionType mCollectionType;
	
    // Use this for initialization
    void Start()
	{
        
    }

    /// <summary>
    /// Runs on every activation, so reopening the panel always starts back on the first character.
    /// </summary>
    void OnEnable()
    {
        AudioManager.GetInstance().PlaySE("MenuOpen");
        mCollectionType = CollectionType.Character;
        // SetListForType is called directly because CharacterButton returns early when the type is
        // already Character, which is the case here, and the screen would then not be redrawn.
        SetListForType();

        //fade in
        mMoveGroup.transform.localPosition = new Vector3(0, 700, 0);
        // The start position is set just before this, so every open slides from y 700 to 0 over
        // half a second, wherever the last close left the group.
        iTween.MoveTo(mMoveGroup, iTween.Hash("y", 0.0, "time", 0.5, "isLocal", true));

        TweenColor tc = mBackground.GetComponent<TweenColor>();
        // Reuses the tween component if one exists, so opening again and again doesn't pile up
        // components on the background.
        if (tc == null)
        {
            tc = mBackground.AddComponent<TweenColor>();
        }
        tc.duration = 0.5f;

        Color c = Color.white;
        c.a = 0.001f; //dont want to use 0 because i want colliders to turn off
        tc.from = c;
        c.a = 0.5f;
        tc.to = c;
        // The sprite's alpha is matched to the tween's start value, so the first frame of the fade
        // agrees with 'from'.
        mBackground.GetComponent<UICustomSlicedSprite>().alpha = 0.001f;
        tc.enabled = true;
        // Restarts the tween, so the fade plays from 'from' to 'to' on each open.
        tc.Reset();
        
        // The callback is passed as a string, so it has to keep matching the Close method's name.
        ControllerManager.GetInstance().mCancelTarget = gameObject;
        ControllerManager.GetInstance().mCancelCallBack = "Close";
    }

    // Update is called once per frame
    void Update()
	{
        
    }
    /// <summary>
    /// Mirrors OnEnable: the background fades from 0.5 to 0.001 while the panel slides down to y
    /// -700 over the same half second.
    /// </summary>
    void Close()
    {
        TweenColor tc = mBackground.GetComponent<TweenColor>();
        if (tc == null)
        {
            tc = mBackground.AddComponent<TweenColor>();
        }
        tc.duration = 0.5f;
        Color c = Color.white;
        c.a = 0.5f;
        tc.from = c;
        c.a = 0.001f; //dont want to use 0 because i want colliders to turn off
        tc.to = c;
        mBackground.GetComponent<UICustomSlicedSprite>().alpha = 0.5f;
        tc.enabled = true;
        tc.Reset();

        // Deactivation is left to FinishClose, which iTween calls by name on this object once the
        // slide has ended.
        iTween.MoveTo(mMoveGroup, iTween.Hash("y", -700.0, "time", 0.5, "isLocal", true, "OnCompleteTarget", gameObject, "OnComplete", "FinishClose"));

        AudioManager.GetInstance().PlaySE("MenuClose");
    }
    public void FinishClose()
    {
        // Deactivating the panel means the next activation runs OnEnable again, which resets the
        // type, index and animations.
        gameObject.SetActive(false);
    }
    /// <summary>
    /// Maps a tab index to a type: 0 Character, 1 NPC, 2 Boss, 3 Monster, 4 Equipment, 5 Item, 6
    /// Audio. Any other value is ignored.
    /// </summary>
    public void UpdateTypeButton(int inIndex)
    {
        switch (inIndex)
        {
            case 0:
                CharacterButton();
                break;
            case 1:
                NPCButton();
                break;
            case 2:
                BossButton();
                break;
            case 3:
                MonsterButton();
                break;
            case 4:
                EquipButton();
                break;
            case 5:
                ItemButton();
                break;
            case 6:
                AudioButton();
                break;
            default:
                break;
        }
    }
    void NPCButton()
    {
        // Every type handler returns early when its type is already shown, so pressing the active
        // tab keeps the current mIndex instead of jumping back to the first entry.
        if (mCollectionType == CollectionType.NPC)
            return;
        mCollectionType = CollectionType.NPC;
        SetListForType();
    }
    void ItemButton()
    {
        if (mCollectionType == CollectionType.Item)
            return;
        mCollectionType = CollectionType.Item;
        SetListForType();
    }
    void AudioButton()
    {
        if (mCollectionType == CollectionType.Audio)
            return;
        mCollectionType = CollectionType.Audio;
        SetListForType();
    }
    void MonsterButton()
    {
        if (mCollectionType == CollectionType.Monster)
            return;
        mCollectionType = CollectionType.Monster;
        SetListForType();
    }
    void CharacterButton()
    {
        if (mCollectionType == CollectionType.Character)
            return;
        mCollectionType = CollectionType.Character;
        SetListForType();
    }
    void BossButton()
    {
        if (mCollectionType == CollectionType.Boss)
            return;
        mCollectionType = CollectionType.Boss;
        SetListForType();
    }
    void EquipButton()
    {
        if (mCollectionType == CollectionType.Equipment)
            return;
        mCollectionType = CollectionType.Equipment;
        SetListForType();
    }

    /// <summary>
    /// Greys the tab whose array position equals the type's integer value and sets the rest to
    /// white. Each element needs a UISprite for the colour to be set.
    /// </summary>
    void SetListForType()
    {
        for (int i = 0; i < mCollectionButtons.Length; ++i)
        {
            UISprite spr = mCollectionButtons[i].GetComponent<UISprite>();
            if (i == (int)mCollectionType)
            {
                spr.color = Color.gray;
            }
            else
            {
                spr.color = Color.white;
            }
        }
        // The lists have different lengths, so an index carried over from a longer list could fall
        // outside the new one; starting at 0 avoids that.
        mIndex = 0;
        SetScreenForIndex();
    }
    /// <summary>
    /// Redraws the panel for mCollectionType at mIndex. Each list type picks an atlas and looks up
    /// the entry's UID in the saved profile. A known entry shows its sprite, name and description.
    /// An unknown one hides the sprite at alpha 0, shows the locked label and masks both texts with
    /// '?????'. The counter is 1-based: index 2 of 10 entries reads '3/10'. mIndex must lie inside
    /// the current list.
    /// </summary>
    void SetScreenForIndex()
    {
        // Each call first restores the normal group and full sprite alpha, undoing what an Audio
        // view or a locked entry left behind.
        mNormalGroup.SetActive(true);
        mAudioGroup.SetActive(false);
        mObject.GetComponent<UISprite>().alpha = 1.0f;
        switch (mCollectionType)
        {
            case CollectionType.Character:
                mObject.GetComponent<UISprite>().atlas = mCharacterAtlas.GetComponent<UIAtlas>();
                // Characters count as known once unlocked in the profile. NPCs, further down, only
                // need to have been seen.
                if (SerializeManager.GetInstance().profile.mUnlockedCharacters.Contains(HeroManager.GetInstance().mHeroData[mIndex].mUID))
                {
                    mLockedLabel.SetActive(false);
                    mObject.GetComponent<UISprite>().spriteName = HeroManager.GetInstance().mHeroData[mIndex].mTextureName;
                    mName.GetComponent<UILabel>().text = HeroManager.GetInstance().mHeroData[mIndex].mName;
                    mDescription.GetComponent<UILabel>().text = HeroManager.GetInstance().mHeroData[mIndex].mDescription;
                }
                else
                {
                    mLockedLabel.SetActive(true);
                    mObject.GetComponent<UISprite>().alpha = 0.0f;
                    mName.GetComponent<UILabel>().text = "?????";
                    mDescription.GetComponent<UILabel>().text = "?????";
                }
                mCountLabel.GetComponent<UILabel>().text = (mIndex + 1).ToString() + "/" + HeroManager.GetInstance().mHeroData.Count.ToString();
                mObjectLabel.GetComponent<UILabel>().text = "CHARACTER";
                break;
            case CollectionType.NPC:
                mObject.GetComponent<UISprite>().atlas = mNPCAtlas.GetComponent<UIAtlas>();
                if (SerializeManager.GetInstance().profile.mSeenNPCs.Contains(NPCManager.GetInstance().mNPCData[mIndex].mUID))
                {
                    mLockedLabel.SetActive(false);
                    mObject.GetComponent<UISprite>().spriteName = NPCManager.GetInstance().mNPCData[mIndex].mTextureName;
                    mName.GetComponent<UILabel>().text = NPCManager.GetInstance().mNPCData[mIndex].mName;
                    mDescription.GetComponent<UILabel>().text = NPCManager.GetInstance().mNPCData[mIndex].mDescription;
                }
                else
                {
                    mLockedLabel.SetActive(true);
                    mObject.GetComponent<UISprite>().alpha = 0.0f;
                    mName.GetComponent<UILabel>().text = "?????";
                    mDescription.GetComponent<UILabel>().text = "?????";
                }
                mCountLabel.GetComponent<UILabel>().text = (mIndex + 1).ToString() + "/" + NPCManager.GetInstance().mNPCData.Count.ToString();
                mObjectLabel.GetComponent<UILabel>().text = "NPC";
                break;
            case CollectionType.Boss:
                mObject.GetComponent<UISprite>().atlas = mMonstersAtlas.GetComponent<UIAtlas>();
                // Bosses and monsters share the profile's mSeenEnemies lookup, checked by key.
                if (SerializeManager.GetInstance().profile.mSeenEnemies.ContainsKey(EnemyManager.GetInstance().mBossData[mIndex].mUID))
                {
                    EnemyData ed = EnemyManager.GetInstance().mBossData[mIndex];
                    string name = ed.mTextureName + "Head";
                    // A seen boss replaces the shared monsters atlas with one loaded from
                    // Resources under its texture name plus 'a', and uses the texture name plus
                    // 'Head' as the sprite. For example, texture 'X' loads atlas 'Xa' and sprite
                    // 'XHead'. A locked boss keeps mMonstersAtlas, hidden at alpha 0.
                    mObject.GetComponent<UISprite>().atlas = (Resources.Load(ed.mTextureName + "a") as GameObject).GetComponent<UIAtlas>();
                    mObject.GetComponent<UISprite>().spriteName = name;
                    mLockedLabel.SetActive(false);
                    mName.GetComponent<UILabel>().text = ed.mName;
                    mDescription.GetComponent<UILabel>().text = ed.mDescription;
                }
                else
                {
                    mLockedLabel.SetActive(true);
                    mObject.GetComponent<UISprite>().alpha = 0.0f;
                    mName.GetComponent<UILabel>().text = "?????";
                    mDescription.GetComponent<UILabel>().text = "?????";
                }
                mCountLabel.GetComponent<UILabel>().text = (mIndex + 1).ToString() + "/" + EnemyManager.GetInstance().mBossData.Count.ToString();
                mObjectLabel.GetComponent<UILabel>().text = "BOSS";
                break;
            case CollectionType.Monster:
                mObject.GetComponent<UISprite>().atlas = mMonstersAtlas.GetComponent<UIAtlas>();
                if (SerializeManager.GetInstance().profile.mSeenEnemies.ContainsKey(EnemyManager.GetInstance().mEnemyData[mIndex].mUID))
                {
                    mLockedLabel.SetActive(false);
                    mObject.GetComponent<UISprite>().spriteName = EnemyManager.GetInstance().mEnemyData[mIndex].mTextureName;
                    mName.GetComponent<UILabel>().text = EnemyManager.GetInstance().mEnemyData[mIndex].mName;
                    mDescription.GetComponent<UILabel>().text = EnemyManager.GetInstance().mEnemyData[mIndex].mDescription;
                }
                else
                {
                    mLockedLabel.SetActive(true);
                    mObject.GetComponent<UISprite>().alpha = 0.0f;
                    mName.GetComponent<UILabel>().text = "?????";
                    mDescription.GetComponent<UILabel>().text = "?????";
                }
                mCountLabel.GetComponent<UILabel>().text = (mIndex + 1).ToString() + "/" + EnemyManager.GetInstance().mEnemyData.Count.ToString();
                mObjectLabel.GetComponent<UILabel>().text = "MONSTER";
                break;
            case CollectionType.Equipment:
                mObject.GetComponent<UISprite>().atlas = mItemsAtlas.GetComponent<UIAtlas>();
                // Equipment and usable items are reached through ItemManager's index accessors
                // rather than a list. Both share mItemsAtlas and the profile's mSeenItems.
                if (SerializeManager.GetInstance().profile.mSeenItems.Contains(ItemManager.GetInstance().GetEquipmentItemForIndex(mIndex).mUID))
                {
                    mLockedLabel.SetActive(false);
                    mObject.GetComponent<UISprite>().spriteName = ItemManager.GetInstance().GetEquipmentItemForIndex(mIndex).mTextureName;
                    mName.GetComponent<UILabel>().text = ItemManager.GetInstance().GetEquipmentItemForIndex(mIndex).mName;
                    mDescription.GetComponent<UILabel>().text = ItemManager.GetInstance().GetEquipmentItemForIndex(mIndex).mDescription;
                }
                else
                {
                    mLockedLabel.SetActive(true);
                    mObject.GetComponent<UISprite>().alpha = 0.0f;
                    mName.GetComponent<UILabel>().text = "?????";
                    mDescription.GetComponent<UILabel>().text = "?????";
                }
                mCountLabel.GetComponent<UILabel>().text = (mIndex + 1).ToString() + "/" + ItemManager.GetInstance().GetNumEquipmentItems().ToString();
                mObjectLabel.GetComponent<UILabel>().text = "EQUIP";
                break;
            case CollectionType.Item:
                mObject.GetComponent<UISprite>().atlas = mItemsAtlas.GetComponent<UIAtlas>();
                if (SerializeManager.GetInstance().profile.mSeenItems.Contains(ItemManager.GetInstance().GetUseableItemForIndex(mIndex).mUID))
                {
                    mLockedLabel.SetActive(false);
                    mObject.GetComponent<UISprite>().spriteName = ItemManager.GetInstance().GetUseableItemForIndex(mIndex).mTextureName;
                    mName.GetComponent<UILabel>().text = ItemManager.GetInstance().GetUseableItemForIndex(mIndex).mName;
                    mDescription.GetComponent<UILabel>().text = ItemManager.GetInstance().GetUseableItemForIndex(mIndex).mDescription;
                }
                else
                {
                    mLockedLabel.SetActive(true);
                    mObject.GetComponent<UISprite>().alpha = 0.0f;
                    mName.GetComponent<UILabel>().text = "?????";
                    mDescription.GetComponent<UILabel>().text = "?????";
                }
                mCountLabel.GetComponent<UILabel>().text = (mIndex + 1).ToString() + "/" + ItemManager.GetInstance().GetNumUseableItems().ToString();
                mObjectLabel.GetComponent<UILabel>().text = "ITEM";
                break;
            case CollectionType.Audio:
                // Audio only swaps the visible groups. The name, description, counter and sprite
                // keep whatever the previous type set.
                mNormalGroup.SetActive(false);
                mAudioGroup.SetActive(true);
                break;
            default:
                break;
        }
        this.transform.Find("MonsterButtonGroup");
        // Resizes the sprite to fit its source image, because the atlas and sprite name may have
        // just changed.
        mObject.GetComponent<UISprite>().MakePixelPerfect();
        
    }
    /// <summary>
    /// Moves to the next entry and wraps to 0 after the last: with 5 heroes, index 4 goes to 0.
    /// Audio has no case, so mIndex stays the same and the screen is only redrawn.
    /// </summary>
    public void NextButton()
    {
        switch (mCollectionType)
        {
            case CollectionType.Character:
                if (mIndex + 1 < HeroManager.GetInstance().mHeroData.Count)
                {
                    mIndex++;
                }
                else
                {
                    mIndex = 0;
                }
                break;
            case CollectionType.NPC:
                if (mIndex + 1 < NPCManager.GetInstance().mNPCData.Count)
                {
                    mIndex++;
                }
                else
                {
                    mIndex = 0;
                }
                break;
            case CollectionType.Boss:
                if (mIndex + 1 < EnemyManager.GetInstance().mBossData.Count)
                {
                    mIndex++;
                }
                else
                {
                    mIndex = 0;
                }
                break;
            case CollectionType.Monster:
                if (mIndex + 1 < EnemyManager.GetInstance().mEnemyData.Count)
                {
                    mIndex++;
                }
                else
                {
                    mIndex = 0;
                }
                break;
            case CollectionType.Equipment:
                if (mIndex + 1 < ItemManager.GetInstance().GetNumEquipmentItems())
                {
                    mIndex++;
                }
                else
                {
                    mIndex = 0;
                }
                break;
            case CollectionType.Item:
                if (mIndex + 1 < ItemManager.GetInstance().GetNumUseableItems())
                {
                    mIndex++;
                }
                else
                {
                    mIndex = 0;
                }
                break;
        }
        SetScreenForIndex();
    }
    /// <summary>
    /// Moves to the previous entry and wraps from 0 to count - 1: with 5 heroes, index 0 goes to 4.
    /// Audio again leaves mIndex unchanged.
    /// </summary>
    public void BackButton()
    {
        switch (mCollectionType)
        {
            case CollectionType.Character:
                if (mIndex - 1 >= 0)
                {
                    mIndex--;
                }
                else
                {
                    mIndex = HeroManager.GetInstance().mHeroData.Count - 1;
                }
                break;
            case CollectionType.NPC:
                if (mIndex - 1 >= 0)
                {
                    mIndex--;
                }
                else
                {
                    mIndex = NPCManager.GetInstance().mNPCData.Count - 1;
                }
                break;
            case CollectionType.Boss:
                if (mIndex - 1 >= 0)
                {
                    mIndex--;
                }
                else
                {
                    mIndex = EnemyManager.GetInstance().mBossData.Count - 1;
                }
                break;
            case CollectionType.Monster:
                if (mIndex - 1 >= 0)
                {
                    mIndex--;
                }
                else
                {
                    mIndex = EnemyManager.GetInstance().mEnemyData.Count - 1;
                }
                break;
            case CollectionType.Equipment:
                if (mIndex - 1 >= 0)
                {
                    mIndex--;
                }
                else
                {
                    mIndex = ItemManager.GetInstance().GetNumEquipmentItems() - 1;
                }
                break;
            case CollectionType.Item:
                if (mIndex - 1 >= 0)
                {
                    mIndex--;
                }
                else
                {
                    mIndex = ItemManager.GetInstance().GetNumUseableItems() - 1;
                }
                break;
        }
        SetScreenForIndex();
    }
    
    public void InitializeAudioData()
	{
	}
}
