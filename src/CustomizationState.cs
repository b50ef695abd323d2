/// <summary>
/// Four customization stages, in the same order as the customization help groups.
/// </summary>
public enum CustomizationState
{
	CharacterSelect,
	RegionSelect,
	ShopView,
	Confirmation
}
