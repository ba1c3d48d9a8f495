/*
 * Keeps a TextMeshPro label translated. Init hooks the language-changed event once and translates
 * unless IsRuntime is set. SetLocaID swaps the ID and the optional find/replace values and
 * retranslates. Each translation also switches the font to the one configured for the result's
 * language, and GetTranslator attaches and initializes the component on demand.
 */
using UnityEngine;
using TMPro;

public class Translator : MonoBehaviour
{
	public TextMeshProUGUI TextComponent;
	private string _find = null;
	private int _replaceByLoca = 0;
	public int LocalizationID;
	public bool IsRuntime = false;
	public bool UpperCase = false;
    bool _wasInit = false;
    
	void Start()
    {
        Init();
    }
	
    public void Init()
    {
        if (_wasInit)
            return;

        _wasInit = true;
        MainApp.Model.Actions.OnLanguageChanged -= OnLanguageChanged;
        // Removing before adding keeps a single subscription even if the handler was already
        // attached.
        MainApp.Model.Actions.OnLanguageChanged += OnLanguageChanged;
        _find = null;
        _replaceByLoca = 0;
        // Overrides any TextComponent assigned in the Inspector with the one on this object.
        TextComponent = GetComponent<TextMeshProUGUI>();
        if (!IsRuntime)
        {
            Translate();
        }
    }
    
	void OnDestroy()
	{
		if (_wasInit)
			MainApp.Model.Actions.OnLanguageChanged -= OnLanguageChanged;
	}

	private void OnLanguageChanged() // callback event which happens when active locale changes
	{
		Translate();
	}
	
    public void SetLocaID(int locaId, string find = null, int replaceByLoca = 0)
	{
		_find = find;
		_replaceByLoca = replaceByLoca;
		LocalizationID = locaId;
		Translate();
	}
	
	private void Translate() // processing and set text widget text
	{
		var res = Definitions.Localizations.Translate(LocalizationID, MainApp.Model.GameData.Language, TextComponent.text, UpperCase, _find, _replaceByLoca);
		TextComponent.font = GetFontAsset(res.lang);
		TextComponent.fontSharedMaterial = TextComponent.font.material;
        TextComponent.text = res.text;
	}

	public static Translator GetTranslator(TextMeshProUGUI textComponent, bool upperCase = false)
	{
		if (textComponent == null)
		{
			return null;
		}
		if (textComponent.GetComponent<Translator>() == null)
		{
			textComponent.gameObject.AddComponent<Translator>();
		} 
		var res = textComponent.GetComponent<Translator>();
		// UpperCase is set before Init so the first translation uses it; on a translator that is
		// already initialized, it applies from the next Translate.
		res.UpperCase = upperCase;
		res.Init();
		return res;
	}
	
	private static TMP_FontAsset GetFontAsset(string language)
	{
		var res = MainApp.GameSettingsData.FontSettings.DefaultFont;
		// The first entry matching the language wins; otherwise the default font is kept.
		foreach (FontSettings.LanguageFont lf in MainApp.GameSettingsData.FontSettings.LanguageFonts)
		{
			if (lf.Language == language)
				return lf.Font;
		}
		return res;
	} 
}
