/*
 * Flags currency values below zero or above 2,000,000,000; the ulong overload can only trip on the
 * high side.
 */
using UnityEngine;

internal class DataUtils
{
	public static bool IsCurrencyOver(int originalValue)
	{
		return originalValue < 0 || originalValue > 2000000000;
	}

	public static bool IsCurrencyOver(ulong originalValue)
	{
		return originalValue < 0 || originalValue > 2000000000;
	}
}
