/*
 * Loads the localization text for the device language and keeps an English copy on disk as the
 * fallback. Init builds the paths under the persistent data folder and starts GetLocalization.
 * That method refreshes English from the backend when the file is missing or its version stored in
 * PlayerPrefs is older than the API's, then goes on to GetCurrentLocalization for
 * Application.systemLanguage. Each downloaded file is written as UTF-8, and its version is saved
 * under "Localization_" plus the language name. Every successful path hands the whole text to
 * SyranexLocalization.SetLanguage, and OnFail falls back to stored English and then to the bundled
 * asset.
 */
using System.IO;
using System.Text;
using Assets.SyranexAPI.Scripts;
using UnityEngine;

namespace Assets.SyranexAPI.Scripts.SyranexLocalization
{
    public class LocalizationController
    {
        private string _localizationPath;
        private string _filePath;

        private string _defaultEngLocalizationPath;
        private string _localizationText;

        /// <summary>
        /// Resources path, without extension, of the English text that ships in the build.
        /// </summary>
        private string _startEngLocalizationPath = "Localization/English";
        /// <summary>
        /// 
        /// 
        /// !IMPORTANT! 
        /// 
        /// SyranexLocalisation SHOULD contain English version of Localization
        /// 
        /// 
        /// </summary>

        public LocalizationController()
        {
        }

        public void Init()
        {
            _localizationPath = Application.persistentDataPath + "/Localization";
            Debug.Log(_localizationPath);
            _defaultEngLocalizationPath = Application.persistentDataPath + "/Localization/" + "English" + ".txt";
            GetLocalization();
        }

        /// <summary>
        /// Loads the stored English, else the bundled English, without asking the backend.
        /// </summary>
        public void LoadStored()
        {
            _defaultEngLocalizationPath = Application.persistentDataPath + "/Localization/" + "English" + ".txt";
            OnFail();
        }

        /// <summary>
        /// Fallback used when a download fails or no download is wanted. Stored English takes
        /// precedence over the bundled asset. When neither exists, a FileNotFoundException is
        /// thrown, so any call chained after it does not run.
        /// </summary>
        private void OnFail()
        {
            if (File.Exists(_defaultEngLocalizationPath))
            {
                _localizationText = File.ReadAllText(_defaultEngLocalizationPath);
                SyranexLocalization.SetLanguage(_localizationText);
                return;
            }
            else
            {
                TextAsset localizationFile = Resources.Load<TextAsset>(_startEngLocalizationPath);
                if (localizationFile != null)
                {
                    _localizationText = localizationFile.text;
                    SyranexLocalization.SetLanguage(_localizationText);
                    return;
                }
            }
            throw new FileNotFoundException("Can't find default localization");
        }

        private void OnSuccess(string jsonData)
        {
            // Relies on _filePath having been set by GetCurrentLocalization before the request
            // started. The version is recorded for the current system language, and the text
            // applied is read back from the file just written.
            File.WriteAllText(_filePath, jsonData, Encoding.UTF8);
            PlayerPrefs.SetInt("Localization_" + Application.systemLanguage, SyranexAPI.Instance.LocalizationVersion);
            PlayerPrefs.Save();
            _localizationText = File.ReadAllText(_filePath);
            SyranexLocalization.SetLanguage(_localizationText);
        }

        private void GetLocalization()
        {
            // The key is "Localization_English" and defaults to 0 when it was never stored; on a
            // first run the file is missing, so English is always downloaded.
            int localizationVersion = PlayerPrefs.GetInt("Localization_" + SystemLanguage.English, 0);

            if (!Directory.Exists(_localizationPath))
            {
                Directory.CreateDirectory(_localizationPath);
            }
            if (!File.Exists(_defaultEngLocalizationPath) ||
                localizationVersion < SyranexAPI.Instance.LocalizationVersion)
            {
                // Both callbacks end in GetCurrentLocalization, so the device language is tried
                // whether or not English downloaded. On failure, English is applied first through
                // OnFail.
                SyranexAPI.Instance.StartCoroutine(SyranexAPI.Instance.GetLocalization(SystemLanguage.English,
                    (string s) =>
                        {
                            File.WriteAllText(_defaultEngLocalizationPath, s, Encoding.UTF8);
                            PlayerPrefs.SetInt("Localization_" + SystemLanguage.English, SyranexAPI.Instance.LocalizationVersion);
                            PlayerPrefs.Save();
                            GetCurrentLocalization();
                        },
                    () => { OnFail(); GetCurrentLocalization(); }));
            }
            else
            {
                GetCurrentLocalization();
            }
        }

        private void GetCurrentLocalization()
        {
            // When the device language is English, this is the same file and key as the default,
            // so after the English refresh the check below finds it current and reads it from
            // disk.
            _filePath = _localizationPath + "/" + Application.systemLanguage + ".txt";

            int localizationVersion = PlayerPrefs.GetInt("Localization_" + Application.systemLanguage, 0);

            if (!File.Exists(_filePath) ||
                localizationVersion < SyranexAPI.Instance.LocalizationVersion)
            {
                // A failed device-language download falls back to English through OnFail.
                SyranexAPI.Instance.StartCoroutine(SyranexAPI.Instance.GetLocalization(Application.systemLanguage, OnSuccess,
                                                                  OnFail));
            }
            else
            {
                _localizationText = File.ReadAllText(_filePath);
                SyranexLocalization.SetLanguage(_localizationText);
            }
        }
    }
}
