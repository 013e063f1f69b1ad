/*
 * Downloads server configuration for this app version into its own fields: service addresses,
 * asset-bundle version numbers, a maintenance flag and the server time. After that it advances the
 * server time locally each frame. LoadGameVersion sends Application.version, and the reply decides
 * among three outcomes: play continues, a maintenance notice with a reconnect button appears, or
 * the player is sent to the platform's store page and the app quits. urlWS filled here is the base
 * address GameInfoManager.LoadGameInfo requests from.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using SmartLocalization;

[Serializable]
public class GameVersionManager : MonoBehaviour
{
    public int idVersion;
    public string versionName;
    public string version;
    public int versionData;
    public int versionBundle;
    public string urlWS;
    public string urlPhoton;
    public int portPhoton;
    public string apiPurchaseURL;
    public bool apiPurchaseActive;
    public int versionBundleBigCards;
    public int versionBundleCharacters;
    public int versionBundleChestInfo;
    public int versionBundleChestOpen;
    public int versionBundleChestSlots;
    public int versionBundleChestTexture;
    public int versionBundleOtherTextures;
    public int versionBundleSpellUI;
    public int versionBundleStadiums;
    public bool inMaintenance;
    public string currentTimeString;
    [SerializeField]
    public DateTime currentTime;
    public bool IsVersionLoaded;
    
    /// <summary>
    /// currentTimeString is parsed with the current culture; a string that DateTime.Parse rejects
    /// throws, and the catch in LoadGameVersion turns that into a disconnect.
    /// </summary>
    private void LoadVersion(string json)
    {
        JsonUtility.FromJsonOverwrite(json, this);
        currentTime = DateTime.Parse(currentTimeString);
    }

    void Start()
    {
        GameManager.instance.gameVersionManager = this;
        IsVersionLoaded = false;
    }

    #region EVENTS MANAGER
    void OnEnable()
    {
        EventsManager.OnUpdate += DoUpdate;
    }
    void OnDisable()
    {
        EventsManager.OnUpdate -= DoUpdate;
    }
    /// <summary>
    /// Moves currentTime forward by each frame's scaled deltaTime, so the local copy stands still
    /// while DoPause holds timeScale at 0.
    /// </summary>
    void DoUpdate()
    {
        if (IsVersionLoaded)
        {
            currentTime = currentTime.AddSeconds(Time.deltaTime);
        }
    }
    #endregion

    //INFO GAME
    public IEnumerator LoadGameVersion()
    {
        WWWForm form = new WWWForm();
        form.AddField("version", Application.version);
        // Uses the same 5-second polling timeout as GameInfoManager.LoadGameInfo.
        WWW post = new WWW("https://game-api.example/gameInfoURL.php", form);
        
        float timePost = 0;
        bool isTimeout = false;
        while (!post.isDone)
        {
            if (post.error != null)
                break;

            timePost += Time.deltaTime;
            if (timePost >= 5f)
            {
                isTimeout = true;
                break;
            }
            yield return null;
        }
        if (isTimeout || post.error != null)
        {
            FenvotiaUtils.Log("ERROR VERSION: " + post.error);
            GameManager.instance.networkDirector.CheckConnectionAndReconnect();
        }
        else
        {
            FenvotiaUtils.Log(post.text);
            try
            {
                
                LoadVersion(post.text);
                // A positive idVersion continues; zero or below shows the update prompt. If the
                // JSON lacks idVersion, the value already in the field decides.
                if (idVersion > 0)
                {
                    if (inMaintenance)
                    {
                        GameManager.instance.panelMessagesDirector.ShowMessage1Button(
                            LanguageManager.Instance.GetTextValue("VersionMaintenance"),
                            LanguageManager.Instance.GetTextValue("VersionMaintenanceMsg"),
                            LanguageManager.Instance.GetTextValue("ButtonOK"),
                            () => {
                                GameManager.instance.networkDirector.Reconnect();
                            });
                    }
                    else
                    {
                        // This is the only branch that sets the flag; the maintenance branch
                        // leaves it false and retries through Reconnect when the button is
                        // pressed.
                        IsVersionLoaded = true;
                    }
                }
                else
                {
                    GameManager.instance.panelMessagesDirector.ShowMessage1Button(
                        LanguageManager.Instance.GetTextValue("VersionTitle"),
                        LanguageManager.Instance.GetTextValue("VersionMsg"),
                        LanguageManager.Instance.GetTextValue("VersionTitle"),
                        () => {
                            // Opens the store page for the current platform and then quits, so the
                            // app does not carry on with this version.
                            if (Application.platform == RuntimePlatform.Android)
                            {
                                Application.OpenURL("market://details?id=" + Application.identifier);
                            }
                            else if (Application.platform == RuntimePlatform.IPhonePlayer)
                            {
                                Application.OpenURL("itms-apps://itunes.apple.com/APP_STORE_ID?mt=8");
                            }
                            else
                            {
                                Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.identifier);
                            }
                            Application.Quit();
                        });
                }
            }
            catch
            {
                // Parse errors, including a rejected time string, end up here as a disconnect.
                GameManager.instance.networkDirector.OnDisconnectedFromPhoton();
            }
        }
    }
}
