/*
 * Fills one leaderboard row with position, crest, name, cups and flag, and highlights the local
 * player's row.
 */
using UnityEngine;

public class RankItem : MonoBehaviour
{
	public UISprite background;
    public UISprite backgroundCups;
    public UILabel labPosition;
	public UITexture imageFB;
	public UISprite flag;
	public Crest crest;
	public UILabel labName;
	public UILabel labCups;

	public void Setup(int position, int idplayer, int idColor, int idPatter, int idDetail, string nickname, int cups, string idFB, int idflag)
	{
		if (idplayer == GameManager.instance.playerManager.idplayers)
		{
			background.spriteName = "RankingYou";
            backgroundCups.spriteName = "CupBgYou";
		}
		else
		{
            backgroundCups.spriteName = "CupBg";

            // Other rows alternate by parity: even positions use Ranking1 and odd ones Ranking2.
            if (position%2 == 0)
			{
				background.spriteName = "Ranking1";
			}
			else
			{
				background.spriteName = "Ranking2";
			}
		}

		labPosition.text = position.ToString();

		crest.Setup(idColor, idPatter, idDetail);

		labName.text = nickname;
		labCups.text = cups.ToString();

		// The sprite name is built from the number, so 7 gives "flag (7)".
		flag.spriteName = "flag (" + idflag + ")";
	}
}
