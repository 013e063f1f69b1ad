using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene "2-Tutorial": TutorialGameDirector on the UI root, with PanelGameTutorial (dialog,
/// instruction box, hint hand, goal banner and the card area holding the Irish card and the chip
/// card) and the tutorial's game-over panel under the UI camera; and the pitch ("GameScene"): its
/// camera, the ball, the aiming arrow, the sound bank and the two sides with one tutorial cap each,
/// placed where the tutorial starts them. The stadium is the game's to instantiate.
/// </summary>
static class TutorialScene
{
    public static void Build()
    {
        GameObject root = global::Build.Obj("UI Root", null, false);
        TutorialGameDirector director = root.AddComponent<TutorialGameDirector>();
        director.rootTutorial = root.AddComponent<UIRoot>();
        Transform cam = global::Build.Obj("Camera", root.transform).transform;
        cam.gameObject.AddComponent<Camera>();
        director.cameraUI = cam.gameObject.AddComponent<UICamera>();

        PanelGameTutorial panel = director.panelGameTutorial = MatchScene.Panel<PanelGameTutorial>("PanelGameTutorial", cam);
        Transform t = panel.transform;
        panel.dialogTutorial = global::Build.Add<DialogTutorial>("DialogTutorial", t);
        panel.particlesGoal = global::Build.Add<GoalParticles>("GoalParticles", t);
        panel.containerInstruction = global::Build.Add<UIWidget>("Instruction", t);
        panel.labInstructionTitle = global::Build.Add<UILabel>("Title", panel.containerInstruction.transform);
        panel.labInstructionText = global::Build.Add<UILabel>("Text", panel.containerInstruction.transform);
        panel.handContainer = global::Build.Add<UIWidget>("Hand", t);
        Transform hand = panel.handContainer.transform;
        panel.handTutorial = global::Build.Add<UISprite>("Finger", hand);
        panel.handTutorialClick = global::Build.Add<UISprite>("Click", hand);
        panel.handTutorialShadow = global::Build.Add<UISprite>("Shadow", hand);
        panel.cardHand = global::Build.Add<UISprite>("Card", hand);

        // The card area is the tutorial's hand: the Irish card (id 4), which nothing in the
        // tutorial sets up, so the scene holds it configured, and the chip card, which the
        // director sets up when its turn comes.
        panel.containerBottom = global::Build.Add<UIWidget>("ContainerBottom", t);
        UICardGameManager cards = panel.uiCardGameManager = global::Build.Add<UICardGameManager>("UICardGameManager", panel.containerBottom.transform);
        cards.containerCards = panel.containerBottom;
        CardGame irish = MatchScene.Card("CardIrish", panel.containerBottom.transform);
        panel.cardChip = MatchScene.Card("CardChip", panel.containerBottom.transform);
        cards.listCards = new List<CardGame> { irish, panel.cardChip };
        cards.floorCardsContainer = global::Build.Add<FloorCardsContainer>("FloorCardsContainer", t);
        director.panelGameover = MatchScene.Gameover<PanelGameoverTutorial>(cam);

        GameObject scene = global::Build.Obj("GameScene", null, false);
        director.gameScene = scene;
        director.fixedCameraPos = 4f;
        director.mainCamera = MatchScene.MainCamera(scene.transform);
        director.ball = MatchScene.Ball(scene.transform, new Vector3(0, 14));
        director.arrowCap = global::Build.Add<ArrowCap>("ArrowCap", scene.transform);
        director.playerControllerTutorial = Side(scene.transform, 1, new Vector3(-40, -12), out director.capTutorial);
        director.playerControllerTutorialOpp = Side(scene.transform, 2, new Vector3(40, 9), out director.capTutorial2);
        MatchScene.Sounds(scene.transform);

        global::Build.Fill(root);
        global::Build.Fill(scene);
        scene.SetActive(true);
        root.SetActive(true);
        irish.Setup(4, Structs.CardUIType.Game);
    }

    static PlayerControllerTutorial Side(Transform parent, int id, Vector3 position, out CapControllerTutorial cap)
    {
        PlayerControllerTutorial player = global::Build.Add<PlayerControllerTutorial>("Player" + id, parent);
        player.IDPlayer = id;
        player.level = 1;
        cap = MatchScene.Cap<CapControllerTutorial, CapDirectionTutorial>("Cap0ControllerP" + id, player.transform, position);
        player.listCaps.Add(cap);
        return player;
    }
}
