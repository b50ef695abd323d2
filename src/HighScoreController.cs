/*
 * Each time the list is enabled, it plays the open sound and fills one row per stored high score.
 * Rows with no score are hidden. It then registers Close as ControllerManager's cancel callback.
 * Close plays the close sound and deactivates the object, so the next enable refills every row.
 */
using UnityEngine;
using System.Collections.Generic;

// The high score list of the title screen: one row (labels Name, Hero, Score) for each of Profile.mHighScores.
public class HighScoreController : MonoBehaviour
{
	public GameObject[] mScoreRows = new GameObject[10];

	void OnEnable()
	{
		AudioManager.GetInstance().PlaySE("MenuOpen", Vector3.zero);

		List<Score> highScores = SerializeManager.GetInstance().profile.mHighScores;
		// With 3 scores, rows 0 to 2 show and rows 3 to 9 hide. Scores beyond the last row are not
		// shown.
		for(int i = 0; i < mScoreRows.Length; i++)
		{
			if(i < highScores.Count)
			{
				mScoreRows[i].SetActive(true);
				mScoreRows[i].transform.Find("Name").GetComponent<UILabel>().text = highScores[i].name;
				// The hero column shows the hero's name looked up from the score's heroID, not the
				// stored ID.
				mScoreRows[i].transform.Find("Hero").GetComponent<UILabel>().text = HeroManager.GetInstance().GetHeroDataForUID(highScores[i].heroID).mName;
				mScoreRows[i].transform.Find("Score").GetComponent<UILabel>().text = highScores[i].score.ToString();
			}
			else
			{
				mScoreRows[i].SetActive(false);
			}
		}

		ControllerManager.GetInstance().mCancelTarget = gameObject;
		ControllerManager.GetInstance().mCancelCallBack = "Close";
	}

	public void Close()
	{
		AudioManager.GetInstance().PlaySE("MenuClose", Vector3.zero);
		gameObject.SetActive(false);
	}
}
