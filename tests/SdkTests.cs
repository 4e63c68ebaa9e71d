/*
 * Runs whole SDK start-ups against the local Server, covering licence blocks and the menu, event
 * batching and the cache folder, localization download and fallback, billing, the sign-in and
 * sign-up panels, menu fades, lens presets and analytics. Each test adds the SDK, plus the screens
 * when it checks UI. It then advances game time with Wait, Host.Run or Host.Step until a condition
 * holds, and checks UI state, Host.Logs, Blocks and the files the server writes.
 */
using System.IO;
using System.Linq;
using Assets.SyranexAPI.Scripts;
using Assets.SyranexAPI.Scripts.SyranexLocalization;
using Assets.SyranexAPI.Scripts.UI;
using Assets.SyranexAPI.Scripts.Utils;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Block = Assets.SyranexAPI.Scripts.SyranexAPI.AppBlockEventArgs.BlockEventType;

namespace Tests
{
    public class SdkTests : SdkTest
    {
        // Job 14
        [Fact]
        public void StartUpReportsProgressThenTheRefusedLicenceOpensTheMenuOnTheTrialEndPanel()
        {
            // The default TriesCount type with a refused licence ends in exactly one TrialEnd
            // block.
            AddSdk();
            AddScreens();
            Assert.True(Wait(() => Initialized && MenuOpen));
            // Two progress steps arrive, 0.5 then 1, and the bar ends full with no error shown.
            Assert.Equal(new[] { 0.5f, 1f }, Progress);
            Assert.Equal(1f, StartScreen.ProgressbarForeground.fillAmount);
            Assert.False(StartScreen.ErrorText.gameObject.activeSelf);
            Assert.NotNull(SyranexAPI.DeviceToken);
            Assert.Equal(new[] { Block.TrialEnd }, Blocks);
            // While the trial-end panel is open, the settings button stays hidden and only buy and
            // login are offered.
            Assert.False(Menu.SettingButtonCanvas.activeSelf);
            Assert.True(Panel.TrialEndText.activeSelf && Panel.BuyButton.activeSelf && Panel.LoginButton.activeSelf);
            Assert.False(Panel.BackButton.activeSelf || Panel.StatusText.enabled);
        }

        [Fact]
        public void AThrowingInitializedListenerDoesNotSkipTheLicenceBlock()
        {
            // SdkTest's listener was subscribed first in the constructor, so Initialized is
            // already true when this listener throws; the block must still arrive.
            SyranexAPI.InitializedEvent += (s, e) => throw new System.InvalidOperationException("listener");
            AddSdk();
            AddScreens();
            Assert.True(Wait(() => Initialized && MenuOpen));
            Assert.Equal(new[] { Block.TrialEnd }, Blocks);
        }

        [Fact]
        public void StartUpWithoutNetworkOrBackendShowsTheMatchingError()
        {
            // With no network, start-up stops at once with one NetworkUnavailable block and its
            // message, and the progress bar is hidden.
            Application.internetReachability = NetworkReachability.NotReachable;
            AddSdk();
            AddScreens();
            Host.Run(0.1f);
            Assert.Equal(new[] { Block.NetworkUnavailable }, Blocks);
            Assert.Equal("No network connection. Please connect to the internet.", StartScreen.ErrorText.text);
            Assert.False(StartScreen.ProgressBar.gameObject.activeSelf);

            // The screen left with its scene hears no later start-up.
            var left = StartScreen;
            Host.Reset();
            AddSdk();
            Assert.True(Wait(() => Initialized));
            Assert.Equal(0, left.ProgressbarForeground.fillAmount);
            // These flags are cleared because the constructor's static listeners keep recording
            // after each reset.
            Initialized = false;
            Progress.Clear();

            Host.Reset();
            Blocks.Clear();
            // With the server stopped, the request fails.
            Server.Stop();
            AddSdk();
            AddScreens();
            // After the first block, 0.2 s more of game time shows that no second block follows,
            // and that neither progress nor Initialized was reported.
            Assert.True(Wait(() => Blocks.Count > 0));
            Host.Run(0.2f);
            Assert.Equal(new[] { Block.HTTPRequestFail }, Blocks);
            Assert.Equal("Could not reach the server. Please try again later.", StartScreen.ErrorText.text);
            Assert.False(Initialized);
            Assert.Empty(Progress);
        }

