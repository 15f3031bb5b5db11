/*
 * Keeps one persistent audio player for sound effects and menu music. Each Play method returns
 * early when sound is disabled; otherwise it plays its clip on sfxSource with PlayOneShot, so
 * clips can overlap.
 */
using UnityEngine;

public class MusicPlayer : MonoBehaviour
{
    public AudioSource sfxSource;
    public AudioSource menuPlayer;

    public AudioClip buttonClick;
    public AudioClip glassClink;
    public AudioClip letterAdded;
    public AudioClip victory;
    public AudioClip wordCorrect;
    public AudioClip wordIncorrect;
    public AudioClip cork;

    /// <summary>
    /// Set by the first Awake; Instance is null until then.
    /// </summary>
    private static MusicPlayer instance;
    private bool menuMusic = true;

    public static MusicPlayer Instance
    {
        get { return instance; }
    }

	void Awake ()
	{	
        // Make this class singleton
        if (instance != null && instance != this)
        {
            Destroy (this.gameObject);
            return;
        } else
        {
            instance = this;
        }

        DontDestroyOnLoad (this.gameObject);
    }

    public void PlayButtonClick () {
        if (!PlayerStats.IsSoundEnabled ()) {
            return;
        }
        sfxSource.PlayOneShot (buttonClick);
    }

    public void PlayCorkShot () {
        if (!PlayerStats.IsSoundEnabled ()) {
            return;
        }
        sfxSource.PlayOneShot (cork);
    }

    public void PlayGlassClink () {
        if (!PlayerStats.IsSoundEnabled ()) {
            return;
        }
        sfxSource.PlayOneShot (glassClink);
    }

    public void PlayWordCorrect () {
        if (!PlayerStats.IsSoundEnabled ()) {
            return;
        }
        sfxSource.PlayOneShot (wordCorrect);
    }

    public void PlayWordIncorrect () {
        if (!PlayerStats.IsSoundEnabled ()) {
            return;
        }
        sfxSource.PlayOneShot (wordIncorrect);
    }

    public void PlayLetterAdded () {
        if (!PlayerStats.IsSoundEnabled ()) {
            return;
        }
        sfxSource.PlayOneShot (letterAdded);
    }

    public void PlayLevelSolved () {
        if (!PlayerStats.IsSoundEnabled ()) {
            return;
        }
        sfxSource.PlayOneShot(victory);
    }

    public void InvalidateSoundSettings () {
        bool soundEnabled = PlayerStats.IsSoundEnabled ();

        // Disabling both AudioSources silences sound effects and menu music together.
        sfxSource.enabled = soundEnabled;
        menuPlayer.enabled = soundEnabled;
    }

    // Use this for initialization
    void Start ()
    {
        // Applies the saved sound setting once the object starts.
        InvalidateSoundSettings ();
    }

    // Update is called once per frame
    void Update ()
    {
    }
}
