// Stand-in for the Unity engine: UnityEngine.SystemInfo, fixed device facts; the device id is
// derived from the machine name so it stays the same from run to run.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class SystemInfo
    {
        static string deviceId;

        public static string deviceModel { get { return "StandIn Phone"; } }
        public static string operatingSystem { get { return "Android OS 9 / API-28"; } }
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (deviceId == null)
                    deviceId = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant();
                return deviceId;
            }
        }
    }
}
