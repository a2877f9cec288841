/*
 * Static helpers that format numbers in the invariant culture, split an amount into chip sprite
 * names, convert times to Unix seconds or milliseconds, hash text with MD5 and convert colours to
 * and from hex. ChipsPileRound builds its sprite names from NumberFormatRound's output.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class Utility
{
	private const int MAX_CHIPS_IN_PILE = 10;

	private static readonly DateTime _unixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	private static readonly double[] _chipValues = {
		1000000000, 500000000, 100000000, 25000000, 5000000, 1000000, 500000, 100000, 25000, 5000, 1000, 500, 100, 25, 5, 1
	};

	private static readonly string[] _roundSuffixes = { "", "K", "M", "B", "T" };

	// 1234567.5 -> "1,234,567.5"
	public static string NumberFormat(double value)
	{
		return value.ToString("#,##0.##", CultureInfo.InvariantCulture);
	}

	public static string NumberFormat(double value, int decimals)
	{
		return value.ToString("N" + decimals, CultureInfo.InvariantCulture);
	}

	// 1500 -> "1.5K", 2000000 -> "2M"
	public static string NumberFormatRound(double value)
	{
		double abs = Math.Abs(value);
		int idx = 0;
		// Stops at "T", so 5e15 gives "5000T".
		while (abs >= 1000 && idx < _roundSuffixes.Length - 1)
		{
			abs /= 1000;
			idx++;
		}
		// Truncates to two decimals. 1234567 is divided twice to 1.234567 with suffix "M", ×100
		// gives 123.4567, the floor gives 123, and the result is "1.23M". Rounding to 6 places
		// first keeps float error just below a whole hundredth from dropping a digit.
		abs = Math.Floor(Math.Round(abs * 100, 6)) / 100;
		// The sign is added back because abs was used, so -1500 gives "-1.5K".
		return (value < 0 ? "-" : "") + abs.ToString("0.##", CultureInfo.InvariantCulture) + _roundSuffixes[idx];
	}

	// Sprite names of the chips a pile of the amount is made of, the biggest first
	public static IList<string> ChipsPileRound(double amount)
	{
		IList<string> chips = new List<string>();
		double rest = Math.Floor(amount);
		// Greedy and capped at 10 chips, with fractions dropped by Floor. 1530 gives chip-1k,
		// chip-500, chip-25 and chip-5; amounts needing more than 10 chips give an incomplete
		// pile.
		for (int i = 0; i < _chipValues.Length && chips.Count < MAX_CHIPS_IN_PILE; i++)
		{
			while (rest >= _chipValues[i] && chips.Count < MAX_CHIPS_IN_PILE)
			{
				chips.Add("chip-" + NumberFormatRound(_chipValues[i]).ToLower());
				rest -= _chipValues[i];
			}
		}
		return chips;
	}

	public static double ConvertToUnixSeconds(DateTime time)
	{
		// ToUniversalTime treats a DateTime of Unspecified kind as local time.
		return (time.ToUniversalTime() - _unixEpoch).TotalSeconds;
	}

	public static double ConvertToUnixMilliseconds(DateTime time)
	{
		return (time.ToUniversalTime() - _unixEpoch).TotalMilliseconds;
	}

	public static string CreateMD5Hash(string input)
	{
		byte[] hash;
		using (MD5 md5 = MD5.Create())
		{
			// Null input is hashed as the empty string; "x2" yields 32 lowercase hex digits.
			hash = md5.ComputeHash(Encoding.UTF8.GetBytes(input ?? string.Empty));
		}
		StringBuilder sb = new StringBuilder();
		foreach (byte b in hash)
		{
			sb.Append(b.ToString("x2"));
		}
		return sb.ToString();
	}

	// "rrggbb" or "rrggbbaa", with or without '#'
	public static Color HexToColor(string hex)
	{
		// Every leading '#' is removed. Fewer than 6 digits make Substring throw, and 6 or 7
		// digits give full alpha.
		hex = hex.TrimStart('#');
		byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
		byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
		byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
		byte a = hex.Length >= 8 ? byte.Parse(hex.Substring(6, 2), NumberStyles.HexNumber) : (byte)255;
		return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
	}

	public static string ColorToHex(Color32 color)
	{
		// Alpha is dropped, so converting back with HexToColor always gives an opaque colour.
		return color.r.ToString("x2") + color.g.ToString("x2") + color.b.ToString("x2");
	}
}
