// Shared by the audio, billing, ads, analytics and notification stand-ins: every call into them
// prints one line "<Class>.<call> <args>", so a run shows what reached the outside world.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

internal static class StandIn
{
    internal static void Log(string call, params object[] args)
    {
        Console.WriteLine(string.Join(" ", new[] { call }.Concat(args.Select(Text))));
    }

    private static string Text(object arg)
    {
        if (arg is string) return (string)arg;
        if (arg is IDictionary<string, string>)
            return string.Join(",", ((IDictionary<string, string>)arg).Select(p => p.Key + "=" + p.Value));
        if (arg is IEnumerable) return string.Join(",", ((IEnumerable)arg).Cast<object>());
        return Convert.ToString(arg, CultureInfo.InvariantCulture);
    }
}
