using System.Collections.Generic;
using Photon.TrueSync;
using UnityEngine;

/// <summary>
/// The match part of scene "1-Menu": GameDirector with the match HUD under the menu's UI camera
/// (PanelGame with the hand of cards, PanelGameover, PanelExtendedTime), the sound bank and the
/// effects manager, and the pitch ("GameScene", kept hidden until GameDirector prepares a match):
/// its camera, the two sides with five caps each, the ball and the aiming arrow. The stadium, with
/// its walls and goals, is the game's to instantiate. The panels are built shown: GameDirector hides
/// them when it wakes. The helpers are shared with the tutorial.
/// </summary>
static class MatchScene
{
    // Caps answer the card raycast (FloorCardsContainer's layer mask holds layers 9 and 18).
    const int CapLayer = 9, Caps = 5, HandCards = 4, Characters = 9, Stadiums = 5;

    public static void Build(Transform menuRoot)
    {
        Transform ui = menuRoot.Find("Camera") ?? menuRoot;
        GameObject scene = global::Build.Obj("GameScene", null, false);
        GameScene gameScene = scene.AddComponent<GameScene>();
        gameScene.fixedCameraPos = 4f;
        gameScene.mainCamera = MainCamera(scene.transform);
        gameScene.ball = Ball(scene.transform, Vector3.zero);
        gameScene.arrowCap = global::Build.Add<ArrowCap>("ArrowCap", scene.transform);
        gameScene.iaController = global::Build.Add<IAController>("IAController", scene.transform);
        gameScene.listPlayers = new List<PlayerController> { Side(scene.transform, 1), Side(scene.transform, 2) };
        global::Build.Fill(scene);

        GameDirector director = global::Build.Add<GameDirector>("GameDirector", menuRoot);
        director.gameScene = gameScene;
        director.panelGame = Game(ui);
        director.panelGameover = Gameover<PanelGameover>(ui);
        director.panelExtendedTime = Panel<PanelExtendedTime>("PanelExtendedTime", ui);
        director.panelGameOverUI = global::Build.Add<PanelGameOverUI>("PanelGameOverUI", ui);
        global::Build.Add<FXManager>("FXManager", menuRoot);
        Sounds(menuRoot);
    }

    static PlayerController Side(Transform parent, int id)
    {
        PlayerController player = global::Build.Add<PlayerController>("Player" + id, parent);
        player.IDPlayer = id;
        float side = id == 1 ? -1 : 1;
        player.posInitMidCap = new Vector3(12 * side, 4 * side);
        for (int i = 0; i < Caps; i++)
        {
            player.listPositions.Add(global::Build.Obj("Position" + i, player.transform).transform);
            player.listCaps.Add(Cap<CapController, CapDirection>("Cap" + i + "ControllerP" + id, player.transform, new Vector3(22 * side, (2 + 2 * i) * side)));
        }
        return player;
    }

    /// <summary>
    /// A cap with its parts on one object (physics body and circle, the drag collider, aiming,
    /// effects, modifiers, events, actions), the turning holder with the character's place, and
    /// the pedestal.
    /// </summary>
    public static C Cap<C, D>(string name, Transform parent, Vector3 position) where C : CapController where D : CapDirection
    {
        GameObject go = global::Build.Obj(name, parent);
        go.tag = "Player";
        go.layer = CapLayer;
        go.transform.localPosition = position;
        go.AddComponent<TSRigidBody2D>();
        go.AddComponent<TSCircleCollider2D>();
        go.AddComponent<BoxCollider>().size = new Vector3(3, 3, 1);
        go.AddComponent<CapReposition>();
        C cap = go.AddComponent<C>();
        cap.capPhysics = go.AddComponent<CapPhysics>();
        cap.capDirection = go.AddComponent<D>();
        cap.capDirection.capController = cap;
        cap.capParticles = go.AddComponent<CapParticles>();
        cap.capModifiers = go.AddComponent<CapModifiers>();
        cap.capEvents = go.AddComponent<CapEvents>();
        cap.characterActions = go.AddComponent<CharacterActions>();
        cap.characterFixRotation = global::Build.Add<CharacterFixRotation>("FixRotation", go.transform);
        cap.elements = global::Build.Add<ElementsCap>("Elements", cap.characterFixRotation.transform);
        cap.elements.geoTransform = global::Build.Obj("Geo", cap.elements.transform).transform;
        cap.pedestal = global::Build.Add<PedestalBase>("Pedestal", go.transform);
        return cap;
    }

    public static BallController Ball(Transform parent, Vector3 position)
    {
        GameObject go = global::Build.Obj("Ball", parent);
        go.tag = "Ball";
        go.transform.localPosition = position;
        go.AddComponent<TSRigidBody2D>();
        go.AddComponent<TSCircleCollider2D>();
        go.AddComponent<CapReposition>();
        BallController ball = go.AddComponent<BallController>();
        ball.geoBall = global::Build.Obj("Geo", go.transform).transform;
        return ball;
    }

    public static Camera MainCamera(Transform parent)
    {
        Camera camera = global::Build.Add<Camera>("Main Camera", parent);
        camera.gameObject.tag = "MainCamera";
        camera.orthographicSize = 30f;
        return camera;
    }

