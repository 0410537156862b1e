using System;
using System.Collections.Generic;
using com.torvinex.pangolin.config;
using UnityEngine.UI;

public static class Lang
{
    // Two-letter codes in LanguageType order.
    private static readonly string[] Codes = { "en", "fr", "de", "es", "it", "pt", "ja" };

    // DeviceSettings.Language is the culture's two-letter code; one not listed reads as English.
    public static LanguageType CurrentLanguage
    {
        get
        {
            int index = Array.IndexOf(Codes, DeviceSettings.Language);
            return index >= 0 ? (LanguageType)index : LanguageType.English;
        }
    }

    public static string Tran(string id)
    {
        return Tran(id, id);
    }

    public static string Tran(string id, string fallback)
    {
        var translation = LangConfigHandler.Instance.Data.GetTranslationById(id);
        return translation != null ? translation.text : fallback;
    }

    public static string Tran(string id, string paramName, string paramValue, string fallback)
    {
        return Tran(id, new Dictionary<string, string> { { paramName, paramValue } }, fallback);
    }

    // Fills [Name]-style fields of the text with the parameters.
    public static string Tran(string id, Dictionary<string, string> parameters, string fallback)
    {
        string text = Tran(id, fallback);
        if (text == null)
        {
            return null;
        }
        foreach (var parameter in parameters)
        {
            text = text.Replace("[" + parameter.Key + "]", parameter.Value);
        }
        return text;
    }

    // The text keeps what it shows when the id has no translation.
    public static void SetTran(Text text, string id)
    {
        text.text = Tran(id, text.text);
    }
}
