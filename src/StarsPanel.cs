using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The stars of a level row: one per word of the level, earned ones with their own sprite.
/// </summary>
public class StarsPanel : MonoBehaviour {
    public Image[] stars;
    public Sprite earnedSprite;
    public Sprite emptySprite;

    public void SetTotalStarsCount (int total) {
        for (int i = 0; i < stars.Length; i++) {
            stars [i].gameObject.SetActive (i < total);
        }
    }

    public void SetEarnedStarsCount (int earned) {
        for (int i = 0; i < stars.Length; i++) {
            stars [i].sprite = i < earned ? earnedSprite : emptySprite;
        }
    }
}
