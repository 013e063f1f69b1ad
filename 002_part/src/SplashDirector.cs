/*
 * Runs the startup sequence. Start prepares the UI and sound and launches BeginLoading, which
 * starts each loader in turn, waits on its flag and raises finalProgress. DoUpdate, hooked to the
 * shared update event, eases the displayed currentProgress towards that target. Card and chest
 * data are downloaded only when the stored VERSION_DATA is behind the server's, and are otherwise
 * read from files. The next scene loads in the background and activates only once the displayed
 * progress reaches 100.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using SmartLocalization;
using System;

public class SplashDirector : MonoBehaviour
{
    public UIPanel panelLoading;
    public UIRoot mRoot;
    public UICamera cameraUI;
    public UIProgressBar sliderProgress;
    public UILabel labProgress;
    public UILabel labLoading;
    public UILabel labVer; 
    public float timeSplash;

    private float currentProgress;
    private float finalProgress;

    void Start()
    {
        GameManager.instance.splashDirector = this;
        // load language
        GameManager.instance.ActiveLanguage();
        // rescale UI
        mRoot.fitWidth = !GameManager.instance.isNormalRatio;
        // Set as opposites so exactly one axis drives UI scaling, chosen by the screen ratio flag.
        mRoot.fitHeight = GameManager.instance.isNormalRatio;
        // Initialize values
        panelLoading.alpha = 0;
        finalProgress = 0f;
        currentProgress = 0f;
        labLoading.text = string.Empty;
        UpdateProgress();
        // Play supercell sound
        if (!GameManager.instance.firstInitSound)
        {
            AkSoundEngine.PostEvent("UI_Intro_SupercellLogo", gameObject);
            AkSoundEngine.PostEvent("Start_Music_Switch", gameObject);
            GameManager.instance.firstInitSound = true;
        }
        GameManager.instance.LoadData();
        // subscribe to event update
        EventsManager.OnUpdate += DoUpdate;
        // start loading
        StartCoroutine(BeginLoading());

    }

    void OnDisable()
    {
        EventsManager.OnUpdate -= DoUpdate;
    }

    void DoUpdate()
    {
        if (currentProgress < finalProgress)
        {
            // Progress advances 70 points per second, so a jump from 10 to 60 takes about 0.7
            // seconds to show, clamped at the target.
            currentProgress += Time.deltaTime * 70;
            if (currentProgress > finalProgress)
            {
                currentProgress = finalProgress;
            }
            UpdateProgress();
        }
    }

    void UpdateProgress()
    {
        // The bar takes 0 to 1, so 60 maps to 0.6; the label rounds up, showing 0.2 as 1%.
        sliderProgress.value = currentProgress / 100;
        labProgress.text = Mathf.CeilToInt(currentProgress) + "%";
    }

    IEnumerator BeginLoading()
    {
        yield return new WaitForSeconds(timeSplash);
        TweenAlpha.Begin(panelLoading.gameObject, 0.5f, 1f);
        yield return new WaitForSeconds(0.5f);
        // Range with integer bounds excludes 17 and D2 pads to two digits, so keys run from Tip01
        // to Tip16.
        labLoading.text = LanguageManager.Instance.GetTextValue("Tip" + UnityEngine.Random.Range(1,17).ToString("D2"));
        // Load version
        StartCoroutine(GameManager.instance.gameVersionManager.LoadGameVersion());
        while (!GameManager.instance.gameVersionManager.IsVersionLoaded)
        {
            yield return null;
        }
        

        finalProgress += 5;

        StartCoroutine(GameManager.instance.geoDataManager.LoadGeoDataInfo());
        while (!GameManager.instance.geoDataManager.IsGeoDataLoaded)
        {
            yield return null;
        }
        finalProgress += 5;

        // Initalize analytics
        AnalyticsManager.instance.Initialize();

        // init parameters

        PersistentDataObject.instance.InitParameters();

        // send ftue info
        PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.CargaPantallaUnity);
        AnalyticsManager.instance.FtueLandmark();

        // Check user first to conenct to internet
        StartCoroutine(GameManager.instance.playerManager.LoadUserInfo());
        while (!GameManager.instance.playerManager.isUserLoaded)
        {
            yield return null;
        }
        finalProgress += 5;

        if (!GameManager.instance.networkDirector.IsConnected)
        {
            GameManager.instance.networkDirector.Connect();
            while (!GameManager.instance.networkDirector.IsConnected)
            {
                yield return null;
            }
        }
        finalProgress += 5;

        // Do wait for all downloads
        // Download bundles
        labLoading.text = LanguageManager.Instance.GetTextValue("AssetDownload");

        StartCoroutine(AssetBundleDirector.instance.Initialize());
        float initProgress = finalProgress;
        while (!AssetBundleDirector.instance.isBundlesLoaded)
        {
            // The target is rebuilt from the value reached before the download: starting at 20, a
            // bundle progress of 0.5 gives 24. It is then forced to 60 once the bundles finish.
            finalProgress = initProgress + AssetBundleDirector.instance.currentProgress * 8;
            yield return null;
        }

        finalProgress = 60; // force finish the final progress
        labLoading.text = LanguageManager.Instance.GetTextValue("Tip" + UnityEngine.Random.Range(1,17).ToString("D2"));

        // Call third party initializations
        if (!GameManager.instance.facebookDirector.isInitialized)
        {
            GameManager.instance.facebookDirector.Init();
        }

        if (!GameManager.instance.purchaseDirector.isInitialized)
        {
            GameManager.instance.purchaseDirector.Init();
        }

        if (!UM_GameServiceManager.Instance.IsConnected)
        {
            UM_GameServiceManager.Instance.Connect();
            // Waits only while the state is CONNECTING, so a failed connection does not stop
            // loading.
            while (UM_GameServiceManager.Instance.ConnectionSate == UM_ConnectionState.CONNECTING)
            {
                yield return null;
            }
        }

        int currentVersionData = PlayerPrefs.GetInt("VERSION_DATA", 0);

        // The stored version is updated only after both downloads finish, so an interrupted
        // download repeats on the next start.
        if (currentVersionData < GameManager.instance.gameVersionManager.versionData)
        {
            // Download game cards
            StartCoroutine(GameManager.instance.gameInfoManager.LoadGameInfo());
            while (!GameManager.instance.gameInfoManager.IsCardsLoaded)
            {
                yield return null;
            }
            finalProgress += 5;

            // Download chests
            StartCoroutine(GameManager.instance.chestsManager.LoadChestInfo());
            while (!GameManager.instance.chestsManager.IsChestsLoaded)
            {
                yield return null;
            }
            finalProgress += 5;

            PlayerPrefs.SetInt("VERSION_DATA", GameManager.instance.gameVersionManager.versionData);
        }
        else
        {
            GameManager.instance.gameInfoManager.LoadGameInfoFromFile();
            GameManager.instance.chestsManager.LoadChestInfoFromFile();
            // Reading from files adds the same 10 points as the two downloads.
            finalProgress += 10;
        }

        GameManager.instance.punSoccerDeterministic.Setup();

        // load main scene
        string scene = "1-Menu";
        if (GameManager.instance.tutorialGameActive)
        {
            scene = "2-Tutorial";
        }
        AsyncOperation async = SceneManager.LoadSceneAsync(scene);
        // While activation is held back Unity stops the load progress at 0.9, so the loop exits
        // there and maps 0 to 0.9 onto 70 to 97.
        async.allowSceneActivation = false;
        while (!async.isDone && async.progress < 0.9f)
        {
            finalProgress = 70 + 30 * async.progress;
            UpdateProgress();
            yield return null;
        }
        finalProgress = 100;

        // close splash
        while (currentProgress < finalProgress)
        {
            yield return null;
        }

        PersistentDataObject.instance.SetFtueStep(FTUE_STEP_NAME.CargaPantallaSoccer);
        AnalyticsManager.instance.FtueLandmark();

        async.allowSceneActivation = true;
    }
}
