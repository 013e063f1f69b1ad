/*
 * Drives one token on the pitch. Setup loads character card entry 0 into the token, and
 * SummonCharacter later swaps in another card's stats. Turn and card-selection events from
 * EventsManager switch its particle auras. A finished drag reaches ShotWithDrag, which stores card
 * progress values in PersistentDataObject, sends the shot through networkDirector when it is this
 * client's turn or a game against the AI, and then always applies it locally through DoShot.
 * DoShot scales the vector by the token's force and a size factor before handing it to capPhysics.
 * After a shot, ResetCap puts the parts back and resummons character 0 once the character has used
 * all its actions.
 */
using UnityEngine;
using DG.Tweening;

public class CapController : Photon.MonoBehaviour
{
    public ElementsCap elements;

    [HideInInspector]
    public PlayerController playerController;

    public CharacterFixRotation characterFixRotation;

    public CapPhysics capPhysics;

    public CapDirection capDirection;

    public CapParticles capParticles;

    public CapModifiers capModifiers;

    public CapEvents capEvents;

    public PedestalBase pedestal;

    public GameInfoManager.CardCharacterStats characterStats;
    public CardPlayer cardPlayer;

    public CharacterActions characterActions;

    public int idElement;

    BoxCollider colliderDrag;

    private void Awake()
    {
        colliderDrag = GetComponent<BoxCollider>();
    }

    private void OnEnable()
    {
        // Paired with the removals in OnDisable, so a disabled or destroyed token stops reacting
        // to turn and card events.
        EventsManager.OnBeginTurn += BeginTurn;
        EventsManager.OnSelectCardGame += CardSelected;
    }

    private void OnDisable()
    {
        EventsManager.OnBeginTurn -= BeginTurn;
        EventsManager.OnSelectCardGame -= CardSelected;
    }

    /// <summary>
    /// Picks one aura per turn change. Playable means it is my turn and this token's player owns
    /// it. Defensible means it is not my turn and this player does not own it. Enemy-turn means
    /// this player owns a turn that is not mine. Anything else clears the auras. The first two also
    /// need a character that can shoot, so a token that cannot shoot ends in StopAuras in those
    /// situations.
    /// </summary>
    void BeginTurn(int turn, int remainTime, bool isExtended)
    {
        if (GameManager.instance.gameDirector.isMyTurn && playerController.IDPlayer == turn && elements.character.characterAlteredState.CanShoot())
        {
            capParticles.DoPlayable();
        }
        else if (!GameManager.instance.gameDirector.isMyTurn && playerController.IDPlayer != turn && elements.character.characterAlteredState.CanShoot())
        {
            capParticles.DoDefensable();
        }
        else if (!GameManager.instance.gameDirector.isMyTurn && playerController.IDPlayer == turn)
        {
            capParticles.DoTurnEnemy();
        }
        else
        {
            capParticles.StopAuras();
        }
    }

    /// <summary>
    /// My tokens whose character cannot shoot ignore card selection entirely. For an opponent's
    /// token the test mirrors the own-token one, but only for instant spells that do not affect
    /// just friends. A deselect there clears the auras instead of restoring playable.
    /// </summary>
    void CardSelected(GameInfoManager.CardStats cardStat, bool selected)
    {
        if (playerController.ItsMine && elements.character.characterAlteredState.CanShoot())
        {
            // A selected character card targets any of my tokens; an instant spell targets mine
            // unless it only affects enemies. Spell targets are also split by character id: 0
            // counts as a token without a character, so OnlyCharacter spells skip it and
            // NotCharacter spells skip tokens with a character. A deselected card of either kind
            // takes the tokens back to playable.
            if ((selected && cardStat.cardType == Structs.CardType.Character ||
                (selected && cardStat.cardType == Structs.CardType.Spell && GameManager.instance.gameInfoManager.listCardSpells[cardStat.idType].type == Structs.SpellType.InstantAction &&
                GameManager.instance.gameInfoManager.listCardSpells[cardStat.idType].affect != Structs.Affect.Enemy &&
                ((GameManager.instance.gameInfoManager.listCardSpells[cardStat.idType].affectCharacter != Structs.AffectCharacter.OnlyCharacter && elements.character.idCharacter == 0) ||
                (GameManager.instance.gameInfoManager.listCardSpells[cardStat.idType].affectCharacter != Structs.AffectCharacter.OnlyGeneral && elements.character.idCharacter > 0)))))
            {
                // A token whose character stats carry card id 21 is highlighted for spell cards
                // but never for character cards.
                if(characterStats.idCard != 21 || cardStat.cardType == Structs.CardType.Spell)
                {
                    capParticles.DoSelectable();
                }
            }
            else if (!selected)
            {
                capParticles.DoPlayable();
            }
        }
        else if (!playerController.ItsMine)
        {
            if (selected && cardStat.cardType == Structs.CardType.Spell && GameManager.instance.gameInfoManager.listCardSpells[cardStat.idType].type == Structs.SpellType.InstantAction &&
                GameManager.instance.gameInfoManager.listCardSpells[cardStat.idType].affect != Structs.Affect.Friends && ((GameManager.instance.gameInfoManager.listCardSpells[cardStat.idType].affectCharacter != Structs.AffectCharacter.OnlyCharacter && elements.character.idCharacter == 0) ||
                (GameManager.instance.gameInfoManager.listCardSpells[cardStat.idType].affectCharacter != Structs.AffectCharacter.OnlyGeneral && elements.character.idCharacter > 0)))
            {
                if (characterStats.idCard != 21 || cardStat.cardType == Structs.CardType.Spell)
                {
                    capParticles.DoSelectable();
                }
            }
            else if (!selected)
            {
                capParticles.StopAuras();
            }
        }
    }

