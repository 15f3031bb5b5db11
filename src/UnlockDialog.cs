using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Offers a locked pack for its price in stars; the packs screen does the unlocking.
/// </summary>
public class UnlockDialog : FadeDialog {

    public Text titleText;
    public Text starsText;

    private PacksController packsController;
    private int packId;
    private string packTitle;
    private int stars;

    public void SetPacksController (PacksController packsController) {
        this.packsController = packsController;
    }

    public void SetPackId (int packId) {
        this.packId = packId;
    }

    public void SetPackTitle (string packTitle) {
        this.packTitle = packTitle;
    }

    public void SetStars (int stars) {
        this.stars = stars;
    }

    public void Show (int stars) {
        SetStars (stars);
        titleText.text = packTitle;
        starsText.text = stars.ToString ();
        Show ();
    }

    public void OnUnlockClicked () {
        Close ();
        packsController.OnUnlockPack ();
    }

    public void OnMoreStarsClicked () {
        Close ();
        packsController.OnMoreStars ();
    }
}
