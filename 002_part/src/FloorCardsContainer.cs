/*
 * Acts as the drop zone for a card dragged from the hand onto the pitch. Setup loads the card's
 * stats for its level, CheckOverCap highlights the pieces the card would hit under the current
 * touch, and CanUseCard decides whether releasing would play it. A character card tracks one piece
 * in capAffected, and DoSummon turns that piece into the character locally and over the network. A
 * spell card tracks listCapsAffected, and DoSpell sends the spell and casts it at posSpell. Setup
 * must run before CheckOverCap, since it creates listCapsAffected.
 */
using Facebook.Unity;
using SmartLocalization;
using System.Collections.Generic;
using UnityEngine;

public class FloorCardsContainer : MonoBehaviour
{
    public GameInfoManager.CardStats cardStat;
    public GameInfoManager.CardSpellStats cardSpell;
    public GameInfoManager.CardCharacterStats cardCharacter;

    public UISprite spellFullCourtFX;
    public bool isActive = false;
    /// <summary>
    /// Card level passed to the stat calculation, the summon and the spell cast, both locally and
    /// in network messages.
    /// </summary>
    int levelCard;

    /// <summary>
    /// Pieces a spell would hit, each highlighted as summonable; rebuilt on each spell hover,
    /// replaced by GetListCaps when casting, and serialised by GetElements.
    /// </summary>
    List<CapController> listCapsAffected;
    /// <summary>
    /// Piece a character card is hovering over; it keeps the summonable highlight until the touch
    /// leaves it or moves to another eligible piece.
    /// </summary>
    CapController capAffected;

    /// <summary>
    /// World point under the touch at the last spell hover, with z set to 0; DoSpell uses it as the
    /// cast position.
    /// </summary>
    Vector2 posSpell;
    public void Deactive()
    {
        isActive = false;
        gameObject.SetActive(false);

    }
    
    /// <summary>
    /// Converts the touch to world space, then either raycasts forward for a character card or
    /// gathers colliders inside the spell radius for a spell card. Targets are marked with
    /// DoSumonable, and pieces that stop being targets go back to DoSelectable.
    /// </summary>
    public void CheckOverCap()
    {
        Vector3 posInWorld = Camera.main.ScreenToWorldPoint(UICamera.currentTouch.pos);

        int layermask = 262656;
        if (cardStat.cardType == Structs.CardType.Character)
        {
            Debug.DrawRay(posInWorld, Vector3.forward * 100, Color.cyan);
            // The ray origin is fixed at z -5, so its start does not depend on the depth that
            // ScreenToWorldPoint returns.
            posInWorld.z = -5;
            RaycastHit hit;
            if (Physics.Raycast(posInWorld, Vector3.forward, out hit, Mathf.Infinity, layermask))
            {
                if (hit.collider.CompareTag("Player"))
                {
                    CapController cap = hit.collider.gameObject.GetComponent<CapController>();
                    // Only the local player's pieces can receive a character, and a piece with
                    // card id 21 is excluded, as it is in each highlight reset below.
                    if (cap.playerController.ItsMine && cap.characterStats.idCard != 21)
                    {
                        // Moving from one eligible piece to another restores the old piece's
                        // selectable highlight before the new one is marked.
                        if ((capAffected != null) && (capAffected != cap) && (capAffected.characterStats.idCard != 21))
                        {
                            capAffected.capParticles.DoSelectable();
                        }
                        capAffected = cap;
                        cap.capParticles.DoSumonable();
                    }
                }
                else//overBoard
                {
                    if ((capAffected != null) && (capAffected.characterStats.idCard != 21))
                    {
                        capAffected.capParticles.DoSelectable();
                        capAffected = null;
                    }
                }
            }
            else
            {
                // Nothing was hit, so the stored target is dropped in the same way as over the
                // board.
                if ((capAffected != null) && (capAffected.characterStats.idCard != 21))
                {
                    capAffected.capParticles.DoSelectable();
                    capAffected = null;
                }
            }
        }
        else if (cardStat.cardType == Structs.CardType.Spell)
        {
            posInWorld.z = 0;
            posSpell = posInWorld;
            // The radius is measured in small-piece radii: radiusEffect 2 with a small radius of
            // 0.5 gives a sphere of radius 1.
            float radius = cardSpell.radiusEffect * CapController.GetRadiusCap(Structs.CapSize.Small);

            Debug.DrawLine(posInWorld, posInWorld + new Vector3(radius, 0, 0), Color.red);

            Collider[] caps = Physics.OverlapSphere(posInWorld, radius, layermask);
            if (caps.Length > 0)
            {
                List<CapController> listCaps = new List<CapController>();
                foreach (Collider item in caps)
                {
                    CapController cap = item.gameObject.GetComponent<CapController>();
                    // Full-court and zone-for-turns spells collect no single piece, and CanUseCard
                    // accepts them without any target.
                    if ((cardSpell.target == Structs.SpellAmountTarget.FullCourt) || (cardSpell.type == Structs.SpellType.ForTurnsZone))
                        continue;

                    // A local player's piece passes unless the spell affects only enemies, and an
                    // opponent's piece passes unless it affects only friends.
                    if (((cardSpell.affect != Structs.Affect.Enemy) && (cap.playerController.ItsMine)) || ((cardSpell.affect != Structs.Affect.Friends) && (!cap.playerController.ItsMine)))
                    {
                        // A piece with idCharacter 0 passes for OnlyGeneral or All, and one above
                        // 0 passes for OnlyCharacter or All; a negative id never passes.
                        if ((((cardSpell.affectCharacter == Structs.AffectCharacter.OnlyGeneral) || (cardSpell.affectCharacter == Structs.AffectCharacter.All)) && (cap.elements.character.idCharacter == 0)) || (((cardSpell.affectCharacter == Structs.AffectCharacter.OnlyCharacter) || (cardSpell.affectCharacter == Structs.AffectCharacter.All)) && (cap.elements.character.idCharacter > 0)))
                        {
                            // The spell from SpellsBank makes the final decision on whether this
                            // piece is a valid target.
                            if (SpellsBank.instance.GetSpell(cardSpell.idCard).CheckPlayer(cap))
                            {
                                // A non-area spell takes only the first piece under it.
                                if ((cardSpell.target == Structs.SpellAmountTarget.Area) || (listCaps.Count == 0))
                                {
                                    listCaps.Add(cap);
                                    cap.capParticles.DoSumonable();
                                }
                            }
                        }
                    }
                }
                // Pieces targeted on the previous hover but not on this one lose their highlight;
                // pieces still targeted keep it.
                foreach (CapController capOld in listCapsAffected)
                {
                    if (!listCaps.Contains(capOld))
                    {
                        capOld.capParticles.DoSelectable();
                    }
                }
                listCapsAffected = new List<CapController>(listCaps);
            }
            else
            {
                foreach (CapController cap in listCapsAffected)
                {
                    cap.capParticles.DoSelectable();
                }
                listCapsAffected = new List<CapController>();
            }
        }
    }
    bool isDragging;
    /// <summary>
    /// Forwards touches on this area to the hand card selected in the UI card manager. A press
    /// starts dragging that card, and a release ends the drag through the card's own OnPress.
    /// </summary>
    public void OnPress(bool pressed)
    {
        if (pressed)
        {
            GameManager.instance.gameDirector.panelGame.uiCardGameManager.cardSelected.isDragging = true;
            GameManager.instance.gameDirector.panelGame.uiCardGameManager.cardSelected.OnDrag(Vector2.zero);
            isDragging = true;
        }
        else
        {
            // The release is passed on only if this container started the drag, so a release with
            // no matching press does nothing.
            if (!pressed && isDragging)
            {
                isDragging = false;
                GameManager.instance.gameDirector.panelGame.uiCardGameManager.cardSelected.OnPress(false);
            }
        }
    }

