using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Assets.SyranexAPI.Scripts.SyranexLocalization;
using BestHTTP;
using LitJson;
using UnityEngine;

namespace Assets.SyranexAPI.Scripts
{
    /// <summary>
    /// Core of the SDK: registers the device, reads the application status, blocks the app when
    /// it may not run, and sends the SDK's requests to the backend. Answers are the envelope
    /// {"status","message","data"}; a "fail" answer hands its message to the fail callback.
    /// </summary>
    public class SyranexAPI : MonoBehaviour
    {
        public enum FreemiumType
        {
            Trial,
            TriesCount,
            TrialLevel,
            CustomInApps,
            Currency
        }

        public class InitializationProgressEventArgs : EventArgs
        {
            public float Progress;
        }

        public class AppBlockEventArgs : EventArgs
        {
            public enum BlockEventType
            {
                TrialEnd,
                NetworkUnavailable,
                WaitingUserConfirm,
                HTTPRequestFail,
                TimeSyncFail
            }

            public BlockEventType AppBlockType;
        }

        public static SyranexAPI Instance;

        public string ServerUrl = "http://127.0.0.1:5080/";
        public string AppId = string.Empty;
        public FreemiumType AppFreemiumType;
        public string FullGameInApp;
        public List<string> InAppProductIDs = new List<string>();

        public static event EventHandler InitializedEvent;
        public static event EventHandler<InitializationProgressEventArgs> InitializationProgressEvent;
        public event EventHandler<AppBlockEventArgs> BlockApplication;

        public static string DeviceToken;
        public static string UserGuid;
        public static string AppGuid;

        public bool IsPurchased { get; private set; }
        public bool TrialActive { get; private set; }
        public bool PremiumCodeActive { get; private set; }
        public int PremiumCodeHoursLeft { get; private set; }
        public bool IsDeviceConfirmed { get; private set; }
        public Dictionary<string, int> Trials = new Dictionary<string, int>();
        public string UserName { get; private set; }
        public int DiscountPercent { get; private set; }
        public int LocalizationVersion { get; private set; }

        private HttpRequestChain chain;
        private int requestsDone;
        private bool initFailed;
        private string purchaseToken;

        public static string SessionGuid { get { return SyranexAPIEvents.sessionUID.ToString(); } }

        public static bool NetworkAvailable
        {
            get { return Application.internetReachability != NetworkReachability.NotReachable; }
        }

        /// <summary>
        /// Made on first use and kept in PlayerPrefs, so it stays the same across runs.
        /// </summary>
        public static string InstallationGuid
        {
            get
            {
                if (!PlayerPrefs.HasKey("InstallationGuid"))
                    PlayerPrefs.SetString("InstallationGuid", Guid.NewGuid().ToString());
                return PlayerPrefs.GetString("InstallationGuid");
            }
        }

        /// <summary>
        /// UTC now in W3C form, for example 2024-05-01T12:30:00Z.
        /// </summary>
        public static string GetFormattedW3CDate()
        {
            return DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);
        }

        void Awake()
        {
            if (Instance == null)
                Instance = this;
            else if (Instance != this)
                Destroy(gameObject.GetComponent(Instance.GetType()));
            DontDestroyOnLoad(gameObject);
            AppGuid = AppId;
        }

        /// <summary>
        /// Registers the device, then reads the application status; each answer moves the progress
        /// on, the last to 1. It waits one frame so that screens subscribing in their Start hear
        /// every block.
        /// </summary>
        IEnumerator Start()
        {
            // The strings on hand are loaded first, so that a start-up error shows words.
            new LocalizationController().LoadStored();
            yield return null;
            if (!NetworkAvailable)
            {
                Block(AppBlockEventArgs.BlockEventType.NetworkUnavailable);
                yield break;
            }
            chain = gameObject.AddComponent<HttpRequestChain>();
            chain.Source = this;
            chain.RequestChain = new List<ChainItem>
            {
                new ChainItem { func = RegisterDevice, onSuccess = OnRequestDone, onFail = OnRequestFail },
                new ChainItem { func = GetAppStatus, onSuccess = OnRequestDone, onFail = OnRequestFail }
            };
            StartCoroutine(chain.StartChain(OnInitialized, null));
        }

