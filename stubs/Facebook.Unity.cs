// Stand-in for the Facebook SDK (Facebook.Unity): nothing is sent. Init marks the SDK initialized
// and calls back; ActivateApp is logged and counted, LogPurchase is logged.
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public static class FB
    {
        public static int activateAppCount;

        public static bool IsInitialized { get; private set; }

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
        {
            IsInitialized = true;
            if (onInitComplete != null) onInitComplete();
        }

        public static void ActivateApp() { activateAppCount++; Debug.Log("FB: app activated"); }

        public static void LogPurchase(float logPurchase) { Debug.Log("FB: purchase " + logPurchase); }
    }
}
