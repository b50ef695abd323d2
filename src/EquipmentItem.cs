/*
 * Builds an equipment item from a list of attribute strings. The base Item constructor takes the
 * list first, then each entry from index 5 onward is scanned for stat bonuses and a stat-swap tag.
 */
using UnityEngine;
using System.Collections.Generic;

public class EquipmentItem : Item
{
	public int mSTRBonus = 0;
	public int mVITBonus = 0;
	public int mINTBonus = 0;
	public int mAGIBonus = 0;

	public string mSwapBonus = string.Empty;

	public EquipmentItem(List<string> inAttributes) : base(inAttributes)
	{
		mItemType = ItemType.Equipment;

		// Entries are matched by prefix. STR, VIT, INT and AGI take the text after the
		// three-letter prefix, so "VIT12" gives 12. A failed parse such as "VITx" sets that bonus
		// to 0, and a repeated prefix overwrites the earlier value.
		for (int attributeIndex = 5; attributeIndex < inAttributes.Count; attributeIndex++)
		{
			if (inAttributes[attributeIndex].StartsWith("STR"))
			{
				string comparisonValue = inAttributes[attributeIndex].Substring(3, inAttributes[attributeIndex].Length - 3);
				int.TryParse(comparisonValue, out mSTRBonus);
			}
			else if (inAttributes[attributeIndex].StartsWith("VIT"))
			{
				string comparisonValue = inAttributes[attributeIndex].Substring(3, inAttributes[attributeIndex].Length - 3);
				int.TryParse(comparisonValue, out mVITBonus);
			}
			else if (inAttributes[attributeIndex].StartsWith("INT"))
			{
				string comparisonValue = inAttributes[attributeIndex].Substring(3, inAttributes[attributeIndex].Length - 3);
				int.TryParse(comparisonValue, out mINTBonus);
			}
			else if (inAttributes[attributeIndex].StartsWith("AGI"))
			{
				string comparisonValue = inAttributes[attributeIndex].Substring(3, inAttributes[attributeIndex].Length - 3);
				int.TryParse(comparisonValue, out mAGIBonus);
			}
			else if (inAttributes[attributeIndex].StartsWith("ADDAGITOINT"))
			{
				// Swap tags are stored whole, and the last one listed wins.
				mSwapBonus = inAttributes[attributeIndex];
			}
			else if (inAttributes[attributeIndex].StartsWith("ADDVITTOINT"))
			{
				mSwapBonus = inAttributes[attributeIndex];
			}
			else if (inAttributes[attributeIndex].StartsWith("ADDSTRTOINT"))
			{
				mSwapBonus = inAttributes[attributeIndex];
			}
		}
	}
}
