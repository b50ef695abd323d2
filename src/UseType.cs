/// <summary>
/// Kinds of use; None comes first, so it is the default value (0).
/// </summary>
public enum UseType
{
	None,
	Healing,
	BlockBreaker,
	BlockSwapper,
	DestroyLine,
	DestroyMatches,
	AGIBuff,
	STRBuff,
	VITBuff,
	INTBuff,
	InstantKill
}
