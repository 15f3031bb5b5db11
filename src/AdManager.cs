/*
 * Keeps one banner ad that survives scene loads, and lets callers create, show, hide, reposition
 * or remove it. requestAd must run first, because the other methods do nothing while no banner
 * exists. requestAd itself tears the banner down when PlayerStats reports ads off or an old user.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class AdManager : MonoBehaviour
{
    private BannerView bannerView;
    private static AdManager _instance;

    public AdManager() { }
    public static AdManager Instance { get { return _instance; } }

    private void Awake()
    {
        // A later copy destroys its whole GameObject, so the first instance stays the one that
        // Instance returns.
        if (_instance != null && _instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        _instance = this;
        DontDestroyOnLoad(this.gameObject);
    }

    public void disableAd()
    {
        if (bannerView != null)
        {
            bannerView.Hide();
            bannerView.Destroy();
            // Clearing the field lets a later requestAd build a new banner.
            bannerView = null;

            Debug.Log("AdManager: disable ad");
        }
    }

    public void requestAd()
    {
        if (!PlayerStats.IsAdEnabled() || PlayerStats.IsOldUser())
        {
            disableAd();

            Debug.Log("AdManager: request ad, but ad disabled");
            return;
        }

        // Repeated calls keep the existing banner instead of creating another.
        if (bannerView != null)
        {
            Debug.Log("AdManager: request ad, already requested");
            return;
        }

        string adUnitId = "YOUR_AD_UNIT_ID";

        bannerView = new BannerView(adUnitId, AdSize.Banner, AdPosition.Top);
        AdRequest request = new AdRequest.Builder()
            .AddTestDevice("YOUR_TEST_DEVICE_ID")
            .Build();

            bannerView.LoadAd(request);

        Debug.Log("AdManager: request ad");
    }

    public void showAd()
    {
        if (bannerView != null)
        {
            Debug.Log("AdManager: show ad");
            bannerView.Show();
        }
    }

    public void hideAd()
    {
        if (bannerView != null)
        {
            bannerView.Hide();
            Debug.Log("AdManager: hide ad");
        }
    }

    public void moveTop()
    {
        if (bannerView != null)
        {
            bannerView.SetPosition(AdPosition.Top);
        }
    }

    /// <summary>
    /// Like moveTop, this is ignored until requestAd has created a banner.
    /// </summary>
    public void moveBottom()
    {
        if (bannerView != null)
        {
            bannerView.SetPosition(AdPosition.Bottom);
        }
    }
}
