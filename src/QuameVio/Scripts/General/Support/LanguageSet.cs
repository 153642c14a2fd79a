using UnityEngine;

// The language the texts are shown in, kept across starts; XML_Key is its node name in quamevio_texts.xml.
public static class LanguageSet {
    public enum Language { English, Danish, German, French, Spanish, Chinese }

    public static readonly Language[] ActiveLanguages = { Language.English, Language.Danish, Language.German, Language.French, Language.Spanish, Language.Chinese };

    static readonly string[] xmlKeys = { "en", "da", "de", "fr", "es", "zh" };
    const string prefsKey = "Language";

    static Language Current => (Language)PlayerPrefs.GetInt(prefsKey, (int)Language.English);

    public static bool IsActive(Language language) {
        return Current == language;
    }

    public static void SetLanguage(Language language) {
        PlayerPrefs.SetInt(prefsKey, (int)language);
    }

    public static string XML_Key => xmlKeys[(int)Current];
}
