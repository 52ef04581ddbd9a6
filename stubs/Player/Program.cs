// Stand-in for the Unity player's start: the game's scene, then one typed command a line from standard input.
using System;

public static class Program
{
    public static int Main()
    {
        Host host = Host.Start();
        string line;
        while (!host.Quit && (line = Console.ReadLine()) != null)
        {
            string output = host.Command(line);
            if (output.Length > 0) Console.WriteLine(output);
        }
        if (!host.Quit) host.Command("quit");
        return 0;
    }
}