    /// <summary>
    /// A zero direction skips the whole shot, but both players still run DoShotDefenses. Example: a
    /// direction (3, 4) with Force 10 and a medium factor of 1.2 becomes (36, 48) before
    /// ToFPVector2. A size outside the three cases gets no factor.
    /// </summary>
    protected virtual void DoShot(Vector2 shotDirection)
    {
        if (shotDirection != Vector2.zero)
        {
            capEvents.CastOnShot();
            capEvents.CastOnShootCap(this);

            capDirection.BeginShot();

            shotDirection *= capPhysics.Force;

            if (capPhysics.CapSize == Structs.CapSize.Small)
            {
                shotDirection *= GameManager.instance.gameInfoManager.gameplayStat.factorForceSmall;
            }
            else if (capPhysics.CapSize == Structs.CapSize.Medium)
            {
                shotDirection *= GameManager.instance.gameInfoManager.gameplayStat.factorForceMedium;
            }
            else if (capPhysics.CapSize == Structs.CapSize.Big)
            {
                shotDirection *= GameManager.instance.gameInfoManager.gameplayStat.factorForceBig;
            }

            capPhysics.AddForce(shotDirection.ToFPVector2());

            capParticles.DoShot();

            characterActions.UseActions(false);

            // Marks this token as the shooter, which stops CapDirection.DoFixedUpdate from turning
            // it back toward the ball.
            GameManager.instance.gameDirector.gameScene.capSeletedToShoot = this;

            // The event name pads the character id to two digits, so id 7 posts
            // "Character07_Shoot".
            AkSoundEngine.PostEvent("Character" + elements.character.idCharacter.ToString("D2") + "_Shoot", gameObject);

            playerController.StopPedestalParticles();
        }
        GameManager.instance.gameDirector.gameScene.playerMe.DoShotDefenses();
        GameManager.instance.gameDirector.gameScene.playerOpp.DoShotDefenses();
    }

    /// <summary>
    /// Sets both the current and the total actions to the card amount. Callers run it after
    /// CalculateCharacterProgress so that the level-adjusted amount is used.
    /// </summary>
    protected void LoadCardStats()
    {
        characterActions.totalActions = characterStats.actionsAmount;
        characterActions.actions = characterStats.actionsAmount;
    }

    /// <summary>
    /// Order matters here: characterStats, cardPlayer and elements must be set before
    /// CalculateCharacterProgress reads the ability controller and fills the stats by ref.
    /// tempCardStat is only a scratch target for that call. characterActions then receives the
    /// caller's currentActions rather than the card amount.
    /// </summary>
    public virtual void Setup(int id, int currentActions, PlayerController playerController)
    {
        idElement = id;
        this.playerController = playerController;
        // Example: id 2 for player 1 gives the object name "Cap2ControllerP1".
        name = "Cap" + id + "ControllerP" + this.playerController.IDPlayer;
        GameInfoManager.CardStats tempCardStat = GameManager.instance.gameInfoManager.listCards[0].Clone();
        characterStats = GameManager.instance.gameInfoManager.listCardCharacters[0].Clone();
        cardPlayer = new CardPlayer(0);
        cardPlayer.level = playerController.level;
        capParticles.Setup(this);
        elements.Setup(this.playerController.ItsMine, this);
        GameManager.instance.playerManager.cardsManager.CalculateCharacterProgress(0, cardPlayer.level, elements.character.abilityController, ref characterStats, ref tempCardStat);
        LoadCardStats();
        capPhysics.Setup();
        capDirection.Setup();
        characterFixRotation.Setup();
        capModifiers.Setup(this);
        characterActions.Setup(currentActions, this);
    }

