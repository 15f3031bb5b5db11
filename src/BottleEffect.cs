using UnityEngine;

/// <summary>
/// Plays the solved animation on a bottle, with or without the reward variant.
/// </summary>
public class BottleEffect : MonoBehaviour {

    public UnityEngine.UI.Text coinRewardPerBottle;

    private Animator animator = null;

	// Use this for initialization
	void Start () {
        this.animator = this.GetComponent<Animator>();
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// Start must have run first, because that is where the Animator is fetched.
    /// </summary>
    public void Play(bool reward)
    {
        if (reward) {
            this.animator.Play("bottle_solved", 0);
        } else {
            this.animator.Play("bottle_solved_no_reward", 0);
        }
    }
}
