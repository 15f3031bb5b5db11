/*
 * Runs the coin shop panel. Start fills five rows (four coin packs and one ad-free row) and wires
 * their buttons to the purchaser, and each purchase closes the panel while the result arrives
 * later through Purchaser. Show and Close fade the CanvasGroup in or out over half a second, and
 * the showing and closing flags reject calls made during a fade. On Android, Update enables the
 * rewarded-video button only while an ad is ready, and a finished video adds coins and notifies
 * the purchaser's listener.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class PurchaseDialog : MonoBehaviour
{
    public Purchaser purchaser;

    public ShopRow[] rows;

    public Sprite[] icons;

    /// <summary>
    /// Set from Close until FadeOut finishes; while it is set, Show and Close both return early.
    /// </summary>
    private bool closing;

    /// <summary>
    /// Set from Show until FadeIn finishes, blocking Show and Close the same way.
    /// </summary>
    private bool showing;

    private CanvasGroup group;

    public static string placementId = "rewardedVideo";

    public static int FREE_COINS_PER_VIDEO_AD = 15;

    public Button freeAd;

    public CanvasGroup freeAdGroup;

    // Use this for initialization
    void Start()
    {
        this.GetCanvasGroup();

        this.rows[0].text.text = Purchaser.COINS_PACK_1.ToString();
        this.rows[1].text.text = Purchaser.COINS_PACK_2.ToString();
        this.rows[2].text.text = Purchaser.COINS_PACK_3.ToString();
        this.rows[3].text.text = Purchaser.COINS_PACK_4.ToString();
        this.rows[4].text.text = "No Ads";
        // Pack prices come from Purchaser's localized prices, which hold the default strings until
        // store initialization replaces them; Show refreshes them again later.
        this.InvalidatePrices();
        // The ad-free row always shows the fixed AD_FREE_PRICE string, not a localized price.
        this.rows[4].GetButtonText().text = Purchaser.AD_FREE_PRICE;

        this.rows[0].icon.sprite = this.icons[0];
        this.rows[1].icon.sprite = this.icons[1];
        this.rows[2].icon.sprite = this.icons[2];
        this.rows[3].icon.sprite = this.icons[3];
        // Only the first four icons are used, so rows needs at least five entries and icons at
        // least four.
        this.rows[4].icon.gameObject.SetActive(false);

        this.rows[0].button.onClick.AddListener(() => {
            this.PurchaseCoins(0);
        });
        this.rows[1].button.onClick.AddListener(() => {
            this.PurchaseCoins(1);
        });
        this.rows[2].button.onClick.AddListener(() => {
            this.PurchaseCoins(2);
        });
        this.rows[3].button.onClick.AddListener(() => {
            this.PurchaseCoins(3);
        });
        this.rows[4].button.onClick.AddListener(() => {
            this.PurchaseAdFree();
        });
    }

    // Update is called once per frame
    void Update()
    {
        // Off Android the free-video group is hidden; on Android readiness is checked every frame,
        // and an unready ad dims the group to 0.4 alpha.
        if (Application.platform != RuntimePlatform.Android)
        {
            this.freeAdGroup.gameObject.SetActive(false);
        } else
        {
            bool isReady = Advertisement.IsReady(placementId);
            this.freeAd.interactable = isReady;
            this.freeAdGroup.alpha = isReady ? 1 : 0.4f;
        }
    }

    private CanvasGroup GetCanvasGroup()
    {
        if (this.group == null)
        {
            this.group = GetComponent<CanvasGroup>();
        }
        return this.group;
    }

    private void PurchaseCoins(int pack)
    {
        MusicPlayer.Instance.PlayButtonClick();
        // Indexes 0 to 3 map to packs 1 to 4; any other value only plays the click and closes the
        // panel.
        switch (pack)
        {
            case 0:
                this.purchaser.BuyCoinsPack1();
                break;
            case 1:
                this.purchaser.BuyCoinsPack2();
                break;
            case 2:
                this.purchaser.BuyCoinsPack3();
                break;
            case 3:
                this.purchaser.BuyCoinsPack4();
                break;
        }
        this.OnClosePressed();
    }

    private void PurchaseAdFree()
    {
        this.purchaser.BuyAdFree();
        this.OnClosePressed();
    }

    public bool IsShown()
    {
        return gameObject.activeSelf;
    }

    public void Close()
    {
        // The click plays before the guards, so it sounds even when the close is ignored.
        MusicPlayer.Instance.PlayButtonClick();
        // A close requested during the fade-in is dropped, not queued.
        if (this.showing || this.closing)
        {
            return;
        }
        if (!gameObject.activeSelf)
        {
            return;
        }

        this.closing = true;
        StartCoroutine(this.FadeOut());
    }

    public void OnClosePressed()
    {
        this.Close();
    }

    private IEnumerator FadeOut()
    {
        float start = Time.time;
        float duration = 0.5f;
        // Alpha falls linearly: with 0.25 s elapsed, progress is 0.5 and alpha is 0.5.
        float elapsed = 0; 
        CanvasGroup group = this.GetCanvasGroup();
        while (elapsed < duration)
        {
            float progress = elapsed / duration;
            group.alpha = 1 - progress;
            yield return new WaitForEndOfFrame();
            // Time.time is scaled time, so with Time.timeScale at 0 the loop keeps waiting.
            elapsed = Time.time - start;
        }
        // The loop exits before alpha reaches exactly 0, so it is snapped here before the panel is
        // deactivated and closing is cleared.
        group.alpha = 0;
        this.gameObject.SetActive(false);
        this.closing = false;
    }

    private void InvalidatePrices()
    {
        this.rows[0].GetButtonText().text = Purchaser.localizedCoinsPack1Price.priceAndCurrency;
        this.rows[1].GetButtonText().text = Purchaser.localizedCoinsPack2Price.priceAndCurrency;
        this.rows[2].GetButtonText().text = Purchaser.localizedCoinsPack3Price.priceAndCurrency;
        this.rows[3].GetButtonText().text = Purchaser.localizedCoinsPack4Price.priceAndCurrency;
    }

    public void Show()
    {
        if (this.showing || this.closing)
        {
            return;
        }
        if (gameObject.activeSelf)
        {
            return;
        }
        // Refreshes prices first, so values that arrived after Start are visible.
        this.InvalidatePrices();
        this.showing = true;
        // Alpha is zeroed before activation so the panel does not appear at full opacity for a
        // frame.
        this.GetCanvasGroup().alpha = 0;
        this.gameObject.SetActive(true);

        StartCoroutine(this.FadeIn());
    }

    private IEnumerator FadeIn()
    {
        float start = Time.time;
        float duration = 0.5f;
        float elapsed = 0;
        this.group = this.GetCanvasGroup();
        while (elapsed < duration)
        {
            float progress = elapsed / duration;
            this.group.alpha = progress;
            yield return new WaitForEndOfFrame();
            elapsed = Time.time - start;
        }
        // Snaps to full opacity; Show and Close stay blocked until showing is cleared here.
        this.group.alpha = 1;
        this.showing = false;
    }

    public void SetPurchaserListener(Purchaser.PurchaserListener purchaserListener)
    {
        // With no purchaser assigned, the listener is dropped without notice.
        if (this.purchaser != null)
        {
            this.purchaser.SetPurchaserListener(purchaserListener);
        }
    }

    public void OnCoinsForAdsClicked()
    {
        // When no ad is ready, the click does nothing.
        if (Advertisement.IsReady(placementId))
        {
            ShowOptions options = new ShowOptions
            {
                resultCallback = HandleShowResult
            };
            Advertisement.Show(placementId, options);
        }
    }

    private void HandleShowResult(ShowResult result)
    {
        // Only a finished video pays: 40 coins become 55, while skipped and failed results just
        // log.
        if (result == ShowResult.Finished)
        {
            Debug.Log("Video completed - Offer a reward to the player");
            PlayerStats.SetCoins(PlayerStats.GetCoins() + PurchaseDialog.FREE_COINS_PER_VIDEO_AD);
            // Notifies the listener Purchaser holds so a coin display can refresh.
            if (this.purchaser != null && this.purchaser.GetPurchaserListener() != null)
            {
                this.purchaser.GetPurchaserListener().OnCoinsCountChanged();
            }
        }
        else if (result == ShowResult.Skipped)
        {
            Debug.LogWarning("Video was skipped - Do NOT reward the player");
        }
        else if (result == ShowResult.Failed)
        {
            Debug.LogError("Video failed to show");
        }
    }
}
