using UnityEngine;

public class LabelConfig : MonoBehaviour
{
    public TextTypes.TEXT_TYPES textType;

    #region Vars
    TextTypes textTypes;
	UILabel uiLabel;

	public bool hasTranslation;

	public string keyTranslation;
	public bool hasBreakLine;
    #endregion

    #region Main methods
    /// <summary>
    /// Also exposed in the context menu, where it only acts in play mode with a language manager
    /// present.
    /// </summary>
    [ContextMenu("Reset")]
	protected void Awake()
	{
		// The label is fetched first, so a later language change or OnEnable finds it even when
		// the language manager was not there yet.
		lab = GetComponent<UILabel>();
        if (Application.isPlaying && SmartLocalization.LanguageManager.Instance != null)
        {
			ChangeLanguage();
        }
    }
    #endregion

    #region Events
	UILabel lab;
    protected void OnEnable()
	{
		EventsManager.OnChangeLanguage += ChangeLanguage;
		ChangeLanguage();
	}
	protected void OnDisable()
	{
		EventsManager.OnChangeLanguage -= ChangeLanguage;
	}
	private void ChangeLanguage()
	{
	 if(hasTranslation)
		{
			string result = SmartLocalization.LanguageManager.Instance.GetTextValue(keyTranslation);

			if(hasBreakLine)
			{
				// With hasBreakLine each '#' in the translated text becomes a line break.
				lab.text = result.Replace("#","\n");
			}
			else
			{
				lab.text = result;
			}
		}
	}
	#endregion
}
