using DG.Tweening;
using UnityEngine;

/// <summary>
/// A reward card of PanelOpenChest: a card, or coins or gems, with its amount shown once the card
/// has been revealed. The revealed card (hasBack) turns over from its back.
/// </summary>
public class CardChest : MonoBehaviour
{
	public UIWidget widget;
	public UISprite spriteCard;
	public UISprite backCard;
	public GameObject back;
	public UILabel labAmount;

	public void Setup(RewardChest reward, bool hasBack){
		if (reward.rewardType == Structs.RewardType.Card){
			spriteCard.spriteName = "Card" + reward.idCard;
			backCard.spriteName = "Spr_Card" + GameManager.instance.gameInfoManager.listCards[reward.idCard].cardRarity;
		}else if (reward.rewardType == Structs.RewardType.Coins){
			spriteCard.spriteName = "Spr_Coin";
		}else{
			spriteCard.spriteName = "Spr_Gem";
		}
		back.SetActive(hasBack);
		labAmount.text = "x" + reward.amountReward;
		labAmount.gameObject.SetActive(false);
	}

	public void ShowAmount(){
		back.SetActive(false);
		labAmount.gameObject.SetActive(true);
		labAmount.transform.DOPunchScale(Vector3.one * 0.3f, 0.2f, 0).SetId("TweenCards");
	}

	/// <summary>
	/// Fades the card out when the next one comes.
	/// </summary>
	public void Hide(){
		TweenAlpha.Begin(widget.gameObject, 0.2f, 0, 0);
	}
}
