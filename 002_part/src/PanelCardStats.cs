/*
 * Shows the detail view of one card: name, rarity, stats, three skill buttons, an upgrade block,
 * and a spawned character model or spell preview under the geo model's rotating node. Setup(int)
 * stores the card index, and Setup() rebuilds everything from it. It reads the static card data
 * and the player's owned copy, advances two copies of the base stats (one to the current level and
 * one to the next), and fills the labels. When an upgrade is affordable it shows the gains and
 * registers them with LevelUpCard. LanguageInfo rewrites the localized labels and is rerun on each
 * language change while the panel is enabled, so it relies on Setup having run first. OnUpgrade
 * spends coins and cards, OnButtonSkill changes the described skill, and OnClose destroys the
 * spawned preview and can advance the menu tutorial.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

public class PanelCardStats : PanelTransitions
{
    [Header("INFO")]
    public UILabel labCardName;
    public UILabel labCardSubName;
    public UILabel labCardRarity;
    public UILabel labCardSize;
    public UILabel labActions;
    public UILabel labLevel;
    public UISprite sprBackRarity;
    public UILabel labInfoCard;
    public CardItem cardItem;
    public GameObject modelBase;

    [Header("PROGRESS")]
    public UIGeoModel geoModel;

    [Header("STATS CHAR")]
    public GameObject containerCharacterStats;
    public UILabel labDistance;
    public UILabel labTackle;
    public UILabel labShoot;
    public UILabel labResistance;

    [Header("STATS SPELL")]
    public GameObject containerSpellStats;
    public UILabel labEffect;
    public UILabel labTurns;
    public UILabel labArea;
    public UILabel labAffect;

    [Header("ABILITIES")]
    public UISprite buttonSkill1;
    public UISprite buttonSkill2;

    public UISprite buttonSkill3;
    public UISprite sprInfoSkill;
    public UILabel labSkillName;
    public UILabel labSkillDescrip;
    public UISprite arrowSkill;
    public List<UISprite> listLevelAbilityFill;

    [Header("UPGRADE")]
    public UISprite buttonUpgrade;

    public UILabel labCostUpgrade;
    public UILabel labExpUpgrade;
    public GameObject containerUpgrade;
    public LevelUpCard levelUpCard;

    /// <summary>
    /// Index into gameInfoManager.listCards. It is kept so the parameterless Setup can rebuild the
    /// view without being passed the card again.
    /// </summary>
    private int idCard;
    /// <summary>
    /// The player's owned copy of the card. Its level and amountCards drive the upgrade checks, the
    /// skill locks and the level label.
    /// </summary>
    public CardPlayer cardPlayer;
    /// <summary>
    /// Spawned character model. Setup only instantiates one while this is null; after OnClose
    /// destroys it, Unity's null check treats the destroyed object as null, so the next Setup
    /// spawns a fresh model.
    /// </summary>
    public CharacterBase character;
    private SpellUIStats spell;

    private GameInfoManager.CardStats cardStat;
    private GameInfoManager.CardCharacterStats characterStat;
    /// <summary>
    /// Starts from the same base entry as characterStat but is advanced one level further. After
    /// SetDiferenceStats its values are what the labels show after the "+".
    /// </summary>
    private GameInfoManager.CardCharacterStats characterStatNextLevel;
    private GameInfoManager.CardSpellStats spellStat;
    private GameInfoManager.CardSpellStats spellStatNextLevel;

    /// <summary>
    /// The following four fields are assigned only when the card is below its rarity's max level;
    /// at max level only canUpgrade is reset, to false.
    /// </summary>
    private int amountCards;
    private int needCards;
    private int needCoins;
    /// <summary>
    /// Gates both the display of next-level gains in Setup and the purchase in OnUpgrade.
    /// </summary>
    private bool canUpgrade;

    /// <summary>
    /// Punch-scale tween on the skill info sprite, kept so it can be killed before a new punch
    /// starts.
    /// </summary>
    private Tweener tweenerSkill;

    /// <summary>
    /// Card levels that unlock skills 2 and 3. A button is drawn grey while its unlock level is
    /// above the player's card level.
    /// </summary>
    private int levelSkill2;
    private int levelSkill3;

    /// <summary>
    /// Holds "1", "2" or "3", taken from the skill button's name, and is compared against that name
    /// on the next tap.
    /// </summary>
    private string skillSelected;

    /// <summary>
    /// Subscribes here and unsubscribes in OnDisable, so only an enabled panel reacts to language
    /// changes.
    /// </summary>
    private void OnEnable()
    {
        EventsManager.OnChangeLanguage += LanguageInfo;
    }

    private void OnDisable()
    {
        EventsManager.OnChangeLanguage -= LanguageInfo;
    }

    private void LanguageInfo()
    {
        // The rarity key is built from the enum name, so each rarity value needs a matching
        // "InventaryRarity..." entry.
        labCardRarity.text = SmartLocalization.LanguageManager.Instance.GetTextValue("InventaryRarity" + cardStat.cardRarity.ToString());
        labLevel.text = SmartLocalization.LanguageManager.Instance.GetTextValue("InventaryLevelLabel") + " " + cardPlayer.level;
        // Re-localizes the description of whichever skill is currently selected, not always skill
        // 1.
        UpdateSkillDescription(skillSelected);

        if (cardStat.cardType == Structs.CardType.Character)
        {
            // ToString("D2") pads the id to two digits, for example id 7 gives the key
            // "Character07Name".
            labCardName.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Character" + characterStat.idCard.ToString("D2") + "Name");
            labCardSubName.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Character" + characterStat.idCard.ToString("D2") + "Subname");
            labCardSize.text = SmartLocalization.LanguageManager.Instance.GetTextValue("InventaryCapSize" + characterStat.capSize.ToString());
            labInfoCard.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Character" + characterStat.idCard.ToString("D2") + "Description");
        }
        else if (cardStat.cardType == Structs.CardType.Spell)
        {
            labCardName.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Spell" + spellStat.idCard.ToString("D2") + "Name");
            labCardSubName.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Spell" + spellStat.idCard.ToString("D2") + "Subname");
            labInfoCard.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Spell" + spellStat.idCard.ToString("D2") + "Description");

            // Setup only writes labTurns for non-instant spells, so for instant spells this
            // localized text is the only value the label gets.
            if (spellStat.type == Structs.SpellType.InstantAction)
            {
                labTurns.text = SmartLocalization.LanguageManager.Instance.GetTextValue("InventaryStatInstant");
            }

            // Likewise, Setup only writes labArea for Area targets, so every other target shows
            // this localized text.
            if (spellStat.target != Structs.SpellAmountTarget.Area)
            {
                labArea.text = SmartLocalization.LanguageManager.Instance.GetTextValue("InventaryStatFullCourt");
            }

            labAffect.text = SmartLocalization.LanguageManager.Instance.GetTextValue("InventaryStatAffect" + spellStat.affect.ToString());
        }
    }

    /// <summary>
    /// Appends the skill id to the key. For a character, skill "2" of id 7 reads
    /// "Character07Skill2Name"; spell skill names use a shared "SpellSkillUpgrade" key while their
    /// descriptions are per spell.
    /// </summary>
    private void UpdateSkillDescription(string skill)
    {
        if (cardStat.cardType == Structs.CardType.Character)
        {
            labSkillName.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Character" + characterStat.idCard.ToString("D2") + "Skill" + skill + "Name");
            labSkillDescrip.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Character" + characterStat.idCard.ToString("D2") + "Skill" + skill + "Description");
        }
        else if (cardStat.cardType == Structs.CardType.Spell)
        {
            labSkillName.text = SmartLocalization.LanguageManager.Instance.GetTextValue("SpellSkillUpgrade" + skill);
            labSkillDescrip.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Spell" + spellStat.idCard.ToString("D2") + "Skill" + skill);
        }
    }

    public void Setup(int idCard)
    {
        this.idCard = idCard;
        Setup();
    }

    /// <summary>
    /// Order matters: cardStat and cardPlayer are read first because every later step uses them,
    /// and LanguageInfo runs near the end because it reads the stats computed here.
    /// </summary>
    public void Setup()
    {
        cardStat = GameManager.instance.gameInfoManager.listCards[idCard];
        cardPlayer = GameManager.instance.playerManager.cardsManager.GetCardPlayer(cardStat.idCard);

        // Only characters get the model base; spells keep it hidden.
        modelBase.gameObject.SetActive(cardStat.cardType == Structs.CardType.Character);

        containerCharacterStats.SetActive(cardStat.cardType == Structs.CardType.Character);
        containerSpellStats.SetActive(cardStat.cardType == Structs.CardType.Spell);

        // Hidden before the AddStat calls below register this card's gains.
        levelUpCard.Hide();

        // Cards already at the rarity's max level hide the upgrade block and show no gains.
        if (cardPlayer.level < GameManager.instance.gameInfoManager.GetMaxLevelByRarity(cardStat.cardRarity))
        {
            amountCards = cardPlayer.amountCards;
            needCards = GameManager.instance.playerManager.cardsManager.GetCardsNeedToUpdate(idCard, cardPlayer.level, cardStat.cardRarity);
            needCoins = GameManager.instance.playerManager.cardsManager.GetCostNeedToUpdate(idCard, cardPlayer.level);

            containerUpgrade.gameObject.SetActive(true);

            if (GameManager.instance.gameInfoManager.GetMaxLevelByRarity(cardStat.cardRarity) < cardPlayer.level)
            {
                buttonUpgrade.spriteName = "Spr_Grey";
                canUpgrade = false;
            }
            else if (amountCards >= needCards && needCoins <= GameManager.instance.playerManager.pCoins)
            {
                buttonUpgrade.spriteName = "Spr_ButtonYellow";
                canUpgrade = true;
            }
            else
            {
                buttonUpgrade.spriteName = "Spr_Grey";
                canUpgrade = false;
            }
            labCostUpgrade.text = needCoins.ToString();
            // Shows the experience granted by upgrading from the current level.
            labExpUpgrade.text = GameManager.instance.playerManager.cardsManager.GetExpGetUpdate(idCard, cardPlayer.level) + " " + SmartLocalization.LanguageManager.Instance.GetTextValue("InventaryExperienceLabel");
        }
        else
        {
            containerUpgrade.gameObject.SetActive(false);
            canUpgrade = false;
        }
        // Skill icons are named by the padded card index, for example index 7 gives
        // "Spr_Card07_Skill01".
        buttonSkill1.spriteName = "Spr_Card" + idCard.ToString("D2") + "_Skill01";
        buttonSkill2.spriteName = "Spr_Card" + idCard.ToString("D2") + "_Skill02";
        buttonSkill3.spriteName = "Spr_Card" + idCard.ToString("D2") + "_Skill03";

        if (cardStat.cardType == Structs.CardType.Character)
        {
            // Both copies start from the same base entry for cardStat.idType. The first is
            // advanced to the current level and the second to the next level; cardStat is passed
            // by ref as well.
            characterStat = GameManager.instance.gameInfoManager.listCardCharacters[cardStat.idType].Clone();
            characterStatNextLevel = GameManager.instance.gameInfoManager.listCardCharacters[cardStat.idType].Clone();

            GameManager.instance.playerManager.cardsManager.CalculateCharacterProgress(cardStat.idType, cardPlayer.level, null, ref characterStat, ref cardStat);
            GameManager.instance.playerManager.cardsManager.CalculateCharacterProgress(cardStat.idType, cardPlayer.level + 1, null, ref characterStatNextLevel, ref cardStat);
            // From here on, next-level values are shown as gains, and only when they are above
            // zero.
            characterStatNextLevel.SetDiferenceStats(characterStat);

            // Model scale follows cap size: Small 1, Medium 1.25, Big 1.5. Any other size keeps
            // the scale set by an earlier Setup.
            if (characterStat.capSize == Structs.CapSize.Small)
            {
                modelBase.transform.localScale = Vector3.one;
            }
            else if (characterStat.capSize == Structs.CapSize.Medium)
            {
                modelBase.transform.localScale = Vector3.one * 1.25f;
            }
            else if (characterStat.capSize == Structs.CapSize.Big)
            {
                modelBase.transform.localScale = Vector3.one * 1.5f;
            }

            levelSkill2 = GameManager.instance.gameInfoManager.GetLevelForCharacterSkill(cardStat.idType, 2);
            levelSkill3 = GameManager.instance.gameInfoManager.GetLevelForCharacterSkill(cardStat.idType, 3);

            labActions.text = characterStat.actionsAmount.ToString();

            // The model is spawned only once per open. The rotating node is turned 180 degrees and
            // the model is zeroed inside it.
            if (character == null)
            {
                geoModel.geoRot.transform.localEulerAngles = new Vector3(0, 180, 0);
                character = Instantiate(AssetBundleDirector.instance.LoadCharacter(characterStat.idCard), geoModel.geoRot.transform, false);
                character.transform.localEulerAngles = Vector3.zero;
                character.characterAnimator.DoComeinUI();
                character.renderElement.gameObject.layer = 8;
            }

            // Stats are displayed doubled. With an affordable upgrade, force 12.3 and a next-level
            // gain of 0.6, this reads "25 +1" (24.6 and 1.2, rounded), and the same pair is passed
            // to levelUpCard.
            if (canUpgrade && characterStatNextLevel.force > 0)
            {
                labDistance.text = Mathf.RoundToInt(characterStat.force * 2) + " [FFDA2DFF]+" + Mathf.RoundToInt(characterStatNextLevel.force * 2) + "[-]";
                levelUpCard.AddStat(labDistance, Mathf.RoundToInt(characterStat.force * 2), Mathf.RoundToInt(characterStatNextLevel.force * 2));
            }
            else
            {
                // "F0" rounds the doubled value as well, so 24.6 shows as "25".
                labDistance.text = (characterStat.force * 2).ToString("F0");
            }
            if (canUpgrade && characterStatNextLevel.hitPlayer > 0)
            {
                labTackle.text = Mathf.RoundToInt(characterStat.hitPlayer * 2) + " [FFDA2DFF]+" + Mathf.RoundToInt(characterStatNextLevel.hitPlayer * 2) + "[-]";
                levelUpCard.AddStat(labTackle, Mathf.RoundToInt(characterStat.hitPlayer * 2), Mathf.RoundToInt(characterStatNextLevel.hitPlayer * 2));
            }
            else
            {
                labTackle.text = (characterStat.hitPlayer * 2).ToString("F0");
            }

            if (canUpgrade && characterStatNextLevel.shotBall > 0)
            {
                labShoot.text = Mathf.RoundToInt(characterStat.shotBall * 2) + " [FFDA2DFF]+" + Mathf.RoundToInt(characterStatNextLevel.shotBall * 2) + "[-]";
                levelUpCard.AddStat(labShoot, Mathf.RoundToInt(characterStat.shotBall * 2), Mathf.RoundToInt(characterStatNextLevel.shotBall * 2));
            }
            else
            {
                labShoot.text = (characterStat.shotBall * 2).ToString("F0");
            }

            if (canUpgrade && characterStatNextLevel.resistencePlayer > 0)
            {
                labResistance.text = Mathf.RoundToInt(characterStat.resistencePlayer * 2) + " [FFDA2DFF]+" + Mathf.RoundToInt(characterStatNextLevel.resistencePlayer * 2) + "[-]";
                levelUpCard.AddStat(labResistance, Mathf.RoundToInt(characterStat.resistencePlayer * 2), Mathf.RoundToInt(characterStatNextLevel.resistencePlayer * 2));
            }
            else
            {
                labResistance.text = (characterStat.resistencePlayer * 2).ToString("F0");
            }
        }
        else if (cardStat.cardType == Structs.CardType.Spell)
        {
            // Same two-copy scheme as for characters, using the spell table and the spell progress
            // calculation.
            spellStat = GameManager.instance.gameInfoManager.listCardSpells[cardStat.idType].Clone();
            spellStatNextLevel = GameManager.instance.gameInfoManager.listCardSpells[cardStat.idType].Clone();

            GameManager.instance.playerManager.cardsManager.CalculateSpellProgress(cardStat.idType, cardPlayer.level, ref cardStat, ref spellStat);
            GameManager.instance.playerManager.cardsManager.CalculateSpellProgress(cardStat.idType, cardPlayer.level + 1, ref cardStat, ref spellStatNextLevel);
            spellStatNextLevel.SetDiferenceStats(spellStat);

            levelSkill2 = GameManager.instance.gameInfoManager.GetLevelForSpellSkill(cardStat.idType, 2);
            levelSkill3 = GameManager.instance.gameInfoManager.GetLevelForSpellSkill(cardStat.idType, 3);

            // Spell preview spawned once, like the character model, with the same 180-degree turn
            // on the rotating node.
            if (spell == null)
            {
                geoModel.geoRot.transform.localEulerAngles = new Vector3(0, 180, 0);
                spell = Instantiate(AssetBundleDirector.instance.LoadSpellUI(spellStat.idCard), geoModel.geoRot.transform, false);
                spell.transform.localEulerAngles = Vector3.zero;
            }

            // How the effect amount is scaled depends on idType: 2 is doubled, 8 is doubled and
            // negated, 0, 1, 4 and 5 are shown as is, and 3 and 6 are multiplied by 100. Any other
            // idType leaves labEffect unchanged.
            if (cardStat.idType == 2)
            {
                if (canUpgrade && spellStatNextLevel.amount > 0)
                {
                    labEffect.text = Mathf.RoundToInt(spellStat.amount * 2) + " [FFDA2DFF]+" + Mathf.RoundToInt(spellStatNextLevel.amount * 2) + "[-]";
                    levelUpCard.AddStat(labEffect, Mathf.RoundToInt(spellStat.amount * 2), Mathf.RoundToInt(spellStatNextLevel.amount * 2));
                }
                else
                {
                    labEffect.text = (spellStat.amount * 2).ToString("F0");
                }
            }
            else if (cardStat.idType == 8)
            {
                // Because the shown value is negated, this branch tests for a nonzero gain rather
                // than a positive one; an amount of -4 displays as 8.
                if (canUpgrade && spellStatNextLevel.amount != 0)
                {
                    labEffect.text = Mathf.RoundToInt(spellStat.amount * -2) + " [FFDA2DFF]+" + Mathf.RoundToInt(spellStatNextLevel.amount * -2) + "[-]";
                    levelUpCard.AddStat(labEffect, Mathf.RoundToInt(spellStat.amount * -2), Mathf.RoundToInt(spellStatNextLevel.amount * -2));
                }
                else
                {
                    labEffect.text = (spellStat.amount * -2).ToString("F0");
                }
            }
            else if (cardStat.idType == 0 || cardStat.idType == 1 || cardStat.idType == 4 || cardStat.idType == 5)
            {
                if (canUpgrade && spellStatNextLevel.amount > 0)
                {
                    labEffect.text = (Mathf.RoundToInt(spellStat.amount)) + " [FFDA2DFF]+" + (Mathf.RoundToInt(spellStatNextLevel.amount)) + "[-]";
                    levelUpCard.AddStat(labEffect, Mathf.RoundToInt(spellStat.amount), Mathf.RoundToInt(spellStatNextLevel.amount));
                }
                else
                {
                    labEffect.text = (spellStat.amount).ToString("F0");
                }
            }
            else if (cardStat.idType == 3 || cardStat.idType == 6)
            {
                if (canUpgrade && spellStatNextLevel.amount > 0)
                {
                    // For example, an amount of 0.15 displays as 15.
                    labEffect.text = (Mathf.RoundToInt(spellStat.amount * 100)) + " [FFDA2DFF]+" + (Mathf.RoundToInt(spellStatNextLevel.amount * 100)) + "[-]";
                    levelUpCard.AddStat(labEffect, Mathf.RoundToInt(spellStat.amount * 100), Mathf.RoundToInt(spellStatNextLevel.amount * 100));
                }
                else
                {
                    labEffect.text = (spellStat.amount * 100).ToString("F0");
                }
            }

            if (spellStat.type != Structs.SpellType.InstantAction)
            {
                // The gain is rounded for levelUpCard, but the label prints the raw turns values.
                if (canUpgrade && spellStatNextLevel.turns > 0)
                {
                    labTurns.text = spellStat.turns + " [FFDA2DFF]+" + spellStatNextLevel.turns + "[-]";
                    levelUpCard.AddStat(labTurns, Mathf.RoundToInt(spellStat.turns), Mathf.RoundToInt(spellStatNextLevel.turns));
                }
                else
                {
                    labTurns.text = spellStat.turns.ToString("F0");
                }
            }

            if (spellStat.target == Structs.SpellAmountTarget.Area)
            {
                if (canUpgrade && spellStatNextLevel.radiusEffect > 0)
                {
                    labArea.text = spellStat.radiusEffect + " [FFDA2DFF]+" + spellStatNextLevel.radiusEffect + "[-]";
                    levelUpCard.AddStat(labArea, Mathf.RoundToInt(spellStat.radiusEffect), Mathf.RoundToInt(spellStatNextLevel.radiusEffect));
                }
                else
                {
                    labArea.text = spellStat.radiusEffect.ToString();
                }
            }
        }

        // A skill is unlocked once the card level reaches its unlock level; for example, unlock
        // level 5 at card level 5 is white.
        if (levelSkill2 > cardPlayer.level)
        {
            buttonSkill2.color = Color.gray;
        }
        else
        {
            buttonSkill2.color = Color.white;
        }

        if (levelSkill3 > cardPlayer.level)
        {
            buttonSkill3.color = Color.gray;
        }
        else
        {
            buttonSkill3.color = Color.white;
        }

        // Every Setup resets the selection to skill 1 and moves the arrow onto its button.
        arrowSkill.transform.localPosition = buttonSkill1.transform.localPosition;
        skillSelected = "1";
        cardItem.Setup(cardStat.idCard, Structs.CardUIType.InfoCard);
        sprBackRarity.color = Structs.GetColorRarity(cardStat.cardRarity);
        UpdateSkillDescription("1");

        LanguageInfo();

        // The Android back button now closes this panel.
        AndroidBack.instance.currentAction = OnClose;
    }

    /// <summary>
    /// On success, UpgradeCard spends needCoins and its result is shown by levelUpCard,
    /// UpdateLevelCard consumes needCards, and the analytics parameters are recorded with the card
    /// level read after that update.
    /// </summary>
    public void OnUpgrade()
    {
        if (canUpgrade)
        {
            levelUpCard.Show(GameManager.instance.playerManager.UpgradeCard(needCoins, cardPlayer.idCard, cardPlayer.level));
            GameManager.instance.playerManager.UpdateLevelCard(cardPlayer, needCards, false);

            PersistentDataObject.instance.SetString(STRING_PARAMS.itemName, GameManager.instance.gameInfoManager.listCards[cardPlayer.idCard].cardName);
            PersistentDataObject.instance.SetString(STRING_PARAMS.itemRarity, GameManager.instance.gameInfoManager.listCards[cardPlayer.idCard].cardRarity.ToString());
            PersistentDataObject.instance.SetInt(INT_PARAMS.nivelCarta, cardPlayer.level);
            PersistentDataObject.instance.SetInt(INT_PARAMS.itemCost, needCoins);

            AnalyticsManager.instance.UpgradeCard();

            GameManager.instance.menuDirector.topInfo.UpdateCoins();
            AkSoundEngine.PostEvent("UI_Character_Upgrade", gameObject);
            GameManager.instance.menuDirector.panelMenu.panelScreens.panelDeck.containerDeck.UpdateAverageCost();
        }
        else
        {
            // Coins are checked first, so the cards message appears whenever coins suffice but the
            // upgrade is still blocked.
            if (needCoins > GameManager.instance.playerManager.pCoins)
            {
                GameManager.instance.menuDirector.panelInfoText.ShowText(SmartLocalization.LanguageManager.Instance.GetTextValue("ShopNoCoins"));
            }
            else
            {
                GameManager.instance.menuDirector.panelInfoText.ShowText(SmartLocalization.LanguageManager.Instance.GetTextValue("ShopNoCards"));

            }
        }
    }

    public void OnTapCharacter()
    {
        if (cardStat.cardType == Structs.CardType.Character)
        {
            character.characterAnimator.DoTapUI();
        }
    }

    /// <summary>
    /// Destroys whichever preview matches the card type before hiding the panel.
    /// </summary>
    public void OnClose()
    {
        if (cardStat.cardType == Structs.CardType.Character)
        {
            Destroy(character.gameObject);
        }
        else if (cardStat.cardType == Structs.CardType.Spell)
        {
            Destroy(spell.gameObject);
        }
        Hide(true, 0.0f);

        if (GameManager.instance.tutorialMenuActive)
        {
            // From either of these two waiting phases the tutorial advances. If that lands on the
            // deck-tap phase, it advances once more, which skips that step.
            if (GameManager.instance.tutorialMenuDirector.tutorialMenuPhase == Structs.TutorialMenuPhase.WaitAfterMaradona || GameManager.instance.tutorialMenuDirector.tutorialMenuPhase == Structs.TutorialMenuPhase.WaitAfterPortero)
            {
                GameManager.instance.tutorialMenuDirector.NextPhase();

                if (GameManager.instance.tutorialMenuDirector.tutorialMenuPhase == Structs.TutorialMenuPhase.TapShowDeckMaradona)
                {
                    GameManager.instance.tutorialMenuDirector.NextPhase();
                }
            }
        }
    }

    public void OnButtonSkill(GameObject buttonSkill)
    {
        // The skill id comes from the button's GameObject name, so "Skill2" yields "2".
        string idSkill = buttonSkill.name.Replace("Skill", string.Empty);

        if (!idSkill.Equals(skillSelected))
        {
            // Kills the running punch and resets the scale to one, so a new punch does not start
            // from a partly scaled sprite.
            if (tweenerSkill != null)
            {
                tweenerSkill.Kill();
                sprInfoSkill.transform.localScale = Vector3.one;
            }

            arrowSkill.transform.localPosition = buttonSkill.transform.localPosition;
            tweenerSkill = sprInfoSkill.transform.DOPunchScale(Vector3.one * 0.1f, 0.3f, 0);

            UpdateSkillDescription(idSkill);
            skillSelected = idSkill;
        }

        // The locked message still shows when the same skill is tapped again. For example, unlock
        // level 5 at card level 3 shows the locked text followed by " 5".
        if (idSkill.Equals("2") && levelSkill2 > cardPlayer.level)
        {
            GameManager.instance.menuDirector.panelInfoText.ShowText(SmartLocalization.LanguageManager.Instance.GetTextValue("CharacterSkillLocked") + " " + levelSkill2);
        }
        else if (idSkill.Equals("3") && levelSkill3 > cardPlayer.level)
        {
            GameManager.instance.menuDirector.panelInfoText.ShowText(SmartLocalization.LanguageManager.Instance.GetTextValue("CharacterSkillLocked") + " " + levelSkill3);
        }
    }
}
