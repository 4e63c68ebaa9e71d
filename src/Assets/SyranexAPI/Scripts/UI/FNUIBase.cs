/*
 * Runs a persistent overlay menu: a bottom-centre IMGUI button with a vertical line opens
 * FreemiumRoot, and the settings button canvas shows only while the menu is closed. One instance
 * survives scene loads as the static Instance. It listens to the API's BlockApplication event and
 * opens the menu if it is closed. Every open or close goes through _UIPanelAction, which picks its
 * direction from whether FreemiumRoot is active and animates colour, alpha and scale over
 * AnimationFrames frames. The two toggle handlers switch between the settings and club panels.
 */
using System.Collections;
using Assets.SyranexAPI.Scripts;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.SyranexAPI.Scripts.UI
{
    public class FNUIBase : MonoBehaviour
    {
        public GameObject SettingsPanel;
        public GameObject SyranexClubPanel;
        public GameObject UpwardFCTitle;
        public GameObject FreemiumRoot;
        public GameObject SettingButtonCanvas;
        GameObject tempEventSystem;
        public int AnimationFrames;
        public Texture SetupTex;
        public Texture lineTex;
        bool isOpened = false;
        public RawImage mainUIgo;
        public CanvasGroup alphaPanel;
        public static FNUIBase Instance;
        VR_canvasUIcontroller vrUIController;
        public Text AppVersionText;

        Color startColor;

        void SetAppVersionText(){
            this.AppVersionText.text = string.Format("{0}v{1}", Application.productName, Application.version);
        }

        /// <summary>
        /// The first instance becomes Instance. A later duplicate removes the component of
        /// Instance's type on its own GameObject and goes no further.
        /// </summary>
        void Awake()
        {
            // These lines run on duplicates too, before the singleton check. Each copy therefore
            // shows the settings canvas and records mainUIgo's colour as the fully faded-in
            // target.
            SettingButtonCanvas.SetActive(true);
            startColor = mainUIgo.color;
            Debug.Log("FreemiumUIController Awake");
            if (Instance == null)
            {
                Instance = this;
            }
            else if (Instance != this)
            {
                Destroy(gameObject.GetComponent(Instance.GetType()));
                return;
            }
            DontDestroyOnLoad(gameObject);
            Init();
        }

        public void Init()
        {
            DontDestroyOnLoad(gameObject);
            SyranexAPI.Instance.BlockApplication += OnApplicationBlock;
            // Tries to attach the VR controller; it may be found later, since _UIPanelAction
            // checks again on each open or close.
            CheckEventSystem();
            SetAppVersionText();
        }

        public void CheckEventSystem()
        {
            // Looks up the VR controller only until one is found. The controller is initialised
            // once, when it is first found, and later calls do nothing.
            if (vrUIController == null)
            {
                vrUIController = FindObjectOfType<VR_canvasUIcontroller>();
                if (vrUIController != null)
                    vrUIController.Init();
            }
        }

        /// <summary>
        /// Records whether this is the first trial end on this device. The first call stores and
        /// returns "True"; every later call overwrites the value with "False". Because of this side
        /// effect, each call counts as one trial end.
        /// </summary>
        private string IsFirstTrialEndEvent()
        {
            string trialEnd = "Events_TrialEnd";
            if (PlayerPrefs.HasKey(trialEnd))
            {
                PlayerPrefs.SetString(trialEnd, false.ToString());
            }
            else
            {
                PlayerPrefs.SetString(trialEnd, true.ToString());
            }

            return PlayerPrefs.GetString(trialEnd);
        }

        public void OnApplicationBlock(object source, SyranexAPI.AppBlockEventArgs e)
        {
            switch (e.AppBlockType)
            {
                case SyranexAPI.AppBlockEventArgs.BlockEventType.TrialEnd:
                    // Trial end opens the user panel and sends two events: a registration event,
                    // and a common event whose third slot carries the first-time flag. The unused
                    // slots of the 10-element arrays stay null.
                    FNUIUserPanel.Instance.StartPanel();
                    string[] trialEndEvent = new string[10];
                    trialEndEvent[0] = "Trial";
                    trialEndEvent[1] = "End";
                    SyranexAPIEvents.Instance.SendCustomEvent(SyranexAPIEvents.EventType.Registration, trialEndEvent, string.Empty);
                    string[] commonTrialEndEvent = new string[10];
                    commonTrialEndEvent[0] = "Trial";
                    commonTrialEndEvent[1] = "End";
                    commonTrialEndEvent[2] = IsFirstTrialEndEvent();
                    SyranexAPIEvents.Instance.SendCustomEvent(SyranexAPIEvents.EventType.Common,
                                                             commonTrialEndEvent, string.Empty);
                    break;
                case SyranexAPI.AppBlockEventArgs.BlockEventType.NetworkUnavailable:
                    break;
                case SyranexAPI.AppBlockEventArgs.BlockEventType.WaitingUserConfirm:
                    break;
                case SyranexAPI.AppBlockEventArgs.BlockEventType.HTTPRequestFail:
                    break;
            }



            // Every block type, including those with empty cases, opens the menu if it is closed.
            // An open menu is left as it is rather than toggled shut.
            if (!FreemiumRoot.gameObject.activeSelf)
                UIPanelAction();
        }

        public void OnCloseUpwardButtonclick()
        {
            CloseUIPanel();
        }

        public void OnSyranexClubToggleClick()
        {
            SyranexClubPanel.SetActive(true);
            SettingsPanel.SetActive(false);
        }

        public void OnSettinsToggleClick()
        {
            SettingsPanel.SetActive(true);
            SyranexClubPanel.SetActive(false);
        }

        void UIPanelAction()
        {
            StartCoroutine(_UIPanelAction());
        }

        /// <summary>
        /// Toggles the menu. An inactive root is activated and faded in; an active one is faded out
        /// and then deactivated. The settings canvas and the VR event system are switched to match.
        /// </summary>
        IEnumerator _UIPanelAction()
        {
            CheckEventSystem();
            Debug.Log("_UIPanelAction");
            if (!FreemiumRoot.gameObject.activeSelf)
            {
                FreemiumRoot.gameObject.SetActive(true);
                SettingButtonCanvas.SetActive(false);
                if (vrUIController)
                    vrUIController.SetEventSystemState(true);
                // With AnimationFrames = 30, the colour t runs i / 29 from 0 to 1, while alpha and
                // scale use (i - 10) / 19. The alpha term is 0 or below for the first eleven
                // frames. Scale, clamped by Vector3.Lerp, holds at 1.3 until frame 10, and both
                // reach full at frame 29.
                for (int i = 0; i < AnimationFrames; i++)
                {
                    mainUIgo.color = Color.Lerp(new Color(0, 0, 0, 0), startColor, i / ((float) AnimationFrames - 1));
                    alphaPanel.alpha = (i - 10) / ((float) AnimationFrames - 1 - 10);
                    alphaPanel.transform.localScale = Vector3.Lerp(Vector3.one * 1.3f, Vector3.one,
                                                                   (i - 10) / ((float) AnimationFrames - 1 - 10));
                    yield return new WaitForEndOfFrame();
                }
            }
            else
            {
                // Closing runs the same curve backwards and deactivates the root only after the
                // last frame, so OnGUI's button reappears once the fade ends.
                for (int i = AnimationFrames - 1; i >= 0; i--)
                {
                    mainUIgo.color = Color.Lerp(new Color(0, 0, 0, 0), startColor, i / ((float) AnimationFrames - 1));
                    alphaPanel.alpha = (i - 10) / ((float) AnimationFrames - 1 - 10);
                    alphaPanel.transform.localScale = Vector3.Lerp(Vector3.one * 1.3f, Vector3.one,
                                                                   (i - 10) / ((float) AnimationFrames - 1 - 10));
                    yield return new WaitForEndOfFrame();
                }
                FreemiumRoot.gameObject.SetActive(false);
                if (vrUIController)
                    vrUIController.SetEventSystemState(false);
                SettingButtonCanvas.SetActive(true);
            }
        }

        public void CloseUIPanel()
        {
            UIPanelAction();
        }

        public void OpenMenu()
        {
            Instance.isOpened = true;
            UIPanelAction();
            FNUIUserPanel.Instance.StartPanel();
        }
        
        void OnGUI()
        {
            if (FreemiumRoot.activeSelf)
                return;
            // Sizes follow screen width. At 1920 wide, the 2-pixel line runs from y = 19.2 to
            // Screen.height - 172.8. The square button is 153.6 pixels on a side and starts at
            // Screen.height - 153.6, leaving a 19.2-pixel gap.
            GUI.DrawTexture(new Rect(Screen.width / 2f - 1, 0.01f * Screen.width, 2, Screen.height - 0.01f * Screen.width - 0.09f * Screen.width), lineTex);
            // GetStyle returns the skin's own style object, so centring it changes the alignment
            // of every label drawn with that skin.
            GUIStyle centered = GUI.skin.GetStyle("label");
            centered.alignment = TextAnchor.MiddleCenter;
            if (GUI.Button(new Rect(Screen.width / 2f - 0.04f * Screen.width, Screen.height - 0.08f * Screen.width, 0.08f * Screen.width, 0.08f * Screen.width), string.Empty, centered))

              {
                isOpened = true;
                UIPanelAction();
                FNUIUserPanel.Instance.StartPanel();
            }

        }
    }
}
