/*
 * Checks that the language popup lists the known languages, preselects the current one, and sets
 * Localization.language when the user picks another entry.
 */
using UnityEngine;
using Xunit;

public class LanguageSelectionTests : SceneTest
{
    [Fact]
    public void ListShowsKnownLanguagesAndChoiceSetsLanguage()
    {
        // Localization.language is static, so the test saves it here and restores it at the end so
        // later tests see the old language.
        string was = Localization.language;
        Localization.language = "简体中文";
        LanguageSelection s = Make<LanguageSelection>();
        UIPopupList list = s.GetComponent<UIPopupList>();
        Assert.Equal(new[] { "English", "简体中文" }, list.items);
        Assert.Equal("简体中文", list.value);
        // The test advances one frame before changing the value.
        Host.Step();
        list.value = "English";
        Assert.Equal("English", Localization.language);
        Localization.language = was;
    }
}
