/*
 * Shows one player's name, score, flag, crest, optional photo and a time sprite. Setup fills all
 * of them, and IncScore raises the shown score by one.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIPlayer : MonoBehaviour
{
    public UILabel labPlayerName;
    public UILabel labPlayerScore;
    public UISprite timeSprite;
    public UITexture imageFB;
    public UISprite flag;
    public Crest crest;
    public int score;
    public List<UIWidget> listWidgetToBlack;

    public void Setup(string playerName, int score, int idCrestColor, int idCrestPattern, int idCrestDetail, int idFlag, Texture2D imageFB) {
        this.score = score;
        labPlayerName.text = playerName;
        UpdateScore();
        UpdateTimeSprite(1);
        // Builds the sprite name from the flag ID; for example, ID 5 gives "flag (5)".
        flag.spriteName = "flag (" + idFlag + ")";
        // The photo widget is hidden when no texture is given.
        this.imageFB.gameObject.SetActive(imageFB != null);
        if (imageFB != null) {
            this.imageFB.mainTexture = imageFB;
        }
        crest.Setup(idCrestColor, idCrestPattern, idCrestDetail);
    }

    public void IncScore() {
        score+=1;
        UpdateScore();
    }

    public void UpdateScore() {
        labPlayerScore.text = score.ToString();
    }

    /// <summary>
    /// The fill is inverted: 1 empties the sprite and 0 fills it, so Setup starts it empty.
    /// </summary>
    public void UpdateTimeSprite(float timeSprite) {
        this.timeSprite.fillAmount = 1f - timeSprite;
    }

    public void SetWidgetColors(Color color) {
        foreach (var item in listWidgetToBlack)
        {
            item.color = color;
        }
    }
}
