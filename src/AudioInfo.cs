/*
 * Serializable record for one audio entry, with a flag marking background music.
 */
using UnityEngine;

[System.Serializable]
public class AudioInfo
{
	public string mAudioID = string.Empty;
	public string mFileName = string.Empty;
	public string mName = string.Empty;
	public bool mbIsBGM = false;
}
