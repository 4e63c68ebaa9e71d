/*
 * Records analytics events in memory and ships them to the SyranexAPI server through a disk cache.
 * Each event is stamped with the API's device, session, app, installation and user IDs and
 * appended to EventBatchList. Update writes the list to a JSON file under persistentDataPath/Cache
 * once it reaches MaxEventBatchSize, and on quit a session-end event is added and the rest is
 * written. Every EventBatchSendRate seconds, while the network is up and sending is not locked,
 * the cached files are posted in turn and each one the server accepts is deleted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using BestHTTP;
using UnityEngine;

namespace Assets.SyranexAPI.Scripts
{
    public class SyranexAPIEvents : MonoBehaviour {
        /// <summary>
        /// Each value is sent as the integer eventType field, so existing members must keep their
        /// numbers; values such as 24 and 25 have no name here.
        /// </summary>
        public enum EventType
        {
            ViewFocus = 1,
            ObjectAction = 2,
            ObjectProcess = 3,
            HitMap = 4,
            SessionStart = 5,
            SessionEnd = 6,
            GameStart = 7,
            GameFinish = 8,
            Kills = 9,
            Info = 10,
            Login = 11,
            FBLogin = 12,
            BannerServerResponse = 13,
            Requested = 14,
            Received = 15,
            Decodeerror = 16,
            Downloaderror = 17,
            Shown = 18,
            Clicked = 19,
            Timeout = 20,
            Closed = 21,
            Downloaded = 22,
            Common = 23,
            Gamepad = 26,
            Registration = 27,
            TriesLeft = 30,
            FullVersion = 36,
            SphereOpen = 37,
            SphereClose = 38,
            AttractionStart = 39,
            AttractionEnd = 40,
            FlightStart = 41,
            FlightEnd = 42,
            TimeOnScreen = 43,
            LevelStart = 44,
            LevelFinish = 45,
            Checkpoint = 46,
            MultiplayerStart = 47,
            SkinsChange = 48,
        }
        /// <summary>
        /// Holds a fixed-length array of events whose entries start null until filled.
        /// </summary>
        [System.Serializable]
        public class AppCustomEventBatch
        {
            public AppCustomEvent[] EventBatch;
            public AppCustomEventBatch(int length)
            {
                EventBatch = new AppCustomEvent[length];
            }
        }
        /// <summary>
        /// One event as written to the cache. param1 to param10 take entries 0 to 9 of the caller's
        /// parameter array, and createdAt comes from SyranexAPI.GetFormattedW3CDate.
        /// </summary>
        [System.Serializable]
        public class AppCustomEvent
        {
            public string deviceToken;
            public int eventType;
            public string sessionGuid;
            public string appId;
            public string installationGuid;
            public string userGuid;
            public string advGuid;
            public string googleCID;
            public string param1;
            public string param2;
            public string param3;
            public string param4;
            public string param5;
            public string param6;
            public string param7;
            public string param8;
            public string param9;
            public string param10;
            public string createdAt;
        }

        public static SyranexAPIEvents Instance;
        /// <summary>
        /// Event count at which Update flushes the in-memory list to a cache file.
        /// </summary>
        public int MaxEventBatchSize;
        /// <summary>
        /// Seconds between cache-sending checks, compared against Time.time.
        /// </summary>
        public float EventBatchSendRate;
        /// <summary>
        /// When true, cached files are not sent, but the check interval keeps advancing.
        /// </summary>
        public bool LockSendEvents = false;

        public List<AppCustomEvent> EventBatchList = new List<AppCustomEvent>();
        private string cachePath;
        /// <summary>
        /// Time.time of the next cache check. It starts at 0, so the first online Update checks at
        /// once.
        /// </summary>
        private float nextEventBatch;
        private bool Initialized = false;
        private DirectoryInfo cacheDirectoryInfo;
        /// <summary>
        /// Regenerated by every Init; the events themselves carry SyranexAPI.SessionGuid.
        /// </summary>
        public static Guid sessionUID;
        /// <summary>
        /// Seconds played in this run, accumulated in Update and reported by the session-end event.
        /// </summary>
        private float sessionTimer;

        void Awake ()
        {
            SyranexAPIDebug.LogMessage(this, "Awake");
            if (Instance == null)
                Instance = this;
            else if (Instance != this)
            {
                Destroy(gameObject.GetComponent(Instance.GetType()));
            }
            DontDestroyOnLoad(gameObject);
            if (!Initialized)
                Init();
        }
        /// <summary>
        /// Starts a new session and makes sure the cache folder exists before any batch is written
        /// or read.
        /// </summary>
        void Init()
        {
            sessionUID = Guid.NewGuid();
            sessionTimer = 0;
            SyranexAPIDebug.LogMessage(this, "Init");
            cachePath = Application.persistentDataPath + "/Cache";
            Debug.Log(cachePath);
            if (!Directory.Exists(cachePath))
            {
                Directory.CreateDirectory(cachePath);
            }
            cacheDirectoryInfo = new DirectoryInfo(cachePath);
        }
        public void StartSessionEvent()
        {
            // Sends SessionStart with the first-session flag as its first parameter.
            Instance.SendCustomEvent(EventType.SessionStart, new string[]{IsFirstSession()}, string.Empty);
        }

        /// <summary>
        /// Returns "FirstSession" until EndSessionEvent stores "NextSession"; the key is created on
        /// first read.
        /// </summary>
        string IsFirstSession()
        {
            string sessionFlagName = "Events_Session";
            if (!PlayerPrefs.HasKey(sessionFlagName))
                PlayerPrefs.SetString(sessionFlagName, "FirstSession");
            return PlayerPrefs.GetString(sessionFlagName);
        }

        /// <summary>
        /// Starts sending only when the cache folder holds at least one file.
        /// </summary>
        void CheckEventsCache()
        {
            FileInfo[] eventCache = cacheDirectoryInfo.GetFiles();
            if (eventCache.Length > 0)
            {
                SyranexAPIDebug.LogMessage(this, "Custom event cache found");
                StartCoroutine(SendCachedEvents(eventCache));
            }
        }

        /// <summary>
        /// Pads short parameter arrays to ten entries with nulls because the int overload reads
        /// indices 0 to 9. For example, {"FirstSession"} becomes that value plus nine nulls. Arrays
        /// of ten or more entries pass through unchanged, and entries past index 9 are ignored.
        /// </summary>
        public void SendCustomEvent(EventType eventType, string[] eventParams, string advGuid)
        {
            if (eventParams.Length < 10)
            {
                string[] tmp = new string[10];
                for(int i=0;i<eventParams.Length; i++)
                    tmp[i] = eventParams[i];
                eventParams = tmp;
            }
            SendCustomEvent((int)eventType, eventParams, advGuid);
        }

        /// <summary>
        /// Calling this overload directly requires at least ten parameters.
        /// </summary>
        public void SendCustomEvent(int eventType, string[] eventParams, string advGuid)
        {
            SyranexAPIDebug.LogMessage(this, "Event type: "+(EventType)eventType);
            AppCustomEvent appCustomEvent = new AppCustomEvent()
            {
                deviceToken = SyranexAPI.DeviceToken,
                eventType = eventType,
                sessionGuid = SyranexAPI.SessionGuid,
                appId = SyranexAPI.AppGuid,
                installationGuid = SyranexAPI.InstallationGuid,
                userGuid = SyranexAPI.UserGuid,
                advGuid = advGuid,
                param1 = eventParams[0],
                param2 = eventParams[1],
                param3 = eventParams[2],
                param4 = eventParams[3],
                param5 = eventParams[4],
                param6 = eventParams[5],
                param7 = eventParams[6],
                param8 = eventParams[7],
                param9 = eventParams[8],
                param10 = eventParams[9],
                createdAt = SyranexAPI.GetFormattedW3CDate()
            };

            EventBatchList.Add(appCustomEvent);
        }

        /// <summary>
        /// Posts each cached file in order, waiting for one upload before starting the next. A file
        /// is deleted only on success, so failed ones stay for a later check.
        /// </summary>
        IEnumerator SendCachedEvents(FileInfo[] eventCache)
        {
            for (int i=0; i < eventCache.Length; i++)
            {
                yield return SyranexAPI.Instance.StartCoroutine(SyranexAPI.Instance.SendCustomEventBatch(File.ReadAllText(eventCache[i].FullName),
                    () =>
                    {
                        //Successful, clear this cached event
                        eventCache[i].Delete();
                    },
                    () =>
                    {
                        //Unsuccesful, do not delete anything
                    })
                );
            }
        }

        void WriteEventsCache()
        {
            SyranexAPIDebug.LogMessage(this, "Writing custom event batch");
            // A fresh GUID in each file name keeps batches from overwriting one another; the file
            // holds the list as a JSON array.
            File.WriteAllText(cachePath + "/ebatch" + Guid.NewGuid() + ".txt", LitJson.JsonMapper.ToJson(EventBatchList.ToArray()));
        }

        /// <summary>
        /// The session-end event is added before the count check, so the quit batch includes it.
        /// </summary>
        void OnApplicationQuit()
        {
            EndSessionEvent();
            if (EventBatchList.Count > 0)
            {
                WriteEventsCache();
                EventBatchList.Clear();
            }
        }

        void EndSessionEvent()
        {
            string[] param = new string[10];
            param[0] = IsFirstSession();
            // The third parameter carries whole seconds played, truncated, so 125.7 s becomes
            // "125"; the second parameter stays null.
            param[2] = ((int)sessionTimer).ToString();
            Instance.SendCustomEvent(EventType.SessionEnd, param, string.Empty);
            // Set after the event is sent, so this run still reports its own flag and later runs
            // report NextSession.
            PlayerPrefs.SetString("Events_Session", "NextSession");
        }

        void Update()
        {
            // The timer advances before the network check, so time spent offline still counts.
            sessionTimer += Time.deltaTime;
            // While offline, no cached sends and no flushing of the in-memory list happen, so
            // events keep accumulating until the network returns or the app quits.
            if(!SyranexAPI.NetworkAvailable)
                return;

            if (Time.time > nextEventBatch)
            {
                if (!LockSendEvents)
                {
                    nextEventBatch = Time.time + EventBatchSendRate;
                    CheckEventsCache();
                }
                else
                {
                    nextEventBatch = Time.time + EventBatchSendRate;
                }
            }

            // With MaxEventBatchSize 20, the Update after the 20th event writes all 20 to one file
            // and clears the list.
            if (EventBatchList.Count >= MaxEventBatchSize)
            {
                SyranexAPIDebug.LogMessage(this, "EventBatchList Count: " + EventBatchList.Count);
                WriteEventsCache();
                EventBatchList.Clear();
            }
        }
    }
}
