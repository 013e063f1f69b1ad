/*
 * Holds one reward: its type, an amount and, for card rewards, the card id. The second constructor
 * always sets the type to Card.
 */
using UnityEngine;
using static Structs;


public class RewardChest : MonoBehaviour
{
	public Structs.RewardType rewardType;
	public int idCard;
	public int amountReward;

	public RewardChest(Structs.RewardType rewardType, int amountReward)
	{
		this.rewardType = rewardType;
		this.amountReward = amountReward;
	}

	public RewardChest(int idCard, int amountReward)
	{
		this.rewardType = Structs.RewardType.Card;
		this.idCard = idCard;
		this.amountReward = amountReward;
	}
}
