/*
 * Drives the menu, packs and levels screens through the host to check the pack unlock dialog, the
 * stars shop, the settings dialog and the rate dialog. Each test seeds progress with
 * SolvedFirstLevel or FinishedFirstPack before host.Start, then taps elements by name, with an
 * index picking among same-named ones. Results are read from the rendered screen lines and from
 * PlayerStats.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The unlock, stars shop, settings and rate dialogs.</summary>
public class DialogTests : GameTest
{
    [Fact]
    public void UnlockDialogUnlocksAPackForItsStars()
    {
        // FinishedFirstPack leaves 5 stars and pack 2 locked, so tapping the second play button,
        // index 1, which belongs to pack 2, opens the unlock dialog instead of the levels list.
        FinishedFirstPack();
        host.Start(null);
        host.Tap("start");
        host.Tap("play", 1);
        string[] dialog = Screen();
        // SkipWhile drops every line above the dialog's title, so the pack name must appear inside
        // the dialog and not only in the pack list behind it.
        Assert.Contains("packTitle: Sprouts", dialog.SkipWhile(line => line != "title: Unlock"));
        Assert.Contains("price: 3", dialog);

        host.Tap("unlock");
        Assert.False(PlayerStats.IsPackLocked(2));
        // The 5 stars minus the price of 3 leaves 2.
        Assert.Contains("starsCount: 2", Screen());
        // The unlocked row now shows a bronze star icon followed directly by its play button.
        Assert.Contains("packTitle: Sprouts\nstarsToUnlockIcon <star_bronze>\n[play] <play>", string.Join("\n", Screen()));
        host.Tap("play", 1);
        Assert.Equal("scene: levels", Screen()[0]);
    }

    [Fact]
    public void TooFewStarsShakeTheCounterAndMoreStarsOpensTheShop()
    {
        FinishedFirstPack();
        // One star is below the price of 3, so the unlock is refused and the counter's animator
        // shakes.
        PlayerStats.SetTotalStarsCount(1);
        host.Start(null);
        host.Tap("start");
        host.Tap("play", 1);
        host.Tap("unlock");
        Assert.True(PlayerStats.IsPackLocked(2));
        Assert.Equal("star_shake", Find<PacksController>().starsAnimator.state);

        // Reopening the dialog gives access to its moreStars button, which opens the stars shop.
        host.Tap("play", 1);
        host.Tap("moreStars");
        Assert.Contains("title: Stars", Screen());
    }

    [Fact]
    public void StarsShopSellsStarsForCoinsUntilTheCoinsRunOut()
    {
        // SolvedFirstLevel leaves 2 stars and the game's starting 50 coins; the first offer sells
        // 5 stars for 50 coins, so 2 + 5 = 7 stars and 0 coins.
        SolvedFirstLevel();
        host.Start(null);
        host.Tap("stars");
        Assert.Contains("amount: 5\nicon <star>\n[buyStars]\nprice: 50", string.Join("\n", Screen()));
        host.Tap("buyStars", 0);
        Assert.Equal(7, PlayerStats.GetTotalStarsCount());
        Assert.Contains("starsCount: 7", Screen());
        Assert.Contains("coinsCount: 0", Screen());

        // With 0 coins the same offer replaces the stars shop with the coin shop, and the star
        // total stays at 7.
        host.Tap("buyStars", 0);
        string[] screen = Screen();
        Assert.DoesNotContain("title: Stars", screen);
        Assert.Contains("title: Shop", screen);
        Assert.Equal(7, PlayerStats.GetTotalStarsCount());
    }

    [Fact]
    public void StarsShopClosingRefreshesTheLevelsCounters()
    {
        SolvedFirstLevel();
        host.Start(null);
        host.Tap("start");
        host.Tap("play");
        host.Tap("stars");
        // The coins change while the shop is open, so the counter reads 70 only if closing the
        // shop redraws the levels screen.
        PlayerStats.SetCoins(70);
        host.Tap("close");
        Assert.Contains("coinsCount: 70", Screen());
    }

    [Fact]
    public void SettingsToggleSoundAndRestorePurchases()
    {
        SolvedFirstLevel();
        host.Start(null);
        host.Tap("settings");
        Assert.Contains("sound: Sound: on", Screen());
        // Turning sound off is saved and disables both the effects source and the menu music
        // player.
        host.Tap("sound");
        Assert.Contains("sound: Sound: off", Screen());
        Assert.False(PlayerStats.IsSoundEnabled());
        Assert.False(MusicPlayer.Instance.sfxSource.enabled);
        Assert.False(MusicPlayer.Instance.menuPlayer.enabled);

        host.Tap("restore");
        // The log writer captures Console.Error, where the restore request leaves its entry.
        Assert.Contains("RestorePurchases", log.ToString());
        // Both Back and the close button dismiss the settings dialog.
        host.Back();
        Assert.DoesNotContain("[sound]", Screen());
        host.Tap("settings");
        host.Tap("close");
        Assert.DoesNotContain("[sound]", Screen());
    }

    [Fact]
    public void ALanguageButtonReloadsTheMenuWithThatLanguagesProgress()
    {
        SolvedFirstLevel();
        host.Start(null);
        host.Tap("settings");
        // Progress is kept per language: the reloaded Russian menu shows experience 0 although the
        // English player has solved a level.
        host.Tap("russian");
        string[] menu = Screen();
        Assert.Equal("scene: menu", menu[0]);
        Assert.Contains("start: Играть", menu);
        Assert.Contains("experience: 0", menu);
        Assert.Equal(PlayerStats.Language.RUSSIAN, PlayerStats.GetLanguage());
        host.Tap("start");
        Assert.Contains("packTitle: Семена", Screen());
    }

    [Fact]
    public void RateDialogShowsOnceAndRewardsARating()
    {
        // Passing false leaves rate_dialog_shown unset, so entering the packs list opens the rate
        // dialog.
        FinishedFirstPack(false);
        host.Start(null);
        host.Tap("start");
        Assert.Contains("title: Do you like the game?", Screen());
        host.Back();
        Assert.Equal("scene: packs", Screen()[0]);
        Assert.Contains("[rate]", Screen());

        // Rating opens the store page for this app, pays 50 coins (50 to 100) and removes the rate
        // button.
        host.Tap("rate");
        Assert.Equal("market://details?id=" + Application.identifier, Application.lastOpenedURL);
        Assert.Equal(100, PlayerStats.GetCoins());
        string[] screen = Screen();
        Assert.Contains("coinsCount: 100", screen);
        Assert.DoesNotContain("[rate]", screen);

        // Leaving and re-entering the packs list checks that neither the dialog nor its button
        // comes back.
        host.Back();
        host.Tap("start");
        Assert.DoesNotContain("[rate]", Screen());
    }

    [Fact]
    public void LaterClosesTheRateDialog()
    {
        FinishedFirstPack(false);
        host.Start(null);
        host.Tap("start");
        // Later dismisses the dialog with no reward, so the coins stay at the starting 50.
        host.Tap("later");
        Assert.DoesNotContain("[rate]", Screen());
        Assert.Equal(50, PlayerStats.GetCoins());
    }
}
