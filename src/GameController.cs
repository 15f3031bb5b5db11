/*
 * Start reads the level named by the static packId and levelNumber and clones one glass per word.
 * It fills the bottles with that level's letters and puts back any letters opened by hints, taking
 * them out of the bottles. A bottle press calls OnLetterPressed, and the glass reports its text
 * back through OnInputWordUpdated. A correct word moves on to the next unsolved glass or to
 * FinishLevel, and a wrong word clears the glass and restores its hinted letters. The glasses,
 * solved and typed arrays share the word index, and current picks the one glass shown. The
 * clearing and levelEnding flags, the pause dialog and glass animations block input. FinishLevel
 * saves results and clears the level's hint and added-letter records before loading the next
 * scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The gameplay screen: letters are poured from the bottles into one glass per word of the level
/// in the static packId and levelNumber. Solved words earn stars and coins, hints and more letters
/// cost coins.
/// </summary>
public class GameController : MonoBehaviour, Purchaser.PurchaserListener
{
    /// <summary>
    /// Start reads packId and levelNumber once, so changing them later does not affect a level
    /// already built.
    /// </summary>
    public static int packId = 1;
    // 1-based
    public static int levelNumber = 1;
    public static Color HINT_LETTER_BACKGROUND_COLOR = new Color (1f, 0.8f, 0.2f);

    /// <summary>
    /// Three coins for each word solved without hints on a first solve; a hint costs 15 coins and
    /// more letters cost 30.
    /// </summary>
    private static int COINS_PER_BOTTLE = 3;
    private static int HINT_PRICE = 15;
    private static int MORE_LETTERS_PRICE = 30;

    // Glass prefabs for words of 2 to 7 letters
    public GameObject[] glassPrefabs;
    public RectTransform glassesParent;
    public BottlesPanel bottlesPanel;
    public LevelItemsPanel levelItemsPanel;
    public BottleEffect bottleEffect;
    public PauseDialog pauseDialog;
    public PurchaseDialog purchaseDialog;
    public Text coinsText;

    private LevelInfo levelInfo;
    private Glass[] glasses;
    /// <summary>
    /// A glass becomes solved either by a correct word or by hints opening its whole word. Nothing
    /// in this scene sets it back to false.
    /// </summary>
    private bool[] solved;
    // Bottles of the letters typed into each glass, so they can go back
    private List<BottleLetter>[] typed;
    private int current;
    /// <summary>
    /// This is read before FinishLevel marks the level solved, so a replay earns no coin reward
    /// even for a clean word.
    /// </summary>
    private bool levelSolvedBefore;
    private bool clearing;
    /// <summary>
    /// Once set, this is never cleared, because FinishLevel always ends by loading another scene.
    /// </summary>
    private bool levelEnding;

    private Dictionary dictionary = new Dictionary ();

    void Start () {
        levelInfo = PacksLoader.GetLevelInfo (packId, levelNumber);
        levelSolvedBefore = PlayerStats.IsLevelSolved (packId, levelNumber);

        int count = levelInfo.words.Count;
        glasses = new Glass[count];
        solved = new bool[count];
        typed = new List<BottleLetter>[count];
        int[] capacities = new int[count];
        for (int i = 0; i < count; i++) {
            capacities [i] = levelInfo.words [i].Length;
            // The glass prefab is picked by word length minus 2: a 4-letter word uses
            // glassPrefabs[2].
            GameObject go = Instantiate (glassPrefabs [capacities [i] - 2], new Vector3 (0, 0, 0), Quaternion.identity);
            go.transform.SetParent (glassesParent);
            go.transform.localPosition = new Vector3 (0, 0, 0);
            go.transform.localScale = new Vector3 (1, 1, 1);
            glasses [i] = go.GetComponent<Glass> ();
            glasses [i].SetGameController (this);
            typed [i] = new List<BottleLetter> ();
        }

        InflateBottles ();
        levelItemsPanel.SetGameController (this);
        levelItemsPanel.SetItemsVisible (capacities);

        // Letters opened by hints stay in their glasses until the level is solved; a glass opened
        // to its end was solved by them
        for (int i = 0; i < count; i++) {
            string opened = RestoreHintedLetters (i);
            glasses [i].SetHintedLetters (opened.Length);
            foreach (char c in opened) {
                // Hinted letters leave their bottles but are not added to typed, so a wrong word
                // never gives them back. For example, with "CA" opened in "CAT", the C and A
                // bottles each lose one.
                TakeLetter (c.ToString ());
            }
            if (opened.Length == capacities [i]) {
                solved [i] = true;
                levelItemsPanel.SetSolved (i, true);
            }
        }
        // A level opened again starts on its first unsolved glass
        int unsolved = System.Array.IndexOf (solved, false);
        int first = System.Math.Max (unsolved, 0);
        SwitchToItem (first, false);
        levelItemsPanel.SetSelected (first);
        if (unsolved < 0) {
            StartCoroutine (FinishLevel ());
        }

        InvalidateCoinsCount ();
        purchaseDialog.SetPurchaserListener (this);

        if (PlayerStats.IsAdEnabled ()) {
            AdManager.Instance.requestAd ();
            AdManager.Instance.moveTop ();
            AdManager.Instance.showAd ();
        } else {
            AdManager.Instance.hideAd ();
        }
    }

    // Bottles get the level's distinct letters in order of first appearance
    private void InflateBottles () {
        // Letters keep the order in which they first appear. For the words "SEA" and "EAT" the
        // bottles are S, E, A, T with counts 1, 2, 2, 1. Letters past the eighth distinct one get
        // no bottle.
        List<string> letters = new List<string> ();
        Dictionary<string, int> counts = new Dictionary<string, int> ();
        foreach (string word in levelInfo.words) {
            foreach (char c in word) {
                string letter = c.ToString ();
                if (!counts.ContainsKey (letter)) {
                    letters.Add (letter);
                    counts [letter] = 0;
                }
                counts [letter]++;
            }
        }
        int added = PlayerStats.GetAddedLetters (packId, levelNumber);
        BottleLetter[] bottles = bottlesPanel.bottleLetters;
        for (int i = 0; i < bottles.Length; i++) {
            bool used = i < letters.Count;
            bottles [i].gameObject.SetActive (used);
            if (used) {
                bottles [i].SetLetter (letters [i]);
                // Every "more letters" purchase for this level adds one to every bottle, so saved
                // purchases come back when the level is reopened.
                bottles [i].SetCount (counts [letters [i]] + added);
            }
        }
    }

    private string RestoreHintedLetters (int index) {
        // The opened letters are always a prefix of the word, because each hint adds the next
        // letter in order.
        string opened = PlayerStats.GetOpenedLetters (packId, levelNumber, index);
        if (opened.Length > 0) {
            glasses [index].SetHintRestoredText (opened);
        }
        return opened;
    }

    private BottleLetter FindBottle (string letter) {
        foreach (BottleLetter bottle in bottlesPanel.bottleLetters) {
            // Hidden bottles are skipped, so a letter only matches a bottle in use in this level.
            if (bottle.gameObject.activeSelf && bottle.GetLetter () == letter) {
                return bottle;
            }
        }
        return null;
    }

    private void TakeLetter (string letter) {
        BottleLetter bottle = FindBottle (letter);
        // Nothing happens for a letter with no bottle or an empty bottle, so a count never goes
        // below zero.
        if (bottle != null && bottle.GetCount () > 0) {
            bottle.SetCount (bottle.GetCount () - 1);
        }
    }

    private void ReturnTypedLetters (int glass) {
        foreach (BottleLetter bottle in typed [glass]) {
            bottle.SetCount (bottle.GetCount () + 1);
        }
        typed [glass].Clear ();
    }

    void Update () {
        // The dictionary is read asynchronously, LoadWordsList is polled until the text is there
        if (!dictionary.IsLoaded () && dictionary.LoadWordsList ()) {
            dictionary.LoadDictionaryFromWordsList ();
        }

        // Escape closes the coin shop first, then the pause dialog, and otherwise opens the pause
        // dialog.
        if (Input.GetKeyDown (KeyCode.Escape)) {
            if (purchaseDialog.IsShown ()) {
                purchaseDialog.Close ();
            } else if (pauseDialog.IsShown ()) {
                pauseDialog.Close ();
            } else {
                OnPauseClicked ();
            }
        }
    }

    public void OnDestroy () {
        // Removing the listener stops the shared purchase dialog from calling back into this
        // destroyed controller.
        purchaseDialog.SetPurchaserListener (null);
    }

    public bool IsInputDisabled () {
        return pauseDialog.IsShown () || clearing || levelEnding || glasses [current].IsAddLetterAnimationNow ();
    }

    public void OnLetterPressed (BottleLetter bottle, string letter, Color color) {
        Glass glass = glasses [current];
        // The bottle gives a letter only when the glass takes it
        if (IsInputDisabled () || solved [current] || !glass.AddLetter (letter, color, false)) {
            return;
        }
        bottle.SetCount (bottle.GetCount () - 1);
        typed [current].Add (bottle);
        MusicPlayer.Instance.PlayLetterAdded ();
    }

    public void OnInputWordUpdated (string text) {
        Glass glass = glasses [current];
        // The word is checked only once the glass is full.
        if (text.Length < glass.capacity) {
            return;
        }
        // The text is accepted if it equals the level's word or, once loaded, any word in the
        // dictionary.
        if (text == levelInfo.words [current] || (dictionary.IsLoaded () && dictionary.GetDictionary ().Contains (text))) {
            OnWordCorrect (glass);
        } else {
            StartCoroutine (OnWordIncorrect (glass));
        }
    }

    private void OnWordCorrect (Glass glass) {
        solved [current] = true;
        // The typed record is cleared so the letters of a solved word are never returned to the
        // bottles.
        typed [current].Clear ();
        levelItemsPanel.SetSolved (current, true);
        // A star is given only when no letter in the glass came from a hint.
        bool star = glass.GetHintedLetters () == 0;
        if (star) {
            levelItemsPanel.SetStar (current, true);
        }
        glass.AnimateCorrectWordEffect (true);
        MusicPlayer.Instance.PlayWordCorrect ();

        // The reward is given only on a level's first solve and only for a clean word: each such
        // word adds 3 coins.
        bool reward = star && !levelSolvedBefore;
        if (reward) {
            PlayerStats.SetCoins (PlayerStats.GetCoins () + COINS_PER_BOTTLE);
            bottleEffect.coinRewardPerBottle.text = "+" + COINS_PER_BOTTLE;
            InvalidateCoinsCount ();
        }
        bottleEffect.Play (reward);

        // The next glass is the first unsolved one from the start of the list, not necessarily the
        // one after the current glass.
        int next = System.Array.IndexOf (solved, false);
        if (next < 0) {
            StartCoroutine (FinishLevel ());
        } else {
            StartCoroutine (SwitchToItemDelayed (next));
        }
    }

    IEnumerator SwitchToItemDelayed (int index) {
        // Lets the green letters show before the glass is hidden
        yield return new WaitForSeconds (1f);
        SwitchToItem (index, true);
        levelItemsPanel.SetSelected (index);
    }

    IEnumerator OnWordIncorrect (Glass glass) {
        clearing = true;
        // The index is saved so the letters go back to the bottles of this glass even if current
        // changes during the waits.
        int index = current;
        glass.AnimateCorrectWordEffect (false);
        MusicPlayer.Instance.PlayWordIncorrect ();
        // Waits for the red letters to show
        yield return new WaitForSeconds (0.5f);
        // The letters are returned before the glass is cleared, because the bottles are found
        // through typed and not through the glass.
        ReturnTypedLetters (index);
        glass.Clear (true);
        yield return new WaitForSeconds (Glass.CLEAR_ANIMATION_DURATION);
        // This waits past the fixed animation time until the glass is actually empty before the
        // hinted letters are put back.
        while (glass.GetText ().Length > 0) {
            yield return null;
        }
        // Only the glass gets its hinted letters back. Their bottles were never refilled, because
        // hinted letters are not in typed.
        RestoreHintedLetters (index);
        clearing = false;
    }

    public void SwitchToItem (int index, bool animate) {
        current = index;
        for (int i = 0; i < glasses.Length; i++) {
            glasses [i].gameObject.SetActive (i == index);
        }
        if (animate) {
            MusicPlayer.Instance.PlayGlassClink ();
        }
    }

    public void OnHintClicked () {
        MusicPlayer.Instance.PlayButtonClick ();
        string word = levelInfo.words [current];
        string opened = PlayerStats.GetOpenedLetters (packId, levelNumber, current);
        // The click sound plays even when the hint is refused. A full glass of hints, a solved
        // glass or blocked input costs nothing.
        if (IsInputDisabled () || solved [current] || opened.Length >= word.Length) {
            return;
        }
        if (!Pay (HINT_PRICE)) {
            return;
        }
        // Typed letters go back to the bottles first, because Clear(false) below drops them from
        // the glass.
        ReturnTypedLetters (current);
        // The next hidden letter is taken in order. With "CA" opened in "CAT", the hint gives "T"
        // and "CAT" is saved.
        string letter = word.Substring (opened.Length, 1);
        PlayerStats.SetOpenedLetters (packId, levelNumber, current, opened + letter);

        Glass glass = glasses [current];
        glass.Clear (false);
        // The glass is rebuilt with the earlier hinted letters. The hinted count is raised by one
        // before the new letter is added in the hint colour.
        glass.SetHintRestoredText (opened);
        glass.SetHintedLetters (opened.Length + 1);
        TakeLetter (letter);
        glass.AddLetter (letter, HINT_LETTER_BACKGROUND_COLOR, true);
    }

    public void OnMoreLettersClicked () {
        MusicPlayer.Instance.PlayButtonClick ();
        if (levelEnding || !Pay (MORE_LETTERS_PRICE)) {
            return;
        }
        foreach (BottleLetter bottle in bottlesPanel.bottleLetters) {
            if (bottle.gameObject.activeSelf) {
                // The count is changed without a refresh so the animation starts first, and
                // InvalidateCount then shows the new number.
                bottle.SetCountNoInvalidate (bottle.GetCount () + 1);
                bottle.AnimatorMoreLetters ();
                bottle.InvalidateCount ();
            }
        }
        // The purchase is saved so InflateBottles adds it again when the level is reopened.
        PlayerStats.SetAddedLetters (packId, levelNumber, PlayerStats.GetAddedLetters (packId, levelNumber) + 1);
    }

    // Takes the price in coins; with too few the coin shop opens instead
    private bool Pay (int price) {
        // With 20 coins a 15-coin hint leaves 5. With 10 coins the coin shop opens and nothing is
        // spent.
        int coins = PlayerStats.GetCoins ();
        if (coins < price) {
            purchaseDialog.Show ();
            return false;
        }
        PlayerStats.SetCoins (coins - price);
        InvalidateCoinsCount ();
        return true;
    }

    IEnumerator FinishLevel () {
        levelEnding = true;
        // The marks' stars show 1.5 s after SetStar and are counted only then
        yield return new WaitForSeconds (2f);
        int stars = levelItemsPanel.GetStars ();

        bool nextPackReached = false;
        // Only the first solve adds experience. The next pack counts as reached only when the new
        // experience exactly equals that pack's threshold.
        if (!PlayerStats.IsLevelSolved (packId, levelNumber)) {
            PlayerStats.SetLevelSolved (packId, levelNumber, true);
            int experience = PlayerStats.GetExperience () + 1;
            PlayerStats.SetExperience (experience);
            nextPackReached = experience == PacksLoader.GetPackFromId (packId).GetNextPackExperience ();
        }
        int savedStars = PlayerStats.GetStarsCount (packId, levelNumber);
        // Saved stars only ever go up. The total grows by the difference: going from 2 saved stars
        // to 4 adds 2.
        if (stars > savedStars) {
            PlayerStats.SetStarsCount (packId, levelNumber, stars);
            PlayerStats.SetTotalStarsCount (PlayerStats.GetTotalStarsCount () + stars - savedStars);
        }
        // Hint letters and added letters are wiped for every glass, so a replay starts clean.
        for (int i = 0; i < glasses.Length; i++) {
            PlayerStats.SetOpenedLetters (packId, levelNumber, i, string.Empty);
        }
        PlayerStats.SetAddedLetters (packId, levelNumber, 0);

        MusicPlayer.Instance.PlayLevelSolved ();
        // The game goes to "packs" when a new pack was just reached, and to "levels" otherwise.
        SceneManager.LoadScene (nextPackReached ? "packs" : "levels");
    }

    public void OnPauseClicked () {
        MusicPlayer.Instance.PlayButtonClick ();
        // The level's progress is saved at its end, which leaving now would cut short
        if (levelEnding) {
            return;
        }
        pauseDialog.Show ();
    }

    public void OnWantToExitToMenu () {
        SceneManager.LoadScene ("menu");
    }

    public void OnAddCoinsClicked () {
        MusicPlayer.Instance.PlayButtonClick ();
        purchaseDialog.Show ();
    }

    public void OnCoinsCountChanged () {
        InvalidateCoinsCount ();
    }

    private void InvalidateCoinsCount () {
        // The counter always shows the saved coin count and never keeps a copy of its own.
        coinsText.text = PlayerStats.GetCoins ().ToString ();
    }
}
