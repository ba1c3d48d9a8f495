/*
 * Serializable font settings: the default font and the fonts that replace it for some languages.
 */
using System;
using TMPro;

[Serializable]
public struct FontSettings
{
    [Serializable]
    public struct LanguageFont
    {
        public string Language;
        public TMP_FontAsset Font;
    }

    public TMP_FontAsset DefaultFont;
    public LanguageFont[] LanguageFonts;
}
