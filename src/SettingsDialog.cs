using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Sound on or off, the game's language (each keeps its own progress) and restoring purchases.
/// </summary>
public class SettingsDialog : FadeDialog {

    public Text soundText;
    public Purchaser purchaser;

    void Start () {
        InvalidateSoundText ();
    }

    private void InvalidateSoundText () {
        string key = PlayerStats.IsSoundEnabled () ? "sound_on" : "sound_off";
        soundText.text = LocalizationManager.instance.GetLocalizedValue (key);
    }

    public void OnSoundClicked () {
        PlayerStats.SetSoundEnabled (!PlayerStats.IsSoundEnabled ());
        MusicPlayer.Instance.InvalidateSoundSettings ();
        MusicPlayer.Instance.PlayButtonClick ();
        InvalidateSoundText ();
    }

    /// <summary>
    /// The menu is loaded again so that every text and the progress are read in the new language.
    /// </summary>
    public void OnLanguageClicked (int languageCode) {
        MusicPlayer.Instance.PlayButtonClick ();
        PlayerStats.Language language = (PlayerStats.Language) languageCode;
        PlayerStats.SetLanguage (language);
        LocalizationManager.instance.ChangeLanguage (language);
        PacksLoader.Reset ();
        SceneManager.LoadScene ("menu");
    }

    public void OnRestorePurchasesClicked () {
        MusicPlayer.Instance.PlayButtonClick ();
        purchaser.RestorePurchases ();
    }
}
