using DG.Tweening;
using UnityEngine;

/// <summary>
/// The chest model shown in PanelInfoChest (a prefab by chest type): it pops in on Show and is
/// destroyed when the panel shows another chest.
/// </summary>
public class ChestInfo : MonoBehaviour
{
	public void Show(){
		gameObject.SetActive(true);
		transform.localScale = Vector3.zero;
		transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack);
	}

	public void DoDestroy(){
		Destroy(gameObject);
	}
}