    // The charge sound of each character, by character id.
    public static void Sounds(Transform parent)
    {
        AudioBank bank = global::Build.Add<AudioBank>("AudioBank", parent);
        bank.listChargeSounds = new List<AudioClip>();
        for (int i = 0; i < Characters; i++)
            bank.listChargeSounds.Add(new AudioClip { name = "Character" + i.ToString("D2") + "_Charge" });
    }

    public static T Panel<T>(string name, Transform parent) where T : PanelTransitions
    {
        T panel = global::Build.Add<T>(name, parent);
        panel.panel = panel.gameObject.AddComponent<UIPanel>();
        return panel;
    }

    public static T Gameover<T>(Transform parent) where T : PanelGameover
    {
        T over = Panel<T>("PanelGameover", parent);
        // It fades out, staying active through the 0.4 s wait that GoHome starts on it for the
        // menu tutorial's next phase.
        over.type = PanelTransitions.TypeTransitions.Fade;
        over.FadeTime = 0.5f;
        over.crestMe = global::Build.Add<Crest>("CrestMe", over.transform);
        over.crestOpp = global::Build.Add<Crest>("CrestOpp", over.transform);
        over.listBallsMe = Sprites("BallMe", over.transform, 3);
        over.listBallsOpp = Sprites("BallOpp", over.transform, 3);
        return over;
    }

    static List<UISprite> Sprites(string name, Transform parent, int count)
    {
        var list = new List<UISprite>();
        for (int i = 0; i < count; i++)
            list.Add(global::Build.Add<UISprite>(name + i, parent));
        return list;
    }

    public static CardGame Card(string name, Transform parent)
    {
        CardGame card = global::Build.Add<CardGame>(name, parent);
        card.widget = card.gameObject.AddComponent<UIWidget>();
        return card;
    }

    /// <summary>
    /// The hand: four cards with their places, the next card, the elixir bar, and the pitch
    /// overlay that takes a dragged card.
    /// </summary>
    public static UICardGameManager Hand(Transform parent)
    {
        UICardGameManager hand = global::Build.Add<UICardGameManager>("UICardGameManager", parent);
        hand.containerCards = global::Build.Add<UIWidget>("ContainerCards", hand.transform);
        hand.listCards = new List<CardGame>();
        hand.listCardsPos = new List<Transform>();
        for (int i = 0; i < HandCards; i++)
        {
            hand.listCards.Add(Card("Card" + i, hand.containerCards.transform));
            Transform pos = global::Build.Obj("CardPos" + i, hand.containerCards.transform).transform;
            pos.localPosition = new Vector3(-240 + 160 * i, 0);
            hand.listCardsPos.Add(pos);
        }
        hand.nextCard = Card("NextCard", hand.containerCards.transform);
        hand.listElixirPart = Sprites("Elixir", hand.containerCards.transform, 10);
        hand.listBackCards = new List<Texture2D>();
        for (int i = 0; i < Stadiums; i++)
            hand.listBackCards.Add(new Texture2D(1, 1) { name = "BackCards" + i });
        hand.floorCardsContainer = global::Build.Add<FloorCardsContainer>("FloorCardsContainer", parent);
        return hand;
    }

    static PanelGame Game(Transform parent)
    {
        PanelGame game = Panel<PanelGame>("PanelGame", parent);
        Transform t = game.transform;
        game.uiPlayer1 = Player("UIPlayer1", t);
        game.uiPlayer2 = Player("UIPlayer2", t);
        game.expressionPlayer1 = global::Build.Add<ExpressionPlayer>("ExpressionPlayer1", t);
        game.expressionPlayer1.playerNumber = 1;
        game.expressionPlayer2 = global::Build.Add<ExpressionPlayer>("ExpressionPlayer2", t);
        game.expressionPlayer2.playerNumber = 2;
        game.panelCommands = global::Build.Obj("PanelCommands", t);
        game.listButtonExpressions = new List<ButtonExpression>();
        for (int i = 0; i < 4; i++)
        {
            ButtonExpression button = global::Build.Add<ButtonExpression>("ButtonExpression" + i, game.panelCommands.transform);
            button.idExpression = i;
            game.listButtonExpressions.Add(button);
        }
        game.uiCardGameManager = Hand(t);
        game.gridsCards = game.uiCardGameManager.containerCards.gameObject;
        PanelInfoMatch info = game.panelInfoMatch = Panel<PanelInfoMatch>("PanelInfoMatch", t);
        info.crestMe = global::Build.Add<Crest>("CrestMe", info.transform);
        info.crestOpp = global::Build.Add<Crest>("CrestOpp", info.transform);
        game.particlesGoalMe = global::Build.Add<GoalParticles>("GoalMe", t);
        game.particlesGoalOpp = global::Build.Add<GoalParticles>("GoalOpp", t);
        game.particlesGoalInvalid = global::Build.Add<GoalParticles>("GoalInvalid", t);
        return game;
    }

    static UIPlayer Player(string name, Transform parent)
    {
        UIPlayer player = global::Build.Add<UIPlayer>(name, parent);
        player.crest = global::Build.Add<Crest>("Crest", player.transform);
        return player;
    }
}