        // Job 15
        [Fact]
        public void AFullBatchAndQuittingEachWriteACacheFileThatTheNextSendDeliversAndDeletes()
        {
            AddSdk();
            Assert.True(Wait(() => Initialized));
            // Start-up queues a SessionStart event marked FirstSession. Four kills bring the batch
            // to five, the MaxEventBatchSize set in AddSdk, so the next Step writes one cache
            // file.
            Assert.Contains(Events.EventBatchList, e => e.eventType == (int)SyranexAPIEvents.EventType.SessionStart && e.param1 == "FirstSession");
            string cache = Path.Combine(DataDir, "Cache");
            for (int i = 0; i < 4; i++)
                Events.SendCustomEvent(SyranexAPIEvents.EventType.Kills, new[] { "kill" + i }, string.Empty);
            Host.Step();
            Assert.Single(Directory.GetFiles(cache));
            // At the send rate, the file is delivered and deleted, and the server logs all five
            // events.
            Assert.True(Wait(() => Directory.GetFiles(cache).Length == 0));
            Assert.Equal(5, Received().Length);

            Events.SendCustomEvent(SyranexAPIEvents.EventType.LevelFinish, new[] { "Level1" }, string.Empty);
            // Quitting writes the partly filled batch to the cache at once.
            Host.Quit();
            var quitBatch = JsonMapper.ToObject(File.ReadAllText(Directory.GetFiles(cache).Single()));
            // The quit batch holds exactly two events, type 45 then type 6, and type 6 is the last
            // line the server records.
            Assert.Equal(new[] { 45, 6 }, Enumerable.Range(0, quitBatch.Count).Select(i => (int)quitBatch[i]["eventType"]));
            Assert.True(Wait(() => Directory.GetFiles(cache).Length == 0));
            Assert.Contains("\"eventType\":6", Received().Last());
        }

        [Fact]
        public void ShortEventParamsArePaddedToTenAndCarryTheSessionIdentity()
        {
            AddSdk();
            Events.SendCustomEvent(SyranexAPIEvents.EventType.Kills, new[] { "zombie", "3" }, "adv");
            var e = Events.EventBatchList.Last();
            // Kills arrives as event type 9.
            Assert.Equal(9, e.eventType);
            // Two params were given; the other eight of the ten slots are null.
            Assert.Equal(new[] { "zombie", "3", null, null, null, null, null, null, null, null },
                new[] { e.param1, e.param2, e.param3, e.param4, e.param5, e.param6, e.param7, e.param8, e.param9, e.param10 });
            // Each event carries the current session, the installation GUID stored in PlayerPrefs
            // and the AppId set by AddSdk.
            Assert.Equal(SyranexAPIEvents.sessionUID.ToString(), e.sessionGuid);
            Assert.Equal(PlayerPrefs.GetString("InstallationGuid"), e.installationGuid);
            Assert.Equal("zombie-rails", e.appId);
        }

        [Fact]
        public void TheBatchIsCachedWhenItReachesItsLimitAndOnlyWithNetwork()
        {
            // With no network and LockSendEvents on, nothing is sent, so only the caching rule is
            // under test.
            Application.internetReachability = NetworkReachability.NotReachable;
            AddSdk();
            Events.MaxEventBatchSize = 3;
            Events.LockSendEvents = true;
            string cache = Path.Combine(DataDir, "Cache");
            // Three events reach the limit of 3, yet with no network no cache file is written.
            for (int i = 0; i < 3; i++)
                Events.SendCustomEvent(SyranexAPIEvents.EventType.Info, new[] { "e" + i }, string.Empty);
            Host.Step();
            Assert.Empty(Directory.GetFiles(cache));

            // Once the network returns, the cache file holds exactly the three earlier events, and
            // e3 stays alone in the live batch.
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Host.Step();
            Events.SendCustomEvent(SyranexAPIEvents.EventType.Info, new[] { "e3" }, string.Empty);
            Host.Step();
            Assert.Equal(3, JsonMapper.ToObject(File.ReadAllText(Directory.GetFiles(cache).Single())).Count);
            Assert.Single(Events.EventBatchList);
        }

