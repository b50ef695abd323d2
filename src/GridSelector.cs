using UnityEngine;
using System.Collections.Generic;

// The selection box of one player on the board: moved by keys, or playing by itself for the computer.
public class GridSelector : MonoBehaviour
{
	private const float kCPUMoveTime = 1.0f;

	public bool mbIsCPU = false;
	public int mPlayerIndex = 0;

	// The cell under the box: the first and second index of Grid.mTiles
	private int mRow = 0;
	private int mCol = 0;

	private float mCPUMoveTimer = kCPUMoveTime;

	public void UpdateDirection(ControlEnum inDirection)
	{
		gameObject.SetActive(true);

		switch(inDirection)
		{
		case ControlEnum.KEY_LEFT:
			mRow--;
			break;
		case ControlEnum.KEY_RIGHT:
			mRow++;
			break;
		case ControlEnum.KEY_UP:
			mCol--;
			break;
		case ControlEnum.KEY_DOWN:
			mCol++;
			break;
		}

		mRow = Mathf.Clamp(mRow, 0, Grid.kNumRows - 1);
		mCol = Mathf.Clamp(mCol, 0, Grid.kNumCols - 1);

		MoveToCell();
	}

	public void SelectTile()
	{
		Tile tile = Grid.GetInstance().mTiles[mRow, mCol];

		// The cell is empty while the board refills
		if(tile != null)
		{
			tile.mTouchedPlayerIndex = mPlayerIndex;
			tile.ClickTile();
		}
	}

	void MoveToCell()
	{
		Grid grid = Grid.GetInstance();

		if(mPlayerIndex == 0)
		{
			grid.mSelectedRow = mRow;
			grid.mSelectedCol = mCol;
			grid.UpdateGridSelection();
		}
		else
		{
			transform.localPosition = new Vector3(-225.0f + mRow * 75.0f, 183.0f - mCol * 75.0f, -200.0f);
		}
	}

	void Update()
	{
		if(!mbIsCPU)
			return;

		Grid grid = Grid.GetInstance();
		if(grid.mbPaused || grid.mbClearingTiles)
			return;

		mCPUMoveTimer -= Time.deltaTime;
		if(mCPUMoveTimer > 0.0f)
			return;

		mCPUMoveTimer = kCPUMoveTime;

		List<Tile> tilesWithMatches = grid.GetTilesWithMatches();
		if(tilesWithMatches.Count > 0)
		{
			Tile target = tilesWithMatches[Random.Range(0, tilesWithMatches.Count)];
			mRow = target.row;
			mCol = target.col;
			MoveToCell();
			SelectTile();
		}
	}
}
