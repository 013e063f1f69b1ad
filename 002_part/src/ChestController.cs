using System.Collections;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The chest being opened in PanelOpenChest. Each DoNext moves it one step: the first drops it
/// in, the second opens it and the later ones shake it; from the second on, the next reward card
/// comes out of initCard through PanelOpenChest.ShowCard. DoGoOut takes it away.
/// </summary>
public class ChestController : MonoBehaviour
{
	public Transform initCard;

	private PanelOpenChest panelOpenChest;
	private int step;

	public void Setup(PanelOpenChest panelOpenChest){
		this.panelOpenChest = panelOpenChest;
		step = 0;
		// A chest model without its own exit point deals the cards from its centre.
		if (initCard == null){
			initCard = transform;
		}
	}

	public void DoNext(){
		if (step == 0){
			Vector3 pos = transform.localPosition;
			transform.localPosition = pos + Vector3.up * 600f;
			transform.DOLocalMove(pos, 0.4f).SetEase(Ease.InCubic);
		}else{
			transform.DOPunchScale(Vector3.one * 0.15f, 0.3f, 0);
			StartCoroutine(WaitShowCard(step == 1 ? 0.6f : 0.2f));
		}
		step++;
	}

	IEnumerator WaitShowCard(float time){
		yield return new WaitForSeconds(time);
		panelOpenChest.ShowCard();
	}

	public void DoGoOut(){
		transform.DOScale(0f, 0.4f).SetEase(Ease.InBack);
		Destroy(gameObject, 0.5f);
	}
}
