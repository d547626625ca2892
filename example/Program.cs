using System;
using System.Globalization;

/// <summary>
/// Starts the game and reads the player's typed commands from standard input until "quit" or
/// its end.
/// </summary>
public static class Program
{
    public static void Main()
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Host.Boot();
        string line;
        while ((line = Console.ReadLine()) != null && Host.Command(line))
        {
        }
        Host.Quit();
    }
}
