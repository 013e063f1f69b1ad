/*
 * Plays a reward burst in which coin, gem, experience or goal sprites spring from a start point
 * and fly to the matching counter icon. Start builds a pool of 200 items for each kind from an
 * inactive copy of its prefab. ShowResources runs a coroutine that shows a floating "+amount"
 * label and splits the amount over a number of pooled items set by listResourcesType[idType]. Each
 * item tweens to a random point near the start and on to its target, then returns to its pool and
 * plays a sound.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using static Structs;

public class PanelShowResources : MonoBehaviour
{
	#region PublicParams

	/// <summary>
	/// Indexed by the idType passed to ShowResources; each entry sets how many items an amount is
	/// split into and how far they scatter.
	/// </summary>
	public List<ResourceAnimation> listResourcesType;

	public ShowResourceItem coinsAnimationPrefab;
	public ShowResourceItem gemsAnimationPrefab;
	public ShowResourceItem expAnimationPrefab;
	public ShowResourceItem goalAnimationPrefab;

	public FenvotiaPool.Pool<ShowResourceItem> coinsPool;
	public FenvotiaPool.Pool<ShowResourceItem> gemsPool;
	public FenvotiaPool.Pool<ShowResourceItem> expPool;
	public FenvotiaPool.Pool<ShowResourceItem> goalsPool;

	public UILabel labText;

	public float timeToMidPosition;
	public Ease easeMidPosition;

	public float timeToEndPosition;
	public float delayToEndPosition;
	public Ease easeEndPosition;

	public float timeBetweenResources;
	public float timeAlphaResources;

	#endregion

	#region UnityMethods

	// Use this for initialization
	void Start ()
	{
		CreateDictRes(coinsAnimationPrefab, 200, ref coinsPool);
		CreateDictRes(gemsAnimationPrefab, 200, ref gemsPool);
		CreateDictRes(expAnimationPrefab, 200, ref expPool);
		CreateDictRes(goalAnimationPrefab, 200, ref goalsPool);

		labText.alpha = 0.0f;
    }
    #endregion

    /// <summary>
    /// The template is instantiated under this panel and disabled so that pool copies start hidden.
    /// The pool is passed by ref because a new Pool replaces the field.
    /// </summary>
    void CreateDictRes(ShowResourceItem res, int size, ref FenvotiaPool.Pool<ShowResourceItem> pool)
	{
		ShowResourceItem resource = Instantiate(res, transform).GetComponent<ShowResourceItem>();
		resource.gameObject.SetActive(false);
		pool = new FenvotiaPool.Pool<ShowResourceItem>(resource);
		pool.SetSize(size);
	}

	public void ShowResources(int idType, Structs.ResourcesAnimated typeResource, int realAmount, Vector2 posInit)
	{
		StartCoroutine(_ShowResources(idType, typeResource, realAmount, posInit));
	}

	IEnumerator _ShowResources(int idType, Structs.ResourcesAnimated typeResource, int realAmount, Vector2 posInit)
	{
		yield return null;

		if (typeResource == Structs.ResourcesAnimated.Coins)
		{
			// Coins and gems are taken off the stored balance up front, and each item later calls
			// ApplyAmount with its share as it lands. Experience and goals are not changed here.
			GameManager.instance.playerManager.pCoins -= realAmount;
			labText.color = Color.yellow;
		}
		else if (typeResource == Structs.ResourcesAnimated.Gems)
		{
			GameManager.instance.playerManager.pGems -= realAmount;
			labText.color = Color.magenta;
		}
		else if (typeResource == Structs.ResourcesAnimated.Exp)
		{
			labText.color = Color.cyan;
		}
		else if (typeResource == Structs.ResourcesAnimated.Goals)
		{
			labText.color = Color.white;
		}

		labText.text = "+" + realAmount.ToString();
		labText.transform.position = posInit;
		labText.alpha = 0.0f;

		Sequence seqText = DOTween.Sequence();

		// Label timeline: fade in over 0.4 s, wait 0.5 s, rise 100 local units in 1 s, then fade
		// out in 0.5 s.
		seqText.Append(DOTween.ToAlpha(() => labText.color, x => labText.color = x, 1.0f, 0.4f));

		seqText.Append(labText.transform.DOLocalMoveY(labText.transform.localPosition.y + 100.0f, 1.0f).SetDelay(0.5f));
		seqText.Append(DOTween.ToAlpha(() => labText.color, x => labText.color = x, 0.0f, 0.5f));

		ResourceAnimation resData = listResourcesType[idType];

		// Even split with the remainder on the last item. For example, realAmount 103 over 10
		// items gives nine items of 10, and the item at i == 10 gets 103 - 10*9 = 13.
		int amount = realAmount / resData.amount;
		int totalAmount = resData.amount;

		// For idType 0, an amount below the item count becomes one item per unit: 4 gives four
		// items of 1, and the last-item branch is never reached. Other types keep the full count,
		// so 4 over 10 gives nine items of 0 and a last item of 4.
		if (idType == 0 && realAmount < resData.amount)
		{
			amount = 1;
			totalAmount = realAmount;
			timeBetweenResources += 0.1f;
		}

		bool alternate = false;

		for (int i = 1; i <= totalAmount; i++)
		{
			ShowResourceItem res = null;

			Vector3 finalPos = Vector3.zero;

			if (typeResource == Structs.ResourcesAnimated.Coins)
			{
				res = coinsPool.Take();
				finalPos = GameManager.instance.menuDirector.topInfo.coinIcon.transform.position;
			}
			else if (typeResource == Structs.ResourcesAnimated.Gems)
			{
				res = gemsPool.Take();
				finalPos = GameManager.instance.menuDirector.topInfo.gemIcon.transform.position;
			}
			else if (typeResource == Structs.ResourcesAnimated.Exp)
			{
				res = expPool.Take();
				finalPos = GameManager.instance.menuDirector.topInfo.expIcon.transform.position;
			}
			else if (typeResource == Structs.ResourcesAnimated.Goals)
			{
				res = goalsPool.Take();
				finalPos = GameManager.instance.menuDirector.panelMenu.panelScreens.panelMatch.goalChest.transform.position;
			}

			if (i == resData.amount)
			{
				amount = realAmount - (amount * (resData.amount - 1));
				res.Setup(amount, typeResource);
			}
			else
			{
				res.Setup(amount, typeResource);
			}

			res.transform.position = posInit;

			// The mid point is a random spot within resData.radius of the start, in local space,
			// which gives the burst its scatter.
			Vector2 posMid = res.transform.localPosition + (Vector3)UnityEngine.Random.insideUnitCircle * resData.radius;

			res.gameObject.SetActive(true);
			res.transform.localScale = Vector3.zero;
			res.spriteAnim.alpha = 1.0f;

			Sequence seq = DOTween.Sequence();

			seq.Append(res.transform.DOLocalMove(posMid, timeToMidPosition).SetEase(easeMidPosition));
			seq.Append(res.transform.DOMove(finalPos, timeToEndPosition).SetDelay(delayToEndPosition).SetEase(easeEndPosition));
			// Inserted at time 0, the scale-up from zero runs alongside the first half of the move
			// to the mid point.
			seq.Insert(0.0f, res.transform.DOScale(1.0f, timeToMidPosition / 2.0f));

			seq.OnComplete(() =>
			{
				res.ApplyAmount();

				(typeResource == Structs.ResourcesAnimated.Coins ? coinsPool : typeResource == Structs.ResourcesAnimated.Gems ? gemsPool : typeResource == Structs.ResourcesAnimated.Exp ? expPool : goalsPool).Release(res);
				res.gameObject.SetActive(false);

				if (typeResource == Structs.ResourcesAnimated.Coins)
				{
					AkSoundEngine.PostEvent("UI_Coin_Count", gameObject);
				}
				else if (typeResource == Structs.ResourcesAnimated.Gems)
				{
					AkSoundEngine.PostEvent("UI_Gems_Count", gameObject);
				}
				else
				if (typeResource == Structs.ResourcesAnimated.Exp)
				{
					AkSoundEngine.PostEvent("UI_Exp_Count", gameObject);
				}
				else if (typeResource == Structs.ResourcesAnimated.Goals)
				{
					AkSoundEngine.PostEvent("UI_Goal_Count", gameObject);
				}
			});

			// The shared id lets DOTween address all of these flights together.
			seq.SetId("ShowResources");

			// Every second item waits a frame, so items spawn two per frame and one spawn sound
			// plays per pair.
			if (alternate)
			{
				yield return null;

				if (typeResource == Structs.ResourcesAnimated.Coins)
				{
					AkSoundEngine.PostEvent("UI_Coin_Spawn", gameObject);
				}
				else if (typeResource == Structs.ResourcesAnimated.Gems)
				{
					AkSoundEngine.PostEvent("UI_Gems_Spawn", gameObject);
				}
				else
				if (typeResource == Structs.ResourcesAnimated.Exp)
				{
					AkSoundEngine.PostEvent("UI_Exp_Spawn", gameObject);
				}
				else if (typeResource == Structs.ResourcesAnimated.Goals)
				{
					AkSoundEngine.PostEvent("UI_Goal_Spawn", gameObject);
				}
			}

			alternate = !alternate;
		}
	}

	#region ClassInside

	/// <summary>
	/// Serializable so the list entries can be edited in the inspector.
	/// </summary>
	[System.Serializable]
	public class ResourceAnimation
	{
		public string name;
		public int amount;
		public int radius;
	}

	#endregion
}
