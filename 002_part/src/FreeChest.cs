/*
 * Shows a free chest that unlocks once the current time reaches the player's freeChestDateTime.
 * Setup decides whether the chest is open, and SetDesign swaps the sprites and starts or stops the
 * bar effect to match. While the chest is locked, DoUpdate runs on every EventsManager.OnUpdate
 * tick, writes the countdown and switches to the open design when time runs out. Clicking an open
 * chest sets the next unlock four hours ahead, saves it and opens the chest panel.
 */
using UnityEngine;
using DG.Tweening;
using static Structs;

public class FreeChest : MonoBehaviour
{
    public UIWidget widget;
    public UISprite background;
    public UISprite chest1;
    public UISprite chest2;
    public GameObject timeElements;
    public UILabel labTimeChest;
    public UILabel labOpen;
    public FXBarFull fxBarFull;

    #region Vars

    /// <summary>
    /// Starts as true, so DoUpdate does nothing until Setup or OnClick decides the real state.
    /// </summary>
    private bool isToOpen = true;

    #endregion

    #region Main Methods

    public void Setup()
    {
        // Uses >=, so a chest whose unlock time equals the current time counts as open, the same
        // as the Ticks <= 0 check in DoUpdate.
        isToOpen = GameManager.instance.gameVersionManager.currentTime >= GameManager.instance.playerManager.freeChestDateTime;

        SetDesign();
    }
    private void SetDesign()
    {
        labOpen.gameObject.SetActive(isToOpen);
        timeElements.SetActive(!isToOpen);

        if (isToOpen)
        {
            background.spriteName = "Spr_BaseOpenChest";
            chest1.spriteName = "FreeChest1On";
            chest2.spriteName = "FreeChest2On";
            fxBarFull.Play();
        }
        else
        {
            background.spriteName = "Spr_BaseChestGrey";
            chest1.spriteName = "FreeChest1OFF";
            chest2.spriteName = "FreeChest2OFF";
            fxBarFull.Stop();
        }

    }
    private void OnEnable()
    {
        // Subscribing in OnEnable and removing in OnDisable keeps the countdown running only while
        // the chest is shown.
        EventsManager.OnUpdate += DoUpdate;

    }
    private void OnDisable()
    {
        EventsManager.OnUpdate -= DoUpdate;

    }
    private void DoUpdate()
    {
        if (!isToOpen)
        {
            System.TimeSpan difDate = GameManager.instance.playerManager.freeChestDateTime - GameManager.instance.gameVersionManager.currentTime;

            // Once this turns true, later ticks skip all work until a click locks the chest again.
            isToOpen = difDate.Ticks <= 0;

            if (isToOpen)
            {
                SetDesign();
            }
            else
            {
                labTimeChest.text = FenvotiaUtils.FormatTime(difDate);
            }
        }
    }

    #endregion

    #region Events

    private void OnClick()
    {
        if (isToOpen)
        {
            // The next unlock is four hours after the current game time, for example 10:00 becomes
            // 14:00.
            GameManager.instance.playerManager.freeChestDateTime = GameManager.instance.gameVersionManager.currentTime.AddHours(4);
            // The date is also kept as a "yyyy-MM-dd HH:mm:ss" string, and that string field is
            // the one passed to SaveUser.
            GameManager.instance.playerManager.freechesttime = GameManager.instance.playerManager.freeChestDateTime.ToString("yyyy-MM-dd HH:mm:ss");
            GameManager.instance.playerManager.SaveUser(PlayerManager.UserFields.freechesttime);

            // Clearing isToOpen before SetDesign shows the locked design and lets DoUpdate begin
            // the countdown on the next tick.
            isToOpen = false;
            SetDesign();

            GameManager.instance.menuDirector.panelMenu.panelOpenChest.ShowChest(ChestType.Free, GameManager.instance.playerManager.pStadium);
        }
    }

    #endregion
}
