using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Core.Localisation
{
    /// <summary>
    /// Texts shown to the player, by key, from the strings file (a flat JSON object). A key the
    /// file lacks is shown as the key itself.
    /// </summary>
    public static class TextManager
    {
        private const string STRINGS_PATH = "Strings/en";

        private static Dictionary<string, string> s_strings;

        public static string Get(string key)
        {
            if (s_strings == null)
            {
                s_strings = JsonSerializer.Deserialize<Dictionary<string, string>>(Resources.Load<TextAsset>(STRINGS_PATH).text);
            }

            string text;
            if (s_strings.TryGetValue(key, out text))
            {
                return text;
            }
            return key;
        }
    }
}
