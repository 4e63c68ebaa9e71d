/*
 * Lets the player cycle through lens-distance display modes, showing only the button of the mode
 * that matches SyranexController.distanceBetweenLens.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.SyranexAPI.Scripts.UI
{
    public class FNUISettings : MonoBehaviour
    {
        [System.Serializable]
        public struct ToggleDisplayMode
        {
            public string name;
            public GameObject button;
            public float distanceBetweenLens;
        }

        public ToggleDisplayMode[] displayModes;
        public int currentDisplayMode = 0;

        void OnEnable()
        {
            UpdateUI();
        }

        void UpdateUI()
        {
            for (int i = 0; i < displayModes.Length; i++)
            {
                // Compares truncated values, so 63.7 and 63.2 both match. If several modes match,
                // each of their buttons stays active and the last one becomes current.
                if ((int)SyranexController.distanceBetweenLens == (int)displayModes[i].distanceBetweenLens)
                {
                    displayModes[i].button.SetActive(true);
                    currentDisplayMode = i;
                }
                else
                {
                    displayModes[i].button.SetActive(false);
                }
            }
        }

        public void NextDisplayMode()
        {
            currentDisplayMode++;
            if (currentDisplayMode >= displayModes.Length)
                currentDisplayMode = 0;

            // Sets the static distance and saves it under "FIB_lensDistance" in one expression,
            // then refreshes the buttons. The index wraps from the last mode back to 0.
            PlayerPrefs.SetFloat("FIB_lensDistance", SyranexController.distanceBetweenLens = displayModes[currentDisplayMode].distanceBetweenLens);
            UpdateUI();
        }
    }
}
