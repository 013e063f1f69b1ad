/*
 * Menu panel: Setup hides both chest panels, selects the match button and sets up the screens and
 * bottom buttons; OnSettings prepares the settings panel and shows it.
 */
using DG.Tweening;

public class PanelMenu : PanelTransitions
{
	public PanelScreens panelScreens;

	public BottomButtons bottomButtons;

	public PanelOpenChest panelOpenChest;

	public PanelInfoChest panelInfoChest;

	public PanelSettings panelSettings;

    public PanelPlayerLevel panelPlayerLevel;

	public void Setup()
	{
		panelOpenChest.Hide(obligue: true);
		panelInfoChest.Hide(obligue: true);
		bottomButtons.buttonMatch.Select();
		panelScreens.Setup();
		bottomButtons.Setup();
	}

	public void OnSettings()
	{
		panelSettings.Setup();
		panelSettings.Show();
	}
}
