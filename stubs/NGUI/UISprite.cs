// Stand-in for the NGUI library: UISprite, a widget showing an atlas sprite by name.
public class UISprite : UIWidget
{
    public string spriteName = "";
    public float fillAmount = 1f;
}
