/// <summary>
/// One hero's identity, texture, four stat modifiers and optional skill.
/// </summary>
public class HeroData {
	public string mName;
	public string mUID;
	public string mTextureName;
	public string mDescription;
	
	public int mAttackModifier;
	public int mDefenseModifier;
	public int mMagicModifier;
	public int mAgilityModifier;
	
	public Skill mSkill;
}
