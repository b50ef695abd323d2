/*
 * Keeps a rolling log of dialogue lines and types the newest one onto a label, one character at a
 * time. AddDialogue accepts a line only while the player is in battle. It logs the line, writes up
 * to two earlier lines to the label and resets the typing state, and Update then appends the new
 * line's characters. OpenHistory and CloseHistory show and hide the whole log in a separate panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class DialogueManager : MonoBehaviour {

	List<string> mDialogueHistory = new List<string>();

	string mNextDialogue = string.Empty;
	string mCurrentDialogue = string.Empty;

	public List<GameObject> mTextObjects = new List<GameObject>();
	public GameObject mDialogueObject;
	/// <summary>
	/// Delay between typed characters; Update appends at most one per frame, so the real rate is
	/// also capped by the frame rate.
	/// </summary>
	static float kMaxDialogueTimer = 0.01f;
	public GameObject mDialogueHistoryGroup;
	public GameObject mDialogueHistoryTextOriginal;
	static DialogueManager instance;

	int mCurrentDialogueIndex = 0;
	float mCurrentDialogueTimer = 0;

	public static DialogueManager GetInstance()
	{
		if(instance == null)
		{
			// Falls back to finding the TextGroup object's component when asked before Start has
			// set the instance.
			instance = GameObject.Find("TextGroup").GetComponent<DialogueManager>();
		}

		return instance;
	}

	// Use this for initialization
	void Start () {
		instance = this;
		mDialogueObject.GetComponent<UILabel>().text = string.Empty;
	}
	
	// Update is called once per frame
	void Update () {
	
		if(mCurrentDialogueIndex < mNextDialogue.Length)
		{
			{
				mCurrentDialogueTimer -= Time.deltaTime;
				if(mCurrentDialogueTimer < 0)
				{
					mCurrentDialogueTimer = kMaxDialogueTimer;
					mDialogueObject.GetComponent<UILabel>().text += mNextDialogue[mCurrentDialogueIndex];
					mCurrentDialogueIndex++;
				}
			}
		}
	}

	public void OpenHistory()
	{
		if(mDialogueHistory.Count > 0)
		{
			mDialogueHistoryGroup.SetActive(true);
			UILabel historyText = mDialogueHistoryTextOriginal.GetComponent<UILabel>();
			historyText.text = string.Empty;
			for(int i=0; i<mDialogueHistory.Count; i++)
			{
				historyText.text += mDialogueHistory[i];
				if(i<mDialogueHistory.Count-1) historyText.text += "\n";
			}
		}
	}

	public void CloseHistory()
	{
		for(int i=0; i<mTextObjects.Count; i++)
		{
			Destroy(mTextObjects[i]);
		}
		mTextObjects.Clear();
		mDialogueHistoryGroup.SetActive(false);
	}
	
	public void AddDialogue(string inDialogue)
	{
		if(Player.GetInstance().inBattle)
		{
			mDialogueHistory.Add(inDialogue);
			
			if(mDialogueHistory.Count > 34)
			{
				mDialogueHistory.RemoveAt(0);
			}
			
			UILabel currentDialogue = mDialogueObject.GetComponent<UILabel>();
			currentDialogue.text = string.Empty;
			// Starts two entries before the newest. With five entries, indices 2 and 3 are written
			// and the newest (4) is left for Update to type out. With one entry both indices are
			// negative and the label stays empty.
			int currentIndex = mDialogueHistory.Count - 3;
			for(int i=0; i<2; i++)
			{
				if((currentIndex < mDialogueHistory.Count - 1) && (currentIndex >= 0))
				{
					currentDialogue.text += mDialogueHistory[currentIndex] + "\n";
				}
				currentIndex++;
			}
			
			mCurrentDialogueIndex = 0;
			mCurrentDialogueTimer = 0;
			mCurrentDialogue = string.Empty;
			mNextDialogue = inDialogue;
		}
	}
}
