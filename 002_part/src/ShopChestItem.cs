/// <summary>
/// A chest shop entry whose SetDesign sets costAmount from the chests manager, indexed by the chest
/// type in the first content entry and the player's current stadium, then labels the title, arena
/// and cost. The cost icon is shown for coin or gem prices only while the entry is unused and
/// hidden for real-money prices. While enabled it listens for language changes to refresh the arena
/// label.
/// </summary>
public class ShopChestItem : ShopBaseContent
{
    public UILabel labTitle;
    public UILabel labArena;
    public UISprite iconCard;
    public UILabel labCost;
    public UISprite iconCost;

    void OnEnable()
    {
        EventsManager.OnChangeLanguage += ChangeLanguage;
    }

    void OnDisable()
    {
        EventsManager.OnChangeLanguage -= ChangeLanguage;
    }

    void ChangeLanguage()
    {
        // Stadium 0 shows the "Tutorial" text; any other stadium shows the "EstadioNumber" text, a
        // space and the number, for example stadium 4 gives that text followed by " 4".
        if (GameManager.instance.playerManager.pStadium == 0)
        {
            labArena.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Tutorial");
        }else
        {
            labArena.text = SmartLocalization.LanguageManager.Instance.GetTextValue("EstadioNumber") + " " + GameManager.instance.playerManager.pStadium;
        }
    }

	protected override void SetDesign()
	{
        base.SetDesign();

        ShopContent content = listContent[0];

        // The price is looked up by chest type, then by stadium, and overwrites costAmount, so the
        // charge and the chest panel setup in the base class use this value.
        costAmount = GameManager.instance.chestsManager.chests[content.idType].arenas[GameManager.instance.playerManager.pStadium].price_shop;

        labCost.text = costAmount.ToString();
        // This visibility is set again by the cost-type branches below, which also hide the icon
        // for a used entry.
        iconCost.gameObject.SetActive(costType != Structs.ShopCostType.Money);
        // The title key ends in the chest type as two digits, for example type 3 gives "TiendaCaja03".
        labTitle.text = SmartLocalization.LanguageManager.Instance.GetTextValue("TiendaCaja" + content.idType.ToString("D2"));
        if (GameManager.instance.playerManager.pStadium == 0)
        {
            labArena.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Tutorial");
        }else
        {
            labArena.text = SmartLocalization.LanguageManager.Instance.GetTextValue("EstadioNumber") + " " + GameManager.instance.playerManager.pStadium;
        }


        if (costType == Structs.ShopCostType.Coins)
        {
            iconCost.gameObject.SetActive(!used);
            iconCost.spriteName = "Spr_Coin";
            iconCost.MakePixelPerfect();
		}
		else if (costType == Structs.ShopCostType.Gems)
        {
            iconCost.gameObject.SetActive(!used);
            iconCost.spriteName = "Spr_Gem";
            iconCost.MakePixelPerfect();
        }
        else if (costType == Structs.ShopCostType.Money)
        {
            iconCost.gameObject.SetActive(false);
        }
    }
}
