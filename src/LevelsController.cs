/*
 * Builds the level list for the pack in the static packId. Start loads the localized row prefix,
 * and InflateLevels then creates one LevelRow per level, unlocks the solved levels plus the next
 * one, and scrolls to that next one. The coin and star labels are read from PlayerStats at start
 * and again whenever a dialog reports back through the listener callbacks. Clicking a row passes
 * the pack and level to GameController through static fields before gameplay loads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelsController : MonoBehaviour, Purchaser.PurchaserListener, StarsShopDialog.StarsShopListener
{
    public RectTransform content;
    public RectTransform rowsParent;
    public GameObject levelRowPrefab;
    public Text header;
    public Text coinsText;
    public Text starsText;
    public PurchaseDialog purchaseDialog;
    public Canvas canvas;
    public RectTransform listContent;
    public StarsShopDialog starsShopDialog;

    /// <summary>
    /// Rows in level order, so index i holds level i + 1, which the unlock step relies on.
    /// </summary>
    private List<LevelRow> rows = new List<LevelRow> ();

    // Prefix for Level XX (value in the localization file)
    private string levelNamePrefix = string.Empty;

    /// <summary>
    /// Static, so it keeps its value across scene loads; it defaults to pack id 1.
    /// </summary>
    public static int packId = 1;

    /// <summary>
    /// The height added per extra row: 10 levels grow the content by 9 * 90 = 810.
    /// </summary>
    private static float ROW_HEIGHT = 90;

    void Start () {

        // Loading localized strings
        levelNamePrefix = LocalizationManager.instance.GetLocalizedValue ("level_name_prefix");

        PackInfo packInfo = PacksLoader.GetPackFromId (packId);
        Debug.Assert (packInfo != null);

        header.text = packInfo.name;
        // Must run after the prefix is loaded, because each row's name is built from it.
        InflateLevels ();

        InvalidateCoinsCount ();
        InvalidateStarsCount ();

        purchaseDialog.SetPurchaserListener (this);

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

    void Update () {
        CheckBackKey ();
    }

    private void CheckBackKey () {
        // Escape closes the purchase dialog first, then the stars shop, and leaves the screen only
        // when no dialog is open.
        if (Input.GetKeyDown (KeyCode.Escape)) {
                if (purchaseDialog.IsShown ()) {
                    purchaseDialog.Close ();
                } else if (starsShopDialog.IsShown ()) {
                    starsShopDialog.Close ();
                } else {
                    OnBackPressed ();
                }
        }
    }

    public void OnDestroy () {
        // Detaches the dialog so it no longer calls back into this screen after the scene closes.
        purchaseDialog.SetPurchaserListener (null);
    }

    public void OnBackPressed () {

        MusicPlayer.Instance.PlayButtonClick ();
        Application.LoadLevel ("packs");
    }

    // Delete current list
    private void ClearList () {

        // Destroy takes effect later in the frame, so childCount stays stable during the loop;
        // DetachChildren then empties rowsParent at once.
        for (int i = 0; i < rowsParent.childCount; i++) {
            Transform child = rowsParent.GetChild (i);
            Destroy (child.gameObject);
        }
        rowsParent.DetachChildren();
    }

    private void InflateLevels () {

        ClearList ();

        List<LevelInfo> levelsList = PacksLoader.GetLevelsListForPack (packId);

        for (int i = 0; i < levelsList.Count; i++) {

            // Level ids are 1-based: index 0 is level 1.
            int levelId = i + 1;

            GameObject go = Instantiate (levelRowPrefab, new Vector3 (0, 0, 0), Quaternion.identity);
            RectTransform rt = go.GetComponent<RectTransform> ();
            // Setting parent this way keeps the world transform, so local position and scale are
            // reset right after.
            rt.parent = rowsParent;
            rt.localPosition = new Vector3 (0, 0, 0);
            rt.localScale = new Vector3 (1, 1, 1);

            LevelRow levelRow = go.GetComponent<LevelRow> ();
            levelRow.SetLevelId (levelId);
            // A level's maximum stars equals its word count.
            levelRow.SetTotalStars (levelsList [i].words.Count);

            levelRow.levelName.text = levelNamePrefix + levelId;

            rows.Add (levelRow);

            // Setting level click listener
            levelRow.playButton.onClick.RemoveAllListeners ();
            // levelId is declared inside the loop, so each closure keeps its own value rather than
            // the last one.
            levelRow.playButton.onClick.AddListener (() => OnPlayLevelClicked (levelId));
        }

        // Fitting the container to the length of rows
        float newHeight = content.sizeDelta.y + (levelsList.Count - 1) * ROW_HEIGHT;
        content.sizeDelta = new Vector2 (content.sizeDelta.x, newHeight);

        // Setting the state of each level
        int lastAvailableLevelIndex = -1;
        for (int index = 0; index < rows.Count; index++) {

            LevelRow row = rows [index];

            int currentLevelId = row.GetLevelId ();
            if (PlayerStats.IsLevelSolved (packId, currentLevelId)) {

                lastAvailableLevelIndex = index;

                row.SetEnabled (true);
                row.SetSolved (true);

                // Render stars collected (if available)
                int solvedStarsCount = PlayerStats.GetStarsCount (packId, currentLevelId);
                row.SetEarnedStars (solvedStarsCount);

            } else {
                row.SetEnabled (false);
                row.SetSolved (false);
            }
        }

        // The first level is always playable; this line expects the pack to have at least one
        // level.
        rows [0].SetEnabled (true);

        // Unlocks the row after the last solved one. With levels 1 to 3 solved out of 10, the
        // index is 2, so level 4 at index 3 is enabled, animated and scrolled to. When every level
        // is solved, nothing is animated or scrolled.
        if (lastAvailableLevelIndex + 1 < rows.Count) {
            rows [lastAvailableLevelIndex + 1].SetEnabled (true);
            rows [lastAvailableLevelIndex + 1].AnimateStartButton ();
			ScrollToTheLastAvailableLevel(lastAvailableLevelIndex + 1);
        }
    }

	private void ScrollToTheLastAvailableLevel(int index) {

        // Indices up to 5 are treated as visible without scrolling.
        if (index <= 5) {
            // No scroll needed
            return;
        }

        // For example, index 12 gives 12 * 101 + 67 = 1279.
        float rowYPosition = index * 101f + 67f;
        Debug.Log ("ScrollToTheLastAvailableLevel: pack row position = " + rowYPosition);

        float screenHeight;
        RectTransform rt = canvas.GetComponent<RectTransform> ();

        if (rt != null) {
            screenHeight = rt.rect.height;
        } else {
            // In that unlikely case we just request Unity to handle it
            screenHeight = Screen.height;
        }

        // Scrolling to level row middle
        float pointToScroll = screenHeight / 2;

        // With a canvas 1920 high the middle is 960, so a row at 1279 scrolls the list by 319. The
        // offset is capped at the content height minus the screen height.
        if (rowYPosition > pointToScroll) {

            // Calculating list scroll offset
            float listScrollOffset = rowYPosition - pointToScroll;

            // Checking the content height to not to scroll it out
            float maxScroll = listContent.rect.height - screenHeight;
            if (listScrollOffset > maxScroll) {
                listScrollOffset = maxScroll;
            }

            Debug.Log ("PacksController: list scroll offset y = " + listScrollOffset);

            // Applying changes
            Vector2 scrollVector = listContent.anchoredPosition;
            scrollVector.y = listScrollOffset;
            // Vector2 is a struct, so the edited copy must be assigned back.
            listContent.anchoredPosition = scrollVector;

        } else
        {
            Debug.Log ("PacksController: level point fits the screen, middle point = " + pointToScroll + ", point y = " + rowYPosition);
        }
    }

    private void OnPlayLevelClicked (int levelId) {

        AdManager.Instance.hideAd();

        MusicPlayer.Instance.PlayButtonClick ();

        // Static fields carry the pack and level into the gameplay scene.
        GameController.levelNumber = levelId;
        GameController.packId = packId;

        StartCoroutine (LoadLevelGameplay());
    }

    // Wait for mouse units be invoked to register other behaviours
    IEnumerator LoadLevelGameplay() {

        yield return new WaitForEndOfFrame ();
        Application.LoadLevel ("gameplay");
    }

    public void OnAddCoinsClicked () {
        purchaseDialog.Show();
    }

    public void OnCoinsCountChanged () {
        InvalidateCoinsCount ();
    }

    private void InvalidateCoinsCount () {
        int coins = PlayerStats.GetCoins ();
        coinsText.text = coins.ToString ();
    }

    private void InvalidateStarsCount () {
        starsText.text = PlayerStats.GetTotalStarsCount ().ToString ();
    }

    /// <summary>
    /// Rereads both counts from PlayerStats after a dialog closes.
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
