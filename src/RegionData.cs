/*
 * Plain data record describing a region's environment, identifiers, texts, texture and boss.
 */
using UnityEngine;
using SampleClassLibrary;

public class RegionData
{
	public EnvironmentType mEnvironmentType;
	public string mUID;
	public string mName;
	public string mTextureName;
	public string mDescription;
	public string mBossID;
}
