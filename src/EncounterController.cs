/*
 * Holds an encounter event; Initialize doubles the object's x and y scale for NPC encounters and
 * leaves z unchanged.
 */
using UnityEngine;


public class EncounterController : MonoBehaviour {
	public EncounterEvent mEncounterEvent;
	public bool mbEvaluated = false;


	// Use this for initialization
	void Initialize () {
		if(mEncounterEvent.mEncounterEventType == EncounterEventType.NPC)
		{
			Vector3 scale = transform.localScale;
			scale.x *= 2;
			scale.y *= 2;
			transform.localScale = scale;
		}
	}

}
