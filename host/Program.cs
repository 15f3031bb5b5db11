using System;
using System.IO;

/// <summary>
/// The start: dotnet run --project host [-- --prefs FILE], then one command a line on stdin.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        string prefs = Path.Combine(AppContext.BaseDirectory, "prefs.json");
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--prefs")
            {
                prefs = args[i + 1];
            }
        }
        GameHost host = new GameHost(Console.Out);
        host.Start(prefs);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!host.Execute(line))
            {
                return;
            }
        }
        host.Quit();
    }
}
