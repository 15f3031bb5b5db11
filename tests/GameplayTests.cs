/*
 * Plays level 1 of pack 1, whose glasses take "tea" and "sea", by tapping bottles and marks
 * through the host. Each test reads the screen, the saved PlayerStats and the last sound effect.
 * The screen lines above the first [bottle] show the selected glass, so TakeWhile on that marker
 * tests what was poured, while CountOf and BottleOf read each bottle's letter and count. Coins
 * start at 50: a word pays 3, a hint costs 15 and more letters cost 30. host.Wait advances time so
 * that reveals and the level end can run.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>Level 1 of the first pack ("tea", "sea") played through GameController.</summary>
public class GameplayTests : GameTest
{
    /// <summary>
    /// Name of the clip most recently played by the effects source.
    /// </summary>
    private string LastSound()
    {
        return MusicPlayer.Instance.sfxSource.played.Last().name;
    }

    [Fact]
    public void LevelSetsUpBottlesWithItsLettersAndBoughtOnes()
    {
        // One bought letter per bottle raises the base counts t 1, e 2, a 2, s 1 by one each,
        // giving t 2, e 3 and s 2.
        PlayerStats.SetAddedLetters(1, 1, 1);
        host.Start(null);
        string[] screen = Screen();
        Assert.Equal(4, screen.Count(line => line == "[bottle]"));
        Assert.Equal(2, screen.Count(line => line == "[mark] <glass>"));
        Assert.Equal("count: 2", CountOf("t"));
        Assert.Equal("count: 3", CountOf("e"));
        Assert.Equal("count: 2", CountOf("s"));
    }

    [Fact]
    public void PouringTakesTheLetterFromItsBottleAndMarksSwitchGlasses()
    {
        host.Start(null);
        // Pouring takes the only s, leaving 0, and puts it into the selected first glass.
        Pour("s");
        Assert.Equal("count: 0", CountOf("s"));
        Assert.Equal("letter_added", LastSound());
        Assert.Contains("letter: s", Screen().TakeWhile(line => line != "[bottle]"));

        // Mark 1 selects the second glass, so the s in the first glass is no longer shown above
        // the bottles; mark 0 brings it back.
        host.Tap("mark", 1);
        Assert.Equal("glass_clink", LastSound());
        Assert.DoesNotContain("letter: s", Screen().TakeWhile(line => line != "[bottle]"));
        host.Tap("mark", 0);
        Assert.Contains("letter: s", Screen().TakeWhile(line => line != "[bottle]"));
    }

    [Fact]
    public void TheLevelsWordSolvesAGlassAndAWrongWordGoesBackToTheBottles()
    {
        host.Start(null);
        Pour("tea");
        Assert.Equal("word_correct", LastSound());
        // The word "tea" pays 3 coins, taking 50 to 53.
        Assert.Equal(53, PlayerStats.GetCoins());
        host.Wait(1);
        string[] screen = Screen();
        Assert.Contains("[mark] <glass_solved>", screen);
        Assert.Contains("markStar <star>", screen);
        Assert.Contains("reward: +3", screen);
        Assert.Contains("coinsCount: 53", screen);

        // The second glass is selected by itself
        Pour("ase");
        // "ase" is not accepted, so a and s go back to their bottles, each reading count 1 again;
        // after the wait the glass no longer shows them.
        Assert.Equal("word_incorrect", LastSound());
        Assert.Equal("count: 1", CountOf("s"));
        Assert.Equal("count: 1", CountOf("a"));
        host.Wait(1);
        Assert.DoesNotContain("letter: a", Screen().TakeWhile(line => line != "[bottle]"));
    }

    [Fact]
    public void AStarHiddenBeforeItShowsStaysHidden()
    {
        host.Start(null);
        Pour("tea");
        // Hiding the first glass's star before the wait that would reveal it keeps it hidden
        // afterwards.
        Find<LevelItemsPanel>().SetStar(0, false);
        host.Wait(2);
        Assert.DoesNotContain("markStar <star>", Screen());
    }

    [Fact]
    public void ADictionaryWordIsRightToo()
    {
        host.Start(null);
        // "eat" is neither of the level's words but is accepted from the dictionary and pays the
        // same 3 coins.
        Pour("eat");
        Assert.Equal("word_correct", LastSound());
        Assert.Equal(53, PlayerStats.GetCoins());
    }

    [Fact]
    public void HintOpensTheNextLetterAndKeepsItAfterAWrongWordAndARestart()
    {
        host.Start(null);
        // A hint costs 15 (50 to 35), opens the first letter of glass 0, saves it and takes that t
        // out of its bottle.
        host.Tap("hint");
        Assert.Equal(35, PlayerStats.GetCoins());
        Assert.Equal("t", PlayerStats.GetOpenedLetters(1, 1, 0));
        Assert.Contains("hintedLetter: t", Screen());
        Assert.Equal("count: 0", CountOf("t"));

        // A wrong word returns only the poured letters; the hinted t stays in place, and it stays
        // after the level restarts as well.
        Pour("ae");
        Assert.Equal("word_incorrect", LastSound());
        host.Wait(1);
        Assert.Contains("hintedLetter: t", Screen());
        Assert.Equal("count: 2", CountOf("a"));

        host.Start(null);
        Assert.Contains("hintedLetter: t", Screen());
        Assert.Equal("count: 0", CountOf("t"));

        // Opened to its end, the word is judged: solved, but no star for it
        host.Tap("hint");
        // Two more hints (35 to 20 to 5) open the rest of the word, and no 3-coin reward follows,
        // so the coins end at 5.
        host.Tap("hint");
        host.Wait(2);
        Assert.Contains("[mark] <glass_solved>", Screen());
        Assert.DoesNotContain("markStar <star>", Screen());
        Assert.Equal(5, PlayerStats.GetCoins());

        // Opened again, the level starts on its unsolved glass
        host.Start(null);
        Pour("s");
        Assert.Equal("count: 0", CountOf("s"));
    }

    [Fact]
    public void MoreLettersAddsOneToEachBottle()
    {
        host.Start(null);
        // More letters cost 30 (50 to 20), add one to every bottle (t 1 to 2, a 2 to 3) and save
        // the added count for the level.
        host.Tap("moreLetters");
        Assert.Equal(20, PlayerStats.GetCoins());
        Assert.Equal("count: 2", CountOf("t"));
        Assert.Equal("count: 3", CountOf("a"));
        Assert.Equal(1, PlayerStats.GetAddedLetters(1, 1));
    }

    [Fact]
    public void TooFewCoinsForAHintOrLettersOpenTheCoinShop()
    {
        // With 10 coins the player can afford neither a 15-coin hint nor 30-coin letters.
        PlayerStats.SetCoins(10);
        host.Start(null);
        host.Tap("hint");
        Assert.Contains("title: Shop", Screen());
        Assert.Equal("", PlayerStats.GetOpenedLetters(1, 1, 0));
        // Back closes only the coin shop; the pause dialog, which Back opens during play, stays
        // shut.
        host.Back();
        Assert.DoesNotContain("title: Shop", Screen());
        Assert.DoesNotContain("[resume]", Screen());
        host.Tap("moreLetters");
        Assert.Contains("title: Shop", Screen());
        // Nothing was bought: t is still 1 and the coins are still 10.
        Assert.Equal("count: 1", CountOf("t"));
        Assert.Equal(10, PlayerStats.GetCoins());
    }

    [Fact]
    public void SolvingTheLevelSavesProgressAndOpensTheLevelsList()
    {
        host.Start(null);
        Pour("tea");
        host.Wait(1);
        Pour("sea");
        // While the level ends, the pause dialog stays shut and more letters cost nothing
        host.Tap("pause");
        Assert.DoesNotContain("[resume]", Screen());
        Assert.True(host.Tap("moreLetters"));
        host.Wait(3);
        Assert.Equal("scene: levels", Screen()[0]);
        Assert.Equal("victory", LastSound());
        Assert.True(PlayerStats.IsLevelSolved(1, 1));
        Assert.Equal(1, PlayerStats.GetExperience());
        Assert.Equal(2, PlayerStats.GetStarsCount(1, 1));
        Assert.Equal(2, PlayerStats.GetTotalStarsCount());
        // Two words at 3 coins each give 50 + 3 + 3 = 56; the first solve also adds 1 experience
        // and 2 stars.
        Assert.Equal(56, PlayerStats.GetCoins());
    }

    [Fact]
    public void ABetterReplayRaisesTheStarsAndTheLastLevelOfAPackOpensThePacksList()
    {
        SolvedFirstLevel();
        // Seeds a solve with 1 of 2 stars and a total of 1; the flag keeps the rate dialog from
        // opening.
        PlayerStats.SetStarsCount(1, 1, 1);
        PlayerStats.SetTotalStarsCount(1);
        PlayerPrefs.SetInt("rate_dialog_shown", 1);
        host.Start(null);
        host.Tap("start");
        host.Tap("play");
        host.Tap("play");
        Pour("tea");
        host.Wait(1);
        Pour("sea");
        host.Wait(3);
        Assert.Equal("scene: levels", Screen()[0]);
        // Replaying with both stars raises the total only by the 1 missing star, while experience
        // and coins stay at 1 and 50.
        Assert.Equal(2, PlayerStats.GetTotalStarsCount());
        Assert.Equal(1, PlayerStats.GetExperience());
        Assert.Equal(50, PlayerStats.GetCoins());

        // Level 2 is the pack's last level: solving it opens the packs list, adds experience,
        // scores 2 stars and clears the saved hinted letters of glass 0.
        host.Tap("play", 1);
        host.Tap("hint");
        Pour("ing");
        host.Wait(1);
        Pour("grin");
        host.Wait(1);
        Pour("in");
        host.Wait(3);
        Assert.Equal("scene: packs", Screen()[0]);
        Assert.Equal(2, PlayerStats.GetExperience());
        Assert.Equal(2, PlayerStats.GetStarsCount(1, 2));
        Assert.Equal("", PlayerStats.GetOpenedLetters(1, 2, 0));
    }

    [Fact]
    public void PauseDialogOpensClosesAndLeavesForTheMenu()
    {
        host.Start(null);
        host.Back();
        Assert.Contains("[resume]", Screen());
        Pour("t");
        Assert.Equal("count: 1", CountOf("t"));
        host.Back();
        Assert.DoesNotContain("[resume]", Screen());
        host.Tap("pause");
        host.Tap("resume");
        Assert.DoesNotContain("[resume]", Screen());
        host.Tap("pause");
        host.Tap("close");
        Assert.DoesNotContain("[resume]", Screen());
        host.Tap("pause");
        host.Tap("menu");
        Assert.Equal("scene: menu", Screen()[0]);
    }

    [Fact]
    public void CoinsCounterFollowsAPaidPurchase()
    {
        host.Start(null);
        // Approval is switched on only around this purchase and reset in finally, because the
        // engine is static and later tests would otherwise see it.
        UnityPurchasing.ApprovePurchasesInTest(true);
        try
        {
            host.Tap("coins");
            host.Tap("buyCoins", 0);
        }
        finally
        {
            UnityPurchasing.ApprovePurchasesInTest(false);
        }
        // The first coin offer adds 100 to the starting 50.
        Assert.Contains("coinsCount: 150", Screen());
    }
}
