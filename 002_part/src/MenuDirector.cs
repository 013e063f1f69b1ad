/*
 * Sets up the main menu scene. It applies the saved language in Awake, before Start runs, then
 * registers with GameManager. If networking was never set up, it sends the player to the splash
 * scene; otherwise it fits the UI to the screen and shows the menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuDirector : MonoBehaviour
{
    public UIRoot rootMenu;
    public UICamera cameraUI;
    public PanelMenu panelMenu;
    public PanelFade panelFade;
    public PanelInfoText panelInfoText;
    public PanelShowResources panelShowResources;
    public TopInfo topInfo;
    public TextTypes textTypes;

    public Structs.ChestType chestTypeTest;

    void Awake()
    {
        GameManager.instance.ActiveLanguage();
    }

    void Start()
    {
        GameManager.instance.menuDirector = this;

        if (GameManager.instance.networkDirector == null)
        {
            //change to Splash
            SceneManager.LoadScene("0-SplashScreen");
            return;
        }

        // Screens taller than the normal ratio fit width and the others fit height, so exactly one
        // of the two flags is on.
        rootMenu.fitWidth = !GameManager.instance.isNormalRatio;
        rootMenu.fitHeight = GameManager.instance.isNormalRatio;

        panelMenu.Hide(true, 0f);

        // When forceGoToMatch is set the menu panel stays hidden, but the menu music is posted
        // either way.
        if(GameManager.instance.networkDirector && !GameManager.instance.networkDirector.forceGoToMatch)
        {
            topInfo.ChangeStats();

            panelMenu.Setup();

            panelFade.ForceFinishFade(0.5f);
            panelMenu.Show(0f);
        }

        AkSoundEngine.PostEvent("UI_Intro_MusicMenu", gameObject);
    }
}
