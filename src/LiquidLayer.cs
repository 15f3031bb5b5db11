/*
 * Draws one liquid layer in a glass: its colour, its alpha and a letter shown through one of two
 * Text objects. The letter field points at the Text currently written to. It starts as
 * normalLetter and switches to hintedLetter once the layer is hinted, optionally with a hint
 * effect that lasts one second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LiquidLayer : MonoBehaviour {

    public Text normalLetter;
    public Text hintedLetter;
    public Text letter; //reference to published letter
    public GameObject hintedEffect;

    private Image image;
    private CanvasGroup canvasGroup;
    private float startTextSize;
    private bool hinted;

    void Awake() {    

        image = GetComponent<Image> ();
        canvasGroup = GetComponent<CanvasGroup> ();

        normalLetter.gameObject.SetActive (false);
        hintedLetter.gameObject.SetActive (false);
        // SetLetter writes through this field, so this choice decides which Text receives the
        // character.
        letter = normalLetter;
    }

    void Update () {
	
    }

    public void SetLetter (string letter) {
        this.letter.text = letter;
    }

    public void SetColor (Color color) {
        image.color = color;
    }

    public void SetAlpha (float alpha) {
        canvasGroup.alpha = alpha;
    }

    // Returns the start letter size
    private float GetStartTextSize () {

        // Zero means the size has not been read yet. Caching the first size keeps later calls
        // scaling from the original: 40 gives 28 each time, never 28 and then 19.6.
        if (startTextSize > 0) {
            // Already saved it
            return startTextSize;
        }

        startTextSize = letter.fontSize;
        return startTextSize;
    }

    // We need different fontSize values for different glass capacities
    public void SetGlassCapacity (int capacity) {

        float fontSize;
        float originalSize = GetStartTextSize ();

        // With a start size of 40, capacities 5 and 6 give 28 and capacity 7 gives 24; any other
        // capacity leaves both sizes untouched.
        switch (capacity) {

        case 5:
            // 0.7 - scale ratio
            fontSize = originalSize * 0.7f;
            // pixel-perfect values
            normalLetter.fontSize = Mathf.RoundToInt (fontSize);
            hintedLetter.fontSize = Mathf.RoundToInt (fontSize);
            break;

        case 6:
            fontSize = originalSize * 0.7f;
            // pixel-perfect values
            normalLetter.fontSize = Mathf.RoundToInt (fontSize);
            hintedLetter.fontSize = Mathf.RoundToInt (fontSize);
            break;

        case 7:
            fontSize = originalSize * 0.6f;
            // pixel-perfect values
            normalLetter.fontSize = Mathf.RoundToInt (fontSize);
            hintedLetter.fontSize = Mathf.RoundToInt (fontSize);
            break;
        }
    }

    // Sets layer hinted and applies view transformations if needed
    public void SetHinted(bool hinted, bool animate) {

        // Do something only on change
        if (this.hinted == false && hinted == true) {

            normalLetter.gameObject.SetActive (false);
            hintedLetter.gameObject.SetActive (true);
            letter = hintedLetter;

            // Starting hinting effect
            if (animate) {
                hintedEffect.gameObject.SetActive (true);

                // DisableEffects turns the effect off again after one second.
                StartCoroutine (DisableEffects ());
            } else {
                hintedEffect.gameObject.SetActive (false);
            }
        }

        // Updating inner state
        this.hinted = hinted;
    }

    IEnumerator DisableEffects() {
        yield return new WaitForSeconds (1);

        hintedEffect.gameObject.SetActive (false);
    }
}
