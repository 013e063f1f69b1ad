/*
 * Shows a chest that fills with goals and opens at ten. goalschestavailable counts chests the
 * player may fill. While it is zero, DoUpdate counts down to goalsChestDateTime, and when the wait
 * is over it adds one chest and saves. SetDesign picks one of three looks: open (a chest is
 * available and there are at least ten goals), progress pips (a chest is available but there are
 * fewer goals), or the timer (no chest is available). OnClick uses up ten goals and one chest,
 * starts a twelve-hour wait, reloads through Setup and opens the chest panel.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using static Structs;

public class GoalChest : MonoBehaviour
{
    public UIWidget widget;
    public UISprite background;
    public UILabel labOpen;
    public List<GameObject> listGoals;
    public GameObject goalsElements;
    public UILabel labGoals;
    public GameObject timeContainer;
    public UILabel labTimeChest;
    /// <summary>
    /// The goal count on screen. Setup loads it from goalschestcurrent, and AddGoal raises only
    /// this copy.
    /// </summary>
    public int goalsShowed;

    public Vector3 posInit;
    public FXBarFull fxBarFull;
    #region Vars

    /// <summary>
    /// Starts true so DoUpdate does nothing before Setup, which sets it to false.
    /// </summary>
    bool isToOpen = true;

    #endregion

    #region Main Methods

    /// <summary>
    /// Set by SetDesign. OnEnable reads it, so the bar effect resumes in whatever state the last
    /// SetDesign left it.
    /// </summary>
    bool canOpen;

    Tweener twScaleRes;

    private void OnEnable() 
    {
        EventsManager.OnUpdate += DoUpdate;

        posInit = transform.position;

        if (canOpen)
        {
            fxBarFull.Play();
        }
        else
        {
            fxBarFull.Stop();
        }
    }
    private void OnDisable()
    {
        EventsManager.OnUpdate -= DoUpdate;
    }

    private void DoUpdate()
    {
        // The timer is checked only while no chest is available. Once one is, the timer is not
        // read.
        if (GameManager.instance.playerManager.goalschestavailable == 0 && !isToOpen)
        {
            System.TimeSpan difDate = GameManager.instance.playerManager.goalsChestDateTime - 
                                      GameManager.instance.gameVersionManager.currentTime;

            isToOpen = difDate.Ticks <= 0;

            if (isToOpen)
            {                
                // When the wait ends, exactly one chest is added and saved at once, and the first
                // check in this method then stops further additions.
                GameManager.instance.playerManager.goalschestavailable += 1;
                GameManager.instance.playerManager.SaveUser(PlayerManager.UserFields.goalschestavailable);

                SetDesign();
            }
            else
            {
                labTimeChest.text = FenvotiaUtils.FormatTime(difDate);
            }
        }
    }

    private void SetDesign()
    {
        if (GameManager.instance.playerManager.goalschestavailable > 0)
        {
            timeContainer.SetActive(false);

            // Values above ten also open the chest, for example 13 goals shows the open design.
            if (goalsShowed >= 10)
            {
                labOpen.gameObject.SetActive(true);
                background.spriteName = "Spr_BaseOpenChest";
                goalsElements.SetActive(false);
                canOpen = true;
                fxBarFull.Play();
            }
            else
            {
                labOpen.gameObject.SetActive(false);
                background.spriteName = "Spr_BaseChestGrey";
                goalsElements.SetActive(true);
                labGoals.text = goalsShowed + "/10";
                // Turns on one pip per goal. With goalsShowed 4, pips 0 to 3 are shown and 4 to 9
                // are hidden. listGoals needs at least ten entries.
                for (int i = 1; i <= 10; i++)
                {
                    listGoals[i - 1].SetActive(goalsShowed >= i);
                }
                canOpen = false;
                fxBarFull.Stop();
            }
        }
        else
        {
            goalsElements.SetActive(false);
            labOpen.gameObject.SetActive(false);
            background.spriteName = "Spr_BaseChestGrey";
            timeContainer.SetActive(true);
            canOpen = false;
            fxBarFull.Stop();
        }
        
    }

    public void Setup()
    {
        goalsShowed = GameManager.instance.playerManager.goalschestcurrent;

        SetDesign();

        // This is cleared after SetDesign, so DoUpdate checks the timer on later ticks whenever no
        // chest is available.
        isToOpen = false;
    }
    public void AddGoal()
    {
        goalsShowed += 1;
        SetDesign();
    }

    #endregion

    #region Events

    public void OnClick()
    {
        if (canOpen)
        {
            GameManager.instance.playerManager.goalsChestDateTime = GameManager.instance.gameVersionManager.currentTime.AddHours(12);
            // The unlock date is saved in string form "yyyy-MM-dd HH:mm:ss" as goalschesttime.
            GameManager.instance.playerManager.goalschesttime = GameManager.instance.playerManager.goalsChestDateTime.ToString("yyyy-MM-dd HH:mm:ss");

            isToOpen = false;

            // Any goals beyond ten carry over: 13 leaves 3 toward the next chest.
            GameManager.instance.playerManager.goalschestcurrent -= 10;
            GameManager.instance.playerManager.goalschestavailable--;
            GameManager.instance.playerManager.SaveUser
            (
                PlayerManager.UserFields.goalschesttime,
                PlayerManager.UserFields.goalschestcurrent,
                PlayerManager.UserFields.goalschestavailable
            );
            // Setup reloads goalsShowed from the reduced count. If another chest is still
            // available, the progress pips show instead of the timer.
            Setup();

            GameManager.instance.menuDirector.panelMenu.panelOpenChest.ShowChest
            (
                ChestType.Goals, GameManager.instance.playerManager.pStadium
            );
        }
    }

    public void TweenButton()
    {
        // Resetting the scale and killing the previous punch keeps quick repeated taps from
        // leaving the button at a drifted size.
        transform.localScale = Vector3.one;

        if (twScaleRes != null)
        {
            twScaleRes.Kill();
        }
        twScaleRes = transform.DOPunchScale(Vector3.one * 0.1f, 0.1f);
    }

    #endregion
}
