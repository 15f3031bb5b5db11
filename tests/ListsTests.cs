using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The packs list and the levels list.</summary>
public class ListsTests : GameTest
{
    [Fact]
    public void PacksListShowsTitlesLocksAndEarnedStars()
    {
        FinishedFirstPack();
        host.Start(null);
        host.Tap("start");
        string[] packs = Screen();
        Assert.Equal("scene: packs", packs[0]);
        Assert.Contains("header: Beginner", packs);
        Assert.Contains("header: Adept", packs);
        // Seven packs, and no title line is empty.
        Assert.Equal(7, packs.Count(line => line.StartsWith("packTitle: ")));
        Assert.DoesNotContain("packTitle: ", packs);
        string list = string.Join("\n", packs);
        Assert.Contains("packTitle: Seeds\nstarsToUnlockIcon <star_bronze>\n[play] <play>\npackStars <three_stars>\ncompleted: 5 / 5", list);
        // Sprouts is locked and costs 3 stars.
        Assert.Contains("packTitle: Sprouts\nstarsToUnlock: 3\nstarsToUnlockIcon <star_bronze>\n[play] <lock>\ncompleted: 2 levels", list);
        // Blossoms costs 6 stars, shown in silver, and its play button is disabled.
        Assert.Contains("packTitle: Blossoms\nstarsToUnlock: 6\nstarsToUnlockIcon <star_silver>\n[play] (off) <play>", list);

        host.Back();
        Assert.Equal("scene: menu", Screen()[0]);
    }

    [Fact]
    public void OldUsersGetStarsForSolvedLevelsAndTheirPacksUnlocked()
    {
        // Levels solved with no saved stars, as older progress was stored.
        PlayerStats.SetLevelSolved(1, 1, true);
        PlayerStats.SetLevelSolved(1, 2, true);
        PlayerStats.SetExperience(2);
        // The saved rate flag keeps the rate dialog from covering the list.
        PlayerPrefs.SetInt("rate_dialog_shown", 1);
        host.Start(null);
        host.Tap("start");
        // 2 + 3 stars for the words, less the 3 that pack 2 costs
        Assert.True(Shows("starsCount: 2"));
        Assert.False(PlayerStats.IsPackLocked(2));
        Assert.Contains("packTitle: Sprouts\nstarsToUnlockIcon <star_bronze>\n[play] <play>\npackStars <three_stars>\ncompleted: 0 / 5", string.Join("\n", Screen()));
    }

    [Fact]
    public void LevelsListOpensTheNextLevelAndShowsEarnedStars()
    {
        host.Start(null);
        host.Tap("pause");
        host.Tap("menu");
        host.Tap("start");
        host.Tap("play");
        string list = string.Join("\n", Screen());
        Assert.Contains("header: Seeds", list);
        // Level 2 stays disabled until level 1 is solved.
        Assert.Contains("levelName: Level 1\n[play]\nlevelName: Level 2\n[play] (off)", list);

        SolvedFirstLevel();
        // The start is repeated so the lists are built from the new progress.
        host.Start(null);
        host.Tap("start");
        host.Tap("play");
        Assert.Contains("levelName: Level 1\n[play]\nstar <star>\nstar <star>\nlevelName: Level 2\n[play]\n", string.Join("\n", Screen()));

        host.Tap("play", 1);
        Assert.Equal("scene: gameplay", Screen()[0]);
        Assert.Equal(2, GameController.levelNumber);
        Assert.True(Shows("letter: r"));

        host.Tap("pause");
        host.Tap("menu");
        host.Tap("start");
        host.Tap("play");
        // Back from the levels list returns to the packs list.
        host.Back();
        Assert.Equal("scene: packs", Screen()[0]);
    }
}
