/*
 * Shows one pack in the pack list: its title, the stars needed to unlock it, a play button that
 * swaps between lock and play sprites, and a line with either the earned stars or a level count.
 * Objects inside the row are looked up the first time they are needed and then cached.
 * PlayUnlockEffect spawns a particle burst inside the play button.
 */
using UnityEngine;
using UnityEngine.UI;

public class PackRow : MonoBehaviour {

    public Text packTitle;
    public Text experience;
    public Image experienceIcon;
    public Button playButton;
    public Text completed;
    public Animator playButtonAnimator;
    public GameObject packCompletedSubrow;
    public Sprite lockSpriteNormal;
    public Sprite lockSpritePressed;
    public Sprite playSpriteNormal;
    public Sprite playSpritePressed;
    public GameObject particlesPrefab;

    /// <summary>
    /// Stored and returned only; nothing in this class displays it.
    /// </summary>
    private int expValue;
    private int packId;

    /// <summary>
    /// The cached CanvasGroup on the experience Text, fetched by GetStarsToUnlockGroup.
    /// </summary>
    private CanvasGroup starsToUnlockGroup;

    private GameObject threeStars;

    // Number of stars needed to unlock the pack (exp text)
    private int starsToUnlock;

    void Start () {
    }
	
	void Update () {
	
    }

    public int GetStarsToUnlock () {
        return starsToUnlock;
    }

    public int GetPackId() {
        return packId;
    }

    public void SetPackId(int packId) {
        this.packId = packId;
    }

    public int GetExperienceValue () {
        return this.expValue;
    }

    public void SetExperienceValue (int exp) {

        this.expValue = exp;
    }

    //Set experience to stars
    public void SetStarsCountToUnlock (int stars) {

        this.starsToUnlock = stars;
        // The experience Text shows the stars cost, not expValue.
        this.experience.text = stars.ToString ();
        
    }

    public void SetEnabled(bool enabled) {

        if (enabled)
        {
            Color titleColor = packTitle.color;
            // Only the title's alpha changes, so the colour is kept while the title dims to half.
            titleColor.a = 1;
            packTitle.color = titleColor;
            
            playButton.interactable = true;

        }
        else
        {
            Color titleColor = packTitle.color;
           titleColor.a = 0.5f;
            packTitle.color = titleColor;
            
            playButton.interactable = false;
        }
    }

    // Lazy
    private GameObject GetThreeStarsObject () {
        if (threeStars == null) {
            // The stars icon is the first child of packCompletedSubrow.
            threeStars = packCompletedSubrow.transform.GetChild (0).gameObject;
        }

        return threeStars;
    }

    public void AnimateStartButton()
    {
        // Only enables the Animator; nothing in this class turns it off again.
        playButtonAnimator.enabled = true;
    }

    public void SetPackStars (int earned, int total) {

        GetThreeStarsObject ().SetActive (true);
        completed.gameObject.SetActive (true);
         
        // For example "12 / 30", with the stars icon shown.
        completed.text = earned + " / " + total; 
        
    }

    // Lazy - get text component on the way
    private CanvasGroup GetStarsToUnlockGroup () {

        if (starsToUnlockGroup == null) {
            starsToUnlockGroup = experience.GetComponent<CanvasGroup> ();
        }

        return starsToUnlockGroup;
    }

    public void SetStarsToUnlockPackVisible(bool visible) {
        // Alpha hides the cost without deactivating it, so the layout is unchanged.
        GetStarsToUnlockGroup ().alpha = visible ? 1.0f : 0.0f;
    }

    public void SetLevelsCount (int levels) {

        GetThreeStarsObject ().SetActive (false);
        completed.gameObject.SetActive (true);
    
        // For example "20 levels", with the stars icon hidden.
        completed.text = levels + " levels";
    }

    public void SetLockedPack (bool locked) {

        Image playButtonImage = playButton.GetComponent<Image> ();

        if (locked) {

            playButtonImage.sprite = lockSpriteNormal;
            SpriteState playButtonState = playButton.spriteState;
            // SpriteState is a struct, so the edited copy must be assigned back to take effect.
            playButtonState.pressedSprite = lockSpritePressed;
            playButtonState.highlightedSprite = lockSpriteNormal;

            playButton.spriteState = playButtonState;

        } else {

            playButtonImage.sprite = playSpriteNormal;
            SpriteState playButtonState = playButton.spriteState;
            playButtonState.pressedSprite = playSpritePressed;
            playButtonState.highlightedSprite = playSpriteNormal;

            playButton.spriteState = playButtonState;
        }
    }

    // Plays unlock effect for button
    public void PlayUnlockEffect () {

        GameObject go = Instantiate (particlesPrefab, new Vector3 (0, 0, 0), Quaternion.identity);
        RectTransform rt = go.GetComponent<RectTransform> ();
        rt.parent = playButton.transform; // Button - should be shown below the ground (to simplify do it inside the button)
        rt.localPosition = new Vector3 (0, 0, 0);
        // Assigning parent keeps the world transform, so local position and scale are reset to the
        // button's origin and unit size.
        rt.localScale = new Vector3(1, 1, 1);

        ParticleSystem ps = go.GetComponent<ParticleSystem>();
        var em = ps.emission;
        em.enabled = true;

        // Emits a single burst of 10 particles immediately.
        ps.Emit (10);

    }
}
