/*
 * Shows a localized string, looked up by Key, in the attached Text. It refreshes on enable, on
 * Start, and whenever SyranexLocalization raises LocalizationChanged.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.SyranexAPI.Scripts.SyranexLocalization
{
    [RequireComponent(typeof(Text))]
    public class TextLocalization : MonoBehaviour
    {
        public string Key;
        private Text label;

        public bool useUpperCase;

        public string value
        {
            set
            {
                // A null or empty lookup result leaves the current text unchanged.
                if (!string.IsNullOrEmpty(value))
                {
                    if (label == null) label = gameObject.GetComponent<Text>();
                    if (useUpperCase)
                    {
                        label.text = value.ToUpperInvariant();
                    }
                    else
                    {
                        label.text = value;
                    }
                }
            }
        }

        private void Awake()
        {
            SyranexLocalization.LocalizationChanged += OnLocalize;
            label = gameObject.GetComponent<Text>();
        }

        private void OnDestroy()
        {
            SyranexLocalization.LocalizationChanged -= OnLocalize;
        }

        private void OnEnable() { OnLocalize(); }

        private void Start() { OnLocalize(); }

        public void OnLocalize()
        {
            // With no Key set, the label's existing text becomes the key. Unity runs OnEnable
            // before Start, so OnEnable adopts the key and Start then translates it.
            if (string.IsNullOrEmpty(Key))
            {
                Key = label.text;
            }
            else
            {
                value = SyranexLocalization.Get(Key);
            }
        }

        /// <summary>
        /// Changing the key translates the label immediately.
        /// </summary>
        public void SetKey(string newkey) {
            Key = newkey;
            OnLocalize();
        }
    }
}
