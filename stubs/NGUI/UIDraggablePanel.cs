// Stand-in for NGUI's UIDraggablePanel (the NGUI UI library can't be had here): a scrolling panel
// moved by offsets and by its momentum, and put back where it started.
using UnityEngine;

public class UIDraggablePanel : MonoBehaviour
{
	public Vector3 currentMomentum = Vector3.zero;

	Vector3 mStartPosition;
	bool mStartTaken = false;

	void Start()
	{
		RecordStart();
	}

	// Remembers where the panel starts, before anything moves it.
	void RecordStart()
	{
		if (!mStartTaken)
		{
			mStartTaken = true;
			mStartPosition = transform.localPosition;
		}
	}

	public void MoveRelative(Vector3 relative)
	{
		RecordStart();
		transform.localPosition = transform.localPosition + relative;
	}

	// One drag step: moves the panel by its momentum.
	public void Drag()
	{
		MoveRelative(currentMomentum);
	}

	public void ResetPosition()
	{
		RecordStart();
		transform.localPosition = mStartPosition;
		currentMomentum = Vector3.zero;
	}
}
