/*
 * Drives a card's upgrade progress bar, showing owned cards against the count needed for the next
 * level. Once enough cards are held, the bar shows a full-bar effect, yellow sprites and an
 * animated arrow. At the top level for the card's rarity it shows a blue "/MAX" state instead.
 * Setup computes and draws the state, and OnEnable and OnDisable restart or stop the effect as the
 * bar is shown or hidden.
 */
using UnityEngine;
using static Structs;


public class ProgressCard : MonoBehaviour
{
    public UISprite spriteArrowUp;
	public UIProgressBar progressCard;
	public UILabel labProgressCard;
	public UISprite progressForeground;
	public FXBarFull fxBarFull;
	public int amountCards;
	public int needCards;

	void OnEnable()
	{
		if (amountCards >= needCards)
		{
			fxBarFull.Play();
		}
	}

	void OnDisable()
	{
		if (amountCards >= needCards)
		{
			fxBarFull.Stop();
		}
	}

	public void Setup(CardPlayer cardPlayer, CardUIType cardUIType)
	{
		// Shown only for owned cards outside the Stadium view, but the values below are also
		// filled for Shop cards while the bar stays hidden.
		gameObject.SetActive(cardPlayer.owner && cardUIType != Structs.CardUIType.Stadium); //Para evitar error al pasar de columnas a filas del UITable

		if (cardPlayer.owner || cardUIType == Structs.CardUIType.Shop)
		{
			amountCards = cardPlayer.amountCards;
			needCards = GameManager.instance.playerManager.cardsManager.GetCardsNeedToUpdate(cardPlayer.idCard, cardPlayer.level, GameManager.instance.gameInfoManager.listCards[cardPlayer.idCard].cardRarity);

			// Top levels by rarity are Common 13, Rare 11 and Epic 9; any other rarity or level
			// uses the ratio branch.
			if ((GameManager.instance.gameInfoManager.listCards[cardPlayer.idCard].cardRarity.Equals(CardRarity.Common) && cardPlayer.level == 13) ||
			((GameManager.instance.gameInfoManager.listCards[cardPlayer.idCard].cardRarity.Equals(CardRarity.Rare)) && cardPlayer.level == 11) ||
			((GameManager.instance.gameInfoManager.listCards[cardPlayer.idCard].cardRarity.Equals(CardRarity.Epic)) && cardPlayer.level == 9))
			{
				progressCard.value = 1.0f;
				labProgressCard.text = amountCards + " /MAX";

				progressForeground.spriteName = "Spr_BarBlue";
				spriteArrowUp.spriteName = "Spr_ArrowAzul";
                spriteArrowUp.GetComponent<TweenPosition>().enabled = false;
                spriteArrowUp.transform.localPosition = new Vector3(spriteArrowUp.transform.localPosition.x, 0, 0);
            }
			else
			{
                // For example, 30 cards with 50 needed gives 0.6 and "30 / 50"; at 50 or more the
                // bar turns yellow.
                progressCard.value = (float)amountCards / (float)needCards;

				labProgressCard.text = amountCards + " / " + needCards;

				if (amountCards >= needCards)
				{
					progressForeground.spriteName = "Spr_BarYellow";
                    spriteArrowUp.spriteName = "Spr_ArrowYellow";
                    fxBarFull.Play();
                    spriteArrowUp.transform.localPosition = new Vector3(spriteArrowUp.transform.localPosition.x, 0, 0);
                    spriteArrowUp.GetComponent<TweenPosition>().enabled = true;
                }
				else
				{
					progressForeground.spriteName = "Spr_BarBlue";
                    spriteArrowUp.spriteName = "Spr_ArrowAzul";
                    fxBarFull.Stop();
                    spriteArrowUp.GetComponent<TweenPosition>().enabled = false;
                    spriteArrowUp.transform.localPosition = new Vector3(spriteArrowUp.transform.localPosition.x, 0, 0);
                }
			}
		}
	}

	public void ActiveProgress(bool active)
	{
		gameObject.SetActive(active);
	}

	public void UpdateTextExternaly(int current)
	{
		labProgressCard.text = current + " / " + needCards;
	}

	public void UpdateBarExternaly(float current)
	{
		progressCard.value = current;
	}
}
