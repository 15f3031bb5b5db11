/*
 * Builds the first scene's objects as roots with no parent: LocalizationManager, a MusicPlayer
 * with separate sound-effect and music sources and its named clips, AdManager, and finally
 * PreloadController.
 */
using UnityEngine;

/// <summary>
/// The first scene: the singletons that live on through every scene, and PreloadController.
/// </summary>
public static class PreloadScene
{
    public static void Build()
    {
        SceneKit.Obj("LocalizationManager", null).AddComponent<LocalizationManager>();

        GameObject music = SceneKit.Obj("MusicPlayer", null);
        MusicPlayer player = music.AddComponent<MusicPlayer>();
        // Sound effects and menu music get separate AudioSources, each on its own child of
        // MusicPlayer.
        player.sfxSource = SceneKit.Obj("sfx", music).AddComponent<AudioSource>();
        player.menuPlayer = SceneKit.Obj("music", music).AddComponent<AudioSource>();
        player.buttonClick = Clip("button_click");
        player.glassClink = Clip("glass_clink");
        player.letterAdded = Clip("letter_added");
        player.victory = Clip("victory");
        player.wordCorrect = Clip("word_correct");
        player.wordIncorrect = Clip("word_incorrect");
        player.cork = Clip("cork");

        SceneKit.Obj("AdManager", null).AddComponent<AdManager>();
        SceneKit.Obj("PreloadController", null).AddComponent<PreloadController>();
    }

    private static AudioClip Clip(string name)
    {
        // Each clip is blank and has only a name.
        return new AudioClip { name = name };
    }
}
