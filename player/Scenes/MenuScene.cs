/*
 * Builds the menu scene's object tree in code and wakes it in a set order. Build makes an inactive
 * "UI Root" and sets the shared prefabs holder first. It hangs the top bar, the screens, the
 * bottom bar, the modal panels and the tutorial overlay under the root's camera, then adds the
 * match objects. Only after Build.Fill does it activate the root, so every component wakes with
 * its fields already set. The screen builders (Shop, Deck, Match, Resources, Tutorial) return the
 * component that the caller stores in a parent field, and they share the small helpers Add, Panel,
 * Text, Wire, Items, Card, Progress and Fx.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene "1-Menu": the menu's UI under "UI Root/Camera" (top bar, the five screens side by side,
/// bottom bar, the panels they open, the menu tutorial), then the match objects (MatchScene) and
/// the tutorial director. Each object carries the game's components; the references between them
/// and the sized lists the scripts index are set here, before the scene wakes; the references of
/// engine types left empty get a blank object named after the field (Build.Fill). Panels a script
/// only ever shows start hidden; prefabs wait under the inactive "Prefabs".
/// </summary>
static class MenuScene
{
    /// <summary>
    /// The sizes of the lists the scripts index. For example, DeckCards = 8 gives eight CardItem
    /// slots in both the deck container and the profile, Stadiums = 5 gives five StadiumItem
    /// entries, and RankRows = 20 gives twenty prebuilt rows in each ranking list.
    /// </summary>
    const int DeckCards = 8, Decks = 3, Stadiums = 5, Alignments = 4, CrestColors = 9, CrestPatterns = 10, CrestDetails = 12, Flags = 197, RankRows = 20;

    /// <summary>
    /// Set by Build before any builder runs. Card, FlagItem, RankItem, ShowResourceItem and
    /// CardChest templates are parented here, so calling a builder before Build would parent them
    /// to null.
    /// </summary>
    static Transform prefabs;

    public static void Build()
    {
        GameObject root = global::Build.Obj("UI Root", null, false);
        MenuDirector menu = root.AddComponent<MenuDirector>();
        menu.rootMenu = root.AddComponent<UIRoot>();
        // Named "Camera" because MatchScene.Build finds the HUD parent by that name under the
        // root; with another name the match HUD would fall back to the root itself.
        Transform cam = global::Build.Obj("Camera", root.transform).transform;
        cam.gameObject.AddComponent<Camera>();
        menu.cameraUI = cam.gameObject.AddComponent<UICamera>();
        // Created before Shop, Deck and Match run, since those builders put their templates under
        // this inactive holder.
        prefabs = global::Build.Obj("Prefabs", root.transform, false).transform;

        // The top bar keeps level, coins and gems in separate containers, each holding its own
        // label (and a progress bar for the level).
        menu.topInfo = Add<TopInfo>("TopInfo", cam);
        menu.topInfo.containerLevel = global::Build.Obj("Level", menu.topInfo.transform);
        menu.topInfo.labLevel = Add<UILabel>("LabelLevel", menu.topInfo.containerLevel.transform);
        menu.topInfo.progressLevel = Add<UIProgressBar>("ProgressLevel", menu.topInfo.containerLevel.transform);
        menu.topInfo.containerCoins = global::Build.Obj("Coins", menu.topInfo.transform);
        menu.topInfo.labCoins = Add<UILabel>("LabelCoins", menu.topInfo.containerCoins.transform);
        menu.topInfo.containerGems = global::Build.Obj("Gems", menu.topInfo.transform);
        menu.topInfo.labGems = Add<UILabel>("LabelGems", menu.topInfo.containerGems.transform);

        // Deck and Match also receive panelMenu's transform as their modals parent, so the popups
        // they open sit beside the screens instead of inside a screen.
        PanelMenu panelMenu = menu.panelMenu = Panel<PanelMenu>("PanelMenu", cam);
        PanelScreens screens = panelMenu.panelScreens = Add<PanelScreens>("PanelScreens", panelMenu.transform);
        screens.panelShop = Shop(screens.transform);
        screens.panelDeck = Deck(screens.transform, panelMenu.transform);
        screens.panelMatch = Match(screens.transform, panelMenu.transform);
        screens.panelSocial = Add<PanelSocial>("ContainerSocial", screens.transform);
        screens.panelEvents = Add<PanelEvents>("ContainerEvents", screens.transform);

        BottomButtons bottom = panelMenu.bottomButtons = Add<BottomButtons>("BottomButtons", panelMenu.transform);
        // Each bottom button stores the Structs.MainScreens value it selects; the five buttons
        // pair one to one with the five screens built above.
        bottom.buttonShop = Bottom("ButtonShop", bottom.transform, Structs.MainScreens.tienda);
        bottom.buttonDeck = Bottom("ButtonDeck", bottom.transform, Structs.MainScreens.cartas);
        bottom.buttonMatch = Bottom("ButtonMatch", bottom.transform, Structs.MainScreens.partidas);
        bottom.buttonSocial = Bottom("ButtonSocial", bottom.transform, Structs.MainScreens.chat);
        bottom.buttonEvents = Bottom("ButtonEvents", bottom.transform, Structs.MainScreens.eventos);

        panelMenu.panelOpenChest = Panel<PanelOpenChest>("PanelOpenChest", panelMenu.transform);
        // It fades out, staying active through the close that starts the tutorial's next phase.
        panelMenu.panelOpenChest.type = PanelTransitions.TypeTransitions.Fade;
        // Given the Fade transition and a 0.3 s fade time to match the comment above.
        panelMenu.panelOpenChest.FadeTime = 0.3f;
        // The chest card template lives under the inactive prefabs holder; its UIWidget is added
        // by hand because Add only creates the named component.
        CardChest cardChest = panelMenu.panelOpenChest.cardChestPrefab = Add<CardChest>("CardChest", prefabs);
        cardChest.widget = cardChest.gameObject.AddComponent<UIWidget>();
        panelMenu.panelInfoChest = Panel<PanelInfoChest>("PanelInfoChest", panelMenu.transform);
        panelMenu.panelInfoChest.buttonUnlock = Add<UIWidget>("ButtonUnlock", panelMenu.panelInfoChest.transform);
        // Settings and the credits inside it start inactive. The credits scroll is configured with
        // speed 2 and limitMove 3000.
        panelMenu.panelSettings = Panel<PanelSettings>("PanelSettings", panelMenu.transform, false);
        PanelCredits credits = panelMenu.panelSettings.panelCredits = Panel<PanelCredits>("PanelCredits", panelMenu.panelSettings.transform, false);
        credits.speed = 2;
        credits.limitMove = 3000;
        PanelPlayerLevel level = panelMenu.panelPlayerLevel = Panel<PanelPlayerLevel>("PanelPlayerLevel", panelMenu.transform, false);
        // A click on OK calls OnClose on the level panel through ButtonWire. Only the GameObject
        // is kept, because buttonOk holds a GameObject; its label is translated with the key
        // "ButtonOK".
        level.buttonOk = Wire<UIWidget>("ButtonOK", level.transform, level, "OnClose").gameObject;
        Text("Label", level.buttonOk.transform, "ButtonOK");

        menu.panelFade = Add<PanelFade>("PanelFade", cam);
        // PanelFade is added with Add rather than Panel<T>, so its UIPanel is attached and stored
        // here by hand.
        menu.panelFade.panel = menu.panelFade.gameObject.AddComponent<UIPanel>();
        menu.panelInfoText = Add<PanelInfoText>("PanelInfoText", cam);
        // Resources here is this class's own builder below, not the engine's Resources class.
        menu.panelShowResources = Resources(cam);
        PanelMenuTutorial tutorial = Tutorial(cam);

        // MatchScene puts GameDirector, the HUD, FXManager and the sound bank under this root, so
        // the Fill call that follows also covers them. The pitch is its own root, and MatchScene
        // fills that one itself.
        MatchScene.Build(root.transform);
        // Fill runs while the root is still inactive, so the blank engine objects exist before any
        // Awake reads them.
        global::Build.Fill(root);
        root.SetActive(true);
        // Woken after the overlay, which its Awake sets up.
        GameObject director = global::Build.Obj("TutorialMenuDirector", null, false);
        // The overlay reference is assigned while this separate root is still inactive, so the
        // reference is in place when SetActive on the next line wakes TutorialMenuDirector. That
        // happens after the menu root has already woken.
        director.AddComponent<TutorialMenuDirector>().panelMenuTutorial = tutorial;
        director.SetActive(true);
    }

    /// <summary>
    /// A shorthand for Build.Add that keeps the builders short. Objects that must start hidden go
    /// through Build.Add or Panel with an explicit active flag instead.
    /// </summary>
    static T Add<T>(string name, Transform parent) where T : Component
    {
        return global::Build.Add<T>(name, parent);
    }

    /// <summary>
    /// Every PanelTransitions gets a UIPanel stored in its panel field. active is false only for
    /// panels that open later: settings, credits, player level, nick and news.
    /// </summary>
    static T Panel<T>(string name, Transform parent, bool active = true) where T : PanelTransitions
    {
        T panel = global::Build.Add<T>(name, parent, active);
        panel.panel = panel.gameObject.AddComponent<UIPanel>();
        return panel;
    }

    // A label the scene translates by its key.
    static UILabel Text(string name, Transform parent, string key)
    {
        // The label's text comes from the translation key in LabelConfig rather than from a
        // literal string.
        UILabel label = Add<UILabel>(name, parent);
        LabelConfig config = label.gameObject.AddComponent<LabelConfig>();
        config.hasTranslation = true;
        config.keyTranslation = key;
        return label;
    }

    /// <summary>
    /// Calls make with 0, 1, …, count-1 in that order, so objects are created in index order and
    /// each item's name and id match its list index. A count of 0 gives an empty list.
    /// </summary>
    static List<T> Items<T>(int count, System.Func<int, T> make)
    {
        var list = new List<T>();
        for (int i = 0; i < count; i++)
            list.Add(make(i));
        return list;
    }

    /// <summary>
    /// The bar-full effect has fixed values: a 200×40 size, 1 s move, 0.3 s scale and a white tint.
    /// The card progress bar and both match-screen chests use it.
    /// </summary>
    static FXBarFull Fx(Transform parent)
    {
        FXBarFull fx = Add<FXBarFull>("FXBarFull", parent);
        fx.sprite = Add<UISprite>("Shine", fx.transform);
        fx.size = new Vector2Int(200, 40);
        fx.timeMove = 1f;
        fx.timeScale = 0.3f;
        fx.colorTint = Color.white;
        return fx;
    }

    /// <summary>
    /// The up arrow gets a TweenPosition to animate it, and the bar-full effect is nested inside
    /// the progress object.
    /// </summary>
    static ProgressCard Progress(Transform parent)
    {
        ProgressCard progress = Add<ProgressCard>("ProgressCard", parent);
        progress.spriteArrowUp = Add<UISprite>("ArrowUp", progress.transform);
        progress.spriteArrowUp.gameObject.AddComponent<TweenPosition>();
        progress.progressCard = Add<UIProgressBar>("Bar", progress.transform);
        progress.labProgressCard = Add<UILabel>("LabelCards", progress.transform);
        progress.fxBarFull = Fx(progress.transform);
        return progress;
    }

    /// <summary>
    /// The info button is reached only through its wire to OnButtonInfo and is not stored. The use
    /// button is kept as a GameObject in buttonUse.
    /// </summary>
    static CardItem Card(string name, Transform parent)
    {
        CardItem card = Add<CardItem>(name, parent);
        card.spriteCard = Add<UISprite>("Card", card.transform);
        card.labElixir = Add<UILabel>("LabelElixir", card.transform);
        card.labLevel = Add<UILabel>("LabelLevel", card.transform);
        card.progressCard = Progress(card.transform);
        card.containerButtons = global::Build.Obj("Buttons", card.transform);
        Wire<UIWidget>("ButtonInfo", card.containerButtons.transform, card, "OnButtonInfo");
        card.buttonUse = Wire<UIWidget>("ButtonUse", card.containerButtons.transform, card, "OnButtonUse").gameObject;
        return card;
    }

    // A button whose click calls method on target's object.
    static T Wire<T>(string name, Transform parent, Component target, string method) where T : Component
    {
        // The method is given by name as a string, so it must keep matching a method on the
        // target's object for the click to reach it.
        T button = Add<T>(name, parent);
        ButtonWire wire = button.gameObject.AddComponent<ButtonWire>();
        wire.target = target.gameObject;
        wire.method = method;
        return button;
    }

    /// <summary>
    /// isPlayerCrest defaults to false; only the player crest on the match screen passes true.
    /// </summary>
    static Crest MakeCrest(string name, Transform parent, bool player = false)
    {
        Crest crest = Add<Crest>(name, parent);
        crest.isPlayerCrest = player;
        return crest;
    }

    static ButtonBottom Bottom(string name, Transform parent, Structs.MainScreens screen)
    {
        ButtonBottom button = Add<ButtonBottom>(name, parent);
        button.screen = screen;
        return button;
    }

    // The shop: the welcome offer, the daily offers (five cards and a line-up), chests, and gem and gold packs.
    static PanelShop Shop(Transform parent)
    {
        PanelShop shop = Add<PanelShop>("ContainerShop", parent);
        Transform table = Add<UITable>("Table", shop.transform).transform;
        // The UITable is added to "Table" and read back with GetComponent so tableShop points at
        // it.
        shop.tableShop = table.GetComponent<UITable>();
        // Must exist before the first Item call, because Item appends each offer here in creation
        // order: welcome, six dailies, three chests, four gem packs, three gold packs.
        shop.shopItems = new List<ShopBaseContent>();

        // Costs real money with a costAmount of 0, and holds two contents: 2000 coins and 100
        // gems.
        ShopOfferItem welcome = Item<ShopOfferItem>("OfferWelcome", table, Structs.ShopOffers.Welcome, Structs.ShopCostType.Money, 0, PurchaseDirector.PurchaseItems.WelcomePack, shop);
        welcome.labCost = Add<UILabel>("LabelCost", welcome.transform);
        Content(welcome, Structs.ShopContentType.Coins, 0, 2000);
        Content(welcome, Structs.ShopContentType.Gems, 0, 100);
        for (int i = 0; i < 6; i++)
        {
            // Products are Card1 + i, so this relies on the five values after Card1 following it
            // in enum order. Slots 0–4 carry a Card content and slot 5 carries an Alignment
            // content, with idOrder equal to the slot index.
            ShopItemContent daily = Item<ShopItemContent>("Daily" + i, table, Structs.ShopOffers.Daily, Structs.ShopCostType.Coins, 0, PurchaseDirector.PurchaseItems.Card1 + i, shop);
            daily.idOrder = i;
            daily.labName = Add<UILabel>("LabelName", daily.transform);
            daily.labSurname = Add<UILabel>("LabelRarity", daily.transform);
            daily.labAmount = Add<UILabel>("LabelAmount", daily.transform);
            daily.labCost = Add<UILabel>("LabelCost", daily.transform);
            daily.progressCard = Progress(daily.transform);
            Content(daily, i < 5 ? Structs.ShopContentType.Card : Structs.ShopContentType.Alignment, 0, 0);
        }
        // The three chests use products EnormousSafe, EnormousSafe + 1 and EnormousSafe + 2, in
        // this array's order, and each content holds the chest type as idType with amount 1.
        Structs.ChestType[] chests = { Structs.ChestType.Magic, Structs.ChestType.Gigantic, Structs.ChestType.SuperMagic };
        for (int i = 0; i < chests.Length; i++)
        {
            Structs.ChestType type = chests[i];
            ShopChestItem chest = Item<ShopChestItem>("Chest" + type, table, Structs.ShopOffers.Chests, Structs.ShopCostType.Gems, 0, PurchaseDirector.PurchaseItems.EnormousSafe + i, shop);
            chest.labTitle = Add<UILabel>("LabelTitle", chest.transform);
            chest.labArena = Add<UILabel>("LabelArena", chest.transform);
            chest.labCost = Add<UILabel>("LabelCost", chest.transform);
            Content(chest, Structs.ShopContentType.Chest, (int)type, 1);
        }
        int[] gems = { 80, 500, 1200, 2500 };
        // Gem packs of 80, 500, 1200 and 2500 cost money with a costAmount of 0. The show index is
        // i < 3 ? i : 2, which gives 0, 1, 2, 2, so the fourth pack reuses display index 2.
        for (int i = 0; i < gems.Length; i++)
            Pack("Gems" + (i + 1), table, Structs.ShopOffers.Gems, Structs.ShopCostType.Money, 0, PurchaseDirector.PurchaseItems.GemsPack1 + i, Structs.ShopContentType.Gems, 0, gems[i], i < 3 ? i : 2, shop);
        int[] gold = { 1000, 10000, 100000 }, price = { 60, 500, 4500 };
        // Gold packs cost gems: 1000 gold for 60, 10000 for 500 and 100000 for 4500. idType is i +
        // 1 (1, 2, 3) and the show index is i (0, 1, 2).
        for (int i = 0; i < gold.Length; i++)
            Pack("Gold" + (i + 1), table, Structs.ShopOffers.Coins, Structs.ShopCostType.Gems, price[i], PurchaseDirector.PurchaseItems.GoldPack1 + i, Structs.ShopContentType.Coins, i + 1, gold[i], i, shop);

        // The confirm dialog has its own CardItem. The wait panel is a bare PanelTransitions with
        // only its UIPanel.
        PanelConfirm confirm = shop.panelConfirm = Panel<PanelConfirm>("PanelConfirm", shop.transform);
        confirm.cardItem = Card("CardItem", confirm.transform);
        shop.panelWait = Panel<PanelTransitions>("PanelWait", shop.transform);
        return shop;
    }

    /// <summary>
    /// Sets the cost and product, starts an empty content list and registers the item with the
    /// shop, so shop.shopItems must already be created.
    /// </summary>
    static T Item<T>(string name, Transform parent, Structs.ShopOffers offer, Structs.ShopCostType cost, int amount, PurchaseDirector.PurchaseItems product, PanelShop shop) where T : ShopBaseContent
    {
        T item = Add<T>(name, parent);
        item.offerType = offer;
        item.costType = cost;
        item.costAmount = amount;
        item.purchaseItemID = product;
        item.listContent = new List<ShopBaseContent.ShopContent>();
        shop.shopItems.Add(item);
        return item;
    }

    static void Content(ShopBaseContent item, Structs.ShopContentType type, int id, int amount)
    {
        item.listContent.Add(new ShopBaseContent.ShopContent { contentType = type, idType = id, amount = amount });
    }

    static void Pack(string name, Transform parent, Structs.ShopOffers offer, Structs.ShopCostType cost, int price, PurchaseDirector.PurchaseItems product, Structs.ShopContentType type, int id, int amount, int show, PanelShop shop)
    {
        // The pack's price becomes costAmount; the content is then added through Content.
        ShopResourceItem pack = Item<ShopResourceItem>(name, parent, offer, cost, price, product, shop);
        pack.labTitle = Add<UILabel>("LabelTitle", pack.transform);
        pack.labAmount = Add<UILabel>("LabelAmount", pack.transform);
        pack.labCost = Add<UILabel>("LabelCost", pack.transform);
        pack.idShowResourceAmount = show;
        Content(pack, type, id, amount);
    }

    // The deck screen: three decks, the deck's cards and the collection, crest and line-up.
    static PanelDeck Deck(Transform parent, Transform modals)
    {
        PanelDeck panel = Add<PanelDeck>("ContainerDeck", parent);
        // Three deck buttons, each with its own crest. The three option buttons after them store
        // the Structs.ButtonSelectDeck value they pick.
        panel.listButtonsDeck = Items(Decks, i =>
        {
            ButtonDeck button = Add<ButtonDeck>("ButtonDeck" + i, panel.transform);
            button.crest = MakeCrest("Crest", button.transform);
            return button;
        });
        panel.buttonSelectDeck = Option("ButtonCards", panel.transform, Structs.ButtonSelectDeck.cartas_mazo);
        panel.buttonSelectCrest = Option("ButtonCrest", panel.transform, Structs.ButtonSelectDeck.cartas_escudo);
        panel.buttonSelectAlignment = Option("ButtonAlignment", panel.transform, Structs.ButtonSelectDeck.cartas_equipacion);

        ContainerDeck deck = panel.containerDeck = Add<ContainerDeck>("Deck", panel.transform);
        // The eight in-deck slots sit directly under the container. The collection table, the
        // change slot and the prefab card are separate, and the prefab goes under the inactive
        // holder.
        deck.listCardsDeck = Items(DeckCards, i => Card("Card" + i, deck.transform));
        deck.collectionCardsContainer = global::Build.Obj("Collection", deck.transform);
        deck.tableCards = Add<UITable>("Table", deck.collectionCardsContainer.transform);
        deck.changeCardContainer = global::Build.Obj("Change", deck.transform);
        deck.cardItemChange = Card("CardChange", deck.changeCardContainer.transform);
        deck.cardItemPrefab = Card("CardItem", prefabs);
        deck.labSort = Add<UILabel>("LabelSort", deck.transform);
        deck.labCostAverageElixir = Add<UILabel>("LabelAverage", deck.transform);
        deck.labCardFounded = Add<UILabel>("LabelFound", deck.transform);

        // The stats popup is parented to the modals transform, not to the deck screen.
        PanelCardStats stats = deck.panelCardStats = Panel<PanelCardStats>("PanelCardStats", modals);
        stats.cardItem = Card("CardItem", stats.transform);
        stats.geoModel = Add<UIGeoModel>("Model", stats.transform);
        // LevelUp starts inactive. Its progress is the same ProgressCard object as the popup
        // card's, so both work on one bar.
        stats.levelUpCard = global::Build.Add<LevelUpCard>("LevelUp", stats.transform, false);
        stats.levelUpCard.progress = stats.cardItem.progressCard;
        stats.containerUpgrade = global::Build.Obj("Upgrade", stats.transform);
        stats.buttonUpgrade = Wire<UISprite>("ButtonUpgrade", stats.containerUpgrade.transform, stats, "OnUpgrade");
        stats.labCostUpgrade = Add<UILabel>("LabelCost", stats.containerUpgrade.transform);
        stats.labExpUpgrade = Add<UILabel>("LabelExp", stats.containerUpgrade.transform);
        // All three skill buttons call OnButtonSkill on the stats panel.
        stats.buttonSkill1 = Wire<UISprite>("Skill1", stats.transform, stats, "OnButtonSkill");
        stats.buttonSkill2 = Wire<UISprite>("Skill2", stats.transform, stats, "OnButtonSkill");
        stats.buttonSkill3 = Wire<UISprite>("Skill3", stats.transform, stats, "OnButtonSkill");
        stats.containerCharacterStats = global::Build.Obj("CharacterStats", stats.transform);
        stats.labDistance = Add<UILabel>("labDistance", stats.containerCharacterStats.transform);
        stats.labTackle = Add<UILabel>("labTackle", stats.containerCharacterStats.transform);
        stats.labShoot = Add<UILabel>("labShoot", stats.containerCharacterStats.transform);
        stats.labResistance = Add<UILabel>("labResistance", stats.containerCharacterStats.transform);
        stats.containerSpellStats = global::Build.Obj("SpellStats", stats.transform);
        stats.labEffect = Add<UILabel>("labEffect", stats.containerSpellStats.transform);
        stats.labTurns = Add<UILabel>("labTurns", stats.containerSpellStats.transform);
        stats.labArea = Add<UILabel>("labArea", stats.containerSpellStats.transform);
        stats.labAffect = Add<UILabel>("labAffect", stats.containerSpellStats.transform);

        ContainerCrest crest = panel.containerCrest = Add<ContainerCrest>("Crest", panel.transform);
        crest.crest = MakeCrest("Crest", crest.transform);
        // Ids equal list indexes: colors 0–8, patterns 0–9 and details 0–11, following the counts
        // in CrestColors, CrestPatterns and CrestDetails.
        crest.listCrestColor = Items(CrestColors, i =>
        {
            CrestColor item = Add<CrestColor>("Color" + i, crest.transform);
            item.idColor = i;
            return item;
        });
        crest.listCrestPattern = Items(CrestPatterns, i =>
        {
            CrestPattern item = Add<CrestPattern>("Pattern" + i, crest.transform);
            item.idPattern = i;
            return item;
        });
        crest.listCrestDetail = Items(CrestDetails, i =>
        {
            CrestDetail item = Add<CrestDetail>("Detail" + i, crest.transform);
            item.idDetail = i;
            return item;
        });

        // The alignment items sit under the UICenterOnChild object and each has UICenterOnClick,
        // so they live inside that scroll. Five cap positions are added with factorPos 10 and
        // timeReposition 0.3.
        ContainerAlignment align = panel.containerAlingment = Add<ContainerAlignment>("Alignment", panel.transform);
        align.centerAlign = Add<UICenterOnChild>("Scroll", align.transform);
        align.listAlignmentScroll = Items(Alignments, i =>
        {
            AlignmentScroll item = Add<AlignmentScroll>("Alignment" + i, align.centerAlign.transform);
            item.gameObject.AddComponent<UICenterOnClick>();
            item.idAlignment = i;
            return item;
        });
        align.listCapPos = Items(5, i => global::Build.Obj("Cap" + i, align.transform).transform);
        align.factorPos = 10f;
        align.timeReposition = 0.3f;
        return panel;
    }

    static ButtonSelectOptionTeam Option(string name, Transform parent, Structs.ButtonSelectDeck option)
    {
        ButtonSelectOptionTeam button = Add<ButtonSelectOptionTeam>(name, parent);
        button.option = option;
        return button;
    }

    // The match screen: the player, chests, and the panels it opens.
    static PanelMatch Match(Transform parent, Transform modals)
    {
        PanelMatch match = Add<PanelMatch>("ContainerMatch", parent);
        match.containerPlayer = Add<UIWidget>("Player", match.transform);
        match.crestPlayer = MakeCrest("Crest", match.containerPlayer.transform, true);
        match.labPlayer = Add<UILabel>("LabelNick", match.containerPlayer.transform);
        match.labPlayerCups = Add<UILabel>("LabelCups", match.containerPlayer.transform);
        match.flag = Add<UISprite>("Flag", match.containerPlayer.transform);
        match.stadium = Add<UITexture>("Stadium", match.transform);
        match.labNumberStadium = Add<UILabel>("LabelStadium", match.stadium.transform);
        match.containerProgressTutorial = Add<UIWidget>("ProgressTutorial", match.transform);
        match.progressTutorial = Add<UIProgressBar>("Bar", match.containerProgressTutorial.transform);
        match.labProgressTutorial = Add<UILabel>("Label", match.containerProgressTutorial.transform);
        match.buttonMatch = Add<UIWidget>("ButtonPlay", match.transform);
        match.buttonNews = Add<UIWidget>("ButtonNews", match.transform);
        match.buttonRanking = Add<UIWidget>("ButtonRanking", match.transform);

        // Both chests get their UIWidget by hand and share the Fx bar-full effect. The goal chest
        // keeps its ten goal sprites as GameObjects.
        FreeChest free = match.freeChest = Add<FreeChest>("FreeChest", match.transform);
        free.widget = free.gameObject.AddComponent<UIWidget>();
        free.labOpen = Add<UILabel>("LabelOpen", free.transform);
        free.timeElements = global::Build.Obj("Time", free.transform);
        free.labTimeChest = Add<UILabel>("LabelTime", free.timeElements.transform);
        free.fxBarFull = Fx(free.transform);
        GoalChest goal = match.goalChest = Add<GoalChest>("GoalChest", match.transform);
        goal.widget = goal.gameObject.AddComponent<UIWidget>();
        goal.labOpen = Add<UILabel>("LabelOpen", goal.transform);
        goal.goalsElements = global::Build.Obj("Goals", goal.transform);
        goal.labGoals = Add<UILabel>("LabelGoals", goal.goalsElements.transform);
        goal.listGoals = Items(10, i => Add<UISprite>("Goal" + i, goal.goalsElements.transform).gameObject);
        goal.timeContainer = global::Build.Obj("Time", goal.transform);
        goal.labTimeChest = Add<UILabel>("LabelTime", goal.timeContainer.transform);
        goal.fxBarFull = Fx(goal.transform);
        // Four chest slots, each with a chest object holding a texture.
        match.listChestSlots = Items(4, i =>
        {
            ChestSlot slot = Add<ChestSlot>("ChestSlot" + i, match.transform);
            slot.chest = global::Build.Obj("Chest", slot.transform);
            slot.chestTexture = Add<UITexture>("Texture", slot.chest.transform);
            foreach (string label in new[] { "Time", "Hours", "Open", "TapToUnlock", "Arena" })
                typeof(ChestSlot).GetField("lab" + label).SetValue(slot, Add<UILabel>("Label" + label, slot.transform));
            return slot;
        });

        PanelMatchmaking matchmaking = match.panelMatchmaking = Panel<PanelMatchmaking>("PanelMatchmaking", modals);
        matchmaking.crestMe = MakeCrest("CrestMe", matchmaking.transform);
        matchmaking.crestOpp = MakeCrest("CrestOpp", matchmaking.transform);
        matchmaking.labNickP1 = Add<UILabel>("LabelNickP1", matchmaking.transform);
        matchmaking.labNickP2 = Add<UILabel>("LabelNickP2", matchmaking.transform);
        matchmaking.labSearching = Add<UILabel>("LabelSearching", matchmaking.transform);
        matchmaking.listImageFBFake = new List<Texture2D>();
        // Four 1×1 textures named Rival0 to Rival3 fill listImageFBFake.
        for (int i = 0; i < 4; i++)
            matchmaking.listImageFBFake.Add(new Texture2D(1, 1) { name = "Rival" + i });

        PanelProfile profile = match.panelProfile = Panel<PanelProfile>("PanelProfile", modals);
        profile.crest = MakeCrest("Crest", profile.transform);
        profile.listCardsDeck = Items(DeckCards, i => Card("Card" + i, profile.transform));
        // The two titles are translated labels and are not stored; the level and found values sit
        // in the labels that follow them.
        Text("TitleLevel", profile.transform, "InventaryLevelLabel");
        profile.labLevel = Add<UILabel>("LabelLevel", profile.transform);
        Text("TitleFound", profile.transform, "InventaryFound");
        profile.labFounded = Add<UILabel>("LabelFound", profile.transform);
        PanelNick nick = profile.panelNick = Panel<PanelNick>("PanelNick", profile.transform, false);
        nick.inputNick = Add<UIInput>("InputNick", nick.transform);
        // Each change in the nick input calls nick.OnNick through an EventDelegate.
        nick.inputNick.onChange.Add(new EventDelegate(nick.OnNick));
        nick.buttonSave = Add<UIWidget>("ButtonSave", nick.transform).gameObject;
        nick.buttonClose = Add<UIWidget>("ButtonClose", nick.transform).gameObject;
        nick.tableFlags = Add<UITable>("Flags", nick.transform);
        nick.flagItemPrefab = Add<FlagItem>("Flag", prefabs);
        nick.listFlags = new List<FlagItem>();
        // Flags run from 1 to Flags inclusive. For example, i = 7 gives the object "Flag007",
        // sprite "flag (7)" and idflag 7, so the list index is always idflag − 1. Each "Selected"
        // marker starts hidden.
        for (int i = 1; i <= Flags; i++)
        {
            FlagItem flag = Add<FlagItem>("Flag" + i.ToString("D3"), nick.tableFlags.transform);
            flag.idflag = i;
            flag.flag = Add<UISprite>("Flag", flag.transform);
            flag.flag.spriteName = "flag (" + i + ")";
            flag.selected = Add<UISprite>("Selected", flag.transform);
            flag.selected.gameObject.SetActive(false);
            nick.listFlags.Add(flag);
        }

        PanelArenaScroll arenas = match.panelArenaScroll = Panel<PanelArenaScroll>("PanelArenaScroll", modals);
        // One stadium card template under the prefabs holder is shared by all five stadium items.
        CardItem stadiumCard = Card("CardStadium", prefabs);
        arenas.listStadiums = Items(Stadiums, i =>
        {
            StadiumItem stadium = Add<StadiumItem>("Stadium" + i, arenas.transform);
            stadium.cardItemPrefab = stadiumCard;
            stadium.backPanel = Add<UISprite>("Current", stadium.transform).gameObject;
            stadium.labName = Add<UILabel>("LabelName", stadium.transform);
            stadium.labStadiumNumber = Add<UILabel>("LabelNumber", stadium.transform);
            stadium.labCups = Add<UILabel>("LabelCups", stadium.transform);
            stadium.tableCards = Add<UITable>("Cards", stadium.transform);
            return stadium;
        });

        PanelRanking ranking = match.panelRanking = Panel<PanelRanking>("PanelRanking", modals);
        // The row prefab and each prebuilt row get a crest. The global and local lists each hold
        // RankRows rows in their own grid, and each has a separator label.
        ranking.rankItemPrefab = Add<RankItem>("RankItem", prefabs);
        ranking.rankItemPrefab.crest = MakeCrest("Crest", ranking.rankItemPrefab.transform);
        ranking.scrollRankGlobal = Add<UIScrollView>("Global", ranking.transform);
        ranking.gridRankGlobal = Add<UIGrid>("Grid", ranking.scrollRankGlobal.transform);
        ranking.listRankGlobal = Items(RankRows, i => Rank(ranking.gridRankGlobal.transform, i));
        ranking.rankGlobalSeparator = global::Build.Obj("Separator", ranking.scrollRankGlobal.transform);
        ranking.labRankReachGlobal = Add<UILabel>("labRankReachGlobal", ranking.rankGlobalSeparator.transform);
        ranking.scrollRankLocal = Add<UIScrollView>("Locale", ranking.transform);
        ranking.gridRankLocal = Add<UIGrid>("Grid", ranking.scrollRankLocal.transform);
        ranking.listRankLocal = Items(RankRows, i => Rank(ranking.gridRankLocal.transform, i));
        ranking.rankLocalSeparator = global::Build.Obj("Separator", ranking.scrollRankLocal.transform);
        ranking.labRankReachLocale = Add<UILabel>("labRankReachLocale", ranking.rankLocalSeparator.transform);
        // News starts inactive, like the other panels that only open later.
        match.panelNews = Panel<PanelNews>("PanelNews", modals, false);
        return match;
    }

    // A ranking row: position, flag, crest, name and cups (Build.Fill gives the widgets).
    static RankItem Rank(Transform grid, int i)
    {
        // Names the row by its index, so rows appear in the grid as Rank0 to Rank19.
        RankItem rank = Add<RankItem>("Rank" + i, grid);
        rank.crest = MakeCrest("Crest", rank.transform);
        return rank;
    }

    // The flying coins, gems, experience and goals, with their pooled icons.
    static PanelShowResources Resources(Transform parent)
    {
        PanelShowResources show = Add<PanelShowResources>("PanelShowResources", parent);
        // Three animation sizes grow together: 10 icons at radius 60, 15 at 100 and 20 at 140.
        show.listResourcesType = new List<PanelShowResources.ResourceAnimation>
        {
            new PanelShowResources.ResourceAnimation { name = "Small", amount = 10, radius = 60 },
            new PanelShowResources.ResourceAnimation { name = "Medium", amount = 15, radius = 100 },
            new PanelShowResources.ResourceAnimation { name = "Big", amount = 20, radius = 140 },
        };
        show.coinsAnimationPrefab = Add<ShowResourceItem>("Coin", prefabs);
        show.gemsAnimationPrefab = Add<ShowResourceItem>("Gem", prefabs);
        show.expAnimationPrefab = Add<ShowResourceItem>("Exp", prefabs);
        show.goalAnimationPrefab = Add<ShowResourceItem>("Goal", prefabs);
        // The timings cover one flight: 0.3 s to the mid point, 0.5 s to the end, 0.02 s between
        // icons and 0.2 s for the alpha fade.
        show.timeToMidPosition = 0.3f;
        show.timeToEndPosition = 0.5f;
        show.timeBetweenResources = 0.02f;
        show.timeAlphaResources = 0.2f;
        return show;
    }

    // The menu tutorial's overlay: the hand, the dialog and one tap target per step, in the order
    // TutorialMenuDirector gives (named after the PanelMenuTutorial method each one calls).
    static PanelMenuTutorial Tutorial(Transform parent)
    {
        PanelMenuTutorial tutorial = Panel<PanelMenuTutorial>("PanelMenuTutorial", parent);
        tutorial.fullCollider = global::Build.Obj("FullCollider", tutorial.transform);
        DialogTutorial dialog = tutorial.dialogTutorial = Add<DialogTutorial>("DialogTutorial", tutorial.transform);
        dialog.labDialog = Add<UILabel>("LabelDialog", dialog.transform);
        tutorial.handContainer = Add<UIWidget>("Hand", tutorial.transform);
        tutorial.hand = Add<UISprite>("Sprite", tutorial.handContainer.transform);
        // Twelve steps in all, and their order here is the order the tutorial uses them.
        string[] taps = { "TapFreeChest", "TapUnlockFreeChest", "TapOpenFreeChest", "TapShowDeck", "TapCardMaradona", "TapUpgradeCardMaradona",
            "TapUpgradeMaradona", "TapCardPortero", "TapUpgradeCardPortero", "TapUpgradePortero", "TapShowMain", "TapPlayMatch" };
        tutorial.listTaps = new List<UIWidget>();
        tutorial.listPosTapFreeChest = new List<Transform>();
        // Each pass adds to both lists, so index k in listTaps and in listPosTapFreeChest refers
        // to the same step. For example, index 0 is TapFreeChest with PosTapFreeChest.
        foreach (string tap in taps)
        {
            UIWidget widget = Add<UIWidget>(tap, tutorial.transform);
            tutorial.listTaps.Add(widget);
            tutorial.listPosTapFreeChest.Add(global::Build.Obj("Pos" + tap, tutorial.transform).transform);
        }
        return tutorial;
    }
}
