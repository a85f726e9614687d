// Stand-in for the localisation plug-in (global Language class): texts by sheet and key from Resources/Texts.json.
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public static class Language
{
    private static Dictionary<string, Dictionary<string, string>> _sheets;

    public static string Get(string key, string sheet)
    {
        if (_sheets == null)
        {
            TextAsset file = Resources.Load<TextAsset>("Texts");
            _sheets = file != null ? JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(file.text) : new Dictionary<string, Dictionary<string, string>>();
        }
        if (key != null && sheet != null && _sheets.TryGetValue(sheet, out Dictionary<string, string> texts) && texts.TryGetValue(key, out string text))
        {
            return text;
        }
        return key;
    }
}