        void OnRequestDone()
        {
            if (InitializationProgressEvent != null)
                InitializationProgressEvent(this, new InitializationProgressEventArgs { Progress = (float)++requestsDone / chain.RequestChain.Count });
        }

        /// <summary>
        /// The first failed request ends the chain, so start-up blocks once.
        /// </summary>
        void OnRequestFail()
        {
            initFailed = true;
            chain.RequestChain.Clear();
            Block(AppBlockEventArgs.BlockEventType.HTTPRequestFail);
        }

        /// <summary>
        /// A start-up with a failed request stays blocked and is not initialized. The licence check
        /// runs whatever a listener throws.
        /// </summary>
        void OnInitialized()
        {
            if (initFailed)
                return;
            try
            {
                if (InitializedEvent != null)
                    InitializedEvent(this, EventArgs.Empty);
                new LocalizationController().Init();
                SyranexAPIEvents.Instance.StartSessionEvent();
            }
            finally
            {
                CheckIsApplicationAvailable();
            }
        }

        void Block(AppBlockEventArgs.BlockEventType type)
        {
            SyranexAPIDebug.LogMessage(this, "Block: " + type);
            if (BlockApplication != null)
                BlockApplication(this, new AppBlockEventArgs { AppBlockType = type });
        }

        /// <summary>
        /// The licence check: with no purchase, trial or code the app is blocked, except for apps
        /// that sell their own in-app items.
        /// </summary>
        public void CheckIsApplicationAvailable()
        {
            if (!IsPurchased && !TrialActive && !PremiumCodeActive && AppFreemiumType != FreemiumType.CustomInApps)
                Block(AppBlockEventArgs.BlockEventType.TrialEnd);
        }

        IEnumerator RegisterDevice(Action ok, Action fail)
        {
            SyranexAPIDeviceInfo.InstallationInfo device = new SyranexAPIDeviceInfo.InstallationInfo();
            device.os.name = SystemInfo.operatingSystem;
            device.resolution.width = Screen.width;
            device.resolution.height = Screen.height;
            device.datetime.timezone = TimeZoneInfo.Local.Id;
            device.app.id = AppId;
            device.app.name = Application.productName;
            device.app.version = Application.version;
            return Send("api/device/register", new SyranexAPIDeviceInfo.DeviceInfo { device = device },
                (text, data) =>
                {
                    DeviceToken = (string)data["deviceToken"];
                    UserGuid = (string)data["userGuid"];
                    ok();
                }, (message, e) => fail());
        }

        IEnumerator GetAppStatus(Action ok, Action fail)
        {
            return Send("api/app/status", null, (text, data) =>
            {
                IsPurchased = (bool)data["isPurchased"];
                TrialActive = (bool)data["trialActive"];
                PremiumCodeActive = (bool)data["premiumCodeActive"];
                PremiumCodeHoursLeft = (int)data["premiumCodeHoursLeft"];
                IsDeviceConfirmed = (bool)data["isDeviceConfirmed"];
                Trials.Clear();
                foreach (string key in data["trials"].Keys)
                    Trials[key] = (int)data["trials"][key];
                UserName = (string)data["userName"];
                DiscountPercent = (int)data["discountPercent"];
                LocalizationVersion = (int)data["localizationVersion"];
                ok();
            }, (message, e) => fail());
        }

        /// <summary>
        /// json is a cached array of events; it goes out as an AppCustomEventBatch.
        /// </summary>
        public IEnumerator SendCustomEventBatch(string json, Action ok, Action fail)
        {
            return Send("api/events", "{\"EventBatch\":" + json + "}", (text, data) => ok(), (message, e) => fail());
        }

        /// <summary>
        /// ok receives the whole answer text, which is what SyranexLocalization.SetLanguage reads.
        /// </summary>
        public IEnumerator GetLocalization(SystemLanguage language, Action<string> ok, Action fail)
        {
            return Send("api/localization/" + language, null, (text, data) => ok(text), (message, e) => fail());
        }

