/*
 * Builds the scrollable pack selection screen and drives its unlock and shop flows. Start loads
 * the pack list from PacksLoader and backfills stars once for players with older saves. It then
 * lays out a header panel holding the first two packs, followed by panels of five packs each,
 * stacked downward by a running contentHeight. InflatePacksList uses PlayerStats experience to
 * decide which rows are playable and which show earned stars or level counts, then scrolls to the
 * last playable row. Clicking a locked row stores it in lockedPack, which the unlock dialog
 * callbacks later act on, and coin and star labels are refreshed whenever dialogs report changes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PacksController : MonoBehaviour, Purchaser.PurchaserListener, StarsShopDialog.StarsShopListener
{
	public Text coinsText;
	public Text starsText;
    public RectTransform content;
    public GameObject panelPrefab;
	public GameObject smallPanelPrefab;
	/// <summary>
	/// Every row filled by AddHeader and AddPacks, in pack order, so an index here matches the same
	/// index in packs.
	/// </summary>
	private List<PackRow> packRows = new List<PackRow>();
    public Sprite[] packIcons;
	public PurchaseDialog purchaseDialog;
    public RateDialog rateDialog;
    public Canvas canvas;

    public RectTransform listContent;

    public UnlockDialog unlockDialog;
    public StarsShopDialog starsShopDialog;
    public Animator starsAnimator;

    /// <summary>
    /// Vertical gap added after each panel; ScrollToTheLastAvailableLevel reuses it so its computed
    /// row positions match the layout.
    /// </summary>
    public float packsPanelsPadding = 20f;

    /// <summary>
    /// Rows in the header panel; AddPacks starts at this pack index and the scroll math subtracts
    /// it.
    /// </summary>
    private static int FIRST_PACK_ITEMS_COUNT = 2;
    /// <summary>
    /// Rows per regular panel; a new panel is instantiated once this many rows are filled.
    /// </summary>
    private static int PACK_ITEMS_COUNT = 5;

    private static string RATE_DIALOG_SHOWN_KEY = "rate_dialog_shown";

    private static string STARS_UPDATE_FOR_OLD_USERS = "STARS_UPDATE_FOR_OLD_USERS";

    private List<PackInfo> packs;
    /// <summary>
    /// Running height of all placed panels plus padding; each new panel is placed at its negative,
    /// and the final total becomes the content height.
    /// </summary>
    private float contentHeight;
    /// <summary>
    /// Panels created so far; it indexes the titles list for the next panel header and selects the
    /// row icon.
    /// </summary>
    private int panelsCount;
    /// <summary>
    /// Row last clicked while locked; the unlock callbacks and the delayed unlock effect act on it.
    /// </summary>
    private PackRow lockedPack;

	/// <summary>
	/// Order matters: packs must be loaded before the one-time star backfill and the list build.
	/// The backfill runs first so the unlock flags and star totals it writes are already shown in
	/// the rows.
	/// </summary>
	void Start () 
	{
        packs = PacksLoader.GetPackInfoList();
        AddStarsForUsersWhoPlayedOldVersion();
        InflatePacksList();
		InvalidateCoinsCount();
		InvalidateStarsCount();
		purchaseDialog.SetPurchaserListener(this);
        rateDialog.SetPurchaserListener(this);

        ShowRateDialogIfNeeded();

        if (PlayerStats.IsAdEnabled())
        {
            AdManager.Instance.requestAd();
            AdManager.Instance.moveBottom();
            AdManager.Instance.showAd();
        }
        else
        {
            AdManager.Instance.hideAd();
        }

        starsShopDialog.SetListener(this);
	}

    /// <summary>
    /// One-time migration for saves made before stars existed. Each solved level with zero stars
    /// gets stars equal to its word count. Packs whose experience the player already reached are
    /// then unlocked with their unlock cost deducted, and any remainder is added to the total.
    /// </summary>
    private void AddStarsForUsersWhoPlayedOldVersion()
    {
        bool done = PlayerPrefs.GetInt(STARS_UPDATE_FOR_OLD_USERS, 0) > 0;
        if (done)
        {
            return;
        }
        // The flag is written before the checks, so the migration is attempted at most once even
        // when it exits early.
        PlayerPrefs.SetInt(STARS_UPDATE_FOR_OLD_USERS, 1);

        // A player who never solved pack 1 level 1 has no progress to convert.
        if (!PlayerStats.IsLevelSolved(1, 1))
        {
            return;
        }
        bool solvedAtLeastOneLevel = false;
        int totalStars = 0;
        // completely solved pack is one, before last solved
        int lastSolvedPack = -1;
        for (int i = 0; i < packs.Count; ++i)
        {
            PackInfo packInfo = packs[i];
            // Overwritten for every pack whose experience threshold is met, so it ends as the
            // highest such index.
            if (PlayerStats.GetExperience() >= packInfo.experience)
            {
                lastSolvedPack = i;
            }
            List<LevelInfo> levels = PacksLoader.GetLevelsListForPack(packInfo.id);
            // Level ids are 1-based and follow the order of the loaded list.
            int levelId = 1;
            foreach (LevelInfo l in levels)
            {
                // Only levels with a zero star count are touched, so stars already recorded are
                // neither counted again nor overwritten.
                if (PlayerStats.IsLevelSolved(packInfo.id, levelId) && PlayerStats.GetStarsCount(packInfo.id, levelId) == 0)
                {
                    totalStars += l.words.Count;
                    PlayerStats.SetStarsCount(packInfo.id, levelId, l.words.Count);
                    solvedAtLeastOneLevel = true;
                }
                ++levelId;
            }
        }
        if (!solvedAtLeastOneLevel)
        {
            return;
        }
        // Worked example: 30 backfilled stars, with packs 0 and 1 reached and GetStars values 0
        // and 10, gives 30 - 0 - 10 = 20 stars added; a result of zero or less adds nothing.
        for (int i = 0; i <= lastSolvedPack; ++i)
        {
            PackInfo packInfo = packs[i];
            PlayerStats.SetPackLocked(packInfo.id, false);
            totalStars -= packInfo.GetStars();
        }
        if (totalStars > 0)
        {
            PlayerStats.SetTotalStarsCount(PlayerStats.GetTotalStarsCount() + totalStars);
        }
    }

	/// <summary>
	/// Clears the purchase dialog's listener reference to this controller when the scene object is
	/// destroyed.
	/// </summary>
	public void OnDestroy()
	{
		purchaseDialog.SetPurchaserListener(null);
	}

    /// <summary>
    /// Shows the rate dialog once, as soon as experience reaches the threshold of the pack at index
    /// RATE_AFTER_PACK. The saved key defaults to -1, meaning not yet shown. With too few packs for
    /// that index the check is skipped.
    /// </summary>
    private void ShowRateDialogIfNeeded()
    {
        if (packs == null || packs.Count <= RateDialog.RATE_AFTER_PACK)
        {
            return;
        }
        PackInfo rateAfterPack = packs[RateDialog.RATE_AFTER_PACK];
        int currentExperience = PlayerStats.GetExperience();
        if (currentExperience >= rateAfterPack.experience && PlayerPrefs.GetInt(RATE_DIALOG_SHOWN_KEY, -1) < 0)
        {
            rateDialog.Show();
            PlayerPrefs.SetInt(RATE_DIALOG_SHOWN_KEY, 1);
        }
    }

	void Update () {
        CheckBackKey();
	}

    private void CheckBackKey()
    {
        // Check for back key press
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape priority: an open rate dialog swallows the key, then the purchase dialog is
            // closed, then the stars shop, and only with none of them open does it leave to the
            // menu.
            if (rateDialog.IsShown())
            {
                return;
            }
            if (purchaseDialog.IsShown())
            {
                purchaseDialog.Close();
            }
            else if (starsShopDialog.IsShown())
            {
                starsShopDialog.Close();
            }
            else
            {
                OnBackClicked();
            }
        }
    }

    public void OnBackClicked()
    {
        MusicPlayer.Instance.PlayButtonClick();
        SceneManager.LoadScene("menu");
    }

    /// <summary>
    /// Destroy is deferred until the end of the frame, so DetachChildren is what empties content
    /// immediately. The loop runs before detaching so that every child is still reachable by index.
    /// </summary>
    private void ClearList()
    {
        if (content == null)
        {
            return;
        }
        for (int i = 0; i < content.childCount; ++i)
        {
            Transform child = content.GetChild(i);
            Destroy(child.gameObject);
        }
        content.DetachChildren();
    }

    /// <summary>
    /// Fills the small top panel with the first FIRST_PACK_ITEMS_COUNT packs at local origin, since
    /// it is always the first panel; it needs at least that many packs and prefab rows. It uses
    /// titles[0] and packIcons[0] and leaves panelsCount at 1, so AddPacks starts titles and icons
    /// at index 1.
    /// </summary>
    private void AddHeader()
    {
        List<string> titles = PacksLoader.GetPacksTitlesList();
        GameObject panel = Instantiate(smallPanelPrefab,
            new Vector3(0f, 0f, 0f), Quaternion.identity);
        RectTransform panelRectTransform = panel.GetComponent<RectTransform>();
        // Assigning parent this way keeps the world transform, so local position and scale are
        // reset right after.
        panelRectTransform.parent = content;
        // Fixing scale troubles
        panelRectTransform.localPosition = new Vector3(0, 0, 0);
        panelRectTransform.localScale = new Vector3(1, 1, 1);
        PackPanel packPanelInfo = panel.GetComponent<PackPanel>();
        packPanelInfo.header.text = titles[0];
        for (int i = 0; i < FIRST_PACK_ITEMS_COUNT; ++i)
        {
            PackInfo pack = packs[i];

            PackRow row = packPanelInfo.rows[i];

            row.SetPackId(pack.id);
            row.SetStarsCountToUnlock(pack.GetStars());
            row.packTitle.text = pack.name;
            row.SetExperienceValue(pack.experience);
            row.experienceIcon.sprite = packIcons[0];
            row.playButton.onClick.RemoveAllListeners();
            // row is declared inside the loop body, so each lambda captures its own row rather
            // than the last one.
            row.playButton.onClick.AddListener(() =>
            {
                OnPackPlayClicked(row);
            });

            packRows.Add(row);
        }
        // first pack is always cheat
        packPanelInfo.rows[0].experience.color = new Color(1f, 1f, 1f, 0f);
        packPanelInfo.rows[0].experienceIcon.color = new Color(1f, 1f, 1f, 0f);

        packPanelInfo.header.text = titles[0];

        contentHeight += (panelRectTransform.sizeDelta.y + packsPanelsPadding);

        ++panelsCount;
    }

	/// <summary>
	/// Places packs from index FIRST_PACK_ITEMS_COUNT onward into panels of PACK_ITEMS_COUNT rows,
	/// starting a new panel when none exists yet or the current one is full. Example: with 12
	/// packs, packs 2-6 fill the panel titled titles[1] and packs 7-11 the one titled titles[2].
	/// The titles list therefore needs one entry per panel.
	/// </summary>
	private void AddPacks()
	{
        PackPanel packPanelInfo = null;
        int rowsNumber = 0;
        List<string> titles = PacksLoader.GetPacksTitlesList();
        for(int i = FIRST_PACK_ITEMS_COUNT; 
            i < packs.Count; 
            ++i)
		{
            if (packPanelInfo == null || rowsNumber >= PACK_ITEMS_COUNT)
            {
                GameObject panel = Instantiate(panelPrefab, 
                    new Vector3(0f, 0f, 0f), Quaternion.identity);
                RectTransform panelRectTransform = panel.GetComponent<RectTransform>();
                panelRectTransform.parent = content;
                // Fixing scale troubles
                panelRectTransform.localPosition = new Vector3(0, -contentHeight, 0);
                panelRectTransform.localScale = new Vector3(1, 1, 1);
                contentHeight += panelRectTransform.sizeDelta.y + packsPanelsPadding;
                packPanelInfo = panel.GetComponent<PackPanel>();
                packPanelInfo.header.text = titles[panelsCount];
                panelsCount++;
                rowsNumber = 0;
            }
            PackInfo pack = packs[i];

            PackRow row = packPanelInfo.rows[rowsNumber];

			row.SetPackId(pack.id);
            row.SetStarsCountToUnlock(pack.GetStars());
            row.packTitle.text = pack.name;
            row.SetExperienceValue(pack.experience);
			row.playButton.onClick.RemoveAllListeners();
			row.playButton.onClick.AddListener(() =>
				{
					OnPackPlayClicked(row);
				});

            // The icon follows the panel: panel n (the header is 0) uses packIcons[n], clamped to
            // the last icon when there are more panels than icons.
            int index = panelsCount - 1;
            if (index >= packIcons.Length)
            {
                index = packIcons.Length - 1;
            }
            row.experienceIcon.sprite = packIcons[index];

		    packRows.Add (row);

            rowsNumber ++;
		}
	}

    /// <summary>
    /// Locked packs open the unlock dialog and remember the row for the unlock callbacks. Unlocked
    /// packs pass their id to LevelsController through its static field and load the levels scene.
    /// </summary>
    public void OnPackPlayClicked(PackRow row)
    {
        int packId = row.GetPackId();
        if (PlayerStats.IsPackLocked(packId))
        {
            lockedPack = row;
            unlockDialog.SetPacksController(this);
            unlockDialog.SetPackId(packId);
            unlockDialog.SetPackTitle(row.packTitle.text);
            unlockDialog.SetStars(row.GetStarsToUnlock());
            unlockDialog.Show(lockedPack.GetStarsToUnlock());
            return;
        }
        MusicPlayer.Instance.PlayButtonClick();
        Debug.Log("PacksController: open pack " + packId);
        LevelsController.packId = packId;
        SceneManager.LoadScene("levels");
    }

    /// <summary>
    /// Rebuilds all rows and sets their state from experience. Rows at or below the player's
    /// experience are enabled, and the last of them becomes the highlighted row. Rows strictly
    /// below show earned stars; the rest show level counts and stars-to-unlock. Example: experience
    /// 50 with rows at 0, 30, 50 and 80 enables rows 0-2, picks row 2, and shows stars only for
    /// rows 0 and 1.
    /// </summary>
    private void InflatePacksList()
    {
        ClearList();
        AddHeader();
	    AddPacks ();

        // Set only after all panels are added, since contentHeight is accumulated while they are
        // built.
        content.sizeDelta = new Vector2(content.sizeDelta.x, contentHeight);

        int currentExperience = PlayerStats.GetExperience();
        PackRow lastAvaialblePackRow = packRows[0];
        int lastAvaialbleIndex = 0;
        for (int i = 0; i < packRows.Count; ++i)
        {
            PackRow row = packRows[i];
            if (row.GetExperienceValue() <= currentExperience)
            {
                row.SetEnabled(true);
                lastAvaialblePackRow = row;
                lastAvaialbleIndex = i;
            }
            else
            {
                row.SetEnabled(false);
            }
            if (row.GetExperienceValue() < currentExperience)
            {
                InvalidateStarsForPackRow(row);
                row.SetStarsToUnlockPackVisible(false);
            }
            else
            {
                InvalidateLevelsCountForPackRow(row);
                row.SetStarsToUnlockPackVisible(true);
            }
        }
        
        // The first row is playable regardless of experience.
        packRows[0].SetEnabled(true);

        // The highlighted row overrides the loop: if its pack is still locked it shows the lock
        // with its level count, otherwise its star progress.
        if (PlayerStats.IsPackLocked(lastAvaialblePackRow.GetPackId()))
        {
            lastAvaialblePackRow.SetLockedPack(true);
            InvalidateLevelsCountForPackRow(lastAvaialblePackRow);
        }
        else
        {
            lastAvaialblePackRow.SetStarsToUnlockPackVisible(false);
            InvalidateStarsForPackRow(lastAvaialblePackRow);
        }
        lastAvaialblePackRow.AnimateStartButton();
        ScrollToTheLastAvailableLevel (lastAvaialbleIndex);
    }

    private void InvalidateLevelsCountForPackRow(PackRow row)
    {
        List<LevelInfo> levels = PacksLoader.GetLevelsListForPack(
            row.GetPackId ());

        row.SetLevelsCount(levels.Count);
    }

    /// <summary>
    /// Sums stars earned against the maximum, where each level's maximum is its word count.
    /// Example: levels with 4, 5 and 6 words and 4, 2 and 0 earned stars give 6 of 15.
    /// </summary>
    private void InvalidateStarsForPackRow(PackRow row)
    {
        int totalPerPack = 0;
        int currentPerPack = 0;
        List<LevelInfo> levels = PacksLoader.GetLevelsListForPack(
            row.GetPackId());
        // Level ids start at 1 while the list is 0-based, hence levels[i - 1].
        for (int i = 1; i <= levels.Count; ++i)
        {
            int stars = PlayerStats.GetStarsCount(row.GetPackId(), i);
            currentPerPack += stars;
            totalPerPack += levels[i - 1].words.Count;
        }

        row.SetPackStars(currentPerPack, totalPerPack);
    }
	
	public void OnAddCoinsClicked()
	{
        MusicPlayer.Instance.PlayButtonClick();
		purchaseDialog.Show();
	}

	public void OnCoinsCountChanged()
	{
		InvalidateCoinsCount();
	}

	private void InvalidateCoinsCount()
	{
		coinsText.text = PlayerStats.GetCoins().ToString();
	}

	private void InvalidateStarsCount()
	{
		starsText.text = PlayerStats.GetTotalStarsCount().ToString();
	}

    /// <summary>
    /// Scrolls so the row at index lands mid-view; indices 0 and 1 are header rows and need no
    /// scroll. Example with padding 20 and index 8: base 313, index becomes 6, rows 7*113=791,
    /// headers 2*87=174, footers 1*87=87, for a total of 1365. With a 1280-high view the offset is
    /// 1365-640=725, capped at content height minus view height.
    /// </summary>
    private void ScrollToTheLastAvailableLevel(int index)
    {
        if (index <= 1)
        {
            return;
        }
        // starts from 2-nd, first is cheat
        // in pixels
        float levelPointPosition = 293 + packsPanelsPadding;
        // internally indices starts from 0
        index -= FIRST_PACK_ITEMS_COUNT;
        float rowsHeight = (index + 1) * 113f;
        // Integer division counts completed panels, so the header and footer terms step up once
        // every PACK_ITEMS_COUNT rows.
        float header = (index / PACK_ITEMS_COUNT + 1) * (67f + packsPanelsPadding);
        float footer = (index / PACK_ITEMS_COUNT) * (67f + packsPanelsPadding);
        levelPointPosition += rowsHeight + header + footer;
        Debug.Log ("ScrollToTheLastAvailableLevel: pack row position = " + levelPointPosition);
        float listHeight;
        RectTransform listRect = canvas.GetComponent<RectTransform> ();
        // Falls back to the screen height when the canvas has no RectTransform.
        if (listRect != null)
        {
            listHeight = listRect.rect.height;
        }
        else
        {
            listHeight = Screen.height;
        }
        float listHeightOver2 = listHeight / 2f;

        if (levelPointPosition > listHeightOver2)
        {
            float listScrollY = levelPointPosition - listHeightOver2;
            float maxScrollY = listContent.rect.height - listHeight;
            if (listScrollY > maxScrollY)
            {
                listScrollY = maxScrollY;
            }
            Debug.Log ("PacksController: list scroll offset y = " + listScrollY);
            Vector2 scroll = listContent.anchoredPosition;
            scroll.y = listScrollY;
            listContent.anchoredPosition = scroll;
        }
        else
        {
            Debug.Log ("PacksController: level point fits the screen, middle point = " + listHeightOver2 + ", point y = " + levelPointPosition);
        }
    }

    /// <summary>
    /// Reads lockedPack, so it is only meaningful after a locked row has been clicked.
    /// </summary>
    private bool HasEnoughStarsToUnlockPack()
    {
        int starsToUnlock = lockedPack.GetStarsToUnlock();
        return PlayerStats.GetTotalStarsCount() >= starsToUnlock;
    }

    /// <summary>
    /// Stars are deducted and the unlock is saved immediately; only the visual update waits in
    /// PlayPackUnlockEffectDelayed. SetTotalStarsCount clamps the new total at zero.
    /// </summary>
    public void OnUnlockPack()
    {
        if (lockedPack == null)
        {
            return;
        }
        if (!HasEnoughStarsToUnlockPack())
        {
            StartCoroutine(PlayNotEnoughStarsEffectDelayed());
            return;
        }
        PlayerStats.SetPackLocked(lockedPack.GetPackId(), false);
        PlayerStats.SetTotalStarsCount(PlayerStats.GetTotalStarsCount() - lockedPack.GetStarsToUnlock());
        StartCoroutine(PlayPackUnlockEffectDelayed());
    }

    /// <summary>
    /// Opens the stars shop, after the same delay, only when the remembered pack still costs more
    /// stars than the player has.
    /// </summary>
    public void OnMoreStars()
    {
        if (!HasEnoughStarsToUnlockPack())
        {
            StartCoroutine(MoreStarsDelayed());
        }
    }

    public IEnumerator MoreStarsDelayed()
    {
        yield return new WaitForSeconds(0.6f);
        starsShopDialog.Show();
    }

    IEnumerator PlayNotEnoughStarsEffectDelayed()
    {
        yield return new WaitForSeconds(0.6f);
        starsAnimator.Play("star_shake");
    }

    /// <summary>
    /// Refreshes the total label and switches the remembered row from the locked look to star
    /// progress once the wait ends.
    /// </summary>
    IEnumerator PlayPackUnlockEffectDelayed()
    {
        yield return new WaitForSeconds(0.6f);
        InvalidateStarsCount();
        if (lockedPack != null) {
            lockedPack.PlayUnlockEffect();
            lockedPack.SetStarsToUnlockPackVisible(false);
            lockedPack.SetLockedPack(false);
            InvalidateStarsForPackRow(lockedPack);
        }
    }

    /// <summary>
    /// Listener callback: dialogs may have changed coins or stars, so both labels are reread from
    /// PlayerStats.
    /// </summary>
    public void OnDialogClosed()
    {
        InvalidateCoinsCount();
        InvalidateStarsCount();
    }

    public void ShowPurchaseDialog()
    {
        purchaseDialog.Show();
    }

    public void OnAddStarsClick()
    {
        starsShopDialog.Show();
    }

    public void InvalidateCoinsAndStars()
    {
        InvalidateCoinsCount();
        InvalidateStarsCount();
    }
}
