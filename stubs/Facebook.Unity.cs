// Stand-in for the Facebook SDK (Facebook.Unity): nothing is sent. Init marks the SDK initialized
// and calls back; ActivateApp and LogPurchase are logged and counted.
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public static class FB
    {
        public static int activateAppCount, logPurchaseCount;

        public static bool IsInitialized { get; private set; }

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
        {
            IsInitialized = true;
            if (onInitComplete != null) onInitComplete();
        }

        public static void ActivateApp() { activateAppCount++; Debug.Log("FB: app activated"); }

        public static void LogPurchase(float logPurchase) { logPurchaseCount++; Debug.Log("FB: purchase " + logPurchase); }
    }
}
