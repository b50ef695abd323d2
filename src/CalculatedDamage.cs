/// <summary>
/// Result of one damage calculation: amounts, shields taken, critical and miss flags.
/// </summary>
public class CalculatedDamage
{
	public int mBaseDamage;
	public int mFinalDamage;
	public int mDamageReduced;
	public int mShieldsTaken;
	public bool mbCritical;
	public bool mbMissed;
}