        // Job 16
        [Fact]
        public void LocalizationDownloadsEnglishAndTheDeviceLanguageAndLabelsFollow()
        {
            // German is requested, so the German texts are fetched as well as English, and the
            // label switches to them.
            Application.systemLanguage = SystemLanguage.German;
            var trial = Label("fn_trial");
            AddSdk();
            Assert.True(Wait(() => trial.text == "Testversion"));
            // English is saved under Localization in the data folder, and Localization_German is
            // stored as 1.
            Assert.True(File.Exists(Path.Combine(DataDir, "Localization", "English.txt")));
            Assert.Equal(1, PlayerPrefs.GetInt("Localization_German"));

            // With the server down, a new controller applies the saved texts at once, without
            // waiting.
            Server.Stop();
            trial.text = string.Empty;
            new LocalizationController().Init();
            Assert.Equal("Testversion", trial.text);
        }

        [Fact]
        public void LocalizationFallsBackToTheDownloadedThenToTheBundledEnglish()
        {
            // French is requested. The labels show the downloaded English, whose texts end in
            // "(server)", which is the first fallback.
            Application.systemLanguage = SystemLanguage.French;
            var trial = Label("fn_trial");
            var http = Label("start_error_http");
            AddSdk();
            Assert.True(Wait(() => trial.text == "Trial (server)"));
            Assert.Equal("Server unreachable (server)", http.text);

            // With the server down and the download deleted, the labels fall back to the English
            // bundled in Resources.
            Server.Stop();
            Directory.Delete(Path.Combine(DataDir, "Localization"), true);
            new LocalizationController().Init();
            Assert.True(Wait(() => trial.text == "Trial version"));
            Assert.Equal("Could not reach the server. Please try again later.", http.text);
        }

        // Job 17
        [Fact]
        public void BillingShowsTheFullGamePriceAndAnUnpaidPurchaseLeavesTheGameLocked()
        {
            // Of the two products, only full_game matches FullGameInApp, so its price is the one
            // shown.
            AndroidInAppPurchaseManager.Catalogue.Add(new GoogleProductTemplate { SKU = "coins", LocalizedPrice = "0.99 USD", Price = 0.99f });
            AndroidInAppPurchaseManager.Catalogue.Add(new GoogleProductTemplate { SKU = "full_game", LocalizedPrice = "4.99 USD", Price = 4.99f });
            AddSdk();
            AddScreens();
            var buy = Ui<FNUIBuyButton>("BuyButton", b => b.enabled = false);
            var price = Ui<FNUIApiGrab>("Price", g => {
                g.grabType = FNUIApiGrab.EGrabType.FullGamePrice;
                g.gameObject.AddComponent<Text>();
                g.enabled = false;
            });
            // With no discount, a badge's text is empty and its image hidden.
            var badge = Ui<FNUIApiGrab>("Badge", g => {
                g.grabType = FNUIApiGrab.EGrabType.DiscountBadge;
                g.gameObject.AddComponent<Text>();
                g.gameObject.AddComponent<Image>();
            });
            Ui<FNUIApiGrab>("ImageBadge", g => {
                g.grabType = FNUIApiGrab.EGrabType.DiscountBadge;
                g.gameObject.AddComponent<Image>();
            });
            Assert.True(Wait(() => Initialized && MenuOpen));
            Assert.Equal(string.Empty, badge.GetComponent<Text>().text);
            Assert.False(badge.GetComponent<Image>().enabled);
            // The purchase target is the full_game product, and both the buy button and the price
            // grab show its localized price.
            Assert.Equal("full_game", Billing.PurchaseTarget.AndroidTemplate.SKU);
            Assert.Equal("4.99 USD", buy.PriceText.text);
            Assert.Equal("4.99 USD", price.GetComponent<Text>().text);
            Assert.False(buy.DiscountBadge.activeSelf);

            // Without a paid purchase, the buy attempt logs a failure, the backend records nothing
            // and the trial-end panel stays.
            Panel.OnBuyButtonClick();
            Host.Run(0.2f);
            Assert.Contains("Log: SyranexAPIBilling:Purchase failed", Host.Logs);
            Assert.False(File.Exists(Path.Combine(BackendDir, "purchases.jsonl")));
            Assert.True(Panel.BuyButton.activeSelf && Panel.TrialEndText.activeSelf);

            // A paid purchase is accepted by the backend, whose status read again keeps the game locked.
            AndroidInAppPurchaseManager.Instance.TestPayNextPurchase();
            Panel.OnBuyButtonClick();
            // Two successful status logs are counted: one from start-up and one after the
            // purchase.
            Assert.True(Wait(() => Host.Logs.Count(l => l == "Log: SyranexAPI:api/app/status:Status Code:200") == 2));
            Assert.Single(File.ReadAllLines(Path.Combine(BackendDir, "purchases.jsonl")));
            Assert.False(Api.IsPurchased);
            Assert.True(Panel.BuyButton.activeSelf && Panel.TrialEndText.activeSelf);
        }