    /// <summary>
    /// The network send is limited to my turn or AI games, but the local DoShot below runs in every
    /// case. The stored values are the card's name, level, owned copies, copies needed for the next
    /// level and ability count. tocaPelota, tocaJugador and hizoGol are reset for this shot.
    /// </summary>
    public virtual void ShotWithDrag(Vector2 shotDirection)
    {
        if(GameManager.instance.gameDirector.isMyTurn || GameManager.instance.gameDirector.vsIA)
        {
            GameManager.instance.networkDirector.DoBeginShot(idElement, shotDirection);
        }
        PersistentDataObject.instance.SetString(STRING_PARAMS.nombreCarta, GameManager.instance.gameInfoManager.listCards[cardPlayer.idCard].cardName);
        PersistentDataObject.instance.SetInt(INT_PARAMS.nivelCarta, cardPlayer.level);

        PersistentDataObject.instance.SetInt(INT_PARAMS.progresoCarta, cardPlayer.amountCards);
        PersistentDataObject.instance.SetInt(INT_PARAMS.progresoTotalCarta, GameManager.instance.playerManager.cardsManager.GetCardsNeedToUpdate(cardPlayer.idCard, cardPlayer.level, GameManager.instance.gameInfoManager.listCards[cardPlayer.idCard].cardRarity));
        PersistentDataObject.instance.SetInt(INT_PARAMS.progresoHabilidades, elements.character.abilityController.listAbilities.Count);

        PersistentDataObject.instance.SetBool(BOOL_PARAMS.tocaPelota, false);
        PersistentDataObject.instance.SetInt(INT_PARAMS.tocaJugador, (int)Structs.TipoJugador.Ninguno);
        PersistentDataObject.instance.SetBool(BOOL_PARAMS.hizoGol, false);

        if (GameManager.instance.gameDirector.isMyTurn && (shotDirection != Vector2.zero))
        {
            // Only a non-zero shot on my turn counts as a move, so a stored 4 becomes 5.
            int movements = PersistentDataObject.instance.GetInt(INT_PARAMS.missionMoves);
            PersistentDataObject.instance.SetInt(INT_PARAMS.missionMoves, ++movements);
        }
        GameManager.instance.gameDirector.DoShot();
        DoShot(shotDirection);
    }

    public void ResetCap()
    {
        capPhysics.ResetCap();
        capDirection.ResetCap();
        capParticles.Stop();
        elements.character.characterAnimator.Reset();

        // A character that has used up its actions, 0 left out of a positive total, is replaced by
        // character 0 at the player's level. A card with a total of 0 is never replaced.
        if (characterActions.actions == 0 && characterActions.totalActions > 0)
        {
            AkSoundEngine.PostEvent("Game_HitPlayer", gameObject);
            SummonCharacter(0, playerController.level);
        }
    }

    public void Restart(Vector2 position)
    {
        capDirection.Restart();
        capPhysics.Restart(position, 0);
        elements.character.characterAnimator.Reset();
    }

    public void ResetClose()
    {
        elements.character.Reset();
        Destroy(elements.character.gameObject);
        capPhysics.ResetClose();
    }

    /// <summary>
    /// idCharacter indexes listCardCharacters, and the card id from those stats indexes listCards.
    /// Spells and abilities are reapplied only after the new stats and actions load, so they act on
    /// the new character. The summon event is cast last, once the token is complete.
    /// </summary>
    public void SummonCharacter(int idCharacter, int level)
    {
        characterStats = GameManager.instance.gameInfoManager.listCardCharacters[idCharacter].Clone();
        cardPlayer = new CardPlayer(characterStats.idCard);
        cardPlayer.level = level;

        GameInfoManager.CardStats tempCardStat = GameManager.instance.gameInfoManager.listCards[characterStats.idCard].Clone();
        elements.SummonCharacter(idCharacter, true);
        GameManager.instance.playerManager.cardsManager.CalculateCharacterProgress(idCharacter, cardPlayer.level, elements.character.abilityController, ref characterStats, ref tempCardStat);
        LoadCardStats();

        capPhysics.LoadCardStat();
        characterActions.Setup(characterStats.actionsAmount, this);
        capModifiers.ApplySpells();
        capModifiers.ApplyAbilities();

        EventsManager.CastSummon(this);
    }

    public void OnTap(TapGesture gesture)
    {
    }

    public static float GetRadiusCap(Structs.CapSize capSize)
    {
        // Any size outside the three cases returns 0.
        float radius = 0;

        if(capSize == Structs.CapSize.Small)
        {
            radius = 1.1f;
        }
        else if(capSize == Structs.CapSize.Medium)
        {
            radius = 1.5f;
        }
        else if(capSize == Structs.CapSize.Big)
        {
            radius = 2;
        }
        return radius;
    }
}
