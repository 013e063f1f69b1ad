/*
 * Static events let scripts react to game moments without holding references to each other. A
 * sender calls a Cast method, and that call runs every handler added with += in the order they
 * were added before it returns. ChestSlot refreshes its chest countdown on OnUpdate, and
 * CharacterAlteredStates counts down its states on OnEndTurn. Because the events are static, a
 * handler left subscribed keeps its object reachable and is called again on the next cast, even
 * after the object is disabled.
 */
using System;

/// <summary>
/// Game-wide events. Scripts subscribe in OnEnable and unsubscribe in OnDisable; the Cast methods
/// raise an event only when it has subscribers. GameManager's Update casts OnUpdate once a frame and
/// the deterministic physics casts OnFixedUpdate once per physics step.
/// </summary>
public static class EventsManager
{
	/// <summary>
	/// A parameterless delegate with the shape of Action; events that carry a payload use
	/// Action&lt;T&gt;, with the argument order of their Cast method.
	/// </summary>
	public delegate void ActionEvent();

	public static event ActionEvent OnUpdate;
	public static event ActionEvent OnFixedUpdate;

	//MATCH
	public static event Action<int, int, bool> OnBeginTurn;
	/// <summary>
	/// CharacterAlteredStates takes one turn off each of its altered states on this event, and
	/// drops those that reach 0.
	/// </summary>
	public static event ActionEvent OnEndTurn;
	public static event ActionEvent OnBeginMatch;
	public static event ActionEvent OnEndMatch;
	public static event ActionEvent OnCancelInitMatch;
	/// <summary>
	/// True when the goal counts for the local player, as given by the isMeGoal argument of
	/// CastDoGoal.
	/// </summary>
	public static event Action<bool> OnDoGoal;
	public static event ActionEvent OnDoGoalTutorial;
	public static event ActionEvent OnAllCapsStopped;
	public static event Action<CapController> OnSummon;
	public static event Action<SpellBase> OnRemoveSpell;

	//CARDS AND ELIXIR
	public static event Action<GameInfoManager.CardStats, bool> OnSelectCardGame;
	public static event Action<int> OnChangeElixir;
	public static event ActionEvent OnUpdateElixir;
	/// <summary>
	/// CardsManager.UpdateCard raises this only when a card first enters the owned list, before the
	/// optional OnChangeCardPlayer for the same card.
	/// </summary>
	public static event ActionEvent OnGetNewCard;
	public static event Action<CardPlayer> OnChangeCardPlayer;
	public static event Action<int> OnBuyAlignment;

	//MENU AND SETTINGS
	public static event ActionEvent OnChangeLanguage;
	public static event ActionEvent OnChangeSound;
	public static event ActionEvent OnChangeCrest;
	public static event ActionEvent OnChangePlayerStats;
	public static event ActionEvent OnChangeStadium;

	//FACEBOOK
	public static event ActionEvent OnChangeImageFB;
	public static event ActionEvent OnChangeFriends;
	public static event ActionEvent OnFacebookConnected;
	public static event Action<JSONClasses.FriendDataJSON, bool> OnGetFriend;

	public static void CastUpdate() { if (OnUpdate != null) OnUpdate(); }
	public static void CastFixedUpdate() { if (OnFixedUpdate != null) OnFixedUpdate(); }

	public static void CastBeginTurn(int turn, int remainTime, bool isExtended) { if (OnBeginTurn != null) OnBeginTurn(turn, remainTime, isExtended); }
	public static void CastEndTurn() { if (OnEndTurn != null) OnEndTurn(); }
	public static void CastBeginMatch() { if (OnBeginMatch != null) OnBeginMatch(); }
	public static void CastEndMatch() { if (OnEndMatch != null) OnEndMatch(); }
	public static void CastCancelInitMatch() { if (OnCancelInitMatch != null) OnCancelInitMatch(); }
	public static void CastDoGoal(bool isMeGoal) { if (OnDoGoal != null) OnDoGoal(isMeGoal); }
	public static void CastDoGoalTutorial() { if (OnDoGoalTutorial != null) OnDoGoalTutorial(); }
	public static void CastOnAllCapsStopped() { if (OnAllCapsStopped != null) OnAllCapsStopped(); }
	public static void CastSummon(CapController cap) { if (OnSummon != null) OnSummon(cap); }
	public static void CastRemoveSpell(SpellBase spell) { if (OnRemoveSpell != null) OnRemoveSpell(spell); }

	public static void CastSelectCardGame(GameInfoManager.CardStats cardStat, bool selected) { if (OnSelectCardGame != null) OnSelectCardGame(cardStat, selected); }
	public static void CastChangeElixir(int amount) { if (OnChangeElixir != null) OnChangeElixir(amount); }
	public static void CastUpdateElixir() { if (OnUpdateElixir != null) OnUpdateElixir(); }
	public static void CastGetNewCard() { if (OnGetNewCard != null) OnGetNewCard(); }
	public static void CastChangeCardPlayer(CardPlayer cardPlayer) { if (OnChangeCardPlayer != null) OnChangeCardPlayer(cardPlayer); }
	public static void CastBuyAlignment(int idAlignment) { if (OnBuyAlignment != null) OnBuyAlignment(idAlignment); }

	public static void CastChangeLanguage() { if (OnChangeLanguage != null) OnChangeLanguage(); }
	public static void CastChangeCrest() { if (OnChangeCrest != null) OnChangeCrest(); }
	public static void CastChangePlayerStats() { if (OnChangePlayerStats != null) OnChangePlayerStats(); }
	public static void CastChangeStadium() { if (OnChangeStadium != null) OnChangeStadium(); }

	public static void CastChangeImageFB() { if (OnChangeImageFB != null) OnChangeImageFB(); }
	public static void CastChangeFriends() { if (OnChangeFriends != null) OnChangeFriends(); }
	public static void CastFacebookConnected() { if (OnFacebookConnected != null) OnFacebookConnected(); }

	/// <summary>
	/// Drops every subscriber of every event but the frame's update, which the managers kept across
	/// scenes (the player's save, the game clock) subscribe to before the splash clears the rest.
	/// </summary>
	public static void ClearAllEvents()
	{
		// OnUpdate is not reset here. A script that is still enabled loses its handlers and gets
		// them back only through its next OnEnable. Its later -= in OnDisable does no harm, since
		// removing a handler an event no longer holds leaves the event unchanged.
		OnFixedUpdate = null;
		OnBeginTurn = null;
		OnEndTurn = null;
		OnBeginMatch = null;
		OnEndMatch = null;
		OnCancelInitMatch = null;
		OnDoGoal = null;
		OnDoGoalTutorial = null;
		OnAllCapsStopped = null;
		OnSummon = null;
		OnRemoveSpell = null;
		OnSelectCardGame = null;
		OnChangeElixir = null;
		OnUpdateElixir = null;
		OnGetNewCard = null;
		OnChangeCardPlayer = null;
		OnBuyAlignment = null;
		OnChangeLanguage = null;
		OnChangeSound = null;
		OnChangeCrest = null;
		OnChangePlayerStats = null;
		OnChangeStadium = null;
		OnChangeImageFB = null;
		OnChangeFriends = null;
		OnFacebookConnected = null;
		OnGetFriend = null;
	}
}
