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
                TextAsset asset = Resources.Load<TextAsset>(STRINGS_PATH);
                s_strings = asset == null ? new Dictionary<string, string>() : JsonSerializer.Deserialize<Dictionary<string, string>>(asset.text);
            }

            string text;
            if (key != null && s_strings.TryGetValue(key, out text))
            {
                return text;
            }
            return key;
        }
    }
}
