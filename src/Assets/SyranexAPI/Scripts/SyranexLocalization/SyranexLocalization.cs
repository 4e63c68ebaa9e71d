/*
 * Keeps a static key-to-text table filled from server JSON. SetLanguage merges the entries of the
 * data object into the table, overwriting existing keys and keeping the rest, then notifies
 * LocalizationChanged subscribers in play mode. The lookup methods read this table.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace Assets.SyranexAPI.Scripts.SyranexLocalization
{
    // Example JSON:
    // {"status":"success","message":"No errors","data":{"bebebebe":"text","melodia":"mielo"}}


    public static class SyranexLocalization
    {
        public delegate void Localize();

        public static event Localize LocalizationChanged;
        /// <summary>
        /// Shared by all callers and never cleared here, so keys from a previous language remain
        /// until they are overwritten.
        /// </summary>
        private static readonly Dictionary<string, string> dictionary = new Dictionary<string, string>();

        /// <summary>
        /// Returns a copy, so callers can change the list without affecting the table.
        /// </summary>
        public static List<string> Keys
        {
            get { return new List<string>(dictionary.Keys); }
        }

        public static void SetLanguage(string localizationJson)
        {
            JsonData json = JsonMapper.ToObject(localizationJson);
            // A status other than success leaves the table as it is, but listeners are still
            // notified.
            if (json["status"].ToString() == "success")
            {
                foreach (string key in json["data"].Keys) {
                    // Literal backslash-n sequences in the text become real line breaks.
                    dictionary[key] = json["data"][key].ToString().Replace("\\n", "\n");
                }
            }

            if (Application.isPlaying && LocalizationChanged != null)
            {
                LocalizationChanged();
            }
        }

        /// <summary>
        /// A missing key logs a warning and returns the key itself, so the UI shows the key instead
        /// of a blank.
        /// </summary>
        public static string Get(string key)
        {
            string v;
            if (dictionary.TryGetValue(key, out v))
            {
                return v;
            }
            Debug.LogWarning("Localization key not found: '" + key + "'");
            return key;
        }

        /// <summary>
        /// Works like Get but returns null for a missing key, with no warning.
        /// </summary>
        public static string GetAll(string key)
        {
            string v;
            if (dictionary.TryGetValue(key, out v))
            {
                return v;
            }
            return null;
        }

        public static bool Exists(string key)
        {
            return dictionary.ContainsKey(key);
        }
    }
}
