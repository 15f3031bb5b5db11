/*
 * Runs the main menu. It shows experience, coins and stars from PlayerStats, and shows the banner
 * and the remove-ads button only while ads are enabled. It opens the settings, coin shop and stars
 * shop dialogs. On Android and iOS it activates the Facebook SDK on wake and each time the app
 * resumes, initializing the SDK first if needed. Escape closes the first open dialog in order and
 * quits only when none is open.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using UnityEngine.SceneManagement;

public class MenuController : MonoBehaviour, Purchaser.PurchaserListener, StarsShopDialog.StarsShopListener
{
    public Text experienceText;
    public Text coinsText;
    public Text starsText;
    public PurchaseDialog purchaseDialog;
    public SettingsDialog settingsDialog;
    public GameObject removeAdsButton;
    public StarsShopDialog starsShopDialog;

    void Start ()
    {
        int exp = PlayerStats.GetExperience();
        // Experience is read once here; the dialog callbacks do not refresh it.
        experienceText.text = exp.ToString ();

        InvalidateCoinsCount();
        InvalidateStarsCount (); 

        purchaseDialog.SetPurchaserListener(this); 

        // The remove-ads button is visible only while ads are still enabled.
        removeAdsButton.gameObject.SetActive(PlayerStats.IsAdEnabled()); 

        // Do not request Ads in case of Ad Free
        if (PlayerStats.IsAdEnabled ()) {
            AdManager.Instance.requestAd ();
            AdManager.Instance.moveBottom ();
            AdManager.Instance.showAd ();

        } else {
            AdManager.Instance.hideAd ();
        }

        starsShopDialog.SetListener (this);
    }

    public void RemoveAdPressed () { 
        // appId + adFreeSKU from Store info
        purchaseDialog.purchaser.BuyAdFree ();
    }

    private void InvalidateStarsCount () {

        int stars = PlayerStats.GetTotalStarsCount ();
        starsText.text = stars.ToString ();
    }

    private void InvalidateCoinsCount() {
        int coins = PlayerStats.GetCoins ();
        coinsText.text = coins.ToString ();
    }

    void Update () {
        CheckBackKey ();
    }

    private void CheckBackKey () {
        if (Input.GetKeyDown (KeyCode.Escape)) {

                // Escape closes settings first, then the shop, then the stars shop, and quits only
                // when none is open.
                if (settingsDialog.IsShown ()) {
                    settingsDialog.Close ();
                } else if (purchaseDialog.IsShown ()) {
                    purchaseDialog.Close ();
                } else if (starsShopDialog.IsShown ()) {
                    starsShopDialog.Close ();
                } else {
                    Debug.Log ("Menu: exiting");
                    Application.Quit ();
                }
        }
    }

    public void OnDestroy () {
        // Detaches the purchase dialog from this controller when the menu scene closes.
        purchaseDialog.SetPurchaserListener(null);
    }

    void Awake() { 
        if (Application.platform == RuntimePlatform.Android ||
            Application.platform == RuntimePlatform.IPhonePlayer) {
        if (!FB.IsInitialized) {
                // ActivateApp runs in the Init callback, so it is called only once initialization
                // finishes.
                FB.Init(() => {
                    FB.ActivateApp();},
                    null);
            } else {
                FB.ActivateApp();
            }
        }
    }

    void OnApplicationPause (bool pauseStatus) {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
            // pauseStatus false means the app is resuming, which counts as another activation.
            if (!pauseStatus) {
                if (!FB.IsInitialized) {
                    FB.Init (() => {
                        FB.ActivateApp ();
                    },null);
                } else {
                    FB.ActivateApp ();
                }
            }
        }
    }

    public void OnStartClicked ()  {
        MusicPlayer.Instance.PlayButtonClick ();
        // Loads the packs scene, replacing this menu.
        Application.LoadLevel ("packs");
    }

    public void OnSettingsClicked () {
        settingsDialog.Show ();

        MusicPlayer.Instance.PlayButtonClick ();
    }

    public void OnShopClicked () {
        purchaseDialog.Show ();

        MusicPlayer.Instance.PlayButtonClick ();
    }

    public void OnAddCoinsClicked () {
        purchaseDialog.Show();

        MusicPlayer.Instance.PlayButtonClick ();
    } 

    
    /// <summary>
    /// Refreshes only the coin label after a coin change.
    /// </summary>
    public void OnCoinsCountChanged () {
        InvalidateCoinsCount ();
    }

    /// <summary>
    /// Rereads both counts when a dialog closes, since the dialog may have changed coins or stars.
    /// </summary>
    public void OnDialogClosed () {
        InvalidateCoinsCount ();
        InvalidateStarsCount ();
    }

    public void ShowPurchaseDialog () {
        purchaseDialog.Show ();
    }

    public void OnAddStarsClick () {
        starsShopDialog.Show ();
    }

    public void InvalidateCoinsAndStars() {
        InvalidateCoinsCount ();
        InvalidateStarsCount ();
    }
}
