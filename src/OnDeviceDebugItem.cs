/*
 * Builds a small on-device debug UI with Unity's immediate-mode GUI. The base item creates shared
 * styles once and runs GUIStart once per instance. Each OnGUI call then draws an optional
 * full-screen backdrop and close button before handing over to the overridable GUIMain, and it
 * draws nothing while a child item is open. The menu subclass fills GUIMain with cheat buttons:
 * player and battle actions in the MainGame scene, and profile unlocks and star grants elsewhere,
 * each saving the profile at once.
 */
using UnityEngine;

public class OnDeviceDebugItem : MonoBehaviour {
	[SerializeField] protected string      mItemName;
	[SerializeField] protected GameObject[] mChildItems;

	protected GameObject mCurrentItem;

	string mBuildName;


	/// <summary>
	/// Bit flags combined in mFlag; both are on by default, giving a backdrop and a close button.
	/// </summary>
	protected enum eFLAG {
		BLACK_CURTAIN = 1,
		CLOSE_BUTTON = 2,
	}
	protected eFLAG mFlag = eFLAG.BLACK_CURTAIN | eFLAG.CLOSE_BUTTON;

	/// <summary>
	/// The close button is 120 by 88 pixels, inset 44 from the left and bottom screen edges.
	/// </summary>
	Vector2  mCloseSize        = new Vector2(120,88);
	float    mCloseOuterSpace  = 44;
	protected string mCloseText        = "close";

	bool     mInitGUI;
	/// <summary>
	/// Static, so the shared styles are built by the first item to draw and reused by every later
	/// item.
	/// </summary>
	static   bool mInitStyle = true;
	public   string                itemName { get { return mItemName; } }

	public static GUIStyle    mStyleBox;
	public static GUIStyle    mStyleButton;
	public static GUIStyle    mStyleLabel;
	public static GUIStyle    mStyleTextArea;

	// Use this for initialization
	void Start () {
		if(mBuildName==null && mBuildName==null) {
			mBuildName  = "unknown";
		}
		mBuildName = "Build " + mBuildName;
	}

	void OnGUI() {

		//static style create
		if(mInitStyle) {
			// Built here rather than in Start because styles taken from the GUI skin are only
			// available inside OnGUI.
			mStyleButton = new GUIStyle("Button");
			mStyleButton.fontSize = 14;

			mStyleBox = new GUIStyle("Box");
			mStyleBox.fontSize = 14;
	
			mStyleLabel	= new GUIStyle("Label");
			mStyleLabel.wordWrap = false;
			mStyleLabel.fontSize = 14;

			mStyleTextArea	= new GUIStyle("TextArea");
			mStyleTextArea.wordWrap = false;
			mStyleTextArea.fontSize = 14;

			mInitStyle = false;
		}
	
		if(!mInitGUI) {
			GUIStart();
			mInitGUI = true;
		}

		// While a child item made by CreateItem exists, this item draws nothing, not even its
		// close button.
		if(mCurrentItem!=null) return;

		if( 0 != (mFlag&eFLAG.BLACK_CURTAIN) ) {
			GUI.Box(new Rect(0,0,Screen.width,Screen.height),mBuildName,mStyleBox);
		}
		if( 0 != (mFlag&eFLAG.CLOSE_BUTTON) ) {
			// On a 1080-pixel-high screen, the button's top edge sits at 1080 - (88 + 44) = 948.
			if( GUI.Button(new Rect(mCloseOuterSpace,Screen.height-(mCloseSize.y+mCloseOuterSpace),mCloseSize.x,mCloseSize.y),mCloseText,mStyleButton ) ) {
				Destroy(gameObject);
				// Destroy takes effect at the end of the frame, so returning here stops GUIMain
				// drawing this frame.
				return;
			}
		}

		GUIMain();
	}
	public virtual void GUIStart() {
	}
	public virtual void GUIMain() {
	}
	public virtual void GUIChange() {
		
	}
}



/*
 * OnDeviceDebugItem_Menu
 */
public class OnDeviceDebugItem_Menu : OnDeviceDebugItem {

	AsyncOperation @async;

	public int      mIntStars;
	public int		mNumColumns = 2;
	public float	mHeaderSpace = 80;

