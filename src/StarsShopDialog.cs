/*
 * Sells stars for coins. Start gives each row its amount, price and a buy action; each purchase
 * either trades coins for stars or, when coins are short, closes the dialog and asks the listener
 * for the coin shop. SetListener must be called before any purchase or Close, since both call the
 * listener.
 */
using UnityEngine;

/// <summary>
/// Sells stars for coins. Its listener (the screen that opened it) refreshes the counters, opens
/// the coin shop when coins are short and learns when the dialog closes.
/// </summary>
public class StarsShopDialog : FadeDialog {

    public interface StarsShopListener {
        void OnDialogClosed ();
        void ShowPurchaseDialog ();
        void InvalidateCoinsAndStars ();
    }

    public ShopRow[] rows;

    /// <summary>
    /// Parallel by index with STARS_PACKS_PRICES: 5 stars cost 50 coins, 15 cost 120, 50 cost 350;
    /// rows must hold at most three entries.
    /// </summary>
    private static int[] STARS_PACKS = { 5, 15, 50 };
    private static int[] STARS_PACKS_PRICES = { 50, 120, 350 };

    private StarsShopListener listener;

    void Start () {
        for (int i = 0; i < rows.Length; i++) {
            // A copy per pass, so each button keeps its own index rather than the loop's final
            // value.
            int pack = i;
            rows [i].text.text = STARS_PACKS [i].ToString ();
            rows [i].GetButtonText ().text = STARS_PACKS_PRICES [i].ToString ();
            rows [i].button.onClick.RemoveAllListeners ();
            rows [i].button.onClick.AddListener (() => BuyStars (pack));
        }
    }

    public void SetListener (StarsShopListener listener) {
        this.listener = listener;
    }

    private void BuyStars (int pack) {
        int coins = PlayerStats.GetCoins ();
        // With 40 coins, the 5-star pack (50) fails here; nothing is spent and the coin shop
        // opens.
        if (coins < STARS_PACKS_PRICES [pack]) {
            Close ();
            listener.ShowPurchaseDialog ();
            return;
        }
        MusicPlayer.Instance.PlayButtonClick ();
        PlayerStats.SetCoins (coins - STARS_PACKS_PRICES [pack]);
        PlayerStats.SetTotalStarsCount (PlayerStats.GetTotalStarsCount () + STARS_PACKS [pack]);
        listener.InvalidateCoinsAndStars ();
    }

    /// <summary>
    /// Hides FadeDialog.Close, so the listener is told only when Close is called through a
    /// StarsShopDialog reference.
    /// </summary>
    public new void Close () {
        base.Close ();
        listener.OnDialogClosed ();
    }
}
