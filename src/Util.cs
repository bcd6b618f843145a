using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class Util
{
	/// <summary>
	/// The components T on the direct children of parent, in child order.
	/// </summary>
	public static T[] FindChildren<T>(GameObject parent) where T : Component
	{
		var res = new List<T>();
		for (int i = 0; i < parent.transform.childCount; i++)
		{
			var comp = parent.transform.GetChild(i).GetComponent<T>();
			if (comp != null)
				res.Add(comp);
		}
		return res.ToArray();
	}

	/// <summary>
	/// Rounds to digits decimals, written with the given decimal separator. Trailing zeros are
	/// dropped unless allDigits is set: 12.30 with 2 digits gives "12,3", or "12,30" with allDigits.
	/// </summary>
	public static string GetFloatToString(float value, int digits, string separator, bool allDigits = false)
	{
		digits = Math.Max(digits, 0);
		var text = Math.Round((double)value, digits, MidpointRounding.AwayFromZero).ToString("F" + digits, CultureInfo.InvariantCulture);
		if (digits > 0 && !allDigits)
			text = text.TrimEnd('0').TrimEnd('.');
		return text.Replace(".", separator);
	}

	/// <summary>
	/// Minutes and seconds, e.g. 75.4 gives "01:15".
	/// </summary>
	public static string GetFloatTimeToString(float seconds)
	{
		int total = Mathf.FloorToInt(seconds);
		return string.Format("{0:00}:{1:00}", total / 60, total % 60);
	}
}
