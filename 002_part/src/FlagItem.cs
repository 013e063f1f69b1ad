/*
 * A selectable flag. Setup stores the id, shows the sprite flag (id), names the object with a
 * three-digit id such as Flag007 and hides the marker; a click passes the id to the nickname
 * panel.
 */
using UnityEngine;

public class FlagItem : MonoBehaviour {
    public int idflag;
    public UISprite flag;
    public UISprite selected;

    public void Setup(int idflag) {
        this.idflag = idflag;
        selected.gameObject.SetActive(false);
        flag.spriteName = "flag (" + idflag + ")";
        name = "Flag" + idflag.ToString("D3");
    }

    public void SelectFlag(bool select) {
        selected.gameObject.SetActive(select);
    }

    private void OnClick() {
        GameManager.instance.menuDirector.panelMenu.panelScreens.panelMatch.panelProfile.panelNick.SelectFlag(idflag);
    }
}
