/*
 * Toggles one NPC dialogue choice. A click either deselects it, or asks the NPC controller to
 * override the current selection and then selects it. While selected, the sibling ChoiceIcon is
 * dimmed to half alpha.
 */
using UnityEngine;

public class NPCChoice : MonoBehaviour 
{	
	public bool mbSelected = false;
	public GameObject mNPCController = null;
	public int mCost = 0;
	public string mChoiceParameter = string.Empty;
	
	public void UnSelect()
	{
		mbSelected = false;
		transform.parent.Find("ChoiceIcon").GetComponent<UISprite>().alpha = 1.0f;
	}
	
	public void OnClick()
	{
		if(mbSelected)
		{
			mbSelected = false;
		}
		else
		{
			mNPCController.GetComponent<NPCController>().OverrideSelect();
			mbSelected = true;
		}
	
		if(mbSelected)
		{
			transform.parent.Find("ChoiceIcon").GetComponent<UISprite>().alpha = 0.5f;
		}
		else
		{
			transform.parent.Find("ChoiceIcon").GetComponent<UISprite>().alpha = 1.0f;
		}
	}
}
