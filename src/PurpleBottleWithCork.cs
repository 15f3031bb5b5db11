using UnityEngine;

public class PurpleBottleWithCork : MonoBehaviour {

    // Use this for initialization
    void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

    /// <summary>
    /// Plays the cork sound through the shared MusicPlayer; this class holds no audio state of its
    /// own.
    /// </summary>
    public void PlayCorkShot()
    {
        MusicPlayer.Instance.PlayCorkShot();
    }
}