    public void OnDrag(Vector2 delta)
    {
        if (isDragging)
        {
            // The delta is not passed on; the selected card always receives Vector2.zero.
            GameManager.instance.gameDirector.panelGame.uiCardGameManager.cardSelected.OnDrag(Vector2.zero);
        }
    }

    /// <summary>
    /// Sends the cast over the network first, then casts it locally under the local player's
    /// transform with itsMine true, which charges elixir. Both calls get the same GetElements
    /// string, built before CastSpell rebuilds listCapsAffected from it.
    /// </summary>
    public void DoSpell()
    {
        GameManager.instance.networkDirector.DoCastSpell(GameManager.instance.gameDirector.panelGame.uiCardGameManager.cardSelected.cardStat.idType, posSpell, GetElements(), levelCard);

        CastSpell(GameManager.instance.gameDirector.panelGame.uiCardGameManager.cardSelected.cardStat.idType, posSpell, GameManager.instance.gameDirector.gameScene.playerMe.transform, true, GetElements(), levelCard);
    }
    /// <summary>
    /// Returns true only while the container is active and one of these holds: a character card has
    /// a target piece whose cardPlayer id is not 21, a spell card has at least one target, or the
    /// spell is full-court or zone-for-turns.
    /// </summary>
    public bool CanUseCard()
    {
        if ((isActive) &&
                     (((cardStat.cardType == Structs.CardType.Character) && (capAffected != null) && (capAffected.cardPlayer.idCard != 21)) ||
                     ((cardStat.cardType == Structs.CardType.Spell) && (listCapsAffected.Count > 0)) ||
                     ((isActive) && (cardStat.cardType == Structs.CardType.Spell) && (cardSpell.target == Structs.SpellAmountTarget.FullCourt)) ||
                     ((isActive) && (cardStat.cardType == Structs.CardType.Spell) && (cardSpell.type == Structs.SpellType.ForTurnsZone))))
        {
            return true;
        }
        else
            return false;
    }
    /// <summary>
    /// Charges the selected card's elixir, marks that card as used, summons on capAffected, then
    /// sends the summon by the piece's idElement. capAffected must not be null, which CanUseCard
    /// checks.
    /// </summary>
    public void DoSummon()
    {
        EventsManager.CastChangeElixir(-GameManager.instance.gameDirector.panelGame.uiCardGameManager.cardSelected.cardStat.costElixir);
        GameManager.instance.gameDirector.panelGame.uiCardGameManager.UserCardSelected();
        capAffected.SummonCharacter(cardCharacter.idCard, levelCard);
        GameManager.instance.networkDirector.DoSummonCharacter(capAffected.idElement, cardCharacter.idCard, levelCard);
    }

