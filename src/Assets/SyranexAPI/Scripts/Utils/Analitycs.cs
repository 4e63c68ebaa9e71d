/*
 * Starts a Google Analytics session the first time SyranexAPI reports it is initialized, and stops
 * the session when the application quits.
 */
using System;
using UnityEngine;

namespace Assets.SyranexAPI.Scripts.Utils
{
    public class Analitycs : MonoBehaviour
    {
        public GoogleAnalyticsV4 componentAnalitycs;
        
        private void Awake()
        {
            SyranexAPI.InitializedEvent += OnAPIInitialize;
        }

        public void OnAPIInitialize(object sender, EventArgs e)
        {
            Debug.Log("API Initialized, starting GA");
            // The handler unsubscribes itself, so it runs once per subscription. It then sets the
            // user ID and logs the start screen twice, carrying the device token in custom
            // dimension 1 and the user GUID in custom dimension 2.
            SyranexAPI.InitializedEvent -= OnAPIInitialize;

            componentAnalitycs.StartSession();
            componentAnalitycs.SetUserIDOverride(SyranexAPI.UserGuid);
            componentAnalitycs.LogScreen(new AppViewHitBuilder().SetScreenName("Start screen").SetCustomDimension(1, SyranexAPI.DeviceToken));
            componentAnalitycs.LogScreen(new AppViewHitBuilder().SetScreenName("Start screen").SetCustomDimension(2, SyranexAPI.UserGuid));
        }

        void OnApplicationQuit()
        {
            componentAnalitycs.StopSession();
        }
    }
}
