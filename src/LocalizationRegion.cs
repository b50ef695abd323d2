// Also the language column of BlockLegendLocalize (after the key and note) and the index of FontSwitcher.mFonts.
public enum LocalizationRegion
{
	English = 0,
	Japanese = 1
}