    /// <summary>
    /// Looks up the base stats by idType, passes them with the level to the cards manager's
    /// progress calculation, and stores the result through the private Setup overloads.
    /// </summary>
    public void Setup(GameInfoManager.CardStats cardStat, int level)
    {
        this.cardStat = cardStat;
        this.levelCard = level;

        gameObject.SetActive(true);
        isActive = true;

        if (cardStat.cardType == Structs.CardType.Spell)
        {
            GameInfoManager.CardSpellStats card = GameManager.instance.gameInfoManager.listCardSpells[cardStat.idType].Clone();
            GameManager.instance.playerManager.cardsManager.CalculateSpellProgress(cardStat.idType, level, ref cardStat, ref card);
            Setup(card);
        }
        else
        {
            GameInfoManager.CardCharacterStats card = GameManager.instance.gameInfoManager.listCardCharacters[cardStat.idType].Clone();

            GameManager.instance.playerManager.cardsManager.CalculateCharacterProgress(cardStat.idType, level, null, ref card, ref this.cardStat);

            Setup(card);
        }

        // Targets left from a previous card are discarded.
        this.listCapsAffected = new List<CapController>();

        // The full-court effect is shown only for full-court spells; because of the &&
        // short-circuit, cardSpell is never read for a character card.
        spellFullCourtFX.gameObject.SetActive((cardStat.cardType == Structs.CardType.Spell) && (cardSpell.target == Structs.SpellAmountTarget.FullCourt));
    }

    /// <summary>
    /// Joins IDPlayer#idElement pairs with $. For example, piece 3 of player 1 and piece 0 of
    /// player 2 give "1#3$2#0"; no targets give an empty string.
    /// </summary>
    public string GetElements()
    {
        string elements = string.Empty;
        for (int i = listCapsAffected.Count, j = 0; j < i; j++)
        {
            if (j >= 1)
            {
                elements += "$";
            }
            elements += listCapsAffected[j].playerController.IDPlayer + "#" + listCapsAffected[j].idElement;
        }
        return elements;
    }

    /// <summary>
    /// Reverses GetElements: each pair selects listPlayers[IDPlayer - 1] and its
    /// listCaps[idElement], so player ids are 1-based. An empty string leaves the list empty, and a
    /// non-numeric part makes int.Parse throw.
    /// </summary>
    void GetListCaps(string capsString)
    {
        listCapsAffected = new List<CapController>();
        if (capsString != string.Empty)
        {
            string[] arrayStringElements = capsString.Split('$');

            for (int j = 0; j < arrayStringElements.Length; j++)
            {
                string[] items = arrayStringElements[j].Split('#');

                CapController cap = GameManager.instance.gameDirector.gameScene.listPlayers[int.Parse(items[0]) - 1].listCaps[int.Parse(items[1])];
                listCapsAffected.Add(cap);
            }
        }
    }

    void Setup(GameInfoManager.CardCharacterStats card)
    {
        cardCharacter = card;
    }
    void Setup(GameInfoManager.CardSpellStats card)
    {
        cardSpell = card;
    }

    /// <summary>
    /// Serves both local and remote casts. It rebuilds the targets from targetCap, instantiates the
    /// spell under parentSpell, and sets it up with the card id for this spell id. Only when that
    /// setup succeeds and the cast is the local player's does it charge elixir and consume the
    /// selected card.
    /// </summary>
    public void CastSpell(int idSpell, Vector2 position, Transform parentSpell, bool itsMine, string targetCap, int level)
    {
        GetListCaps(targetCap);
        SpellBase spell = SpellBase.Instantiate(SpellsBank.instance.GetSpell(idSpell), parentSpell);
        bool result = spell.Setup(GameManager.instance.gameInfoManager.GetIdCardFromIdSpell(idSpell), position, itsMine, listCapsAffected, level);

        if ((result) && (itsMine))
        {
            EventsManager.CastChangeElixir(-GameManager.instance.gameDirector.panelGame.uiCardGameManager.cardSelected.cardStat.costElixir);
            GameManager.instance.gameDirector.panelGame.uiCardGameManager.UserCardSelected();
        }
    }
}