	public float	mOuterSpace = 50;
	public float	mInnerSpace = 10;
	public Vector2	mCenter = new Vector2(0, -100);

	public string mAddStars = "0";

	// Update is called once per frame
	void Update() {}

	/// <summary>
	/// Saves debug editor state whenever the menu goes away, including through the close button.
	/// </summary>
	void OnDestroy() {
		if (DebugEditorStatus.GetInstance() != null) {
			DebugEditorStatus.GetInstance().Save();
		}
	}

	/// <summary>
	/// Parenting the child item here means destroying the menu also removes the child.
	/// </summary>
	void CreateItem(int inIndex) {
		if(inIndex<mChildItems.Length) {
			mCurrentItem = Instantiate(mChildItems[inIndex]) as GameObject;
			mCurrentItem.transform.parent = transform;
		} else {
			Debug.LogError("Out of range CreateItem("+inIndex+")");
		}
	}

	public override void GUIMain () {
		// Everything is laid out in an 800 by 500 area, 50 pixels from the left and 15 from the
		// top.
		GUILayout.BeginArea(new Rect(50, 15, 800, 500));

		GUILayout.BeginHorizontal();
		// In the MainGame scene the buttons act on the running game; in other scenes they edit the
		// saved profile.
		if(Application.loadedLevelName.Equals("MainGame"))
		{
			GUILayout.BeginVertical();
			if(GUILayout.Button("Heal HP", GUILayout.Height(100)))
			{
				Player.GetInstance().AddHealth(Player.GetInstance().maxHealth);
			}
			if(GUILayout.Button("Kill HP", GUILayout.Height(100)))
			{
				// Passes the negated maximum to AddHealth, the counterpart of Heal HP.
				Player.GetInstance().AddHealth(-Player.GetInstance().maxHealth);
			}
			GUILayout.Space(10);
			if(GUILayout.Button("Heal Shields", GUILayout.Height(100)))
			{
				Player.GetInstance().mShield += Player.GetInstance().maxShield;
			}
			if(GUILayout.Button("Give Gold", GUILayout.Height(100)))
			{
				Player.GetInstance().gold += 1000;
			}
			GUILayout.EndVertical();

			GUILayout.BeginVertical();
			// Spawn and dungeon buttons appear only outside battle, and each one closes the menu
			// after use; in battle only Kill Enemy is offered.
			if(!Player.GetInstance().inBattle)
			{
				if(GUILayout.Button("Spawn Town", GUILayout.Height(100)))
				{
					InGameUIController.GetInstance().ShowNPC(null);
					Destroy(gameObject);
				}
				if(GUILayout.Button("Spawn Enemy", GUILayout.Height(100)))
				{
					InGameUIController.GetInstance().ShowEnemy(false, false, string.Empty);
					Destroy(gameObject);
				}
				if(GUILayout.Button("Spawn Boss", GUILayout.Height(100)))
				{
					InGameUIController.GetInstance().ShowEnemy(true, false, string.Empty);
					Destroy(gameObject);
				}
				if(GUILayout.Button("Activate Dungeon", GUILayout.Height(100)))
				{
					InGameUIController.GetInstance().ActivateDungeon(null, 0);
					Destroy(gameObject);
				}
			}
			else
			{
				if(GUILayout.Button("Kill Enemy", GUILayout.Height(100)))
				{
					Enemy.GetInstance().AddHealth(-99999, false);
				}
			}

			if(GUILayout.Button("AutoPlay", GUILayout.Height(100)))
			{
				// Flips the grid's debugging flag, so pressing AutoPlay again turns it back off.
				Grid.GetInstance().mbDebugging = !Grid.GetInstance().mbDebugging;
			}
			GUILayout.EndVertical();
		}
		else
		{
			GUILayout.BeginVertical();
			if(GUILayout.Button("Unlock All Characters", GUILayout.Height(50)))
			{
				Profile profile = SerializeManager.GetInstance().profile;
				HeroManager heroManager = HeroManager.GetInstance();
				for(int i=0; i<heroManager.mHeroData.Count; i++)
				{
					// Entries already present are skipped, so repeated unlocks add no duplicates.
					if(!profile.mUnlockedCharacters.Contains(heroManager.mHeroData[i].mUID))
					{
						profile.mUnlockedCharacters.Add(heroManager.mHeroData[i].mUID);
					}
				}
				SerializeManager.GetInstance().SaveProfile();
			}
			GUILayout.Space(25);
			if(GUILayout.Button("Unlock All Regions", GUILayout.Height(50)))
			{
				Profile profile = SerializeManager.GetInstance().profile;
				RegionManager regionManager = RegionManager.GetInstance();
				for(int i=0; i<regionManager.mRegionData.Count; i++)
				{
					if(!profile.mUnlockedRegions.Contains(regionManager.mRegionData[i].mUID))
					{
						profile.mUnlockedRegions.Add(regionManager.mRegionData[i].mUID);
					}
				}
				SerializeManager.GetInstance().SaveProfile();
			}
			if(GUILayout.Button("Unlock All Collection Data", GUILayout.Height(50)))
			{
				Profile profile = SerializeManager.GetInstance().profile;
				EnemyManager enemyManager = EnemyManager.GetInstance();
				for(int i=0; i<enemyManager.mEnemyData.Count; i++)
				{
					// Checked first because Dictionary.Add throws on a key that is already
					// present; new entries get a value of 1.
					if(!profile.mSeenEnemies.ContainsKey(enemyManager.mEnemyData[i].mUID))
					{
						profile.mSeenEnemies.Add(enemyManager.mEnemyData[i].mUID, 1);
					}
				}

				for(int i=0; i<enemyManager.mBossData.Count; i++)
				{
					if(!profile.mSeenEnemies.ContainsKey(enemyManager.mBossData[i].mUID))
					{
						profile.mSeenEnemies.Add(enemyManager.mBossData[i].mUID, 1);
					}
				}


				NPCManager npcManager = NPCManager.GetInstance();
				for(int i=0; i<npcManager.mNPCData.Count; i++)
				{
					if(!profile.mSeenNPCs.Contains(npcManager.mNPCData[i].mUID))
					{
						profile.mSeenNPCs.Add(npcManager.mNPCData[i].mUID);
					}
				}
				SerializeManager.GetInstance().SaveProfile();
			}
			GUILayout.EndVertical();
			GUILayout.Space(50);
			GUILayout.BeginVertical();
			GUILayout.Label("Stars To Add");
			// Free text limited to 100 characters, parsed only when Add Stars is pressed.
			mAddStars = GUILayout.TextField(mAddStars, 100);
			if(GUILayout.Button("Add Stars", OnDeviceDebugItem.mStyleButton, GUILayout.Height(100)))
			{
				// Text that does not parse resets the field to "0" and adds nothing; "25" adds 25
				// and "-5" removes five.
				if(!int.TryParse(mAddStars, out mIntStars))
				{
					mAddStars = "0";
					mIntStars = 0;
				}
				SerializeManager.GetInstance().profile.starBlocks += mIntStars;
				SerializeManager.GetInstance().SaveProfile();
			}
			if(GUILayout.Button("Unlock All Items", GUILayout.Height(100)))
			{
				Profile profile = SerializeManager.GetInstance().profile;
				for(int i=0; i<ItemManager.GetInstance().GetNumUseableItems(); i++)
				{
					if(!profile.mSeenItems.Contains(ItemManager.GetInstance().GetUseableItemForIndex(i).mUID))
					{
						profile.mSeenItems.Add(ItemManager.GetInstance().GetUseableItemForIndex(i).mUID);
					}
				}
				SerializeManager.GetInstance().SaveProfile();
			}
			if(GUILayout.Button("Unlock All Equipment", GUILayout.Height(100)))
			{
				Profile profile = SerializeManager.GetInstance().profile;
				for(int i=0; i<ItemManager.GetInstance().GetNumEquipmentItems(); i++)
				{
					if(!profile.mSeenItems.Contains(ItemManager.GetInstance().GetEquipmentItemForIndex(i).mUID))
					{
						profile.mSeenItems.Add(ItemManager.GetInstance().GetEquipmentItemForIndex(i).mUID);
					}
				}
				SerializeManager.GetInstance().SaveProfile();
			}
			GUILayout.EndVertical();
		}
		GUILayout.EndHorizontal();

		GUILayout.EndArea();
	}
	
}
