// The start: does the engine's part that is not code. It builds the scenes and assets, loads the
// scene named on the command line (build index 0, MainMenu, by default), and plays 60 frames a
// second of game time while it reads the player's commands from standard input, one a line.
// Usage: dotnet run --project example -- [--mobile] [SCENE]
using System.Linq;

public static class Program
{
    public static void Main(string[] args)
    {
        Game.Setup(args.Contains("--mobile"));
        Game.Start(args.FirstOrDefault(a => a != "--mobile"));
        string line;
        while (!UnityEngine.Application.quit && (line = System.Console.ReadLine()) != null)
        {
            string output = Game.Do(line);
            if (output.Length > 0) System.Console.WriteLine(output);
        }
    }
}
