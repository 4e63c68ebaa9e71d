/*
 * Logging helpers that write to the Unity console only while the static DEBUG flag is true,
 * prefixing each message with the caller's type name or with the API path.
 */
using System;
using UnityEngine;

namespace Assets.SyranexAPI.Scripts
{
    public static class SyranexAPIDebug 
    {

        public static bool DEBUG = true;

        /// <summary>
        /// Output looks like "SyranexAPIBilling:Purchase failed" and uses the runtime type of obj.
        /// </summary>
        public static void LogMessage(object obj, string message)
        {
            if(DEBUG)
                Debug.Log(string.Format("{0}:{1}", obj.GetType().Name, message));
        }

        public static void DebugHTTPResponse(BestHTTP.HTTPResponse response, string path)
        {
            if (DEBUG)
            {
                Debug.Log("SyranexAPI:" + path + ":Message:" + response.Message);
                Debug.Log("SyranexAPI:" + path + ":Status Code:" + response.StatusCode);
                Debug.Log("SyranexAPI:" + path + ":Downloaded Data:" + response.DataAsText);
            }
        }

        public static void DebugHTTPException(Exception e, string path)
        {

            if (DEBUG)
            {
                Debug.Log("SyranexAPI:" +"Error processing "+ path + ":" + e.Message);
            }
        }

    }
}
