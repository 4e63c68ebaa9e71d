/*
 * Drives the start scene's progress bar from the API's initialisation progress, and swaps it for a
 * localized error message if the app gets blocked. Both handlers are added in Start and dropped in
 * OnDestroy. Each is also dropped earlier: both at full progress, and the block handler on the
 * first block.
 */
using Assets.SyranexAPI.Scripts;
using Assets.SyranexAPI.Scripts.SyranexLocalization;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.SyranexAPI.Scripts.UI
{
    public class SyranexStartSceneUI : MonoBehaviour
    {
        public Image ProgressbarForeground;
        public RectTransform ProgressBar;
        public Text ErrorText;

        void Start()
        {
            SyranexAPI.InitializationProgressEvent += OnInitializationProgressEvent;
            SyranexAPI.Instance.BlockApplication += OnBlockApplication;
        }

        void OnDestroy()
        {
            SyranexAPI.InitializationProgressEvent -= OnInitializationProgressEvent;
            SyranexAPI.Instance.BlockApplication -= OnBlockApplication;
        }

        void OnBlockApplication(object sender, SyranexAPI.AppBlockEventArgs e){
            // Unsubscribing first means only the first block is shown; later blocks leave the
            // message as it is.
            SyranexAPI.Instance.BlockApplication -= OnBlockApplication;
            ErrorText.gameObject.SetActive(true);
            ProgressBar.gameObject.SetActive(false);
            switch (e.AppBlockType)
            {
                case SyranexAPI.AppBlockEventArgs.BlockEventType.HTTPRequestFail:
                    // Each block type maps to a localization key, and SetKey translates it at
                    // once. A type without a case leaves the error text shown with its existing
                    // key.
                    ErrorText.GetComponent<TextLocalization>().SetKey("start_error_http");
                    break;
                case SyranexAPI.AppBlockEventArgs.BlockEventType.NetworkUnavailable:
                    ErrorText.GetComponent<TextLocalization>().SetKey("start_error_no_network");
                    break;
                case SyranexAPI.AppBlockEventArgs.BlockEventType.WaitingUserConfirm:
                    ErrorText.GetComponent<TextLocalization>().SetKey("start_error_user_not_confirmed");
                    break;
                case SyranexAPI.AppBlockEventArgs.BlockEventType.TimeSyncFail:
                    ErrorText.GetComponent<TextLocalization>().SetKey("start_error_datetime_invalid");
                    break;
            }
        }

        public void OnInitializationProgressEvent(object sender, SyranexAPI.InitializationProgressEventArgs args)
        {
            // Approximately treats values within float rounding of 1 as done; the bar is still
            // filled for that last update.
            if (Mathf.Approximately(args.Progress, 1f))
            {
                SyranexAPI.Instance.BlockApplication -= OnBlockApplication;
                SyranexAPI.InitializationProgressEvent -= OnInitializationProgressEvent;
            }
            ProgressbarForeground.fillAmount = args.Progress;
        }
	
    }
}
