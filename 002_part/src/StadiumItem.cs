/*
 * A stadium row: Setup loads the icon, sets the number, name and cup labels and creates a card
 * item under the table for each card the stadium unlocks; SetDesign highlights the player's
 * current stadium, greys later ones and refreshes those cards; language changes relabel the name
 * and number.
 */
using UnityEngine;
using System.Collections.Generic;

public class StadiumItem : MonoBehaviour
{
	public GameObject backPanel;
	public UITexture iconStadium;
	public UILabel labStadiumNumber;
	public UILabel labName;
	public UILabel labCups;
	public UITable tableCards;
	public CardItem cardItemPrefab;

	/// <summary>
	/// Stays 0 until Setup runs, so the ChangeLanguage call in OnEnable labels stadium 0 if it
	/// fires earlier.
	/// </summary>
	private int idStadium;
	public List<CardItem> listCardsUnlocks;

	void OnEnable()
	{
		EventsManager.OnChangeLanguage += ChangeLanguage;
		// Called right away so the labels match the current language whenever the row is
		// re-enabled.
		ChangeLanguage();
	}

	void OnDisable()
	{
		EventsManager.OnChangeLanguage -= ChangeLanguage;
	}

	void ChangeLanguage()
	{
		    	labName.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Estadio"+idStadium.ToString("D2"));
		                if (idStadium == 0)
		                {
		                    labStadiumNumber.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Tutorial");
		                }else{
		                    labStadiumNumber.text = SmartLocalization.LanguageManager.Instance.GetTextValue("EstadioNumber") + " " + idStadium;
		                }
	}

	public void SetDesign()
	{
		// Example with pStadium 3: only stadium 3 shows the back panel, stadiums 0 to 3 are white
		// and 4 and later are gray.
		backPanel.SetActive(idStadium == GameManager.instance.playerManager.pStadium);

		if(idStadium <= GameManager.instance.playerManager.pStadium)
		{
			iconStadium.color = Color.white;
		}
		else
		{
			iconStadium.color = Color.gray;
		}

		foreach(CardItem card in listCardsUnlocks)
		{
			card.Setup(card.idCard, Structs.CardUIType.Stadium);
		}
	}

	public void Setup(int id)
	{
		idStadium = id;
		iconStadium.mainTexture = AssetBundleDirector.instance.LoadOtherTexture("stadium"+id.ToString("D2")+"_icon");

        if (id == 0)
        {
            labStadiumNumber.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Tutorial");
        }else{
            labStadiumNumber.text = SmartLocalization.LanguageManager.Instance.GetTextValue("EstadioNumber") + " " + id;
        }

        // The list is replaced on each Setup, and only card items created in this call are added.
        listCardsUnlocks = new List<CardItem>();

		// Name, cups and unlock cards are filled only when the game info manager exists.
		if(GameManager.instance.gameInfoManager)
		{
			labName.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Estadio"+id.ToString("D2"));
			// Cups are shown with a plus sign, for example 50 becomes "+50".
			labCups.text = "+"+GameManager.instance.gameInfoManager.listStadiums[id].cups;

			foreach(GameInfoManager.StadiumCard cardStadium in GameManager.instance.gameInfoManager.listStadiums[id].cards)
			{
				CardItem cardItem = Instantiate(cardItemPrefab, tableCards.transform, false);
				cardItem.Setup(cardStadium.idCard, Structs.CardUIType.Stadium);
				listCardsUnlocks.Add(cardItem);
			}
		}
	}
}
