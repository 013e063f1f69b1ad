using UnityEngine;

/// <summary>
/// Scene "0-SplashScreen". The game's managers live under the "GameManager" object, which the
/// GameManager's static constructor makes and keeps across loads; they are built there once (the
/// splash is loaded again after a lost connection and finds them). Then the splash itself: the UI
/// with the loading bar and tip, and SplashDirector, which drives the boot.
/// </summary>
static class SplashScene
{
    public static void Build()
    {
        Transform gm = GameManager.instance.transform;
        if (gm.Find("Managers") == null)
            Managers(gm);

        GameObject root = global::Build.Obj("UI Root", null, false);
        UIRoot uiRoot = root.AddComponent<UIRoot>();
        GameObject cam = global::Build.Obj("Camera", root.transform);
        cam.AddComponent<Camera>();
        UICamera uiCamera = cam.AddComponent<UICamera>();
        PanelSplash logo = global::Build.Add<PanelSplash>("PanelSplash", cam.transform);
        logo.gameObject.AddComponent<UIPanel>();
        global::Build.Add<UISprite>("Logo", logo.transform).spriteName = "Logo";
        PanelLoading loading = global::Build.Add<PanelLoading>("PanelLoading", cam.transform);
        loading.panel = loading.gameObject.AddComponent<UIPanel>();

        SplashDirector splash = global::Build.Add<SplashDirector>("SplashDirector", root.transform);
        splash.panelLoading = loading.panel;
        splash.mRoot = uiRoot;
        splash.cameraUI = uiCamera;
        splash.sliderProgress = global::Build.Add<UIProgressBar>("SliderProgress", loading.transform);
        splash.labProgress = global::Build.Add<UILabel>("LabelProgress", loading.transform);
        splash.labLoading = global::Build.Add<UILabel>("LabelTip", loading.transform);
        splash.labVer = global::Build.Add<UILabel>("LabelVersion", loading.transform);
        splash.timeSplash = 1.5f;
        global::Build.Fill(root);
        root.SetActive(true);
    }

    // The managers the scripts reach through GameManager.instance (they register in Awake or
    // Start), and the message dialog every scene shows through PanelMessagesDirector.
    static void Managers(Transform gm)
    {
        Transform managers = global::Build.Obj("Managers", gm, false).transform;
        global::Build.Add<AnalyticsManager>("AnalyticsManager", managers);
        global::Build.Add<GameVersionManager>("GameVersionManager", managers);
        global::Build.Add<GeoDataManager>("GeoDataManager", managers);
        global::Build.Add<PlayerManager>("PlayerManager", managers);
        global::Build.Add<NetworkDirector>("NetworkDirector", managers);
        global::Build.Add<GameInfoManager>("GameInfoManager", managers);
        global::Build.Add<ChestsManager>("ChestsManager", managers);
        global::Build.Add<RankingManager>("RankingManager", managers);
        global::Build.Add<FacebookDirector>("FacebookDirector", managers);
        global::Build.Add<FriendsManager>("FriendsManager", managers);
        global::Build.Add<PurchaseDirector>("PurchaseDirector", managers);
        global::Build.Add<RecoverPlayerDirector>("RecoverPlayerDirector", managers);
        global::Build.Add<PUNSoccerDeterministic>("PUNSoccerDeterministic", managers);
        PanelMessagesDirector messages = global::Build.Add<PanelMessagesDirector>("PanelMessagesDirector", managers);

        // The dialog's prefab: kept inactive, each message is a copy under the scene's UI camera.
        PanelMessages dialog = global::Build.Add<PanelMessages>("PanelMessages", messages.transform, false);
        dialog.panel = dialog.gameObject.AddComponent<UIPanel>();
        dialog.labTitle = global::Build.Add<UILabel>("Title", dialog.transform);
        dialog.labMessage = global::Build.Add<UILabel>("Message", dialog.transform);
        dialog.button = global::Build.Obj("ButtonOK", dialog.transform);
        dialog.labButton = global::Build.Add<UILabel>("Label", dialog.button.transform);
        dialog.button1 = global::Build.Obj("Button1", dialog.transform);
        dialog.labButton1 = global::Build.Add<UILabel>("Label", dialog.button1.transform);
        dialog.button2 = global::Build.Obj("Button2", dialog.transform);
        dialog.labButton2 = global::Build.Add<UILabel>("Label", dialog.button2.transform);
        messages.panelMessagesPrefab = dialog;
        global::Build.Fill(managers.gameObject);
        managers.gameObject.SetActive(true);
    }
}
