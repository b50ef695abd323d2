/*
 * Loads hero definitions from a text resource into mHeroData and answers lookups on them.
 * GetInstance reuses a HeroManager already in the scene or creates a persistent one and fills it.
 * The lookups scan the list in order and return the first match.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class HeroManager : MonoBehaviour {
	
	#region Variables

	private static HeroManager instance = null;
	
	public List<HeroData> mHeroData = new List<HeroData>();
	
	#endregion
	
	#region Accessors
	
	public static HeroManager GetInstance() {
		if ( instance == null ) {
			instance = FindObjectOfType( typeof( HeroManager ) ) as HeroManager;
			
			// Only a newly created manager runs InitializeHeroData here; one found in the scene
			// keeps whatever list it already has.
			if ( instance == null ) {
				instance = new GameObject("HeroManager").AddComponent<HeroManager>();
				instance.InitializeHeroData();
				
				DontDestroyOnLoad( instance.gameObject );
			}
		}
		
		return instance;
	}
	
	public HeroData GetHeroDataForUID( string inUID ) {
		for ( int i = 0; i < mHeroData.Count; i++ ) {
			if ( mHeroData[i].mUID.Equals ( inUID ) ) {
				return mHeroData[i];
			}
		}
		// Returns null when no hero has this UID.
		return null;
	}
	
	public HeroData GetHeroDataForName( string inName ) {
		for ( int i = 0; i < mHeroData.Count; i++ ) {
			if ( mHeroData[i].mName.Equals( inName ) ) {
				return mHeroData[i];
			}
		}
		return null;
	}
	
	public int GetIndexForUID( string inUID ) {
		for ( int i = 0; i < mHeroData.Count; i++ ) {
			if ( mHeroData[i].mUID.Equals ( inUID ) ) {
				return i;
			}
		}
		// -1 marks a UID that is not in the list.
		return -1;		
	}
	
	#endregion
	
	#region Initialization
	
	public void InitializeHeroData() {
		TextAsset itemFile = Resources.Load ( "BlockLegendHeroes" ) as TextAsset;
		
		// Empty lines, including one after a trailing newline, are dropped before parsing.
		string[] itemLines = itemFile.ToString().Split ( new char[] {'\n'}, StringSplitOptions.RemoveEmptyEntries );
		
		LocalizationManager locMan = LocalizationManager.GetInstance ();
		
		mHeroData.Clear ();
		for ( int i = 0; i < itemLines.Length; i++ ) {
			// Fields are separated by '~': 0 is the UID, 2 the texture, 4 to 7 the attack,
			// defense, magic and agility modifiers, and 8 the skill name; fields 1 and 3 are not
			// read. A line with fewer than nine fields fails on indexing, and int.Parse throws on
			// non-numeric modifiers.
			string[] itemAttributes = itemLines[i].Split ('~');
			
			HeroData newHeroData = new HeroData();
			
			newHeroData.mUID = itemAttributes[0];
			newHeroData.mName = locMan.GetStringForKey ( newHeroData.mUID + "_NAME" );
			newHeroData.mTextureName = itemAttributes[2];
			string heroDescription = locMan.GetStringForKey ( newHeroData.mUID + "_DESC" );
			// A '|' in the localized description stands for a line break.
			heroDescription = heroDescription.Replace ( '|', '\n' );
			newHeroData.mDescription = heroDescription;
			
			newHeroData.mAttackModifier = int.Parse ( itemAttributes[4] );
			newHeroData.mDefenseModifier = int.Parse ( itemAttributes[5] );
			newHeroData.mMagicModifier = int.Parse ( itemAttributes[6] );
			newHeroData.mAgilityModifier = int.Parse ( itemAttributes[7] );
			
			SkillType skillType = Skill.GetSkillTypeForName( itemAttributes[8] );
			// A skill name that maps to SkillType.None leaves mSkill null.
			if ( skillType != SkillType.None ) {
				Skill newSkill = new Skill();
				newSkill.mSkillType = skillType;
				newSkill.mName = locMan.GetStringForKey ( itemAttributes[8] + "_NAME" );
				newSkill.mDescription = locMan.GetStringForKey ( itemAttributes[8] + "_DESC" );
				newHeroData.mSkill = newSkill;
			}
			
			// A hero is kept only if it has a texture name and a resource named that texture plus
			// "a" loads; otherwise the parsed line is dropped.
			if ( newHeroData.mTextureName.Length > 0 && Resources.Load ( newHeroData.mTextureName + "a") != null ) {
				mHeroData.Add( newHeroData );
			}
		}
	}
	
	#endregion
}
