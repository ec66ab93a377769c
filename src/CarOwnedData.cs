/*
 * Ownership record for a car: an owned flag plus bit masks of owned decals, strips, accessories
 * and colours, with static bit helpers and a field-by-field Clone.
 */
using UnityEngine;

[System.Serializable]
public class CarOwnedData {

	public static void setMaskIndex(ref int mask, int index, bool val)
	{
		// Indices outside 0..31 leave the mask unchanged; setting bit 31 makes the mask negative.
		if (index >= 0 && index <= 31)
		{
			if (val)
			{
				mask |= 1 << (index & 31);
			}
			else
			{
				mask &= ~(1 << (index & 31));
			}
		}
	}

	public static bool getMaskIndex(int mask, int index)
	{
		if (index >= 0 && index <= 31)
		{
			mask = (mask >> index) & 1;
		}

		return mask == 1;
	}

	public bool isCarOwned;
	public int decalsMask;
	public int stripsMask;
	public int accessoriesMask;
	public int colorsMask;

	public CarOwnedData Clone()
	{
		CarOwnedData d = new CarOwnedData();

		d.isCarOwned = isCarOwned;
		d.decalsMask = decalsMask;
		d.stripsMask = stripsMask;
		d.accessoriesMask = accessoriesMask;
		d.colorsMask = colorsMask;

		return d;
	}


}
