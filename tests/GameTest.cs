using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays the game through the host as a player does, from cleared PlayerPrefs; the
/// engine is static, so tests run one at a time.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly StringWriter output = new StringWriter();
    protected readonly StringWriter log = new StringWriter();
    protected readonly GameHost host;
    private readonly TextWriter error = Console.Error;

    protected GameTest()
    {
        Console.SetError(log);
        PlayerPrefs.DeleteAll();
        host = new GameHost(output);
    }

    public void Dispose()
    {
        Console.SetError(error);
    }

    protected static T Find<T>() where T : Component
    {
        return Engine.Roots().Select(root => root.GetComponentInChildren<T>()).First(found => found != null);
    }

    protected string[] Screen()
    {
        return host.Show().Split('\n');
    }

    protected bool Shows(string line)
    {
        return Screen().Contains(line);
    }

    /// <summary>Taps the bottles that hold the letters of word, in order.</summary>
    protected void Pour(string word)
    {
        foreach (char c in word)
        {
            host.Tap("bottle", BottleOf(c.ToString()));
        }
    }

    protected int BottleOf(string letter)
    {
        int bottle = -1;
        foreach (string line in Screen())
        {
            if (line.StartsWith("[bottle]"))
            {
                bottle++;
            }
            else if (bottle >= 0 && line == "letter: " + letter)
            {
                return bottle;
            }
        }
        throw new InvalidOperationException("no bottle of " + letter);
    }

    protected string CountOf(string letter)
    {
        string[] lines = Screen();
        for (int i = 0; i + 1 < lines.Length; i++)
        {
            if (lines[i] == "letter: " + letter && lines[i + 1].StartsWith("count: "))
            {
                return lines[i + 1];
            }
        }
        return null;
    }

    /// <summary>A player who solved level 1 of pack 1 with both stars; the game opens on the menu.</summary>
    protected void SolvedFirstLevel()
    {
        PlayerStats.SetLevelSolved(1, 1, true);
        PlayerStats.SetStarsCount(1, 1, 2);
        PlayerStats.SetTotalStarsCount(2);
        PlayerStats.SetExperience(1);
        PlayerPrefs.SetInt("STARS_UPDATE_FOR_OLD_USERS", 1);
    }

    /// <summary>Both levels of pack 1 solved (5 stars): pack 2 is reached and still locked.</summary>
    protected void FinishedFirstPack(bool rated = true)
    {
        SolvedFirstLevel();
        PlayerStats.SetLevelSolved(1, 2, true);
        PlayerStats.SetStarsCount(1, 2, 3);
        PlayerStats.SetTotalStarsCount(5);
        PlayerStats.SetExperience(2);
        if (rated)
        {
            PlayerPrefs.SetInt("rate_dialog_shown", 1);
        }
    }
}