        [Fact]
        public void APaidInAppItemIsMarkedOwnedWhileTheFullGameStaysLocked()
        {
            AndroidInAppPurchaseManager.Catalogue.Add(new GoogleProductTemplate { SKU = "coins", LocalizedPrice = "0.99 USD", Price = 0.99f });
            // CustomInApps with coins as an in-app product; the full game is not offered for
            // purchase here.
            AddSdk(SyranexAPI.FreemiumType.CustomInApps, "full_game", "coins");
            Assert.True(Wait(() => Billing.IsInitialized));
            // A button for an item not owned is white after one Step.
            var button = InAppButton("coins");
            Host.Step();
            Assert.Equal(Color.white, button.color);

            AndroidInAppPurchaseManager.Instance.TestPayNextPurchase();
            button.GetComponent<InAppButton>().OnButtonClick();
            Assert.True(Wait(() => Api.GetInAppProductStatus("coins")));
            Assert.Single(File.ReadAllLines(Path.Combine(BackendDir, "purchases.jsonl")));
            // A new button made after the purchase reads the owned status and turns green.
            var again = InAppButton("coins");
            Host.Step();
            Assert.Equal(Color.green, again.color);
            // Owning coins leaves both the full game and full_game not owned.
            Assert.False(Api.IsPurchased || Api.GetInAppProductStatus("full_game"));
        }

        /// <summary>
        /// Creates an InAppButton for id with the Image whose colour the tests check after a Step.
        /// </summary>
        static Image InAppButton(string id)
        {
            var go = new GameObject(id);
            go.AddComponent<InAppButton>().InappID = id;
            return go.AddComponent<Image>();
        }

        // Job 18
        [Fact]
        public void SignInChecksTheInputThenSignsInOnlyAStartedUser()
        {
            AddSdk();
            AddScreens();
            Assert.True(Wait(() => Initialized && MenuOpen));
            Panel.OnLoginButtonClick();
            // Each bad input keeps the start view and shows the input error: first the password,
            // then the email without @.
            SignIn("known@test.com", "12345");
            Assert.True(Panel.LoginInputError.activeSelf && Panel.LoginPanelStart.activeSelf);
            Panel.OnTextInput();
            SignIn("known-test.com", "secret1");
            Assert.True(Panel.LoginInputError.activeSelf && Panel.LoginPanelStart.activeSelf);

            // A well-formed but unknown email reaches the server, and the panel shows the key for
            // UserOrPasswordNotFound.
            SignIn("nobody@test.com", "secret1");
            Assert.True(Panel.LoginPanelError.activeSelf);
            Assert.Equal("fail_message_user_UserOrPasswordNotFound", Panel.LoginPanelErrorMessageText.GetComponent<TextLocalization>().Key);

            Panel.OnBackButtonClick();
            Assert.True(Panel.LoginPanelStart.activeSelf);
            // The preset account signs in: the login UI closes, user info shows, the device is
            // confirmed and the name comes from the server.
            SignIn("known@test.com", "secret1");
            Assert.False(Panel.LoginPanel.activeSelf || Panel.LoginButton.activeSelf);
            Assert.True(Panel.UserInfo.activeSelf && Api.IsDeviceConfirmed);
            Assert.Equal("Known User", Api.UserName);
        }

        /// <summary>
        /// Waits until the wait view is gone, whatever the result, so the caller can check either
        /// outcome.
        /// </summary>
        void SignIn(string email, string password)
        {
            Panel.EmailInputField.text = email;
            Panel.PasswordInputField.text = password;
            Panel.OnSendCredentialsButtonClick();
            Assert.True(Wait(() => !(Panel.LoginPanel.activeSelf && Panel.LoginPanelWait.activeSelf)));
        }

