/*
 * Describes one map encounter, and Evaluate dispatches it to the in-game UI by type. Enemies open
 * a fight, NPCs hand this event to the NPC controller before it is shown, and buildings reset
 * their parameter. Every event is flagged as evaluated afterwards.
 */
using UnityEngine;


public class EncounterEvent
{
	public EncounterEventType mEncounterEventType = EncounterEventType.Enemy;
	public bool mbEvaluated = false;
	public int mEncounterParameter = 0;
	public string mName = "Blacksmith";
	public string mDescription = "Welcome to the shop, either buy something or get out!";

	public EncounterEvent()
	{
		mEncounterEventType = EncounterEventType.Enemy;
		switch(mEncounterEventType)
		{
			case EncounterEventType.Enemy:
				break;
			case EncounterEventType.NPC:
				mEncounterParameter = Random.Range(0, NPCManager.GetInstance().mNPCData.Count);
				break;
		}
	}

	public void Evaluate()
	{
		switch(mEncounterEventType)
		{
			case EncounterEventType.Enemy:
				// A parameter of 1 makes it a boss fight, the same call the debug menu's Spawn
				// Boss uses.
				if(mEncounterParameter == 1)
				{
					InGameUIController.GetInstance().ShowEnemy(true, false, string.Empty);
				}
				else
				{
					InGameUIController.GetInstance().ShowEnemy(false, false, string.Empty);
				}
				break;
			case EncounterEventType.NPC:
				InGameUIController.GetInstance().mNPCGroup.GetComponent<NPCController>().mEncounterEvent = this;
				InGameUIController.GetInstance().ShowNPC(null);
				break;
			case EncounterEventType.Building:
				mEncounterParameter = 0;
				break;
		}
		mbEvaluated = true;
	}

}
