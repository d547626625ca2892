using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the host does, in memory, and drives it with the host's typed commands.
/// </summary>
public static class Play
{
    private static StringWriter _output, _errors;

    public static string Output
    {
        get { return _output.ToString(); }
    }

    // The splash loads the game; prefs are set before it starts, like a PlayerPrefs file.
    public static void Boot(Action prefs = null, int seed = 1)
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Console.SetOut(_output = new StringWriter());
        Console.SetError(_errors = new StringWriter());
        Engine.Reset();
        if (prefs != null) prefs();
        UnityEngine.Random.seed = seed;
        Host.Boot();
        Do("wait 1");
    }

    // Boot, then the player taps Play and the intro runs.
    public static void Start(Action prefs = null, int seed = 1)
    {
        Boot(prefs, seed);
        Do("tap UICamera/Title/Play", "wait 4");
    }

    // Nothing may reach standard error: the engine prints there what a script throws.
    public static void Do(params string[] commands)
    {
        foreach (var command in commands)
            Host.Command(command);
        Assert.Equal("", _errors.ToString());
    }

    public static GameObject Find(string path)
    {
        return Engine.Find(path).First();
    }

    public static string Text(string path)
    {
        return Find(path).GetComponent<SpriteText>().Text;
    }

    public static bool Showing(string path)
    {
        return Find(path).GetComponent<UIPanelBase>().showing;
    }

    public static string Credits
    {
        get { return Text("UICamera/TopBar/Credits"); }
    }

    public static ReactingGame Slots
    {
        get { return Game.Instance.ReactingGames.Find(g => g.name == "Slots"); }
    }

    public static int Payout(int tier, int bet)
    {
        return (int)OddsEngine.Instance.OddsSheet.Element("tier" + tier).Element("values").Element("x" + bet);
    }

    public static string LongAgo(double minutes)
    {
        return DateTime.Now.AddMinutes(-minutes).ToBinary().ToString();
    }
}
