/*
 * Checks DefinitionLocalizations.Translate against a two-entry table that each test builds afresh.
 * The table's per-language text comes back upper-cased, except Arabic, which stays as written. An
 * unknown language falls back to English, a find token is replaced by another entry's translation,
 * and an unknown id returns the given fallback with success false.
 */
using Xunit;

public class LocalizationTests
{
    private static DefinitionLocalizations Localizations()
    {
        DefinitionLocalizations localizations = new DefinitionLocalizations();
        localizations.Localizations = new[]
        {
            new StructLocalization { id = 1, en = "Fish", de = "Fisch", es = "Pez", pt = "Peixe", nl = "Vis", fr = "Poisson", it = "Pesce", ru = "Рыба", ar = "سمكة" },
            new StructLocalization { id = 2, en = "New {name}!", de = "Neu: {name}!", es = "", pt = "", nl = "", fr = "", it = "", ru = "", ar = "" },
        };
        return localizations;
    }

    [Fact]
    public void TranslateGivesTheLanguagesTextUppercaseButArabicAsWritten()
    {
        DefinitionLocalizations.TranslatedText de = Localizations().Translate(1, "de");
        Assert.True(de.success);
        Assert.Equal("FISCH", de.text);
        Assert.Equal("سمكة", Localizations().Translate(1, "ar").text);
    }

    [Fact]
    public void TranslateFallsBackToEnglishForALanguageItDoesNotKnow()
    {
        DefinitionLocalizations.TranslatedText text = Localizations().Translate(1, "xx");
        Assert.Equal("en", text.lang);
        Assert.Equal("FISH", text.text);
    }

    [Fact]
    public void TranslateReplacesFindWithAnotherEntrysText()
    {
        // The token is searched in upper case because the text is upper-cased first: "Neu:
        // {name}!" becomes "NEU: {NAME}!", and the token is then swapped for entry 1's German
        // "FISCH".
        Assert.Equal("NEU: FISCH!", Localizations().Translate(2, "de", find: "{NAME}", replace: 1).text);
    }

    [Fact]
    public void TranslateGivesTheFallbackForAnUnknownId()
    {
        DefinitionLocalizations.TranslatedText text = Localizations().Translate(99, "en", "missing");
        Assert.False(text.success);
        Assert.Equal("missing", text.text);
    }
}
