using System;

/// <summary>
/// The host: does Unity's part for the game (see Host).
/// </summary>
public static class Program
{
    public static int Main()
    {
        Host.Start();
        string line;
        while ((line = Console.ReadLine()) != null && Host.Input(line))
        {
        }
        return 0;
    }
}
