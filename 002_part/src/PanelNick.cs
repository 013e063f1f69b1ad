/*
 * Lets the player edit their nickname and flag. Show fills the input and marks the current flag.
 * The Save button appears only when the name is not empty, has been edited away from the default,
 * and a flag is chosen. OnSave writes both values to the player manager and the Photon player,
 * saves them and broadcasts the change. Flag ids start at 1, and id n sits at listFlags[n - 1].
 */
using DG.Tweening;
using SmartLocalization;
using System.Collections.Generic;
using UnityEngine;

public class PanelNick : PanelTransitions
{
    public GameObject buttonClose;
    public GameObject buttonSave;

    public UIInput inputNick;
    public FlagItem flagItemPrefab;
    public UIScrollView scrollFlags;
    public UITable tableFlags;
    public UICenterOnChild centerOnFlag;

    public int idFlagSelected;
    public List<FlagItem> listFlags;

    private bool needChangeName;

    [ContextMenu("Reset")]
    public void ResetFlags()
    {
        foreach (Transform child in tableFlags.transform)
        {
            Destroy(child.gameObject);
        }

        listFlags = new List<FlagItem>();
        for (int i = 1; i <= 197; i++)
        {
            FlagItem temp = Instantiate(flagItemPrefab, tableFlags.transform, false);
            temp.Setup(i);
            listFlags.Add(temp);
        }
        tableFlags.Reposition();
        scrollFlags.ResetPosition();
    }

    /// <summary>
    /// Marks the player's current flag. It centers the scroll on that flag only when the id is 18
    /// or more; for smaller ids it resets the scroll to its start.
    /// </summary>
    public void Setup()
    {
        foreach (var item in listFlags)
        {
            if (GameManager.instance.playerManager.idflag == item.idflag)
            {
                item.SelectFlag(true);

                if (item.idflag >= 18)
                {
                    centerOnFlag.CenterOn(item.transform);
                }
                else
                {
                    scrollFlags.ResetPosition();
                }

                break;
            }
        }

        idFlagSelected = GameManager.instance.playerManager.idflag;
        scrollFlags.centerOnChild = null;

        // The default nickname ("Player", in any case, as PanelMatch tests it) must be edited
        // before Save can appear.
        needChangeName = inputNick.value.ToLower().Equals("player");
    }

    /// <summary>
    /// Fills the input before Setup runs, because Setup reads inputNick.value for the default-name
    /// check.
    /// </summary>
    public override void Show(float delay = 0)
    {
        base.Show(delay);
        buttonClose.SetActive(true);
        buttonSave.SetActive(true);

        inputNick.value = GameManager.instance.playerManager.nickname;
        Setup();
        ActiveButtonSave();

        AndroidBack.instance.currentAction = OnClose;
    }

    void ActiveButtonSave()
    {
        bool active = buttonSave.activeSelf;
        // Example: a first Show with "Player" sets needChangeName, so Save stays hidden until
        // OnNick runs. An idFlagSelected of 0 means no flag is chosen.
        bool value = inputNick.value != string.Empty && !needChangeName && idFlagSelected != 0;
        buttonSave.SetActive(value);
        // Plays the punch only when the button goes from hidden to shown.
        if(value && !active)
        {
            buttonSave.transform.DOPunchScale(Vector3.one * 0.2f, 0.2f, 5);
        }
    }

    /// <summary>
    /// Any edit clears needChangeName, even if the text still reads "player".
    /// </summary>
    public void OnNick()
    {
        needChangeName = false;
        ActiveButtonSave();
    }

    public void OnSave()
    {
        GameManager.instance.playerManager.nickname = inputNick.value;
        GameManager.instance.playerManager.idflag = idFlagSelected;
        PhotonNetwork.player.NickName = inputNick.value;
        GameManager.instance.playerManager.SaveUser(PlayerManager.UserFields.nickname, PlayerManager.UserFields.idflag);
        EventsManager.CastChangePlayerStats();
        Hide();
    }

    /// <summary>
    /// Takes a 1-based id. It unmarks the old flag only when one is chosen (id above 0).
    /// </summary>
    public void SelectFlag(int id)
    {
        if (idFlagSelected > 0)
        {
            listFlags[idFlagSelected - 1].SelectFlag(false);
        }
        idFlagSelected = id;
        listFlags[idFlagSelected - 1].SelectFlag(true);

        ActiveButtonSave();
    }

    public void OnClose()
    {
        Hide();
    }
}
