/*
 * Translates text ids with the "translations" text resource, one "id<TAB>English<TAB>Russian" per
 * line. The language is kept in PlayerPrefs under "Language"; until it is set, it follows the
 * system language.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Localizator
{
    private const string LanguageKey = "Language";

    /// <summary>
    /// Built on the first lookup and kept for the rest of the run, keyed by id, with each whole
    /// split line as the value.
    /// </summary>
    private static Dictionary<string, string[]> table;

    public static string localized(string id)
    {
        if (table == null)
        {
            table = new Dictionary<string, string[]>();
            // The resource is read only once, so later lookups never see changes to it.
            foreach (var line in Resources.Load<TextAsset>("translations").text.Split('\n'))
            {
                var parts = line.TrimEnd('\r').Split('\t');
                // Lines with fewer than three fields are skipped, and a repeated id replaces the
                // earlier line.
                if (parts.Length > 2)
                {
                    table[parts[0]] = parts;
                }
            }
        }

        string[] texts;
        if (id == null || !table.TryGetValue(id, out texts))
        {
            // A null or unknown id comes back unchanged, so missing translations show the raw id.
            return id;
        }

        // Field 2 holds the Russian text and field 1 the English text.
        return GetLanguage() == SystemLanguage.Russian ? texts[2] : texts[1];
    }

    public static SystemLanguage GetLanguage()
    {
        if (!PlayerPrefs.HasKey(LanguageKey))
        {
            // With nothing stored, only a Russian system language gives Russian; every other
            // system language gives English.
            return Application.systemLanguage == SystemLanguage.Russian ? SystemLanguage.Russian : SystemLanguage.English;
        }

        // Any stored value other than the Russian name reads as English.
        return PlayerPrefs.GetString(LanguageKey) == SystemLanguage.Russian.ToString() ? SystemLanguage.Russian : SystemLanguage.English;
    }

    public static void LocalizatorSetEnglish()
    {
        SetLanguage(SystemLanguage.English);
    }

    public static void LocalizatorSetRussian()
    {
        SetLanguage(SystemLanguage.Russian);
    }

    private static void SetLanguage(SystemLanguage aLanguage)
    {
        PlayerPrefs.SetString(LanguageKey, aLanguage.ToString());
        // Saved at once so the choice persists even if the app is not closed normally.
        PlayerPrefs.Save();
    }
}
