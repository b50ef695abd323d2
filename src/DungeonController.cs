/*
 * Runs a dungeon along a map. Each child of EnemyGroups holds one enemy, and a player marker is
 * tweened 110 units per group, starting from x = -250. InitializeDungeon rolls random enemies and
 * LoadDungeon restores enemies and progress from save data; both lead into MoveTo. When the tween
 * ends, FinishMovement shows the current enemy. EnemyDefeated then advances to the next group or,
 * after the last one, ends the dungeon and puts the marker back at its earlier map position.
 */
using UnityEngine;
using System.Collections.Generic;

public class DungeonController : MonoBehaviour {

	/// <summary>
	/// Marker x from before the run, restored when the dungeon is cleared.
	/// </summary>
	public float mLastPlayerPosition;
	public int mCurrentEnemyIndex;
	public int mDungeonDifficulty;

	List<GameObject> mEnemyGroupList = new List<GameObject>();
	public List<string> mEnemyUIDs = new List<string>();
	public bool mbDungeonCleared = true;

	void Start ()
	{
	}

	public void InitializeDungeon()
	{
		mCurrentEnemyIndex = 0;
		InGameUIController.GetInstance().ResetPlayerMapPosition();
		mLastPlayerPosition = InGameUIController.GetInstance().mMapPlayerGroup.transform.localPosition.x;
		// Group objects are collected once and reused by later runs.
		if(mEnemyGroupList.Count == 0)
		{
			GameObject enemyGroup = transform.Find("EnemyGroups").gameObject;
			for(int i=0; i<enemyGroup.transform.childCount; i++)
			{
				mEnemyGroupList.Add(enemyGroup.transform.GetChild(i).gameObject);
			}
		}
		mEnemyUIDs.Clear();
		List<EnemyData> enemyDataList = EnemyManager.GetInstance().mEnemyData;
		for(int i=0; i<mEnemyGroupList.Count; i++)
		{
			// The upper bound is exclusive, so any enemy entry can be picked, and the same one may
			// fill several groups.
			int randomEnemyIndex = Random.Range(0, enemyDataList.Count);
			mEnemyUIDs.Add(enemyDataList[randomEnemyIndex].mUID);
			UISprite enemySprite = mEnemyGroupList[i].transform.GetChild(0).GetChild(0).GetComponent<UISprite>();
			enemySprite.spriteName = enemyDataList[randomEnemyIndex].mTextureName;
		}

		Vector3 playerMapPosition = InGameUIController.GetInstance().mMapPlayerGroup.transform.localPosition;
		playerMapPosition.x = -250;
		InGameUIController.GetInstance().mMapPlayerGroup.transform.localPosition = playerMapPosition;

		MoveTo();
	}

	public void LoadDungeon(DungeonSaveData inDungeonSaveData)
	{
		mDungeonDifficulty = inDungeonSaveData.dungeonDifficulty;
		if(mEnemyGroupList.Count == 0)
		{
			GameObject enemyGroup = transform.Find("EnemyGroups").gameObject;
			for(int i=0; i<enemyGroup.transform.childCount; i++)
			{
				mEnemyGroupList.Add(enemyGroup.transform.GetChild(i).gameObject);
			}
		}
		mEnemyUIDs.Clear();
		// Each saved UID fills the group at the same index, so the saved list must not be longer
		// than the group list.
		for(int i=0; i<inDungeonSaveData.dungeonMonsterUIDs.Count; i++)
		{
			EnemyData enemyData = EnemyManager.GetInstance().GetEnemyDataForUID(inDungeonSaveData.dungeonMonsterUIDs[i]);
			mEnemyUIDs.Add(enemyData.mUID);
			UISprite enemySprite = mEnemyGroupList[i].transform.GetChild(0).GetChild(0).GetComponent<UISprite>();
			enemySprite.spriteName = enemyData.mTextureName;
		}
		mCurrentEnemyIndex = inDungeonSaveData.dungeonProgress;

		Vector3 playerMapPosition = InGameUIController.GetInstance().mMapPlayerGroup.transform.localPosition;
		playerMapPosition.x = -250 + (110 * mCurrentEnemyIndex);
		InGameUIController.GetInstance().mMapPlayerGroup.transform.localPosition = playerMapPosition;
		mLastPlayerPosition = inDungeonSaveData.lastPlayerPosition;
		
		mbDungeonCleared = false;

		// MoveTo is still called although the marker already sits at its target, because the
		// tween's completion is what shows the current enemy.
		if(!Player.GetInstance().inBattle)
		{
			MoveTo();
		}
	}

	public void MoveTo()
	{
		// Removes every running tween first. DestroyImmediate is needed because a deferred Destroy
		// would leave the component in place, and this loop would never end.
		while(InGameUIController.GetInstance().mMapPlayerGroup.GetComponent<iTween>() != null)
		{
			DestroyImmediate(InGameUIController.GetInstance().mMapPlayerGroup.GetComponent<iTween>());
		}
		// Target x is -250 + 110 × index, so index 2 gives -30. After one second, iTween calls
		// FinishMovement on this object.
		iTween.MoveTo(InGameUIController.GetInstance().mMapPlayerGroup, iTween.Hash("x", -250+(110*mCurrentEnemyIndex),"time", 1, "isLocal", true,"OnComplete","FinishMovement","OnCompleteTarget",this.gameObject));
	}

	public void FinishMovement()
	{
		// The second argument is true only for the last group: with three groups, index 2 gives 2
		// + 1 == 3.
		InGameUIController.GetInstance().ShowEnemy(false, mCurrentEnemyIndex + 1 == mEnemyGroupList.Count, mEnemyUIDs[mCurrentEnemyIndex]);
	}


	public void EnemyDefeated()
	{
		mCurrentEnemyIndex++;
		if(mCurrentEnemyIndex < mEnemyGroupList.Count)
		{
			MoveTo();
		}
		else
		{
			mbDungeonCleared = true;
			Vector3 playerMapPosition = InGameUIController.GetInstance().mMapPlayerGroup.transform.localPosition;
			while(InGameUIController.GetInstance().mMapPlayerGroup.GetComponent<iTween>() != null)
			{
				DestroyImmediate(InGameUIController.GetInstance().mMapPlayerGroup.GetComponent<iTween>());
			}
			playerMapPosition.x = mLastPlayerPosition;
			InGameUIController.GetInstance().mMapPlayerGroup.transform.localPosition = playerMapPosition;
			InGameUIController.GetInstance().DeactivateDungeon();
			Player.GetInstance().mScore.dungeonsCleared++;
			SerializeManager.GetInstance().profile.EvaluateQuest(QuestType.ClearDungeon, Player.GetInstance().mScore.dungeonsCleared.ToString());
		}
	}
}
