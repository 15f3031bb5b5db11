using System.Globalization;
using System.Linq;
using Facebook.Unity;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

/// <summary>The start, the menu and what runs across scenes: language, sound, ads, Facebook.</summary>
public class StartTests : GameTest
{
    [Fact]
    public void FirstStartOpensLevelOneAndALaterStartTheMenu()
    {
        host.Start(null);
        // The first start goes straight to level 1 of pack 1.
        Assert.Contains("scene: gameplay", output.ToString());
        Assert.Equal(1, GameController.packId);
        Assert.Equal(1, GameController.levelNumber);

        SolvedFirstLevel();
        host.Start(null);
        string[] menu = Screen();
        Assert.Equal("scene: menu", menu[0]);
        Assert.Contains("experience: 1", menu);
        Assert.Contains("coinsCount: 50", menu);
        Assert.Contains("starsCount: 2", menu);

        // Back on the menu stops the game.
        host.Back();
        Assert.False(host.IsRunning);
    }

    [Fact]
    public void LabelsFollowTheLocaleUntilALanguageIsSaved()
    {
        // Progress is kept per language: level 1 is solved in each so the game opens on the menu
        CultureInfo culture = CultureInfo.CurrentCulture;
        try
        {
            // With no saved language, the Spanish locale gives Spanish labels.
            CultureInfo.CurrentCulture = new CultureInfo("es-ES");
            SolvedFirstLevel();
            host.Start(null);
            Assert.True(Shows("start: Jugar"));

            // A saved language overrides the locale; level 1 is solved in Russian too so the menu
            // opens.
            PlayerStats.SetLanguage(PlayerStats.Language.RUSSIAN);
            PlayerStats.SetLevelSolved(1, 1, true);
            host.Start(null);
            Assert.True(Shows("start: Играть"));
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void ClickSoundsPlayOnlyWhileSoundIsOn()
    {
        SolvedFirstLevel();
        host.Start(null);
        AudioSource sfx = MusicPlayer.Instance.sfxSource;
        host.Tap("shop");
        Assert.Equal("button_click", sfx.played.Last().name);

        PlayerStats.SetSoundEnabled(false);
        // The count is taken before the tap so that no new click sound can be checked.
        int played = sfx.played.Count;
        host.Tap("start");
        Assert.Equal(played, sfx.played.Count);
    }

    [Fact]
    public void BannerShowsOnTheListsAndHidesWhenAdsAreOff()
    {
        host.Start(null);
        // During gameplay the banner sits at the top; on the menu and lists, at the bottom.
        BannerView banner = BannerView.created.Last();
        Assert.Equal(AdPosition.Top, banner.position);
        Assert.True(banner.shown);

        host.Tap("pause");
        host.Tap("menu");
        Assert.Equal(AdPosition.Bottom, banner.position);
        Assert.True(banner.shown);
        host.Tap("start");
        host.Tap("play");
        Assert.Equal("scene: levels", Screen()[0]);
        Assert.True(banner.shown);
        Assert.Equal(AdPosition.Bottom, banner.position);

        PlayerStats.SetAdEnabled(false);
        // Turning ads off destroys the banner at once.
        Assert.True(banner.destroyed);
        host.Tap("back");
        // Leaving the list must not create a new banner.
        Assert.Same(banner, BannerView.created.Last());
    }

    [Fact]
    public void FacebookActivatesTheAppOnTheMenuAndOnResume()
    {
        SolvedFirstLevel();
        // The activation count carries over between tests, so only its change is checked.
        int activations = FB.activateAppCount;
        host.Start(null);
        Assert.True(FB.IsInitialized);
        Assert.Equal(++activations, FB.activateAppCount);
        // Pausing does not activate the app; resuming does.
        host.Pause(true);
        Assert.Equal(activations, FB.activateAppCount);
        host.Pause(false);
        Assert.Equal(activations + 1, FB.activateAppCount);
    }
}
