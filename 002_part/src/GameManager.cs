/*
 * Acts as the persistent hub of the game. A static constructor ensures a GameManager object
 * exists, and managers such as GameInfoManager and MenuDirector store themselves in its public
 * fields. Awake restores player settings from PlayerPrefs, posts the matching sound events,
 * listens for game-service connection changes and classifies the screen aspect ratio. The
 * remaining methods are small shared helpers for pausing, chance rolls, MD5 hex strings, choosing
 * the language and saving settings and the tutorial step.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using SmartLocalization;
using Facebook.Unity;

public class GameManager : MonoBehaviour
{
    public bool DebugGame;
    
    public SplashDirector splashDirector;
    public NetworkDirector networkDirector;
    public MenuDirector menuDirector;
    public GameDirector gameDirector;
    public GameInfoManager gameInfoManager;
    public GameVersionManager gameVersionManager;
    public PlayerManager playerManager;
    public PUNSoccerDeterministic punSoccerDeterministic;
    public FXManager fxManager;
    public IAController iaController;
    public ChestsManager chestsManager;
    public GeoDataManager geoDataManager;
    public RankingManager rankingManager;
    public TutorialGameDirector tutorialGameDirector;
    public TutorialMenuDirector tutorialMenuDirector;
    public FacebookDirector facebookDirector;
    public FriendsManager friendsManager;
    public PurchaseDirector purchaseDirector;
    public RecoverPlayerDirector recoverPlayerDirector;
    public PanelMessagesDirector panelMessagesDirector;

    public string currentLanguage;
    public bool isSoundOn;
    public bool isMusicOn;
    public bool isNotificationsOn;
    public bool isPaused;
    public bool gameRuning;
    public bool tutorialGameActive;
    public bool tutorialMenuActive;
    public bool isCenterConnected;
    public bool isNormalRatio;
    public bool isIpad;
    public bool firstSession;
    public bool firstInitSound;
    public int ftueStep;
    
    // Singleton
    public static GameManager instance;
    public static GameManager Instance { get { return instance; } }

    /// <summary>
    /// Runs on first use of the GameManager type. It reuses a scene object named GameManager or
    /// creates one with this component attached, so instance is set before any caller reads it.
    /// </summary>
    static GameManager()
    {
        GameObject gameManagerObject = GameObject.Find("GameManager");
        if (gameManagerObject == null)
        {
            gameManagerObject = new GameObject("GameManager", new Type[] { typeof(GameManager) });
        }
        instance = gameManagerObject.GetComponent<GameManager>();
    }

    void Awake()
    {
        FenvotiaUtils.Log("AWAKE GAMEMANAGER");
        // Keeps this object, and every reference stored on it, alive across scene loads.
        DontDestroyOnLoad(gameObject);
        Application.targetFrameRate = 30;

        // Stays true for the whole first run, because false is only written in OnApplicationQuit.
        firstSession = PlayerPrefsX.GetBool("FIRST_SESSION", true);
        ftueStep = PlayerPrefs.GetInt("FTUE_STEP", 0);
        isSoundOn = PlayerPrefsX.GetBool("SOUND_ACTIVE", true);
        if (isSoundOn)
        {
            AkSoundEngine.PostEvent("UI_Setting_Fx_On", gameObject);
        }
        else
        {
            AkSoundEngine.PostEvent("UI_Setting_Fx_Off", gameObject);
        }

        isMusicOn = PlayerPrefsX.GetBool("MUSIC_ACTIVE", true);
        if (isMusicOn)
        {
            AkSoundEngine.PostEvent("UI_Setting_Music_On", gameObject);
        }
        else
        {
            AkSoundEngine.PostEvent("UI_Setting_Music_Off", gameObject);
        }

        isNotificationsOn = PlayerPrefsX.GetBool("NOTIFICATION_ACTIVE", true);
        
        UM_GameServiceManager.OnConnectionStateChnaged += ActionConnectionResultReceived;
        
        // Height over width. For example, x 1080 by y 1920 gives 1.78, which counts as normal, and
        // 1080 by 2340 gives 2.17, which does not. 1536 by 2048 gives 1.33, which sets both isIpad
        // and isNormalRatio, since any ratio under 1.4 is also under 1.8.
        float ratio = NGUITools.screenSize.y / NGUITools.screenSize.x;
        isNormalRatio = ratio < 1.8f;
        isIpad = ratio < 1.4f;

        firstInitSound = false;

        // Writes the settings just read back to PlayerPrefs; on a first launch this stores the
        // default true values.
        ChangeSound();
    }

    void Update()
    {
        EventsManager.CastUpdate();
    }

    void OnApplicationQuit()
    {
        PlayerPrefsX.SetBool("FIRST_SESSION", false);
    }

    void OnApplicationFocus(bool focus)
    {
        if(focus)
        {
	        AkSoundEngine.WakeupFromSuspend();
        }
        else
        {
            AkSoundEngine.Suspend();
        }
    }

    public void LoadData()
    {
        // Clearing first and then subscribing leaves ChangeSound attached exactly once, however
        // often LoadData runs.
        EventsManager.ClearAllEvents();
        Application.targetFrameRate = 30;
        EventsManager.OnChangeSound += ChangeSound;
        DebugGame = PlayerPrefsX.GetBool("IS_DEBUG", false);
        DOTween.Init(false, true, LogBehaviour.ErrorsOnly);
    }

    #region CENTER GAMES CONNECTION
    void ActionConnectionResultReceived(UM_ConnectionState state)
    {
        FenvotiaUtils.Log("CONNECTION STATE: " + state.ToString());
        if (state == UM_ConnectionState.CONNECTED)
        {
            FenvotiaUtils.Log("Connected Main! " + UM_GameServiceManager.Instance.Player.PlayerId);

            isCenterConnected = true;
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    // The service player id is stored only when no account is saved yet, and only
                    // that one field is passed to SaveUser.
                    if (instance.playerManager.googleaccount.Equals(string.Empty))
                    {
                        instance.playerManager.googleaccount = UM_GameServiceManager.Instance.Player.PlayerId;
                        instance.playerManager.SaveUser(new PlayerManager.UserFields[] { PlayerManager.UserFields.googleaccount });
                    }
                    break;

                case RuntimePlatform.IPhonePlayer:
                    if (instance.playerManager.iosaccount.Equals(string.Empty))
                    {
                        instance.playerManager.iosaccount = UM_GameServiceManager.Instance.Player.PlayerId;
                        instance.playerManager.SaveUser(new PlayerManager.UserFields[] { PlayerManager.UserFields.iosaccount });
                    }
                    break;
            }
        }
        else if (state == UM_ConnectionState.DISCONNECTED)
        {
            FenvotiaUtils.Log("Disconnected Main!");
            isCenterConnected = false;
        }
    }
    #endregion
    
    public void ChangeSound()
    {
        PlayerPrefsX.SetBool("SOUND_ACTIVE", isSoundOn);
        PlayerPrefsX.SetBool("MUSIC_ACTIVE", isMusicOn);
    }

    /// <summary>
    /// Float Range can return either end of 0 to 100. So a percentage of 100 always succeeds, 25
    /// succeeds about a quarter of the time, and a negative value never does.
    /// </summary>
    public bool Lotery(float percentage)
    {
        bool isSuccess = false;
        float random = UnityEngine.Random.Range(0f, 100f);
        if (random <= percentage)
        {
            isSuccess = true;
        }
        return isSuccess;
    }

    public string GetMd5Hash(MD5 md5Hash, string input)
    {
        
        // Convert the input string to a byte array and compute the hash. 
        byte[] data = md5Hash.ComputeHash(Encoding.UTF8.GetBytes(input));

        // Create a new Stringbuilder to collect the bytes 
        // and create a string.
        StringBuilder sBuilder = new StringBuilder();

        // Loop through each byte of the hashed data  
        // and format each one as a hexadecimal string. 
        for (int i = 0; i < data.Length; i++)
        {
            // x2 writes two lowercase hex digits per byte, so 0x0A becomes 0a and an MD5 hash
            // always yields 32 characters.
            sBuilder.Append(data[i].ToString("x2"));
        }

        // Return the hexadecimal string. 
        return sBuilder.ToString();
    }

    /// <summary>
    /// Toggles Time.timeScale between 1 and 0. Scaled deltaTime then drops to 0 as well, which
    /// stalls the request timeouts and the version clock that accumulate it.
    /// </summary>
    public void DoPause()
    {
        if (isPaused)
        {
            Time.timeScale = 1f;
        }
        else
        {
            Time.timeScale = 0f;
        }
        isPaused = !isPaused;
    }

    public void ActiveLanguage()
    {
        // A saved CURRENT_LANGUAGE always wins; the system language only picks the default used
        // when none has been saved.
        if(Application.systemLanguage == SystemLanguage.Spanish)
        {
            currentLanguage = PlayerPrefs.GetString("CURRENT_LANGUAGE", "es-ES");
        }
        else
        {
            currentLanguage = PlayerPrefs.GetString("CURRENT_LANGUAGE", "en-US");
        }
        LanguageManager.Instance.ChangeLanguage(currentLanguage);
    }

    public void UpdateGameStepInfo()
    {
        PlayerPrefs.SetInt("FTUE_STEP", ftueStep);
    }
}
