/*
 * Drives the settings panel. Setup redraws the music, sound, Facebook, game-service and language
 * buttons from GameManager state and shows the application version. Each handler flips a setting
 * or requests a change, then redraws its button. Login and game-service results that arrive later
 * are picked up through events attached while the panel is enabled. The language switch toggles
 * between two locales, saves the choice in PlayerPrefs and broadcasts a language-change event.
 */
using UnityEngine;
using SmartLocalization;
using SA.Common.Pattern;

public class PanelSettings : PanelTransitions
{
    public UISprite buttonMusic;
    public UILabel labMusic;
    public UISprite buttonSFX;
    public UILabel labSFX;
    public UISprite buttonFacebook;
    public UILabel labFacebook;
    public UISprite buttonCenter;
    public UILabel labCenter;
    public UILabel labLanguage;
    public UILabel labVersion;
    public PanelCredits panelCredits;

    #region Inicialization    
    public void Setup()
    {
        SetAudio();
        SetLabelFacebook();
        SetLabelConnection();
        SetLabelLanguage();
        labVersion.text = "v"+Application.version;
        AndroidBack.instance.currentAction = OnClose;
    }
    public void OnClose()
    {
        Hide();
    }
    /// <summary>
    /// Called when the game-service connection state changes. It logs the state and redraws the
    /// button from isCenterConnected rather than from the received state.
    /// </summary>
    void ActionConnectionResultReceived(UM_ConnectionState state)
    {
        FenvotiaUtils.Log("SETTINGS: " + state.ToString());
        SetLabelConnection();
    }
    
    void SetLabelFacebook()
    {
        if (GameManager.Instance.facebookDirector.isLoggedIn)
        {
            buttonFacebook.spriteName = "Spr_ButtonGreenSmall";
            labFacebook.text = LanguageManager.Instance.GetTextValue("OpcionesFacebookOn");
        }
        else
        {
            labFacebook.text = LanguageManager.Instance.GetTextValue("OpcionesFacebookOff");
            buttonFacebook.spriteName = "Spr_ButtonGreySmall";
        }
    }
    void SetLabelConnection()
    {
        if (GameManager.Instance.isCenterConnected)
        {
            buttonCenter.spriteName = "Spr_ButtonGreenSmall";
            labCenter.text = LanguageManager.Instance.GetTextValue("OpcionesGoogleOn");
        }
        else
        {
            labCenter.text = LanguageManager.Instance.GetTextValue("OpcionesGoogleOff");
            buttonCenter.spriteName = "Spr_ButtonGreySmall";
        }
    }
    /// <summary>
    /// Any language other than "es-ES" shows "English".
    /// </summary>
    void SetLabelLanguage()
    {            
        if (GameManager.Instance.currentLanguage== "es-ES")
        {
            labLanguage.text = "Español";
        }
        else
        {            
            labLanguage.text = "English";
        }
    }
    /// <summary>
    /// Each branch also posts an on/off sound event. So opening the panel through Setup plays these
    /// sounds too, not just toggling.
    /// </summary>
    void SetAudio()
    {
        if (GameManager.instance.isMusicOn)
        {
            buttonMusic.spriteName = "Spr_ButtonGreenSmall";
            labMusic.text = "On";
            AkSoundEngine.PostEvent("UI_Setting_Music_On", gameObject);
        }            
        else
        {
            buttonMusic.spriteName = "Spr_ButtonGreySmall";
            labMusic.text = "Off";
            AkSoundEngine.PostEvent("UI_Setting_Music_Off", gameObject);
        }            

        if (GameManager.instance.isSoundOn)
        {
            buttonSFX.spriteName = "Spr_ButtonGreenSmall";
            labSFX.text = "On";
            AkSoundEngine.PostEvent("UI_Setting_Fx_On", gameObject);
        }
        else
        {
            buttonSFX.spriteName = "Spr_ButtonGreySmall";
            labSFX.text = "Off";
            AkSoundEngine.PostEvent("UI_Setting_Fx_Off", gameObject);
        }
    }
    private void OnEnable()
    {
        EventsManager.OnFacebookConnected += SetLabelFacebook;
        UM_GameServiceManager.OnConnectionStateChnaged += ActionConnectionResultReceived;
    }
    private void OnDisable()
    {
        EventsManager.OnFacebookConnected -= SetLabelFacebook;
        UM_GameServiceManager.OnConnectionStateChnaged -= ActionConnectionResultReceived;
    }
    #endregion

    #region Events   
    public void OnMusic()
    {
        GameManager.instance.isMusicOn = !GameManager.instance.isMusicOn;
        // The flag is flipped before ChangeSound so that ChangeSound reads the new value.
        GameManager.instance.ChangeSound();
        SetAudio();
    }

    public void OnSFX()
    {
        GameManager.instance.isSoundOn = !GameManager.instance.isSoundOn;
        GameManager.instance.ChangeSound();
        SetAudio();
    }

    public void OnFacebook()
    {
        if(GameManager.Instance.facebookDirector.isLoggedIn)
        {
            GameManager.Instance.facebookDirector.Logout();
            // The label is redrawn one second after logout. Invoke refers to the method by its
            // string name, so renaming SetLabelFacebook breaks this call without a compile error.
            Invoke("SetLabelFacebook", 1f);
        }
        else
        {
            // After login, the button is redrawn by the OnFacebookConnected handler attached in
            // OnEnable.
            GameManager.Instance.facebookDirector.Login();
        }
    }
    /// <summary>
    /// Only requests a connect or disconnect. The button changes when the connection-state event
    /// calls ActionConnectionResultReceived.
    /// </summary>
    public void OnGameCenter()
    {
        if (GameManager.Instance.isCenterConnected)
        {   
            Singleton<UM_GameServiceManager>.Instance.Disconnect();
        }
        else
        {         
            Singleton<UM_GameServiceManager>.Instance.Connect();
        }
    }

    public void OnLanguage()
    {
        // Toggles between en-US and es-ES. Any other current value becomes es-ES, because only
        // "en-US" takes the first branch.
        if (GameManager.instance.currentLanguage == "en-US")
        {
            GameManager.Instance.currentLanguage = "es-ES";
        }
        else
        {
            GameManager.Instance.currentLanguage = "en-US";
        }
        // The choice is saved under CURRENT_LANGUAGE before the switch. After ChangeLanguage, the
        // three labels are redrawn so their texts come from the new language, and the broadcast
        // lets other listeners update too.
        PlayerPrefs.SetString("CURRENT_LANGUAGE",GameManager.Instance.currentLanguage);
        LanguageManager.Instance.ChangeLanguage(GameManager.Instance.currentLanguage);
        SetLabelLanguage();
        SetLabelFacebook();
        SetLabelConnection();
        EventsManager.CastChangeLanguage();
    }

    public void OnCredits()
    {
        panelCredits.Setup();
    }
    /// <summary>
    /// The help, privacy and terms handlers each open a fixed web page outside the app.
    /// </summary>
    public void OnHelp()
    {
        Application.OpenURL("https://elmenex.com/contact/");
    }
    public void OnPrivacy()
    {
        Application.OpenURL("https://elmenex.com/product-privacy/");
    }
    public void OnTerms()
    {
        Application.OpenURL("https://elmenex.com/terms-of-service/");
    }
    public void OnParents()
    {
    }
    #endregion

    #region Actions   
    #endregion
}
