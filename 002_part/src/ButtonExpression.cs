using UnityEngine;

/// <summary>
/// One emote of the in-match panel: a tap shows it over the local player and sends it to the
/// rival.
/// </summary>
public class ButtonExpression : MonoBehaviour
{
	public int idExpression;
	public UISprite icon;

	public void Setup()
	{
		icon.spriteName = "Spr_P1Dialog" + idExpression.ToString("D2");
	}

	void OnClick()
	{
		GameManager.instance.gameDirector.panelGame.ShowExpression(true, idExpression);
		GameManager.instance.networkDirector.DoSendExpression(idExpression);
	}
}
