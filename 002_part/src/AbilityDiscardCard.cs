/*
 * With amount 1, shows a discard of a card from the UI hand, textured with that card's picture.
 * When it is the local player's turn, it only textures the material with the idCard stored by the
 * last pick, 0 before any pick, and plays the character particles. Otherwise it picks a random
 * hand slot, reads that slot's card id and runs WaitToShow. WaitToShow places a GUI effect on the
 * slot after 0.1 s, plays the character particles 0.5 s later and, after another 0.2 s, forces the
 * slot's card to change.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AbilityDiscardCard : AbilityBase
{
    public FX_TYPE particlesCharacter;
    public Material materialCard;
    public List<Texture2D> listCards;
    public FX_TYPE particlesGUI;

    [HideInInspector]
    public FXSettings fxGUI;
    
    private int orderCard;
    private int idCard;
    
    private CardDeck discardedCard;

    public AbilityDiscardCard()
    {
    }

    protected override void SubscribeEvents()
    {
        base.SubscribeEvents();
    }

    protected override void UnsubscribeEvents()
    {
        base.UnsubscribeEvents();
    }

    public override void FinishAbility()
    {
        base.FinishAbility();
    }

    protected override void DoAction(CapController cap)
    {
        base.DoAction(cap);

        if(amount == 1)
        {      
            if (GameManager.instance.gameDirector.isMyTurn)
            {
                // listCards is indexed by card id, so it needs a texture for every id that can
                // reach it.
                materialCard.SetTexture("_MainTex", listCards[idCard]);
                GameManager.instance.fxManager.PlayOneShot(particlesCharacter, new Vector3(transform.position.x, transform.position.y, -10f));
            }
            else
            {
                // The integer overload of Random.Range excludes its upper bound, so the slot is 0
                // to 3.
                orderCard = Random.Range(0, 4);
                idCard = GameManager.instance.gameDirector.panelGame.uiCardGameManager.listCards[orderCard].cardStat.idCard;
                materialCard.SetTexture("_MainTex", listCards[idCard]);
                StartCoroutine(WaitToShow(orderCard));
            }
        }        
    }

    IEnumerator WaitToShow(int orderCard)
    {
        yield return new WaitForSeconds(0.1f);
        fxGUI = GameManager.instance.fxManager.Play(particlesGUI, transform.position);
        fxGUI.transform.SetParent(GameManager.instance.gameDirector.panelGame.uiCardGameManager.transform);
        fxGUI.transform.localScale = Vector3.one;
        // The effect is parented to the card UI and moved onto the chosen slot's position, so it
        // appears over that card.
        fxGUI.transform.position = GameManager.instance.gameDirector.panelGame.uiCardGameManager.listCards[orderCard].transform.position;

        yield return new WaitForSeconds(0.5f);        
        GameManager.instance.fxManager.PlayOneShot(particlesCharacter, new Vector3(transform.position.x, transform.position.y, -10f));

        yield return new WaitForSeconds(0.2f);
        if (amount == 1)
        {
            GameManager.instance.gameDirector.panelGame.uiCardGameManager.ForceChangeCard(orderCard, false);
        }
        else
        {
            discardedCard = GameManager.instance.gameDirector.panelGame.uiCardGameManager.ForceChangeCard(orderCard, true);            
        }
    }

    private void ReleaseCard()
    {
        GameManager.instance.gameDirector.panelGame.uiCardGameManager.ReleaseCard(discardedCard);
    }
}
