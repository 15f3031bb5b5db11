using UnityEngine;

/// <summary>
/// Asks once for a rating in the store, with a coin reward for it.
/// </summary>
public class RateDialog : FadeDialog {

    // Index in the packs list: the prompt shows once the player's experience reaches this pack
    public const int RATE_AFTER_PACK = 1;

    public static int RATE_REWARD = 50;

    private Purchaser.PurchaserListener purchaserListener;

    public void SetPurchaserListener (Purchaser.PurchaserListener purchaserListener) {
        this.purchaserListener = purchaserListener;
    }

    public void OnRateClicked () {
        Application.OpenURL ("market://details?id=" + Application.identifier);
        PlayerStats.SetCoins (PlayerStats.GetCoins () + RATE_REWARD);
        if (purchaserListener != null) {
            purchaserListener.OnCoinsCountChanged ();
        }
        Close ();
    }

    public void OnLaterClicked () {
        Close ();
    }
}
