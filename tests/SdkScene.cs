/*
 * SdkTest builds on SceneTest. Its constructor saves the static delegate fields of the SDK types,
 * clears the static SDK state left by earlier tests and starts a Server on a free port inside the
 * test folder. Tests then call AddSdk, usually followed by AddScreens, and advance game time with
 * Wait. Dispose stops the server, lets SceneTest delete the folder and puts the saved delegates
 * back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Assets.SyranexAPI.Scripts;
using Assets.SyranexAPI.Scripts.SyranexLocalization;
using Assets.SyranexAPI.Scripts.UI;
using SyranexServer;
using UnityEngine;
using UnityEngine.UI;

namespace Tests
{
    // The SDK objects of the start scene, added as example/Program.cs adds them, against the backend
    // stand-in on a free port. Static events keep their handlers across worlds, so each test gets
    // back the handlers it found.
    public abstract class SdkTest : SceneTest, IDisposable
    {
        /// <summary>
        /// Types whose static delegate fields are saved by the constructor and restored by Dispose.
        /// </summary>
        static readonly Type[] eventOwners = { typeof(SyranexAPI), typeof(SyranexAPIBilling), typeof(AndroidInAppPurchaseManager), typeof(SyranexLocalization) };
        /// <summary>
        /// Maps each static delegate field to the value it held before the test ran. Null values
        /// are kept too, so restoring them also drops every handler the test added.
        /// </summary>
        readonly Dictionary<FieldInfo, object> handlers = new Dictionary<FieldInfo, object>();
        protected readonly Server Server;
        protected readonly string BackendDir;
        /// <summary>
        /// Block types raised by Api.BlockApplication, in arrival order. The list is filled only
        /// after AddScreens subscribes.
        /// </summary>
        protected readonly List<SyranexAPI.AppBlockEventArgs.BlockEventType> Blocks = new List<SyranexAPI.AppBlockEventArgs.BlockEventType>();
        /// <summary>
        /// Values from InitializationProgressEvent, in arrival order; a full start-up gives 0.5
        /// then 1.
        /// </summary>
        protected readonly List<float> Progress = new List<float>();
        protected bool Initialized;
        protected SyranexAPI Api;
        protected SyranexAPIEvents Events;
        protected SyranexAPIBilling Billing;
        protected SyranexStartSceneUI StartScreen;
        protected FNUIUserPanel Panel;
        protected FNUIBase Menu;

        protected SdkTest()
        {
            // Saving happens before this constructor subscribes its own listeners, so Dispose
            // removes those along with any listener a test adds.
            foreach (var t in eventOwners)
                foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) handlers[f] = f.GetValue(null);
            ((IDictionary)typeof(SyranexLocalization).GetField("dictionary", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
            // Clearing the static identity lets a test check that start-up assigns a new token.
            SyranexAPI.DeviceToken = SyranexAPI.UserGuid = null;
            AndroidInAppPurchaseManager.Catalogue.Clear();
            int port = Example.Program.FreePort();
            BackendDir = Path.Combine(DataDir, "backend");
            // The server keeps its files under the test folder, reads texts from the Localization
            // folder beside this source file, and knows one account whose email, password and name
            // the sign-in tests use.
            Server = new Server(port, BackendDir, Path.Combine(Here(), "Localization"), new[] { ("known@test.com", "secret1", "Known User") });
            Server.Start();
            // These static subscriptions survive Host.Reset, so a test that rebuilds the world
            // still records Progress and Initialized.
            SyranexAPI.InitializationProgressEvent += (s, e) => Progress.Add(e.Progress);
            SyranexAPI.InitializedEvent += (s, e) => Initialized = true;
        }

        /// <summary>
        /// The new modifier hides SceneTest.Dispose. Because SdkTest lists IDisposable again, the
        /// interface maps to this method, and xUnit calls it.
        /// </summary>
        public new void Dispose()
        {
            // The server stops before base.Dispose deletes the folder it writes to. The handlers
            // are restored last.
            Server.Stop();
            base.Dispose();
            foreach (var h in handlers) h.Key.SetValue(null, h.Value);
        }

        /// <summary>
        /// CallerFilePath supplies the compile-time path of this source file, so Here returns the
        /// folder that holds it.
        /// </summary>
        static string Here([CallerFilePath] string path = null) { return Path.GetDirectoryName(path); }

        /// <summary>
        /// The GameObject stays inactive while components are added, so every field is set before
        /// Awake runs on any of them. Activating it at the end wakes them together. fullGame names
        /// the full-game product; inApps adds more product IDs.
        /// </summary>
        protected void AddSdk(SyranexAPI.FreemiumType type = SyranexAPI.FreemiumType.TriesCount, string fullGame = "full_game", params string[] inApps)
        {
            var sdk = new GameObject("SyranexAPI");
            sdk.SetActive(false);
            Api = sdk.AddComponent<SyranexAPI>();
            Api.ServerUrl = Server.BaseUrl;
            Api.AppId = "zombie-rails";
            Api.AppFreemiumType = type;
            Api.FullGameInApp = fullGame;
            Api.InAppProductIDs.AddRange(inApps);
            Events = sdk.AddComponent<SyranexAPIEvents>();
            // A batch size of 5 lets the event tests fill a batch quickly: SessionStart plus four
            // custom events makes one full batch.
            Events.MaxEventBatchSize = 5;
            Events.EventBatchSendRate = 1;
            Billing = sdk.AddComponent<SyranexAPIBilling>();
            sdk.SetActive(true);
        }

        // Start screen, account panel (awake before any block, as FNUIBase needs it), closed menu;
        // then the test hears the blocks.
        protected void AddScreens()
        {
            // Hiding the error text and emptying the bar lets tests see start-up change them.
            StartScreen = Ui<SyranexStartSceneUI>("StartScreen", s => {
                s.ErrorText.gameObject.SetActive(false);
                s.ProgressbarForeground.fillAmount = 0;
            });
            Panel = Ui<FNUIUserPanel>("UserPanel", p => {
                // The OpenURL checks in the link test expect this register URL.
                p.SyranexNetworkRegisterURL = "https://register.example/";
                p.SyranexNetworkAppURL = "https://store.example/app";
                p.LoginPanel.SetActive(false);
                p.RegistrationPanel.SetActive(false);
                p.SyranexStoreInstallPanel.SetActive(false);
            });
            // The menu fade test looks up this controller to read its EventSystemState.
            new GameObject("VRCanvas").AddComponent<VR_canvasUIcontroller>();
            Menu = Ui<FNUIBase>("Menu", m => {
                m.AnimationFrames = 20;
                // The menu starts closed, so MenuOpen turns true only after a block opens it.
                m.FreemiumRoot.SetActive(false);
            });
            Api.BlockApplication += (s, e) => Blocks.Add(e.AppBlockType);
        }

        // Game time is generous: HTTP answers come in real time, slowly on a busy machine.
        protected static bool Wait(Func<bool> done) { return Host.RunUntil(done, 120); }

        /// <summary>
        /// True only after the fade-in ends: an active root whose alpha is still below 1 counts as
        /// closed.
        /// </summary>
        protected bool MenuOpen { get { return Menu.FreemiumRoot.activeSelf && Menu.alphaPanel.alpha == 1; } }

        // A behaviour whose GameObject and UI fields get parts of their own (labels localized).
        protected static T Ui<T>(string name, Action<T> set = null) where T : MonoBehaviour
        {
            // The object stays inactive so the set callback and the filled fields are in place
            // before the behaviour wakes.
            var go = new GameObject(name);
            go.SetActive(false);
            var ui = go.AddComponent<T>();
            foreach (var f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                // Only public GameObject and Component fields get a child part; other fields keep
                // their defaults.
                if (f.FieldType != typeof(GameObject) && !typeof(Component).IsAssignableFrom(f.FieldType)) continue;
                var part = new GameObject(f.Name);
                part.transform.SetParent(go.transform, false);
                // GameObject and Text parts get a TextLocalization, so their labels follow the
                // loaded language.
                if (f.FieldType == typeof(GameObject) || f.FieldType == typeof(Text))
                    part.AddComponent<TextLocalization>();
                // A GameObject field takes the part itself. A Text field takes the Text that
                // arrived with TextLocalization. Other component fields, such as Image, get a new
                // component of their own type.
                f.SetValue(ui, f.FieldType == typeof(GameObject) ? (object)part : part.GetComponent(f.FieldType) ?? part.AddComponent(f.FieldType));
            }
            set?.Invoke(ui);
            go.SetActive(true);
            return ui;
        }

        /// <summary>
        /// A standalone label bound to key. The localization tests read its Text after the language
        /// loads.
        /// </summary>
        protected static Text Label(string key)
        {
            var label = new GameObject(key).AddComponent<TextLocalization>();
            label.SetKey(key);
            return label.GetComponent<Text>();
        }

        /// <summary>
        /// One line per event the server received, so five events give five lines; empty until the
        /// file exists.
        /// </summary>
        protected string[] Received()
        {
            string file = Path.Combine(BackendDir, "events.jsonl");
            return File.Exists(file) ? File.ReadAllLines(file) : new string[0];
        }
    }
}
