/*
 * A ScriptableObject asset, created from the asset menu as "TextTypes", holding a list of label
 * styles; each entry pairs a TEXT_TYPES value with font, size, style, modifier, colour, effect,
 * effect colour and offsets, and spacing for a UILabel.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "TextTypes", order = 1)]
public class TextTypes : ScriptableObject
{
	[System.Serializable]
	public class TextData
	{
		public string Name;
		/// <summary>
		/// The style key that entries are matched by.
		/// </summary>
		public TEXT_TYPES type;
		public Font fontAsset;
		public int fontSize;
		public FontStyle fontStyle;
		public UILabel.Modifier modifier;
		public Color color;
		public UILabel.Effect effect;
		public Color effectColor;
		public float effectX;
		public float effectY;
		public int spacingX;
		public int spacingY;
	}

	public enum TEXT_TYPES
	{
		TopBar,
		BodyText,
		OpenChest,
		NumberWhite,
		ButtonGreen,
		TextTransp,
		Header1,
		ElixirCard,
		LevelCard,
		ProgressText,
		TextButtonSmall,
		BodyTextOutline,
		BodyTextSmallDark,
		TapToContinue,
		Header3,
		UpgradeNotification,
		NewCardNotification,
		PlayerLevelUp,
		LevelBig,
		BasePlayers,
		BodyTextOutlineRed,
		BodyTextSmallLight,
		Header3Blue,
		Header2,
		TextSmallChatOther,
		TextSmallChatYou,
		BodyTextSmallRed,
		GoalPlayer,
		GoalOpp,
		Gems,
		Coins,
		Header1Green,
		PositionRanking
	}

	/// <summary>
	/// Nothing in this class prevents two entries from sharing the same type.
	/// </summary>
	public List<TextData> textTypes;
}
