// The game's start command: dotnet run --project example -- [SCENE] [--data DIR]
// Reads one command a line from standard input (see README) until its end or the game quits.
using System;

string scene = "0", data = null;
for (int i = 0; i < args.Length; i++)
{
    if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
    else scene = args[i];
}
var host = new Host();
host.Start(scene, data ?? Environment.CurrentDirectory);
string line;
while (!host.Quit && (line = Console.ReadLine()) != null)
{
    if (line.Trim().Length > 0) host.Run(line);
}
