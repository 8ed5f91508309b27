using System;

/// <summary>The start: dotnet run --project player [-- SAVE_FOLDER], then one command a line.</summary>
static class Program
{
    static void Main(string[] args)
    {
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        var player = new Player(args.Length > 0 ? args[0] : "save");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!player.Do(line)) return;
        }
        player.Do("quit");
    }
}
