/*
 * Shows one level entry in a list. When disabled, its name is dimmed to half alpha and its play
 * button stops responding; when enabled, both are restored. The star panel is visible only for a
 * solved level and receives the total and earned star counts. AnimateStartButton only switches on
 * the play button's animator.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelRow : MonoBehaviour {
    public Text levelName;
    public Button playButton;
    public Animator playButtonAnimator;

    private int levelId;
    public StarsPanel starsPanel;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public int GetLevelId()
    {
        return levelId;
    }

    public void SetLevelId(int levelId)
    {
        this.levelId = levelId;
    }

    /// <summary>
    /// Only the alpha of the name colour changes, so its RGB stays as set in the scene.
    /// </summary>
    public void SetEnabled(bool enabled)
    {
        if(enabled)
        {
            Color color = levelName.color;
            color.a = 1;
            levelName.color = color;

            playButton.interactable = true;
        }
        else
        {
            Color color = levelName.color;
            color.a = 0.5f;
            levelName.color = color;

            playButton.interactable = false;
        }
    }

    public void AnimateStartButton()
    {
        // Only enables the animator, which then plays whatever its controller starts with; nothing
        // here disables it again.
        playButtonAnimator.enabled = true;
    }

    public void SetTotalStars(int total)
    {
        starsPanel.SetTotalStarsCount(total);
    }
    public void SetEarnedStars(int earned)
    {
        starsPanel.SetEarnedStarsCount(earned);
    }
    public void SetStars(int total, int earned)
    {
        starsPanel.SetTotalStarsCount(total);
        starsPanel.SetEarnedStarsCount(earned);
    }

    public void SetSolved(bool solved)
    {
        starsPanel.gameObject.SetActive(solved);
    }
}
