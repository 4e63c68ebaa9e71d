/*
 * Serializable request bodies that pair the user GUID with an Android or iOS store receipt for the
 * server.
 */
using System;
using UnityEngine;

namespace Assets.SyranexAPI.Scripts
{
    public static class SyranexAPIPayments {
        
        [Serializable]
        public class AndroidPurchase
        {
            public string userGuid;
            public string receipt;
        }

        [Serializable]
        public class IOSPurchase
        {
            public string userGuid;
            public string receipt;
        }
    }
}