        [Fact]
        public void SignUpRecordsTheEmailWhichThenWaitsForConfirmation()
        {
            AddSdk();
            AddScreens();
            Assert.True(Wait(() => Initialized && MenuOpen));
            Panel.OnRegisrationButtonClick();
            Panel.RegEmailInputField.text = "new@test";
            Panel.OnSendRegCredentialsButtonClick();
            Assert.True(Panel.RegistrationInputError.activeSelf);

            Panel.RegEmailInputField.text = "new@test.com";
            Panel.OnSendRegCredentialsButtonClick();
            Assert.True(Wait(() => Panel.RegistrationPanelContinue.activeSelf));
            // Sending the same email again gives UserExist.
            Panel.OnSendRegCredentialsButtonClick();
            Assert.True(Wait(() => Panel.RegistrationPanelError.activeSelf));
            Assert.Equal("fail_message_sys_UserExist", Panel.RegistrationPanelErrorMessageText.GetComponent<TextLocalization>().Key);

            // The recorded email has not been confirmed, so sign-in answers UserNotConfirmed.
            Panel.OnLoginButtonClick();
            SignIn("new@test.com", "secret1");
            Assert.Equal("fail_message_user_UserNotConfirmed", Panel.LoginPanelErrorMessageText.GetComponent<TextLocalization>().Key);
        }

        [Fact]
        public void BackButtonStepsBackAndTheRegisterLinkOffersTheStoreFirst()
        {
            AddSdk();
            AddScreens();
            Assert.True(Wait(() => Initialized && MenuOpen));
            Panel.OnLoginButtonClick();
            // The first Back leaves the login panel. A second Back leaves the menu open, even
            // after a second of game time.
            Panel.OnBackButtonClick();
            Assert.False(Panel.LoginPanel.activeSelf);
            Panel.OnBackButtonClick();
            Host.Run(1);
            Assert.True(MenuOpen);

            Assert.False(Panel.SyranexStoreInstallPanel.activeSelf);
            // The first register link shows the store install panel instead of a URL, and
            // cancelling opens the register URL. Later clicks open it directly.
            Panel.OnRegisterLinkClick();
            Assert.True(Panel.SyranexStoreInstallPanel.activeSelf);
            Assert.DoesNotContain(Host.Logs, l => l.Contains("OpenURL"));
            Panel.OnSyranexStoreCancelButtonClick();
            Assert.False(Panel.SyranexStoreInstallPanel.activeSelf);
            Assert.Contains("Log: OpenURL https://register.example/", Host.Logs);
            Host.Logs.Clear();
            Panel.OnRegisterLinkClick();
            Assert.Contains("Log: OpenURL https://register.example/", Host.Logs);
            Assert.False(Panel.SyranexStoreInstallPanel.activeSelf);

            // The support link builds a mailto whose body is URL-escaped; only its start and end
            // are checked.
            Panel.OnSupportButtonLinkClick();
            Assert.StartsWith("Log: OpenURL mailto:support@vendor.example?subject=Troubleshooting&body=Application%3a%20ZombieRails%0aDevice%3a%20Stand-in%20device%0a", Host.Logs.Last());
            Assert.EndsWith("%0aPlease%20describe%20your%20issue%20here:", Host.Logs.Last());
        }

        [Fact]
        public void ServerMessagesMapToKeysOfTheBundledEnglish()
        {
            AddSdk();
            // The panel is built without AddScreens, and the bundled English is loaded directly,
            // so keys are checked against that file only.
            Panel = Ui<FNUIUserPanel>("UserPanel");
            SyranexLocalization.SetLanguage(Resources.Load<TextAsset>("Localization/English").text);
            // Each server message maps to a key ending in "_" plus the message, and that key
            // exists in the bundled English.
            foreach (var message in new[] { "InvalidJsonData", "InvalidFormatEmail", "InvalidFormatPassword", "InvalidDeviceToken",
                "UserOrPasswordNotFound", "UserNotConfirmed", "DeviceNotFound", "DatabaseError", "UserExist", "RetryLimitError", "MailerError" })
            {
                string key = Panel.GetSigninErrorLocalizationKey(message);
                Assert.EndsWith("_" + message, key);
                Assert.True(SyranexLocalization.Exists(key), key);
            }
            // An unlisted message and null both fall back to start_error_http.
            Assert.Equal("start_error_http", Panel.GetSigninErrorLocalizationKey("LanguageNotFound"));
            Assert.Equal("start_error_http", Panel.GetSigninErrorLocalizationKey(null));
        }

