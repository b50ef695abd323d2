/*
 * Holds the NPC table and the town names, read from text resources when the single instance is
 * first created and kept across scene loads. NPCs are looked up by UID or drawn at random; town
 * names are only drawn at random.
 */
using UnityEngine;
using System.Collections.Generic;

public class NPCManager : MonoBehaviour
{
	public List<NPCData> mNPCData = new List<NPCData>();
	private List<string> mTownNames = new List<string>();

	static NPCManager instance;
	public static NPCManager GetInstance()
	{
		if(instance == null)
		{
			instance = FindObjectOfType(typeof(NPCManager)) as NPCManager;
			if(instance == null)
			{
				// Only a newly created instance loads its tables; an instance found in the scene
				// keeps whatever it already holds.
				instance = (new GameObject("NPCManager")).AddComponent<NPCManager>();
				instance.LoadNPCs();
				instance.LoadTowns();

				DontDestroyOnLoad(instance.gameObject);
			}
		}
		return instance;
	}

	public NPCData GetRandomNPC()
	{
		// Random.Range with ints excludes the upper bound, so each index from 0 to Count-1 can
		// come up; an empty list throws.
		return mNPCData[Random.Range(0, mNPCData.Count)];
	}

	public NPCData GetNPCFromUID(string inUID)
	{
		for(int counter = 0; counter < mNPCData.Count; ++counter)
		{
			// The first match wins; null comes back when no UID matches.
			if(mNPCData[counter].mUID.Equals(inUID))
			{
				return mNPCData[counter];
			}
		}
		return null;
	}

	public string GetRandomTownName()
	{
		return mTownNames[Random.Range(0, mTownNames.Count)];
	}

	public void LoadNPCs()
	{
		// Fetch the localization first: creating it loads the NPCs too
		LocalizationManager locManager = LocalizationManager.GetInstance();

		mNPCData.Clear();
		TextAsset asset = Resources.Load("BlockLegendNPCs") as TextAsset;
		string[] temp = asset.ToString().Split(new char[] {'\n'}, System.StringSplitOptions.RemoveEmptyEntries);

		for(int counter = 0; counter < temp.Length; ++counter)
		{
			// Fields are split on '~': 0 is the UID that prefixes the localization keys, 2 the
			// texture name and 3 an NPCType member name; field 1 is not read.
			string[] npcStrings = temp[counter].Split('~');

			NPCData npcData = new NPCData();
			npcData.mUID = npcStrings[0];
			npcData.mName = locManager.GetStringForKey(npcData.mUID + "_NAME");
			npcData.mQuote = locManager.GetStringForKey(npcData.mUID + "_QUOTE");
			npcData.mDescription = locManager.GetStringForKey(npcData.mUID + "_DESC");
			npcData.mTextureName = npcStrings[2];
			npcData.mNPCType = (NPCType)System.Enum.Parse(typeof(NPCType), npcStrings[3]);

			mNPCData.Add(npcData);
		}
	}

	public void LoadTowns()
	{
		LocalizationManager locManager = LocalizationManager.GetInstance();

		mTownNames.Clear();
		TextAsset asset = Resources.Load("BlockLegendTowns") as TextAsset;
		string[] temp = asset.ToString().Split(new char[] {'\n'}, System.StringSplitOptions.RemoveEmptyEntries);

		for(int counter = 0; counter < temp.Length; ++counter)
		{
			string[] townStrings = temp[counter].Split('~');
			mTownNames.Add(locManager.GetStringForKey(townStrings[0] + "_NAME"));
		}
	}
}
