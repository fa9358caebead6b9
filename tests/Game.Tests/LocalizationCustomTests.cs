/*
 * Checks LocalizationCustom against the localization table: each LocalizeType keeps its own
 * language, Get without a type follows the Normal one, the Normal choice is saved to PlayerPrefs
 * as its index, an unknown language name falls back to English and an unknown key comes back
 * unchanged.
 */
using UnityEngine;
using Xunit;

// Reads data/Resources/Localization/localization.tsv through Resources.
public class LocalizationCustomTests
{
    [Fact]
    public void TextFollowsTheLanguageOfEachTypeAndTheChoiceIsKept()
    {
        // GameData gives a fresh data directory and a reset engine loop, and both are undone on
        // dispose.
        using (new GameData())
        {
            // The two types get different languages, so each lookup below shows which type it
            // reads.
            LocalizationCustom.SetLanguage("Japanese", LocalizationCustom.LocalizeType.Normal);
            LocalizationCustom.SetLanguage("English", LocalizationCustom.LocalizeType.Button);

            Assert.Equal("とじる", LocalizationCustom.Get("15"));
            Assert.Equal("Close", LocalizationCustom.Get("15", LocalizationCustom.LocalizeType.Button));
            Assert.True(LocalizationCustom.Japanese());
            Assert.False(LocalizationCustom.Japanese(LocalizationCustom.LocalizeType.Button));
            Assert.Equal("Japanese", LocalizationCustom.GetLanguage(LocalizationCustom.LocalizeType.Normal));
            Assert.Equal(0, LocalizationCustom.GetLanguageIndex(LocalizationCustom.LocalizeType.Normal));

            LocalizationCustom.SetLanguage("English", LocalizationCustom.LocalizeType.Normal);
            Assert.Equal("Close", LocalizationCustom.Get("15"));
            Assert.Equal("English", LocalizationCustom.GetLanguage());
            Assert.Equal(1, LocalizationCustom.GetLanguageIndex(LocalizationCustom.LocalizeType.Normal));
            // MainManager reads the saved choice back as a Global.LanguageFlg value.
            Assert.Equal(1, PlayerPrefs.GetInt("Setting_Language_Key"));

            LocalizationCustom.SetLanguage("Taiwan", LocalizationCustom.LocalizeType.Normal);
            Assert.Equal("Taiwan", LocalizationCustom.GetLanguage());
            // An unknown name gives English, not the Taiwan that was set just before it.
            LocalizationCustom.SetLanguage("Klingon", LocalizationCustom.LocalizeType.Normal);
            Assert.Equal("English", LocalizationCustom.GetLanguage());

            Assert.Equal("no such key", LocalizationCustom.Get("no such key"));
        }
    }
}
