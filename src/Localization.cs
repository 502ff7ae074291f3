/*
 * Looks up the game's display strings by key. The English texts ship in Resources/Localization.json
 * (key -> text) and are read on the first lookup; a key with no text returns the key itself.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public static class Localization
{
    static Dictionary<string, string> texts;

    public static string Get(string key)
    {
        if (texts == null)
        {
            var asset = Resources.Load<TextAsset>("Localization");
            texts = JsonMapper.ToObject<Dictionary<string, string>>(asset.text);
        }

        string text;
        if (texts.TryGetValue(key, out text))
        {
            return text;
        }
        return key;
    }

    /// <summary>
    /// The text for the key with its {0}, {1}... filled in from args, as string.Format does.
    /// </summary>
    public static string Get(string key, params object[] args)
    {
        return string.Format(Get(key), args);
    }
}
