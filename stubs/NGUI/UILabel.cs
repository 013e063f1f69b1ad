// Stand-in for the NGUI library: UILabel, a widget showing a text (read back by the player's show).
public class UILabel : UIWidget
{
    public enum Effect { None }
    public enum Modifier { None }

    public string text = "";
}
