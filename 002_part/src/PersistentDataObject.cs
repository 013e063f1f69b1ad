using System.Collections.Generic;
using UnityEngine;

// Analytics parameters kept between events. The member names are sent as the parameter names.
public enum INT_PARAMS
{
	progressVictory, progressTie, progressLose, progressMatches, progressGoalsAgainst, progressGoalsInFavor,
	resourceBalanceGold, resourceBalanceGems, resourceBalanceCommonCards, resourceBalanceRareCards,
	resourceBalanceEpicCards, resourceBalanceLegendaryCards, resourceBalanceCards, resourceBalanceTrophy,
	commonABTesting, userLevel, userScore, userXP,
	missionGoalsAgainst, missionGoalsInFavor, missionMoves, missionWinTrophy, missionDuration, missionLoseTrophy,
	nivelCarta, progresoCarta, progresoTotalCarta, tocaJugador, progresoHabilidades,
	EventTotalLevels, EventLevelCheckpoint1, EventLevelCheckpoint2, EventLevelCheckpoint3, EventLevelCheckpoint4, EventCheckpointNumber,
	ftueStepNumber, productAmount, productCost, itemCost, realCurrencyAmount
}

public enum FLOAT_PARAMS
{
	missionDeckAverage, missionDeckAverageEnemy
}

public enum BOOL_PARAMS
{
	commonFirstSession, commonJustPaid, isTutorial, missionExtension, tocaPelota, hizoGol
}

public enum STRING_PARAMS
{
	commonScreen, screenNext, guiInteractor, clientVersion, soccerUserId,
	missionID, missionCategory, missionEventID, missionDeck, missionSand, missionLabel, missionName,
	missionDeckEnemy, missionAlign, nombreCarta, ftueStepName, tipoCofre,
	productID, productName, itemName, itemRarity, currencyCode,
	transactionID, transactionReceipt, transactionReceiptSignature, transactionServer
}

/// <summary>
/// First-time-user steps in the order a new player reaches them: splash, the scripted match, the menu
/// tutorial, the second match, the second chest, the third match and the profile. The number of a
/// step is its value, starting at 1, and a landmark is recorded only when the number grows.
/// </summary>
public enum FTUE_STEP_NAME
{
	CargaPantallaUnity = 1,
	CargaPantallaSoccer,
	BocadilloInfo_1,
	CerrarConversacion_1,
	ColocacionJugadores_1,
	InstruccionesChutar_1,
	DisparoChapa_1,
	Gol_1,
	ColocacionJugadores_2,
	InstruccionesChutar_2,
	DisparoChapa_2,
	GolpeaPelota_1,
	BocadilloInfo_2,
	CerrarConversacion_2,
	InstruccionesInvocar_1,
	Invocar_1,
	InstruccionesChutar_3,
	DisparoChapa_3,
	Gol_2,
	ColocacionJugadores_3,
	InstruccionesDefender_3,
	Defensa_1,
	ParadaPelota,
	ColocacionJugadores_4,
	BocadilloInfo_3,
	CerrarConversacion_3,
	BocadilloInfo_4,
	CerrarConversacion_4,
	InstruccionesInvocar_2,
	Invocar_2,
	InstruccionesChutar_4,
	DisparoChapa_4,
	Gol_3,
	PantallaVictoria_1,
	BotomHome_1,
	ApareceCofre_1,
	TocaCofreBloqueado_1,
	InfoCofre_1,
	AbrirCofre_1,
	TocaCofreAbierto_1,
	PantallaCofre_1,
	ApareceCarta_1_1,
	ApareceCarta_1_2,
	ApareceCarta_1_3,
	ApareceCarta_1_4,
	RecuentoCartas_1,
	CerrarRecuento_1,
	TocaInventario_1,
	BocadilloInfo_5,
	CerrarConversacion_5,
	TocaCartaPersonaje_1,
	TocaBotonInfo_1,
	TocaBotonMejorar_1,
	TocaCartaPersonaje_2,
	TocaBotonInfo_2,
	TocaBotonMejorar_2,
	TocaMenu_1,
	TocaBotonJugar_1,
	EncuentraPartido_1,
	AparecePartido_1,
	EmpiezaPartido_1,
	PantallaVictoria_2,
	BotonHome_2,
	ApareceCofre_2,
	TocaCofreBloqueado_2,
	InfoCofre_2,
	AbrirCofre_2,
	TocaCofreAbierto_2,
	PantallaCofre_2,
	ApareceCarta_2_1,
	ApareceCarta_2_2,
	ApareceCarta_2_3,
	ApareceCarta_2_4,
	ApareceCarta_2_5,
	RecuentoCartas_2,
	CerrarRecuento_2,
	TocaBotonJugar_2,
	EncuentraPartido_2,
	AparecePartido_2,
	EmpiezaPartido_2,
	PantallaVictoria_3,
	EditarPerfil,
	CrearPerfil,
	FinFTUE
}

/// <summary>
/// Holds the analytics parameters and the current FTUE step for the whole session, across scenes.
/// Unset values read as 0, false or an empty string.
/// </summary>
public class PersistentDataObject
{
	public static PersistentDataObject instance = new PersistentDataObject();

	Dictionary<INT_PARAMS, int> intParams = new Dictionary<INT_PARAMS, int>();
	Dictionary<FLOAT_PARAMS, float> floatParams = new Dictionary<FLOAT_PARAMS, float>();
	Dictionary<BOOL_PARAMS, bool> boolParams = new Dictionary<BOOL_PARAMS, bool>();
	Dictionary<STRING_PARAMS, string> stringParams = new Dictionary<STRING_PARAMS, string>();
	FTUE_STEP_NAME ftueStep;

	/// <summary>
	/// Starts the session's values: everything cleared, then the client version and whether this is
	/// the first session.
	/// </summary>
	public void InitParameters()
	{
		intParams.Clear();
		floatParams.Clear();
		boolParams.Clear();
		stringParams.Clear();
		SetString(STRING_PARAMS.clientVersion, Application.version);
		SetBool(BOOL_PARAMS.commonFirstSession, GameManager.instance.firstSession);
	}

	public void SetInt(INT_PARAMS param, int value) { intParams[param] = value; }
	public int GetInt(INT_PARAMS param) { int value; intParams.TryGetValue(param, out value); return value; }

	public void SetFloat(FLOAT_PARAMS param, float value) { floatParams[param] = value; }
	public float GetFloat(FLOAT_PARAMS param) { float value; floatParams.TryGetValue(param, out value); return value; }

	public void SetBool(BOOL_PARAMS param, bool value) { boolParams[param] = value; }
	public bool GetBool(BOOL_PARAMS param) { bool value; boolParams.TryGetValue(param, out value); return value; }

	public void SetString(STRING_PARAMS param, string value) { stringParams[param] = value; }
	public string GetString(STRING_PARAMS param) { string value; return stringParams.TryGetValue(param, out value) ? value : string.Empty; }

	/// <summary>
	/// Also stores the step's number and name, which AnalyticsManager.FtueLandmark sends.
	/// </summary>
	public void SetFtueStep(FTUE_STEP_NAME step)
	{
		ftueStep = step;
		SetInt(INT_PARAMS.ftueStepNumber, (int)step);
		SetString(STRING_PARAMS.ftueStepName, step.ToString());
	}

	public FTUE_STEP_NAME GetFtueStep()
	{
		return ftueStep;
	}
}
