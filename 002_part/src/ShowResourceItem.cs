/*
 * A pooled, animated resource item: Generate clones this object under the resource panel in an
 * inactive state for the pool, Setup stores the amount and type, and ApplyAmount adds the amount
 * to the player's coins, gems or experience and refreshes the top bar, or for goals advances the
 * goal chest. DestroyObject removes the instance.
 */
using UnityEngine;
using FenvotiaPool;
using DG.Tweening;

public class ShowResourceItem : MonoBehaviour, IPooleableObject
{
    public UISprite spriteAnim;
    public int amountValue;
    Structs.ResourcesAnimated resourceType;

    public IPooleableObject Generate()
    {
        // The clone is parented under the resource panel and disabled until the pool hands it out.
        GameObject item = Instantiate(gameObject, GameManager.instance.menuDirector.panelShowResources.transform);
        item.SetActive(false);
        return item.GetComponent<ShowResourceItem>();
    }

    public void DestroyObject()
    {
        Destroy(gameObject);
    }

    public void Setup(int amountValue, Structs.ResourcesAnimated resourceType)
    {
        this.amountValue = amountValue;
        this.resourceType = resourceType;
    }

    /// <summary>
    /// Setup must run first, because the stored type chooses which player total receives
    /// amountValue.
    /// </summary>
    public void ApplyAmount()
    {
        if(resourceType == Structs.ResourcesAnimated.Coins)
        {
            GameManager.instance.playerManager.pCoins += amountValue;
            GameManager.instance.menuDirector.topInfo.UpdateCoins();
        }
        else if(resourceType == Structs.ResourcesAnimated.Gems)
        {
            GameManager.instance.playerManager.pGems += amountValue;
            GameManager.instance.menuDirector.topInfo.UpdateGems();
        }else if (resourceType == Structs.ResourcesAnimated.Exp)
        {
            GameManager.instance.playerManager.exp += amountValue;
            GameManager.instance.menuDirector.topInfo.UpdateExp();
        }
        else if(resourceType == Structs.ResourcesAnimated.Goals)
        {
            // The goals case ignores amountValue and adds one goal to the match panel's goal
            // chest, then animates its button.
            GameManager.instance.menuDirector.panelMenu.panelScreens.panelMatch.goalChest.AddGoal();
            GameManager.instance.menuDirector.panelMenu.panelScreens.panelMatch.goalChest.TweenButton();
        }
    }
}
