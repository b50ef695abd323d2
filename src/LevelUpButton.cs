using UnityEngine;

public class LevelUpButton : MonoBehaviour {

	public bool mbSelected = false;
	public int mLevelUpIndex = -1;
	
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnClick()
	{
		// The LevelUpController must sit exactly four parents above this button.
		transform.parent.parent.parent.parent.GetComponent<LevelUpController>().SelectIndex(mLevelUpIndex);
	}
}
