// Stand-in for the third-party debug console that WatchVar registers with: it only keeps each
// watched variable under its name, where the console reads its current value.
using System.Collections.Generic;

public static class DebugConsole
{
    public static readonly Dictionary<string, WatchVar> WatchVars = new Dictionary<string, WatchVar>();

    public static void RegisterWatchVar(string name, WatchVar watchVar)
    {
        WatchVars[name] = watchVar;
    }
}
