/*
 * Acts as one clickable marker in the level items panel and reports its index back to that panel
 * when clicked. It is drawn at full scale when selected and at 0.7 scale otherwise, and its sprite
 * switches between solved and default. A shown star appears after a 1.5 second delay with an
 * animation and a burst of 15 particles. Hiding the star cancels any pending reveal.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LevelItemMark : MonoBehaviour {
    public Sprite defaultSprite, solvedSprite;
    public Image star;
    public ParticleSystem particles;

    private int index;
    private LevelItemsPanel panel;
    bool selected;

	// Use this for initialization
	void Start ()
    {
        InvalidateSelectedState();
        star.gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// Applies the scale for the current selected flag; Start calls this so the marker begins at
    /// the unselected size.
    /// </summary>
    private void InvalidateSelectedState()
    {
        if (selected)
        {
            if (transform != null)
                transform.localScale = new Vector3(1, 1, 1);
        }
        else
        {
            if (transform != null)
                transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
        }
    }

    public void SetSelected(bool selected)
    {
        this.selected = selected;
        InvalidateSelectedState();
    }

    /// <summary>
    /// Marking it unsolved also hides the star, since a star only goes with a solved marker.
    /// </summary>
    public void SetSolved(bool solved)
    {
        Image image = GetComponent<Image>();
        if (solved)
            image.sprite = solvedSprite;
        else
            image.sprite = defaultSprite;

        if (!solved)
            SetStarShown(false);
    }

    public void SetIndex(int index)
    {
        this.index = index;
    }

    public void OnClick()
    {
        panel.OnItemClicked(index);
    }

    public void SetParentPanel(LevelItemsPanel panel)
    {
        this.panel = panel;
    }

    public void SetStarShown(bool starShown)
    {
        if(starShown)
        {
            StartCoroutine(PlayStarAnimationDelayed());
        }
        else
        {
            // Stops a delayed reveal that is still waiting, so a star asked for just before this
            // call never appears.
            StopAllCoroutines();
            star.gameObject.SetActive(false);
        }
    }

    IEnumerator PlayStarAnimationDelayed()
    {
        yield return new WaitForSeconds(1.5f);
        star.gameObject.SetActive(true);
        Animator anim = star.GetComponent<Animator>();
        anim.Play("star bottle animation");

        particles.Emit(15);
    }
}