        // Job 19
        [Fact]
        public void ABlockFadesTheMenuInAndClosingFadesItOut()
        {
            Application.internetReachability = NetworkReachability.NotReachable;
            AddSdk();
            AddScreens();
            // A second menu is added. After the block only one menu remains, and the copy is
            // destroyed.
            var copy = Ui<FNUIBase>("Menu2", m => m.FreemiumRoot.SetActive(false));
            var vr = Object.FindObjectOfType<VR_canvasUIcontroller>();
            // With no network the block comes at once; two Steps start the fade-in.
            Host.Step();
            Host.Step();
            Assert.True(Menu.FreemiumRoot.activeSelf && vr.EventSystemState);
            // Mid-fade, both the colour alpha and the panel alpha are below 1.
            Assert.True(Menu.mainUIgo.color.a < 1 && Menu.alphaPanel.alpha < 1);
            Host.Run(0.5f);
            Assert.Equal(Color.white, Menu.mainUIgo.color);
            Assert.True(MenuOpen);
            // Unity's equality reports the destroyed copy as null.
            Assert.True(copy == null);
            Assert.False(copy.FreemiumRoot.activeSelf);

            // Closing fades out the same way. Afterwards the root and the VR event system are off,
            // the settings button shows again and the colour alpha is 0.
            Menu.OnCloseUpwardButtonclick();
            Host.Step();
            Assert.True(Menu.FreemiumRoot.activeSelf && Menu.alphaPanel.alpha < 1);
            Host.Run(0.5f);
            Assert.False(Menu.FreemiumRoot.activeSelf || vr.EventSystemState);
            Assert.True(Menu.SettingButtonCanvas.activeSelf);
            Assert.Equal(0, Menu.mainUIgo.color.a);
        }

        [Fact]
        public void LensPresetsStepInTurnAndTheChosenOneIsSaved()
        {
            // A starting distance of 62 matches the second preset, so currentDisplayMode is 1 and
            // only that button is active.
            SyranexController.distanceBetweenLens = 62;
            var modes = new[] { 60f, 62f, 64f }.Select(d => new FNUISettings.ToggleDisplayMode { name = "lens" + d, distanceBetweenLens = d, button = new GameObject("lens" + d) }).ToArray();
            var settings = Ui<FNUISettings>("Settings", s => s.displayModes = modes);
            Assert.Equal(1, settings.currentDisplayMode);
            Assert.Equal(new[] { false, true, false }, modes.Select(m => m.button.activeSelf));
            // Next steps from 1 to 2 (64), then wraps from 2 to 0 (60).
            settings.NextDisplayMode();
            Assert.Equal(64f, SyranexController.distanceBetweenLens);
            settings.NextDisplayMode();
            Assert.Equal(new[] { true, false, false }, modes.Select(m => m.button.activeSelf));
            // The chosen 60 survives Quit and Reset in PlayerPrefs.
            Host.Quit();
            Host.Reset();
            Assert.Equal(60f, PlayerPrefs.GetFloat("FIB_lensDistance"));
        }

        [Fact]
        public void TheAnalyticsSessionStartsOnInitializedEventWithTheDeviceIds()
        {
            AddSdk();
            var ga = Ui<Analitycs>("Analytics").componentAnalitycs;
            Assert.True(Wait(() => Initialized));
            // Once initialization ends, the session is active with UserGuid as its user ID. Two
            // hits carry one custom dimension each: first DeviceToken, then UserGuid.
            Assert.True(ga.SessionActive);
            Assert.Equal(SyranexAPI.UserGuid, ga.UserIDOverride);
            Assert.Equal(new[] { SyranexAPI.DeviceToken, SyranexAPI.UserGuid }, ga.Hits.Select(h => h.GetCustomDimensions().Values.Single()));
            // Quitting ends the session.
            Host.Quit();
            Assert.False(ga.SessionActive);
        }

        // The licence check
        [Fact]
        public void TheRefusedLicenceBlocksEveryTypeButCustomInApps()
        {
            // CustomInApps with no full-game product: the refused licence raises no block and the
            // menu stays closed.
            AddSdk(SyranexAPI.FreemiumType.CustomInApps, null, "coins");
            AddScreens();
            Assert.True(Wait(() => Initialized));
            Host.Run(0.5f);
            Assert.Empty(Blocks);
            Assert.False(Menu.FreemiumRoot.activeSelf);

            // After the type is switched to Currency, a direct licence check raises TrialEnd
            // before the call returns.
            Api.AppFreemiumType = SyranexAPI.FreemiumType.Currency;
            Api.CheckIsApplicationAvailable();
            Assert.Equal(new[] { Block.TrialEnd }, Blocks);
        }
    }
}
