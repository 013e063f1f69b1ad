/*
 * Holds the game's shared enumerations, plus the colors for card rarity and a fixed palette, as
 * static members that other code reaches as Structs.X. GetColorRarity is the only method. It reads
 * the public static rarity color fields on each call, so reassigning one of those fields changes
 * what it returns from then on.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Estructuras y Enum del juego
/// </summary>
public static class Structs 
{
	/// <summary>
	/// Tutorial is 0 and Arena1 to Arena4 are 1 to 4, so each arena's number matches its underlying
	/// int.
	/// </summary>
	public enum Arenas {
		Tutorial,
		Arena1,
		Arena2,
		Arena3,
		Arena4
	}

	/// <summary>
	/// None is the default value 0, so an unset CardType field reads as None, not Character.
	/// </summary>
	public enum CardType{
		None,
		Character,
		Spell
	}

	public enum Stats{
		Power,
		Shoot,
		Tackle,
		Resistence,
		ShootDefense,
		TackleDefense,
		Defense
	}

	public enum ShopContentType{
		Card,
		Alignment,
		Chest,
		Coins,
		Gems
	}

	public enum ShopCostType{
		Coins,
		Gems,
		Money
	}
		
	public enum EffectType{
		None,
		Beneficial,
		Harmful,
	}

	/// <summary>
	/// Estado del juego
	/// </summary>
	public enum GameState{
		Matchmaking,
		ConnectingPlayers,
		AplyingTurn,
		StrategyPhase,
		ShotingPhase,
		FinishingTurn,
		FinishGame
	}

	public enum AbilityTarget{
		Myself,
		Unique,
		Area,
		Team,
		Nearest,
	}


	/// <summary>
	/// Rareza de las cartas
	/// </summary>
	public enum CardRarity{
		Common,
		Rare,
		Epic,
		Legendary
	}

	/// <summary>
	/// Each channel is divided by 255 to turn a 0 to 255 value into the 0 to 1 range Color uses.
	/// For common, 188/255 is about 0.737 on every channel, a neutral gray. The three-argument
	/// constructor leaves alpha at 1.
	/// </summary>
	public static Color colorCommon=new Color(188f/255f,188f/255f,188f/255f);
	public static Color colorRare=new Color(247f/255f,119f/255f,0f/255f);
	public static Color colorEpic=new Color(183f/255f,0f/255f,225f/255f);
	/// <summary>
	/// Given directly in 0 to 1 form: no red, full green and blue.
	/// </summary>
	public static Color colorLegendary=new Color(0f,1f,1f);

	/// <summary>
	/// An int cast to CardRarity outside 0 to 3 falls to the default branch and gets the common
	/// color.
	/// </summary>
	public static Color GetColorRarity(CardRarity rarity){
		switch (rarity) {
		case CardRarity.Common:
			return colorCommon;
		case CardRarity.Rare:
			return colorRare;
		case CardRarity.Epic:
			return colorEpic;
		case CardRarity.Legendary:
			return colorLegendary;
		default:
			return colorCommon;
		}
	}

	public enum CardUIType{
		Game,
		GameNext,
		Deck,
		Collection,
		CollectionChange,
		Stadium,
		Shop,
		InfoCard
	}
	/// <summary>
	/// Affect range of spells and effects
	/// </summary>
	public enum Affect{
		Friends,
		Enemy,
		Both
	}
	/// <summary>
	/// If you have two same cards, decide how much of them are affected by the effect or spell
	/// </summary>
	public enum AffectCharacter{
		OnlyGeneral,
		OnlyCharacter,
		All
	}

	/// <summary>
	/// None is 0, so a character with no state assigned holds None by default.
	/// </summary>
	public enum AlteredStates{
		None,
		Asleep,
		Confused,
		Injuried,
		Exhausted,
		Stunned,
		Inmune,
		Sacred
	}

	/// <summary>
	/// Cuándo se activa la habilidad o buff/debuff/alteredstated
	/// </summary>
	public enum AbilityTrigger{
		OnSummon,
		OnDead,
		OnHitPlayer,
		OnHitBall,
		OnBallHitPlayer,
		OnReceiveHitPlayer,
		OnAlteredState,
		OnChangeActions,
		OnMeGoal,
		OnTeamGoal,
		OnTeamReceiveGoal,
		OnBeginTurn,
		OnEndTurn,
		OnTrajectory,
		OnHitOtherPlayer,
		OnAllCapsStopped,
		OnShootCap,
		OnHitPlayerDefense,
		OnHitBallDefense,
		OnPlayerCollision
	}

	public enum SortCards{
		Arena,
		Elixir,
		Quality,
	}

	public enum ShopOffers{
		None,
		Welcome,
		Daily,
		Chests,
		Gems,
		Coins
	}

	public enum SpellType{
		ForTurnsDirect,
		ForTurnsZone,
		InstantAction
	}

	public enum SpellAmountTarget{
		Unique,
		Area,
		FullCourt
	}

	public enum ProgressCharType{
		None,
		Ability,
		Stat
	}
	public enum ProgressSpellType{
		None,
		Upgrade,
		Stat
	}
	public enum ProgressSpellAffect{
		Area,
		Amount
	}

	/// <summary>
	/// Nine palette entries, indexed 0 to 8, each built from an eight-digit hex string when the
	/// class first initializes. Because this is a List, callers can add or remove entries, which
	/// shifts the indexes of those that follow.
	/// </summary>
	public static List<Color> listColors=new List<Color>(){
		FenvotiaUtils.HexToColor("#005CAAFF"),
		FenvotiaUtils.HexToColor("#4C2364FF"),
		FenvotiaUtils.HexToColor("#3A833AFF"),
		FenvotiaUtils.HexToColor("#952929FF"),
		FenvotiaUtils.HexToColor("#FFD12FFF"),
		FenvotiaUtils.HexToColor("#EEE3D4FF"),
		FenvotiaUtils.HexToColor("#313131FF"),
		FenvotiaUtils.HexToColor("#B0570EFF"),
		FenvotiaUtils.HexToColor("#B00EA3FF"),
	};

	public enum ResourcesAnimated
	{
		Coins,
		Gems,
		Exp,
		Goals
	}

	/// <summary>
	/// The member names are lowercase, so ToString on a value gives exactly these strings.
	/// </summary>
	public enum MainScreens
	{
		tienda,
		cartas,
		partidas,
		chat,
		eventos
	}

	public enum TutorialGamePhase
	{
		Intro,
		ShowAttack,
		ShowHardAttack,
		ShowHardAttackDialog,
		ShowIrishCard,
		ShowDefenseMove,
		ShowAbilityInfo,
		ShowAbilityInfo2,
		ShowAbilityInfoSummonChip,
		LastPhase
	};

	/// <summary>
	/// Values run from 0 for TapFreeChest to 23 for FinishTutorial, in declaration order.
	/// </summary>
	public enum TutorialMenuPhase
	{
		TapFreeChest,
		TapUnlockFreeChest,
		TapOpenFreeChest,
		WaitOpenFreeChest,
		TapShowDeck,
		ShowDialogUpdateCards,
		TapCardMaradona,
		TapUpgradeCardMaradona,
		TapUpgradeMaradona,
		WaitAfterMaradona,
		TapShowDeckMaradona,
		TapCardPortero,
		TapUpgradeCardPortero,
		TapUpgradePortero,
		WaitAfterPortero,
		TapShowMain,
		TapPlayMatch,
		WaitNextChest,
		WaitGoMenu,
		TapFreeChest2,
		TapUnlockFreeChest2,
		TapOpenFreeChest2,
		WaitOpenFreeChest2,
		FinishTutorial
	};	

	public enum CapSize
	{
		Small,
		Medium,
		Big
	};

	public enum AlignmentUnlockType
	{
		Level,
		Buy,
		Video
	};

	public enum ChestType{
		Free,
		Silver,
		Gold,
		Goals,
		Magic,
		Gigantic,
		SuperMagic
	}	

	/// <summary>
	/// Empty is 0, so a chest slot that was never set reads as Empty.
	/// </summary>
	public enum ChestState{
		Empty,
		Locked,
		Opening,
		ToBuy
	}

	public enum ChestOpenState{
		Close,
		Opening,
		ShowingCard,
		Waiting,
		FinishShowingCard,
		FinishChest,
		FinishResume
	}

	public enum RewardType{
		Coins,
		Gems,
		Card
	}

	public enum ResultMatch
	{
		WinMe,
		WinOpp,
		Tie
	}
	
	public enum ExpressionType
	{
		Icon,
		Phrase
	}
	
	/// <summary>
	/// Kind of player a shot touched, sent with the movement analytics as tocaJugador.
	/// </summary>
	public enum TipoJugador
	{
		/// <summary>
		/// As the only member, Ninguno is also the default value 0.
		/// </summary>
		Ninguno
	}

	public enum ButtonSelectDeck
	{		
		cartas_mazo,
		cartas_escudo,
		cartas_equipacion
	}
}
