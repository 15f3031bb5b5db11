/*
 * Shows one letter bottle with its letter and remaining count, and forwards a click to the
 * GameController only while the count is above zero. Start wires the button and picks this
 * bottle's liquid sprite and color from a static index shared by every instance, so bottles get
 * successive colors in the order they start. The count can be set and redrawn at once, or stored
 * first and redrawn later through InvalidateCount.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BottleLetter : MonoBehaviour {
    public UnityEngine.UI.Text letterTextView;
    public UnityEngine.UI.Text countTextView;
    public UnityEngine.UI.Image liquid;
    public Sprite[] liquids;
    public Color[] colors;

    public Button button;

    private Animator animator;

    private GameController controller;

    // state
    private string letter;
    private int count;

    private Color color;

    /// <summary>
    /// Shared by every bottle; the same index picks from both liquids and colors, so colors needs
    /// at least as many entries as liquids.
    /// </summary>
    private static int colorIndex = 0;

    // Use this for initialization
    void Start () {

        // Clears any listeners already on the button, including ones set in the Inspector, so a
        // click only reaches OnClick.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() => OnClick());

        liquid.sprite = liquids[colorIndex];
        color = colors[colorIndex];

        // Wraps at liquids.Length, so with 3 sprites the bottles take indices 0, 1, 2, 0 and so
        // on.
        colorIndex = (colorIndex + 1) % liquids.Length;

        animator = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update () {

    }

    public string GetLetter() {
        return letter;
    }

    public void SetLetter(string letter) {
        this.letter = letter;
        letterTextView.text = letter;
    }

    public int GetCount() {
        return count;
    }

    public void SetCount(int count) {
        this.count = count;
        countTextView.text = count.ToString();

        if (count == 0) {
            button.interactable = false;
            liquid.gameObject.SetActive(false);
        } else {
            button.interactable = true;
            liquid.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Stores the count without touching text, button or liquid; InvalidateCount must be called
    /// afterwards to bring them in line.
    /// </summary>
    public void SetCountNoInvalidate(int count) {
        this.count = count;
    }

    public void InvalidateCount() {
        countTextView.text = count.ToString();

        if (count == 0) {
            button.interactable = false;
            liquid.gameObject.SetActive(false);
        } else {
            button.interactable = true;
            liquid.gameObject.SetActive(true);
        }
    }

    public void SetGameController(GameController controller) {
        this.controller = controller;
    }

    // Event
    public void OnClick() {

        // OnClick is public and can be called directly, so the zero check is kept here as well as
        // through the disabled button.
        if (count > 0) {
            controller.OnLetterPressed(this, letter, color);
        }
    }

    public void AnimatorMoreLetters() {
        if (this.animator != null) {
            this.animator.Play("bottle_letter_added");
        } else {
            StartCoroutine(AnimateAddMoreLetters());
        }
    }

    IEnumerator AnimateAddMoreLetters() {

        float duration = 0.5f;
        float elapsed = 0f;
        float start = Time.time;

        Vector3 scale = countTextView.transform.localScale;

        // Scales the count text from 1 toward 2 over half a second, e.g. at 0.25 s progress is 0.5
        // and the scale is 1.5, then resets it to 1. Only x and y change.
        while (elapsed < duration) {

            elapsed = Time.time - start;
            float progress = elapsed / duration;

            scale.x = 1f + progress;
            scale.y = 1f + progress;

            countTextView.transform.localScale = scale;

            yield return new WaitForEndOfFrame();
        }

        scale.x = 1f;
        scale.y = 1f;

        countTextView.transform.localScale = scale;

        yield break;
    }
}
