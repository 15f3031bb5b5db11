using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The shipped data read by the project's loaders.</summary>
public class LoaderTests : GameTest
{
    [Fact]
    public void PuzzleManagerGeneratesAnswersFromTheLetterSet()
    {
        // Read as a text file usually ends, with a newline after its last line
        string file = Path.Combine(AppContext.BaseDirectory, "Resources", "puzzles_en_5.txt");
        string text = File.ReadAllText(file);
        PuzzleManager puzzles = new GameObject("puzzles").AddComponent<PuzzleManager>();
        try
        {
            // The extra newline is removed in finally, because the file is shared by the other
            // tests.
            File.WriteAllText(file, text + "\n");
            puzzles.Load();
        }
        finally
        {
            File.WriteAllText(file, text);
        }
        // Ten runs so several generated sets are checked.
        for (int run = 0; run < 10; run++)
        {
            puzzles.Generate();
            List<string> answers = puzzles.GetAnswers();
            string letters = puzzles.GetLetters();
            Assert.True(answers.Count >= 3);
            Assert.All(answers, word => Assert.All(word, c => Assert.Contains(c, letters)));
            // Capacities are the answer lengths, longest first.
            Assert.Equal(answers.Select(a => a.Length).OrderByDescending(n => n), puzzles.GetCapacities());
            int[] counts = puzzles.GetLettersCount();
            for (int i = 0; i < letters.Length; i++)
            {
                // Each letter's count equals how many times it appears across all answers.
                Assert.Equal(answers.Sum(a => a.Count(c => c == letters[i])), counts[i]);
            }
        }
    }

    [Theory]
    [InlineData(PlayerStats.Language.ENGLISH, "Seeds", "Level ")]
    [InlineData(PlayerStats.Language.RUSSIAN, "Семена", "Уровень ")]
    [InlineData(PlayerStats.Language.SPANISH, "Semillas", "Nivel ")]
    public void EachLanguageHasItsPacksLevelsAndTexts(PlayerStats.Language language, string firstPack, string levelPrefix)
    {
        PlayerStats.SetLanguage(language);
        // Reset makes the loader read the packs for the newly set language.
        PacksLoader.Reset();
        List<PackInfo> packs = PacksLoader.GetPackInfoList();
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7 }, packs.Select(p => p.id));
        Assert.Equal(firstPack, PacksLoader.GetPackFromId(1).name);
        // The last pack needs no experience to open a next one, so it shows 0.
        Assert.Equal(new[] { 2, 4, 6, 8, 10, 12, 0 }, packs.Select(p => p.GetNextPackExperience()));
        Assert.Equal(2, PacksLoader.GetPacksTitlesList().Count);
        foreach (PackInfo pack in packs)
        {
            Assert.All(PacksLoader.GetLevelsListForPack(pack.id), level => Assert.InRange(level.words.Count, 2, 3));
        }
        // Pack 1 has no level 3 in this data.
        Assert.Null(PacksLoader.GetLevelInfo(1, 3));

        host.Start(null);
        Assert.Equal(levelPrefix, LocalizationManager.instance.GetLocalizedValue("level_name_prefix"));
        // A missing key gives this fixed text.
        Assert.Equal("Localized text not found", LocalizationManager.instance.GetLocalizedValue("no_such_key"));
    }
}
