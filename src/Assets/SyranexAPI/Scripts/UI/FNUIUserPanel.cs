/*
 * Drives the account and licensing panel. SetState reads the purchase, trial, premium-code and
 * device-confirmation flags from SyranexAPI.Instance and shows or hides the panel's buttons and
 * texts to match. UpdatePanel, the billing callbacks and the sign-in success callback all run it
 * again after the state changes. Login and registration each use a panel with start, wait and
 * error sub-panels, and registration adds a continue sub-panel. The submit handlers start a
 * coroutine on SyranexAPI.Instance, and its success or fail callback picks the sub-panel to show
 * and clears the processing flag that keeps background clicks from closing the panel. The
 * PlayerPrefs key SyranexStoreOffered decides whether the register link and the store button show
 * the store-install offer first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.SyranexAPI.Scripts.SyranexLocalization;
using Assets.SyranexAPI.Scripts.Utils;

using UnityEngine;
using UnityEngine.UI;

namespace Assets.SyranexAPI.Scripts.UI
{
    public class FNUIUserPanel : MonoBehaviour
    {
        public string SyranexNetworkRegisterURL;
        public string SyranexNetworkAppURL;
        /// <summary>
        /// Android package name passed to getLaunchIntentForPackage in TryOpenApp.
        /// SyranexNetworkAppURL is opened instead when that app cannot be launched.
        /// </summary>
        public string SyranexNetworkAppBundle;

        public GameObject LoginButton;
        public GameObject BuyButton;
        public GameObject RegistrationButton;
        public GameObject RegisterButton;
        public GameObject RestoreButtonLink;
        public GameObject SupportButtonLink;

        public GameObject LoginButtonLink;

        public GameObject UserInfo;
        public GameObject PurchaseInfo;
        public GameObject TrialInfo;
        public GameObject PremiumCodeInfo;

        public GameObject LoginPanel;
        public GameObject RegistrationPanel;

        public GameObject LoginPanelStart;
        public GameObject LoginPanelWait;
        public GameObject LoginPanelError;

        public GameObject RegistrationPanelStart;
        public GameObject RegistrationPanelWait;
        public GameObject RegistrationPanelError;
        public GameObject RegistrationPanelContinue;

        public GameObject SettingsPanel;
        public GameObject SyranexStoreInstallPanel;

        public GameObject BackButton;

        public GameObject TrialEndText;
        public Text TriesLeftText;
        public Text TriesDataText;
        public Text TimeLeftDataText;
        public Text TimeMeasureText;
        public GameObject LoginPanelErrorHeaderText;
        public GameObject LoginPanelErrorMessageText;
        public GameObject RegistrationPanelErrorMessageText;
        public GameObject LoginInputError;
        public GameObject RegistrationInputError;

        /// <summary>
        /// True from a valid login submit until a sign-in callback runs. While it is set,
        /// OnLoginBackgroundClick leaves the login panel open.
        /// </summary>
        private bool loginProcessing;
        public InputField RegEmailInputField;

        /// <summary>
        /// True from a valid registration submit until a sign-up callback runs. While it is set,
        /// OnRegisterBackgroundClick leaves the registration panel open.
        /// </summary>
        private bool registrationProcessing;
        public InputField EmailInputField;
        public InputField PasswordInputField;
        public Text StatusText;

        /// <summary>
        /// Set by OnRegisterLinkClick, so that cancelling the store offer opens the registration
        /// URL. OnSyranexStoreCancelButtonClick clears it when it does that.
        /// </summary>
        private bool syranexStoreOfferOnRegisterClick;

        public static FNUIUserPanel Instance;

        public FNUIState CurrentFNUIState;

        private void Awake()
        {
            Debug.Log("FNUIUserPanel Awake");

            // The first panel to wake becomes Instance. A later one removes its own FNUIUserPanel
            // component but keeps its GameObject, and still runs the two calls below.
            if (Instance == null)
                Instance = this;
            else if (Instance != this)
                Destroy(gameObject.GetComponent(Instance.GetType()));

            DontDestroyOnLoad(gameObject);

            SyranexAPI.Instance.CheckIsApplicationAvailable();
        }

        /// <summary>
        /// Picks the plural form of the time-left text. Example: hoursLeft 3 and daysLeft 0 gives
        /// "2_4_hours_left", while hoursLeft 50 and daysLeft 2 gives "2_4_days_left".
        /// </summary>
        private string GetTextLocalizationKey(int hoursLeft, int daysLeft)
        {
            if(daysLeft <= 0)
            {
                if(hoursLeft == 1)
                {
                    return "1_hour_left";
                }
                else if(hoursLeft > 1 && hoursLeft < 5)
                {
                    return "2_4_hours_left";
                }
                else if(hoursLeft > 4)
                {
                    return "n_hours_left";
                }
            }

            // Reached when daysLeft is positive, or when hoursLeft is below 1. With both at 0, no
            // branch matches and the empty key is returned.
            if(daysLeft == 1)
            {
                return "1_day_left";
            }
            else if (daysLeft >= 2 && daysLeft <= 4)
            {
                return "2_4_days_left";
            }
            else if (daysLeft > 4)
            {
                return "n_days_left";
            }

            return string.Empty;
        }

        /// <summary>
        /// Recomputes every visible element of the panel from SyranexAPI.Instance. Call it again
        /// after any purchase, sign-in or trial change, because nothing here updates itself.
        /// </summary>
        public void SetState()
        {
            // Counts as unlocked when the app is purchased, in trial, under a premium code, or
            // sells custom in-apps. This flag controls the back button, the status text and the
            // trial-ended text.
            bool inSyranexApp = SyranexAPI.Instance.IsPurchased || SyranexAPI.Instance.TrialActive || SyranexAPI.Instance.PremiumCodeActive || SyranexAPI.Instance.AppFreemiumType == SyranexAPI.FreemiumType.CustomInApps;

            BackButton.SetActive(inSyranexApp);

            TrialInfo.SetActive(!SyranexAPI.Instance.IsPurchased && !SyranexAPI.Instance.PremiumCodeActive);


            UserInfo.SetActive(SyranexAPI.Instance.IsDeviceConfirmed);
            PremiumCodeInfo.SetActive(!SyranexAPI.Instance.IsPurchased && SyranexAPI.Instance.PremiumCodeActive);
            PurchaseInfo.SetActive(false);

            // Custom in-app apps never show the full-game buy button, whatever the purchase state.
            if (SyranexAPI.Instance.AppFreemiumType != SyranexAPI.FreemiumType.CustomInApps)
            {
                BuyButton.SetActive(!SyranexAPI.Instance.IsPurchased);
            }
            else
            {
                BuyButton.SetActive(false);
            }

            LoginButton.SetActive(!SyranexAPI.Instance.IsDeviceConfirmed);
            RegistrationButton.SetActive(!SyranexAPI.Instance.IsDeviceConfirmed);
             RestoreButtonLink.SetActive(!SyranexAPI.Instance.IsPurchased);
            TrialEndText.SetActive(!inSyranexApp);

            StatusText.enabled = inSyranexApp;
            TriesLeftText.gameObject.SetActive(SyranexAPI.Instance.TrialActive);
            TriesDataText.gameObject.SetActive(SyranexAPI.Instance.TrialActive);

            SupportButtonLink.SetActive(true);

            if (inSyranexApp)
            {
                if(SyranexAPI.Instance.PremiumCodeActive)
                {
                     int codeHoursLeft = SyranexAPI.Instance.PremiumCodeHoursLeft;
                     // Integer division. Example: 50 hours gives 2 days, so the panel shows "2"
                     // with a days key, while 23 hours gives 0 days and the panel shows "23" with
                     // an hours key.
                     int codeDaysLeft = codeHoursLeft / 24;

                    TimeMeasureText.gameObject.GetComponent<TextLocalization>().SetKey(GetTextLocalizationKey(codeHoursLeft, codeDaysLeft));
                    TimeLeftDataText.text = codeDaysLeft > 0 ? codeDaysLeft.ToString() : codeHoursLeft.ToString();
                }

                // Status priority is purchase, then premium code, then trial. An app unlocked only
                // by CustomInApps keeps whatever status key it had before.
                if(SyranexAPI.Instance.IsPurchased)
                {
                    StatusText.GetComponent<TextLocalization>().SetKey("fn_fullaccess");
                }
                else if(SyranexAPI.Instance.PremiumCodeActive)
                {
                    StatusText.GetComponent<TextLocalization>().SetKey("fn_premiumcode");
                }
                else if (SyranexAPI.Instance.TrialActive)
                {
                    StatusText.GetComponent<TextLocalization>().SetKey("fn_trial");
                }

                if (SyranexAPI.Instance.AppFreemiumType == SyranexAPI.FreemiumType.Trial)
                {
                    // The tries counter appears only when exactly one trial entry exists. With any
                    // other count, both tries texts are hidden, even though the code above turned
                    // them on for an active trial.
                    if (SyranexAPI.Instance.Trials.Count == 1)
                    {
                        TriesLeftText.gameObject.SetActive(true);
                        TriesDataText.gameObject.SetActive(true);

                        TriesLeftText.GetComponent<TextLocalization>().SetKey("fn_trialoptions_trialmode_triesleft");
                        // Shows the Value of that single entry as the remaining tries.
                        TriesDataText.text = SyranexAPI.Instance.Trials.ToArray()[0].Value.ToString();
                    }
                    else
                    {
                        TriesLeftText.gameObject.SetActive(false);
                        TriesDataText.gameObject.SetActive(false);
                    }
                }
                else
                {
                    TriesLeftText.gameObject.SetActive(false);
                    TriesDataText.gameObject.SetActive(false);
                }
            }
            else
            {
                TriesLeftText.gameObject.SetActive(false);
                TriesDataText.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Steps back one level. On the login start screen it closes the login panel, and on the
        /// login error screen it returns to the start screen. On the wait screen it only reports a
        /// Back click.
        /// </summary>
        public void OnBackButtonClick()
        {
            // Unlike the flag in SetState, this one does not count CustomInApps. Such an app with
            // nothing else active therefore cannot close the panel from here.
            bool inSyranexApp = SyranexAPI.Instance.IsPurchased || SyranexAPI.Instance.TrialActive || SyranexAPI.Instance.PremiumCodeActive;

            if (LoginPanel.activeSelf)
            {
                if(LoginPanelStart.activeSelf)
                {
                    LoginPanel.SetActive(false);
                }
                else if(LoginPanelError.activeSelf)
                {
                    LoginPanelStart.SetActive(true);
                    LoginPanelWait.SetActive(false);
                    LoginPanelError.SetActive(false);
                }
                else
                {
                    OnButtonClick(ButtonName.Back);
                }
            }
            else if(inSyranexApp)
            {
                FNUIBase.Instance.CloseUIPanel();
            }
        }

        /// <summary>
        /// Outside Android this always opens SyranexNetworkAppURL. On Android it asks the
        /// PackageManager for the app's launch intent and starts it.
        /// </summary>
        private void TryOpenApp()
        {
            if (Application.platform != RuntimePlatform.Android)
            {
                Application.OpenURL(SyranexNetworkAppURL);

                return;
            }

            bool fail = false;

            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

            AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");

            AndroidJavaObject launchIntent = null;
            try
            {
                // Android returns null here when the package is not installed. The catch handles
                // JNI exceptions the same way.
                launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", SyranexNetworkAppBundle);
            }
            catch (Exception)
            {
                fail = true;
            }

            // Either way the user ends up somewhere: the installed app, or the URL as a fallback.
            if(fail || launchIntent == null)
            {
                Application.OpenURL(SyranexNetworkAppURL);
            }
            else
            {
                currentActivity.Call("startActivity", new object[] { launchIntent });
            }

            // Releases the JNI references created above. launchIntent is null when the lookup
            // failed or found nothing.
            unityPlayer.Dispose();
            currentActivity.Dispose();
            packageManager.Dispose();
            if (launchIntent != null)
                launchIntent.Dispose();
        }

        public void ShowSyranexStorePanelOffer()
        {
            SyranexStoreInstallPanel.SetActive(true);
        }

        public void OnSyranexStoreContinueButtonClick()
        {
            SyranexStoreInstallPanel.SetActive(false);
            TryOpenApp();
        }

        /// <summary>
        /// Sends a Registration event of the form "Form", "Enter", message. The array has 10 slots,
        /// and only the first three are filled, so the rest stay null.
        /// </summary>
        public void OnFinishTextInput(string eventMessage)
        {
            string[] eventParams = new string[10];
            eventParams[0] = "Form";
            eventParams[1] = "Enter";
            eventParams[2] = eventMessage;
            SyranexAPIEvents.Instance.SendCustomEvent(SyranexAPIEvents.EventType.Registration, eventParams, string.Empty);
        }

        /// <summary>
        /// Closes the offer. If it was opened from the register link, this continues to the web
        /// registration page.
        /// </summary>
        public void OnSyranexStoreCancelButtonClick()
        {
            SyranexStoreInstallPanel.SetActive(false);

            if (syranexStoreOfferOnRegisterClick)
            {
                syranexStoreOfferOnRegisterClick = false;
                Application.OpenURL(SyranexNetworkRegisterURL);
            }
        }

        //-----------------------------------------------
        // ButtonName
        //-----------------------------------------------
        private enum ButtonName
        {
            /// <summary>
            /// OnButtonClick sends these names verbatim as the third event parameter, so renaming a
            /// member changes the reported event.
            /// </summary>
            Buy,
            RestorePurchase,
            Login,
            LearnMore,
            Back,
            Register
        } ;

        /// <summary>
        /// Reports a "Button", "Click", name event under the Registration type. Like
        /// OnFinishTextInput, it fills only three of its ten slots.
        /// </summary>
        private void OnButtonClick(ButtonName btn)
        {
            string[] eventParams = new string[10];
            eventParams[0] = "Button";
            eventParams[1] = "Click";
            eventParams[2] = btn.ToString();
            SyranexAPIEvents.Instance.SendCustomEvent(SyranexAPIEvents.EventType.Registration, eventParams, string.Empty);
        }

        //-----------------------------------------------
        // Buy button
        public void OnBuyButtonClick()
        {
            // Does nothing until billing is initialized, and in that case no Buy event is sent
            // either.
            if (!SyranexAPIBilling.Instance.IsInitialized)
                return;

            SyranexAPIBilling.Instance.FullGamePurchase();
            Debug.Log("Purchasing");

            OnButtonClick(ButtonName.Buy);
        }

        //-----------------------------------------------
        // Restore button
        public void OnRestoreButtonClick()
        {
            if (!SyranexAPIBilling.Instance.IsInitialized)
                return;

            SyranexAPIBilling.Instance.Restore();
            Debug.Log("Restoring Purchase");

            OnButtonClick(ButtonName.RestorePurchase);
        }

        //-----------------------------------------------

        public void OnBillingBuy()
        {
            // Billing callback that refreshes the panel through StartPanel, which also seeds the
            // store-offer preference.
            UpdatePanel();
        }

        public void OnBillingRestore()
        {
            UpdatePanel();
        }

        //-----------------------------------------------

        public void OnLoginButtonClick()
        {
            // Always opens the login panel on its start screen with any earlier error hidden.
            LoginInputError.SetActive(false);
            LoginPanel.SetActive(true);
            LoginPanelStart.SetActive(true);
            LoginPanelWait.SetActive(false);
            LoginPanelError.SetActive(false);
            OnButtonClick(ButtonName.Login);
        }

        /// <summary>
        /// Opens the registration panel on its start screen, with the wait, error and continue
        /// screens and the input error hidden.
        /// </summary>
        public void OnRegisrationButtonClick()
        {
            RegistrationInputError.SetActive(false);
            RegistrationPanel.SetActive(true);
            RegistrationPanelStart.SetActive(true);
            RegistrationPanelWait.SetActive(false);
            RegistrationPanelError.SetActive(false);
            RegistrationPanelContinue.SetActive(false);
            OnButtonClick(ButtonName.Register);
        }

        public void OnTextInput()
        {
            if (LoginInputError.activeSelf) LoginInputError.SetActive(false);
            if (RegistrationInputError.activeSelf) RegistrationInputError.SetActive(false);
            // Forces both email fields to lower case as the user types. Both error hints are
            // hidden first, so editing clears a rejected input message.
            if (!string.IsNullOrEmpty(EmailInputField.text))
            {
                EmailInputField.text = EmailInputField.text.ToLowerInvariant();
            }
            if (!string.IsNullOrEmpty(RegEmailInputField.text))
            {
                RegEmailInputField.text = RegEmailInputField.text.ToLowerInvariant();
            }
        }

        public void OnLoginBackgroundClick()
        {
            if (!loginProcessing) LoginPanel.SetActive(false);
        }
        public void OnRegisterBackgroundClick()
        {
            if (!registrationProcessing) RegistrationPanel.SetActive(false);
        }

        /// <summary>
        /// Registration needs only a valid email. The password field is not checked here.
        /// </summary>
        public void OnSendRegCredentialsButtonClick()
        {
            if (!string.IsNullOrEmpty(RegEmailInputField.text) &&
                Utils.Utils.IsValidEmail(RegEmailInputField.text))
            {
                Debug.Log("Valid email input");
                RegistrationPanelStart.SetActive(false);
                registrationProcessing = true;

                // The coroutine runs on SyranexAPI.Instance, so it keeps going even if this panel
                // is hidden. It ends in OnSignUpDeviceSuccess or OnSignUpDeviceFail.
                SyranexAPI.Instance.StartCoroutine(SyranexAPI.Instance.CreateSyranexAccount(RegEmailInputField.text, OnSignUpDeviceSuccess, OnSignUpDeviceFail));
                RegistrationPanelWait.SetActive(true);
                RegistrationPanelError.SetActive(false);
            }
            else
            {
                RegistrationInputError.SetActive(true);
                Debug.Log("Email or password is empty or invalid");
            }
        }

        public void OnSendCredentialsButtonClick()
        {
            // Login needs a password of at least 6 characters and a valid email. Otherwise only
            // the input error hint is shown and no request is made.
            if (!string.IsNullOrEmpty(PasswordInputField.text) && PasswordInputField.text.Length > 5 &&
                !string.IsNullOrEmpty(EmailInputField.text) &&
                Utils.Utils.IsValidEmail(EmailInputField.text))
            {
                Debug.Log("Valid email and password input");


                // Like registration, the request runs on SyranexAPI.Instance and reports back
                // through OnSigninDeviceSuccess or OnSigninDeviceFail.
                SyranexAPI.Instance.StartCoroutine(SyranexAPI.Instance.SigninDevice(EmailInputField.text, PasswordInputField.text,
                                OnSigninDeviceSuccess, OnSigninDeviceFail));
                loginProcessing = true;
                LoginPanelStart.SetActive(false);
                LoginPanelWait.SetActive(true);
                LoginPanelError.SetActive(false);
            }
            else
            {
                LoginInputError.SetActive(true);
                Debug.Log("Email or password is empty or invalid");
            }
        }


        public void OnSigninDeviceSuccess()
        {
            LoginPanel.SetActive(false);
            loginProcessing = false;
            BackButton.SetActive(false);
            // SetState recomputes BackButton from the new state, which overrides the hide just
            // above. The in-app product is then refreshed for the signed-in device.
            SetState();
            SyranexAPIBilling.Instance.UpdateFullGameInAppProduct();
        }

        /// <summary>
        /// Leaves the panel on the continue screen. The device state is not refreshed here.
        /// </summary>
        public void OnSignUpDeviceSuccess()
        {
            registrationProcessing = false;

            RegistrationInputError.SetActive(false);
            RegistrationPanelStart.SetActive(false);
            RegistrationPanelWait.SetActive(false);
            RegistrationPanelError.SetActive(false);
            RegistrationPanelContinue.SetActive(true);
        }

        public void OnSignUpDeviceFail(string message, Exception ex)
        {
            registrationProcessing = false;

            RegistrationPanelStart.SetActive(false);
            RegistrationPanelWait.SetActive(false);
            RegistrationPanelContinue.SetActive(false);
            RegistrationPanelError.SetActive(true);

            // Without an exception, the server's error code is mapped to a localization key. With
            // one, the exception message itself is used as the key.
            if (ex == null)
            {
                RegistrationPanelErrorMessageText.gameObject.GetComponent<TextLocalization>().SetKey(GetSigninErrorLocalizationKey(message));
            }
            else
            {
                RegistrationPanelErrorMessageText.gameObject.GetComponent<TextLocalization>().SetKey(ex.Message);
            }
            
        }

        /// <summary>
        /// Maps a server error code to a localization key. Example: "UserExist" gives
        /// "fail_message_sys_UserExist".
        /// </summary>
        public string GetSigninErrorLocalizationKey(string error)
        {
            switch (error)
            {
                case "InvalidJsonData":               
                    return "fail_message_sys_InvalidJsonData";    
                case "InvalidFormatEmail":                  
                    return "fail_message_sys_InvalidFormatEmail";            
                case "InvalidFormatPassword":                  
                    return "fail_message_sys_InvalidFormatPassword";
                case "InvalidDeviceToken":                 
                    return "fail_message_sys_InvalidDeviceToken";
                case "UserOrPasswordNotFound":                  
                    return "fail_message_user_UserOrPasswordNotFound";     
                case "UserNotConfirmed":                 
                    return "fail_message_user_UserNotConfirmed";     
                case "DeviceNotFound":
                    return "fail_message_sys_DeviceNotFound";
                case "DatabaseError":
                    return "fail_message_sys_DatabaseError";
                case "UserExist":
                    return "fail_message_sys_UserExist";
                case "RetryLimitError":
                    return "fail_message_sys_RetryLimitError";
                case "MailerError":
                    return "fail_message_sys_MailerError";
            }

            // Used for any unknown code, and also for null, because a null string matches no case.
            return "start_error_http";
        }

        public void OnSigninDeviceFail(string message, Exception ex)
        {
            loginProcessing = false;
            LoginPanelStart.SetActive(false);
            LoginPanelWait.SetActive(false);
            LoginPanelError.SetActive(true);

            // Same rule as registration: mapped code without an exception, raw exception message
            // with one.
            if(ex == null)
            {
                LoginPanelErrorMessageText.gameObject.GetComponent<TextLocalization>().SetKey(GetSigninErrorLocalizationKey(message));
            }
            else
            {
                LoginPanelErrorMessageText.gameObject.GetComponent<TextLocalization>().SetKey(ex.Message);
            }

            
        }

        //-----------------------------------------------
        // Go to registration page
        public void OnRegisterLinkClick()
        {
            // PlayerPrefs value "SyranexStoreOffered": no key or 1 means the store offer is still
            // pending. The first click sets it to 2 and shows the store offer; later clicks open
            // the URL directly.
            syranexStoreOfferOnRegisterClick = true;

            if (!PlayerPrefs.HasKey("SyranexStoreOffered") ||
                PlayerPrefs.GetInt("SyranexStoreOffered") == 1)
            {
                Debug.Log("SyranexStoreOffered write Prefs 2");
                PlayerPrefs.SetInt("SyranexStoreOffered", 2);
                ShowSyranexStorePanelOffer();
            }
            else
            {
                // The offer has already been made, so the registration page opens directly.
                Application.OpenURL(SyranexNetworkRegisterURL);
            }
                

            OnButtonClick(ButtonName.Register);
        }

        //-----------------------------------------------
        // Open store app
        public void OnFibNetworkButtonClick()
        {
            // Same pending-offer rule: the first click shows the offer and records it as made, and
            // only later clicks open the app.
            if (!PlayerPrefs.HasKey("SyranexStoreOffered")||
                PlayerPrefs.GetInt("SyranexStoreOffered") == 1)
            {
                Debug.Log("SyranexStoreOffered write Prefs 2");
                PlayerPrefs.SetInt("SyranexStoreOffered", 2);
                ShowSyranexStorePanelOffer();
            }
            else
            {
                TryOpenApp();
            }
              
        }

        


        //-----------------------------------------------
        // Help button
        public void OnSupportButtonLinkClick()
        {
            // Builds a mailto link whose body is prefilled with the product name, device model and
            // operating system, followed by an already-escaped prompt line.
            var strBuilder = new System.Text.StringBuilder();
            var body = string.Format("Application: {0}\nDevice: {1}\nOperating System: {2}\n",
                    Application.productName,
                    SystemInfo.deviceModel,
                    SystemInfo.operatingSystem);
            strBuilder.Append("mailto:support@vendor.example?subject=Troubleshooting&body=");
            strBuilder.Append(MyEscapeURL(body));
            strBuilder.Append("Please%20describe%20your%20issue%20here:");
            Application.OpenURL(strBuilder.ToString());
        }

        //-----------------------------------------------
        public static string MyEscapeURL(string url)
        {
            return WWW.EscapeURL(url).Replace("+", "%20");
        }

        //-----------------------------------------------
        // Other Methods
        //-----------------------------------------------
        public void UpdatePanel()
        {
            Debug.Log("Updating Club Panel");

            StartPanel();
        }

        //-----------------------------------------------
        public void StartPanel()
        {
             // Seeds the store-offer preference with 1, which means "offer pending". An existing
             // value such as 2 is never overwritten, so the offer shows only once.
             if (!PlayerPrefs.HasKey("SyranexStoreOffered"))
            {
                Debug.Log("SyranexStoreOffered write Prefs");
                PlayerPrefs.SetInt("SyranexStoreOffered", 1);
            }

            SetState();
        }

        //-----------------------------------------------

        public enum FNUIState
        {
            FNTrialOptions,
            FNLogin,
            FNWelcome,
            FNPurchased,
            FNError
        }

        private static Dictionary<string, int> _stateTable;
    }
}
