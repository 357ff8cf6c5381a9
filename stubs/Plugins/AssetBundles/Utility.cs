// Stand-in for the AssetBundles library: the name of the platform the bundles are built for.
using UnityEngine;

namespace AssetBundles
{
    public static class Utility
    {
        /// <summary>The platform's bundle folder name: each manifest is "&lt;platform&gt;_&lt;set&gt;".</summary>
        public static string GetPlatformName()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    return "Android";
                case RuntimePlatform.IPhonePlayer:
                    return "iOS";
                case RuntimePlatform.WindowsPlayer:
                case RuntimePlatform.WindowsEditor:
                    return "Windows";
                case RuntimePlatform.OSXPlayer:
                    return "OSX";
                default:
                    return "Linux";
            }
        }
    }
}
