// The console host: boots the game, runs frames and reads one command a line (see HostCommands).
using System;
using Dorrovo.Host;
using UnityEngine;

string prefs = null;
for (int i = 0; i < args.Length - 1; i++)
    if (args[i] == "--prefs") prefs = args[i + 1];

GameHost.Boot(prefs);
EngineLoop.RunFrame();

string line;
while (!Application.HasQuit && (line = Console.ReadLine()) != null)
{
    try
    {
        if (!HostCommands.Execute(line, Console.Out)) break;
    }
    catch (Exception e)
    {
        Console.WriteLine($"! {e.Message}");
    }
}
