/*
 * Serializable payload classes that describe the device, the app and the sign-up or sign-in data
 * sent to the SyranexAPI server.
 */
using UnityEngine;

namespace Assets.SyranexAPI.Scripts
{
    public static class SyranexAPIDeviceInfo {


        /// <summary>
        /// Groups device facts under the os, resolution, supports, memory, datetime and app fields
        /// when serialised.
        /// </summary>
        [System.Serializable]
        public class InstallationInfo
        {
            public DeviceOS os;
            public DeviceResolution resolution;
            public DeviceSupports supports;
            public DeviceMemory memory;
            public DeviceDatetime datetime;
            public DeviceApp app;

            /// <summary>
            /// Allocates every section up front so callers can assign fields such as
            /// resolution.width directly, without null checks.
            /// </summary>
            public InstallationInfo()
            {
                os = new DeviceOS();
                resolution = new DeviceResolution();
                supports = new DeviceSupports();
                memory = new DeviceMemory();
                datetime = new DeviceDatetime();
                app = new DeviceApp();
            }

            [System.Serializable]
            public class DeviceOS
            {
                public string name;
            }
            [System.Serializable]
            public class DeviceResolution
            {
                public int height;
                public int width;
            }
            [System.Serializable]
            public class DeviceSupports
            {
                public bool accelerometer;
                public bool gyroscope;
            }
            [System.Serializable]
            public class DeviceMemory
            {
                public int graphicMemorySize;
                public int maxTextureSize;
                public int systemMemorySize;
            }
            [System.Serializable]
            public class DeviceDatetime
            {
                public string timezone;
            }
            [System.Serializable]
            public class DeviceApp
            {
                public string id;
                public string name;
                public string version;
            }

        }
        /// <summary>
        /// Wraps the installation data under a single device field.
        /// </summary>
        [System.Serializable]
        public class DeviceInfo
        {
            public InstallationInfo device;
        }

        /// <summary>
        /// The sign-up body carries only an email.
        /// </summary>
        [System.Serializable]
        public class SignUpData
        {
            public string email;
        }

        /// <summary>
        /// The sign-in body sends deviceToken alongside the credentials.
        /// </summary>
        [System.Serializable]
        public class SigninData
        {
            public string email;
            public string password;
            public string deviceToken;
        }
    }
}
