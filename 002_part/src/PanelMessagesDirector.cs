/*
 * Shows modal message panels over the current scene's UI. At Start it registers itself with
 * GameManager. Each Show call first picks the UI camera of the active scene, then creates a new
 * panel from the prefab as a child of that camera and passes it the texts and click callbacks.
 */
using DG.Tweening;
using SmartLocalization;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PanelMessagesDirector : MonoBehaviour
{
    public PanelMessages panelMessagesPrefab;
    private PanelMessages panelMessages;
    private UICamera currentCamera;

    void Start() {
        GameManager.instance.panelMessagesDirector = this;
    }

    /// <summary>
    /// Scene names must match exactly; in any other scene currentCamera keeps whatever an earlier
    /// call set.
    /// </summary>
    private void CheckCamera() {
        if(SceneManager.GetActiveScene().name.Equals("1-Menu"))
        {
            currentCamera = GameManager.instance.menuDirector.cameraUI;
        } else if (SceneManager.GetActiveScene().name.Equals("0-SplashScreen"))
        {
            currentCamera = GameManager.instance.splashDirector.cameraUI;
        }
        else if (SceneManager.GetActiveScene().name.Equals("2-Tutorial"))
        {
            currentCamera = GameManager.instance.tutorialGameDirector.cameraUI;
        }
    }

    public void ShowMessage1Button(string title, string message, string button, System.Action onclick = null) {
        CheckCamera();
        // Each call creates a separate panel, and the field keeps only the most recent one.
        panelMessages = Instantiate(panelMessagesPrefab, currentCamera.transform);

        panelMessages.ShowMessage1Button(title,message,button,onclick);
    }

    public void ShowMessage2Button(string title, string message, string button1, string button2, System.Action onclick1, System.Action onclick2)
    {
        CheckCamera();
        panelMessages = Instantiate(panelMessagesPrefab, currentCamera.transform);

        panelMessages.ShowMessage2Button(title, message, button1, button2, onclick1, onclick2);
    }
}
