/*
 * Holds fixed colours as static fields and maps uniform colour IDs, given either as enum or as
 * int, to colours through a private table. The int overload does the lookup and range check, and
 * the enum overload only casts. DarkestColor compares two colours by a weighted brightness.
 */
using UnityEngine;

// The game's palette: menu and field colours, route colours of the X/Y/Z receivers, and team uniform colours.
public static class GT_Colors
{
	public enum UniformColors
	{
		White,
		Black,
		Red,
		Blue,
		Green,
		Gold,
		Orange,
		Purple,
		Silver,
		Navy,
		Maroon,
		Teal
	}

	/// <summary>
	/// These are public static fields rather than constants, so a write anywhere changes the colour
	/// for every later reader.
	/// </summary>
	public static Color GTMenuGreen = new Color(0.4f, 0.8f, 0.2f, 1f);
	public static Color GTDarkGreen = new Color(0.1f, 0.35f, 0.08f, 1f);
	public static Color GTTeal = new Color(0f, 0.55f, 0.55f, 1f);
	public static Color GoldDarker = new Color(0.7f, 0.55f, 0.1f, 1f);
	public static Color BoltLow = new Color(0.9f, 0.2f, 0.1f, 1f);
	public static Color BoltHighlight = new Color(1f, 0.85f, 0.1f, 1f);

	public static Color GTPlayGreenField = new Color(0.18f, 0.45f, 0.16f, 1f);
	public static Color GTPlayGreenGradient = new Color(0.3f, 0.6f, 0.25f, 1f);
	public static Color GTPlayGreyField = new Color(0.35f, 0.35f, 0.35f, 1f);
	public static Color GTPlayGreyGradient = new Color(0.5f, 0.5f, 0.5f, 1f);
	public static Color GTPlayGoldField = new Color(0.6f, 0.45f, 0.1f, 1f);
	public static Color GTPlayGoldGradient = new Color(0.8f, 0.65f, 0.2f, 1f);
	public static Color GTRouteGrey = new Color(0.7f, 0.7f, 0.7f, 1f);

	public static Color XRoute = new Color(1f, 0.85f, 0f, 1f);
	public static Color YRoute = new Color(0f, 0.75f, 1f, 1f);
	public static Color ZRoute = new Color(1f, 0.3f, 0.3f, 1f);

	/// <summary>
	/// Entry i is the colour for UniformColors value i, so the enum and this table must keep the
	/// same order and length; both have 12 now.
	/// </summary>
	private static Color[] _uniformColors = new Color[]
	{
		Color.white,
		Color.black,
		new Color(0.8f, 0.1f, 0.1f, 1f),
		new Color(0.1f, 0.3f, 0.85f, 1f),
		new Color(0.1f, 0.55f, 0.2f, 1f),
		new Color(0.85f, 0.7f, 0.2f, 1f),
		new Color(1f, 0.5f, 0.05f, 1f),
		new Color(0.45f, 0.15f, 0.6f, 1f),
		new Color(0.75f, 0.75f, 0.78f, 1f),
		new Color(0.05f, 0.1f, 0.3f, 1f),
		new Color(0.45f, 0.05f, 0.1f, 1f),
		new Color(0f, 0.55f, 0.55f, 1f)
	};

	public static Color GTGetUniformColor(UniformColors uniformColor)
	{
		return GTGetUniformColor((int)uniformColor);
	}

	public static Color GTGetUniformColor(int uniformColor)
	{
		// Out-of-range IDs, such as -1 or 12, return white instead of throwing.
		if (uniformColor < 0 || uniformColor >= _uniformColors.Length)
		{
			return Color.white;
		}
		return _uniformColors[uniformColor];
	}

	// The darker of two colours by perceived brightness.
	public static Color DarkestColor(Color a, Color b)
	{
		// Ties return a. For example, pure red (0.299) against pure green (0.587) returns red.
		return Luminance(a) <= Luminance(b) ? a : b;
	}

	private static float Luminance(Color c)
	{
		// Green weighs most and blue least. The weights sum to 1, so white scores 1 and black
		// scores 0.
		return 0.299f * c.r + 0.587f * c.g + 0.114f * c.b;
	}
}
