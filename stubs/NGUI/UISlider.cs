// Stand-in for NGUI's UISlider (the NGUI UI library can't be had here): a value from 0 to 1; each
// change is sent to the event receiver as functionName(value).
using UnityEngine;

public class UISlider : MonoBehaviour
{
	public GameObject eventReceiver;
	public string functionName = "OnSliderChange";

	[SerializeField] float rawValue = 1f;

	public float sliderValue
	{
		get
		{
			return rawValue;
		}
		set
		{
			// Values are not snapped to steps, unlike NGUI's numberOfSteps.
			float val = Mathf.Clamp01(value);

			if (rawValue != val)
			{
				rawValue = val;
				if (eventReceiver != null) eventReceiver.SendMessage(functionName, rawValue, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