        public IEnumerator CreateSyranexAccount(string email, Action ok, Action<string, Exception> fail)
        {
            return Send("api/account/signup", new SyranexAPIDeviceInfo.SignUpData { email = email }, (text, data) => ok(), fail);
        }

        public IEnumerator SigninDevice(string email, string password, Action ok, Action<string, Exception> fail)
        {
            return Send("api/account/signin",
                new SyranexAPIDeviceInfo.SigninData { email = email, password = password, deviceToken = DeviceToken },
                (text, data) =>
                {
                    IsDeviceConfirmed = true;
                    UserName = (string)data["userName"];
                    ok();
                }, fail);
        }

        /// <summary>
        /// Once the backend accepts a receipt the status is read again before ok, so that the
        /// backend stays the one authority on the licence.
        /// </summary>
        public IEnumerator SendAndroidPurchase(string receipt, Action ok, Action fail)
        {
            purchaseToken = receipt;
            return Send("api/purchase/android", new SyranexAPIPayments.AndroidPurchase { userGuid = UserGuid, receipt = receipt },
                (text, data) => StartCoroutine(GetAppStatus(ok, fail)), (message, e) => fail());
        }

        public IEnumerator SendIOSPurchase(string receipt, Action ok, Action fail)
        {
            purchaseToken = receipt;
            return Send("api/purchase/ios", new SyranexAPIPayments.IOSPurchase { userGuid = UserGuid, receipt = receipt },
                (text, data) => StartCoroutine(GetAppStatus(ok, fail)), (message, e) => fail());
        }

        /// <summary>
        /// Asks the backend to credit the last purchase sent to the user's wallet.
        /// </summary>
        public void InitWalletAndSpendPurchaseToken()
        {
            StartCoroutine(Send("api/wallet/credit", new { userGuid = UserGuid, token = purchaseToken },
                (text, data) => SyranexAPIDebug.LogMessage(this, "Wallet balance: " + data["balance"]),
                (message, e) => SyranexAPIDebug.LogMessage(this, "Wallet credit failed: " + message)));
        }

        public bool GetInAppProductStatus(string id)
        {
            return PlayerPrefs.GetInt("InApp_" + id, 0) == 1;
        }

        public void WriteInAppProductsData(string id, bool owned)
        {
            PlayerPrefs.SetInt("InApp_" + id, owned ? 1 : 0);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// GET without a body, POST with one (a string is sent as it is, anything else as JSON).
        /// ok gets the answer text and its "data"; fail gets the answer's message, or the exception
        /// when there was no answer to read.
        /// </summary>
        IEnumerator Send(string path, object body, Action<string, JsonData> ok, Action<string, Exception> fail)
        {
            bool finished = false;
            HTTPRequest request = new HTTPRequest(new Uri(new Uri(ServerUrl), path), body == null ? HTTPMethods.Get : HTTPMethods.Post,
                (req, resp) => finished = true);
            request.AddHeader("X-App-Id", AppId);
            if (DeviceToken != null)
                request.AddHeader("X-Device-Token", DeviceToken);
            if (body != null)
                request.RawData = Encoding.UTF8.GetBytes(body as string ?? JsonMapper.ToJson(body));
            request.Send();
            while (!finished)
                yield return null;

            if (request.Response == null)
            {
                SyranexAPIDebug.DebugHTTPException(request.Exception, path);
                fail(null, request.Exception);
                yield break;
            }
            SyranexAPIDebug.DebugHTTPResponse(request.Response, path);
            JsonData json;
            try
            {
                json = JsonMapper.ToObject(request.Response.DataAsText);
            }
            catch (Exception e)
            {
                SyranexAPIDebug.DebugHTTPException(e, path);
                fail(null, e);
                yield break;
            }
            if ((string)json["status"] == "success")
                ok(request.Response.DataAsText, json["data"]);
            else
                fail((string)json["message"], null);
        }
    }
}
