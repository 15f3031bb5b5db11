/*
 * Shows the letters typed so far as a stack of coloured liquid layers, one per letter, up to a
 * fixed capacity. Awake builds all the layers at zero height. AddLetter starts a timed pour that
 * grows the next layer while raising the earlier ones. Letters that arrive during a pour are
 * queued and fed back through AddLetter when it ends. The text grows, and the game controller
 * hears of it, only when a pour completes, so SetGameController must be called before the first
 * letter finishes. Clear, the hint restore and the correct/wrong tint all act on the same layer
 * array.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Glass : MonoBehaviour 
{
    /// <summary>
    /// Seconds the animated clear spends fading every layer out before they are reset.
    /// </summary>
    public const float CLEAR_ANIMATION_DURATION = 0.3f;

    /// <summary>
    /// Height a growing layer must reach before its letter is shown, unless it is already at 90% of
    /// layerHeight.
    /// </summary>
    private const float LETTER_HEIGHT = 55f;
    private const float CHANGE_LETTER_COLOR_BACK_IN_TIME = 1.5f;
    /// <summary>
    /// Seconds one pour lasts; ChangeLetterColor also waits this long before tinting.
    /// </summary>
    private const float ANIMATE_LETTER_ADD_DURATION = 0.2f;

    /// <summary>
    /// Number of layers Awake builds and the most letters the glass can hold; it must be set before
    /// Awake runs.
    /// </summary>
    public int capacity;
    public float layerHeight;
    public RectTransform layersParent;
    public GameObject layerPrefab;
    public ParticleSystem particles;

    /// <summary>
    /// Slot i holds the i-th letter of currentText; slots at or beyond currentText.Length stay at
    /// zero height.
    /// </summary>
    private LiquidLayer[] layers;
    private int current = -1;
    /// <summary>
    /// Holds only letters whose pour has finished, so a letter being poured or waiting in the queue
    /// is not in it yet.
    /// </summary>
    private string currentText = String.Empty;

    private int hintedLetters;
    private Color defaultTextColor;
    /// <summary>
    /// Letters that arrived while a pour was running, kept first in, first out and taken one at a
    /// time as each pour ends.
    /// </summary>
    private List<ColoredLetter> scheduledLetters = new List<ColoredLetter>();
    /// <summary>
    /// True from the start of a pour until its coroutine finishes; it blocks Clear and sends new
    /// letters to the queue.
    /// </summary>
    private bool addingLetterAnimation;
    private GameController gameController;

    class ColoredLetter
    {
        public Color color;
        public string letter;
        public bool hinted;
    }

    void Awake()
    {
        layers = new LiquidLayer[capacity];
        for (int i = 0; i < capacity; i++)
        {
            GameObject item = Instantiate(layerPrefab, new Vector3(0, 0, 0), Quaternion.identity);
            item.transform.SetParent(layersParent);
            item.transform.localPosition = new Vector3(0, 0, 0);
            item.transform.localScale = new Vector3(1, 1, 1);
            layers[i] = item.GetComponent<LiquidLayer>();
            // Every layer comes from the same prefab, so overwriting this on each pass leaves the
            // prefab's letter colour.
            defaultTextColor = layers[i].letter.color;
            layers[i].SetGlassCapacity(capacity);
        }
        // Zeroes every layer's height and position and hides its letter, so the glass starts
        // empty.
        Clear(false);
    }
	
	// Update is called once per frame
	void Update () {
    }

    public string GetText()
    {
        return currentText;
    }

    /// <summary>
    /// Returns false only when the glass is full; otherwise the letter is either poured now or
    /// queued, and true is returned.
    /// </summary>
    public bool AddLetter(String letter, Color color, bool hinted)
    {
        Debug.Log("Glass AddLetter : " + letter + ", current text : " + currentText);
        // The full check counts the letter being poured and those waiting in scheduledLetters too.
        if (currentText.Length + (addingLetterAnimation ? 1 : 0) + scheduledLetters.Count == capacity)
        {
            Debug.LogWarning("Glass AddLetter : bottle is already full");
            return false;
        }

        // Only one pour runs at a time; this letter waits and is replayed by AnimateLetterAdd in
        // arrival order.
        if (addingLetterAnimation)
        {
            Debug.Log("Glass AddLetter : add animation in progress");
            ColoredLetter cl = new ColoredLetter();
            cl.color = color;
            cl.letter = letter;
            cl.hinted = hinted;
            scheduledLetters.Add(cl);
            return true;
        }

        particles.gameObject.SetActive(true);
        addingLetterAnimation = true;

        StartCoroutine(AnimateLetterAdd(letter, color, hinted));

        return true;
    }

    IEnumerator AnimateLetterAdd(String letter, Color color, bool hinted)
    {
        // Because only one pour runs at a time and currentText grows only when a pour ends, its
        // length is the index of the next empty layer.
        int newLayerIndex = currentText.Length;

        float destHeight = layerHeight; 

        Debug.Log("AnimateLetterAdd: dest height = " + destHeight);

        LiquidLayer layer = layers[newLayerIndex];

        layer.SetHinted(hinted, true);

        layer.SetLetter(letter);
        layer.letter.color = defaultTextColor;

        // Only the liquid is made partly transparent; the letter keeps the default text colour.
        color.a = 0.7f;
        layer.SetColor(color);

        float start = Time.time;
        float elapsed = 0;

        RectTransform layerRect = layer.GetComponent<RectTransform>();
        Vector2 size = new Vector2();
        size.x = layerRect.sizeDelta.x;
        Vector3 pos = new Vector3(layerRect.localPosition.x, 0, 0);

        // The earlier layers' starting heights are recorded once, so each frame adds the current
        // height to them rather than to already moved values.
        float[] startPositions = null;
        if (newLayerIndex > 0)
        {
            startPositions = new float[newLayerIndex];
            for (int i = 0; i < newLayerIndex; i++)
            {
                LiquidLayer layerBefore = layers[i];
                RectTransform layerBeforeRect = layerBefore.GetComponent<RectTransform>();
                startPositions[i] = layerBeforeRect.localPosition.y;
            }
        }

        // Height grows linearly with time. For example, with layerHeight 80 and 0.1 s elapsed,
        // progress is 0.5, so the height is 40 and every earlier layer sits 40 above its start.
        while (elapsed < ANIMATE_LETTER_ADD_DURATION)
        {
            elapsed = Time.time - start;
            float progress = elapsed / ANIMATE_LETTER_ADD_DURATION;
            float height = destHeight * progress;

            // On the last frame elapsed can pass the duration, which would push progress above 1;
            // this keeps the layer at its full height.
            if (height > destHeight)
                height = destHeight;

            size.y = height;
            layerRect.sizeDelta = size;

            //hide letter while it is too small
            if (!layer.letter.gameObject.activeSelf)
            {
                // With layerHeight 80 the letter appears once the height reaches 55, after about
                // 0.14 s; with layerHeight 50 it appears at 45, which is 90% of 50.
                if (height >= LETTER_HEIGHT || height >= destHeight * 0.9f)
                    layer.letter.gameObject.SetActive(true);
            }

            // The new layer stays at local position zero, while each earlier layer is raised by
            // exactly the new layer's current height.
            for (int i = 0; i < newLayerIndex; i++)
            {
                LiquidLayer layerBefore = layers[i];
                pos.y = startPositions[i] + height;
                RectTransform layerBeforeRect = layerBefore.GetComponent<RectTransform>();
                layerBeforeRect.localPosition = pos;
            }

            Debug.Log("Glass: WaitForEndOfFrame");
            yield return new WaitForEndOfFrame();
        }
        Debug.Log("Glass: letter adding animation has finished");

        currentText += letter;
        gameController.OnInputWordUpdated(currentText);
        addingLetterAnimation = false;

        // The flag is already cleared, so AddLetter starts a fresh pour for the oldest queued
        // letter instead of queuing it again.
        if (scheduledLetters.Count > 0)
        {
            ColoredLetter cl = scheduledLetters[0];
            scheduledLetters.RemoveAt(0);
            Debug.Log("Glass: has scheduled letters, adding");
            AddLetter(cl.letter, cl.color, cl.hinted);
        }
    }

    public bool IsAddLetterAnimationNow()
    {
        return addingLetterAnimation;
    }

    /// <summary>
    /// Places a whole string at once at full height in the hint colour, with no pour, no queue and
    /// no call to the game controller.
    /// </summary>
    public void SetHintRestoredText(String text)
    {
        particles.gameObject.SetActive(true);

        char[] chars = text.ToCharArray();

        // Only the RGB channels are copied and the alpha is set to 0.7, so hinted layers match the
        // transparency of poured ones.
        Color color = new Color(GameController.HINT_LETTER_BACKGROUND_COLOR.r, GameController.HINT_LETTER_BACKGROUND_COLOR.g, GameController.HINT_LETTER_BACKGROUND_COLOR.b);
        color.a = 0.7f;

        foreach (char c in chars)
        {
            int newLayerIndex = currentText.Length;
            float destHeight = layerHeight;
            LiquidLayer layer = layers[newLayerIndex];
            layer.SetHinted(true, false);

            layer.SetLetter(c.ToString());
            layer.letter.color = defaultTextColor;
            layer.SetColor(color);


            RectTransform layerRect = layer.GetComponent<RectTransform>();
            Vector2 size = new Vector2();
            size.x = layerRect.sizeDelta.x;
            Vector3 pos = new Vector3(layerRect.localPosition.x, 0, 0);

            float[] startPositions = null;
            if (newLayerIndex > 0)
            {
                startPositions = new float[newLayerIndex];
                for (int i = 0; i < newLayerIndex; i++)
                {
                    LiquidLayer layerBefore = layers[i];
                    RectTransform layerBeforeRect = layerBefore.GetComponent<RectTransform>();
                    startPositions[i] = layerBeforeRect.localPosition.y;
                }
            }

            size.y = destHeight;
            layerRect.sizeDelta = size;

            layer.letter.gameObject.SetActive(true);

            for (int i = 0; i < newLayerIndex; i++)
            {
                LiquidLayer layerBefore = layers[i];
                pos.y = startPositions[i] + destHeight;
                RectTransform layerBeforeRect = layerBefore.GetComponent<RectTransform>();
                layerBeforeRect.localPosition = pos;
            }

            // Appending inside the loop moves each following character to the next layer index.
            currentText += c;
        }
    }

    /// <summary>
    /// An empty glass is always cleared at once, without animation, even when animate is true.
    /// </summary>
    public void Clear(Boolean animate)
    {
        if (currentText == null || currentText.Length == 0)
            animate = false;//no need, empty bottle

        // While a pour runs, nothing is reset and any queued letters stay queued.
        if(addingLetterAnimation)
        {
            Debug.Log("Glass: Clear ignored because adding letter right now");
            return;
        }

        Debug.Log("Glass: Clear");
        // Returns immediately; the text and layers are reset only when ClearanceAnimation ends.
        if (animate)
        {
            StartCoroutine(ClearanceAnimation());
            return;
        }

        particles.gameObject.SetActive(false);

        currentText = String.Empty;

        for (int i = 0; i < capacity; i++)
        {
            LiquidLayer layer = layers[i];
            layer.SetLetter(String.Empty);
            layer.letter.gameObject.SetActive(false);
            RectTransform layerRect = layer.GetComponent<RectTransform>();
            layerRect.sizeDelta = new Vector2(layerRect.sizeDelta.x, 0);
            layerRect.localPosition = new Vector3(0, 0, 0);
        }
    }

    /// <summary>
    /// Fades every layer's alpha from 1 towards 0 over CLEAR_ANIMATION_DURATION, then does the
    /// instant clear and sets the alpha back to 1 so the emptied layers are visible when they are
    /// reused.
    /// </summary>
    IEnumerator ClearanceAnimation()
    {
        float elapsed = 0;
        float start = Time.time;
        while (elapsed < CLEAR_ANIMATION_DURATION)
        {
            elapsed = Time.time - start;
            float progress = elapsed / CLEAR_ANIMATION_DURATION;

            foreach (LiquidLayer layer in layers)
            {
                layer.SetAlpha(1 - progress);
                // This is true only on the final pass, so every letter is blanked just before the
                // reset.
                if (elapsed > CLEAR_ANIMATION_DURATION)
                {
                    layer.SetLetter(string.Empty);
                }
            }
            yield return new WaitForEndOfFrame();
        }
        Clear(false);
        foreach (LiquidLayer layer in layers)
        {
            layer.SetAlpha(1);
        }
    }

    public int GetHintedLetters()
    {
        return hintedLetters;
    }

    /// <summary>
    /// The count is only stored here and read back through GetHintedLetters.
    /// </summary>
    public void SetHintedLetters(int hinted)
    {
        hintedLetters = hinted;
    }

    public void AnimateCorrectWordEffect(Boolean correct)
    {
        StartCoroutine(ChangeLetterColor(correct));
    }

    /// <summary>
    /// Tints the letters of all layers, including empty ones, holds the tint for
    /// CHANGE_LETTER_COLOR_BACK_IN_TIME seconds and then restores the default colour.
    /// </summary>
    IEnumerator ChangeLetterColor(bool correct)
    {
        // Waiting one pour's length lets a pour that is running finish before the tint is applied.
        yield return new WaitForSeconds(ANIMATE_LETTER_ADD_DURATION);
        foreach (LiquidLayer layer in layers)
        {
            if (correct)
            {
                Color CORRECT_LETTER_COLOR = Color.green;
                ColorUtility.TryParseHtmlString("#60FF45", out CORRECT_LETTER_COLOR);
                layer.letter.color = CORRECT_LETTER_COLOR;
            }
            else
            {
                Color WRONG_LETTER_COLOR = Color.red;
                ColorUtility.TryParseHtmlString("#ff4c3a", out WRONG_LETTER_COLOR);
                layer.letter.color = WRONG_LETTER_COLOR;
            }
        }
        yield return new WaitForSeconds(CHANGE_LETTER_COLOR_BACK_IN_TIME);
        foreach (LiquidLayer layer in layers)
        {
            layer.letter.color = defaultTextColor;
        }
    }

    public void SetGameController(GameController gameController)
    {
        this.gameController = gameController;
    }
}
