using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Small helpers shared by the game's scripts: logging, time and colour formatting, shuffling,
/// rounding for the deterministic physics and the gem price of chest time.
/// </summary>
public static class FenvotiaUtils
{
	public static void Log(string message)
	{
		Debug.Log(message);
	}

	/// <summary>
	/// Countdown text: "2h 05m" from an hour up, "4m 09s" under an hour, "9s" under a minute.
	/// </summary>
	public static string FormatTime(TimeSpan time)
	{
		if (time.TotalHours >= 1)
		{
			return (int)time.TotalHours + "h " + time.Minutes.ToString("D2") + "m";
		}
		if (time.TotalMinutes >= 1)
		{
			return time.Minutes + "m " + time.Seconds.ToString("D2") + "s";
		}
		return time.Seconds + "s";
	}

	/// <summary>
	/// "#RRGGBB" or "#RRGGBBAA" to a colour; alpha is 1 when left out.
	/// </summary>
	public static Color HexToColor(string hex)
	{
		hex = hex.TrimStart('#');
		float r = int.Parse(hex.Substring(0, 2), NumberStyles.HexNumber) / 255f;
		float g = int.Parse(hex.Substring(2, 2), NumberStyles.HexNumber) / 255f;
		float b = int.Parse(hex.Substring(4, 2), NumberStyles.HexNumber) / 255f;
		float a = hex.Length >= 8 ? int.Parse(hex.Substring(6, 2), NumberStyles.HexNumber) / 255f : 1f;
		return new Color(r, g, b, a);
	}

	/// <summary>
	/// Shuffles the list in place (Fisher-Yates).
	/// </summary>
	public static void Shuffle<T>(List<T> list)
	{
		for (int i = list.Count - 1; i > 0; i--)
		{
			int j = UnityEngine.Random.Range(0, i + 1);
			T temp = list[i];
			list[i] = list[j];
			list[j] = temp;
		}
	}

	/// <summary>
	/// Rounds both components to two decimals, so both clients feed the fixed-point physics the same
	/// values, e.g. (12.3456, -0.005) gives (12.35, -0.01).
	/// </summary>
	public static Vector2 RoundVector(Vector2 vector)
	{
		return new Vector2((float)Math.Round(vector.x, 2, MidpointRounding.AwayFromZero), (float)Math.Round(vector.y, 2, MidpointRounding.AwayFromZero));
	}

	/// <summary>
	/// Gems to skip the time left on a chest.
	/// </summary>
	public static int CalculateGemCost(TimeSpan time)
	{
		return CalculateGemCost(time.TotalMinutes);
	}

	/// <summary>
	/// One gem buys gameplayStat.lockedTimeStep minutes of chest time and a started step costs a whole
	/// gem: with a step of 10, 180 minutes cost 18 gems and 1 minute costs 1. No time left costs 0.
	/// </summary>
	public static int CalculateGemCost(double minutes)
	{
		if (minutes <= 0)
		{
			return 0;
		}
		int step = Math.Max(1, GameManager.instance.gameInfoManager.gameplayStat.lockedTimeStep);
		return (int)Math.Ceiling(minutes / step);
	}
}
