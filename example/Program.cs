using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

// Starts the game scene, or the wheel scene with "wheel"; WIDTHxHEIGHT sets the screen (1080x1920 by default).
// Reads a command a line from stdin until the input ends or the game quits.
Match size = args.Select(a => Regex.Match(a, @"^(\d+)x(\d+)$")).FirstOrDefault(m => m.Success);
using var host = new Host(args.Contains("wheel") ? "wheel" : "game",
    size != null ? int.Parse(size.Groups[1].Value) : 1080, size != null ? int.Parse(size.Groups[2].Value) : 1920);
foreach (string line in host.Changes()) Console.WriteLine(line);
string command;
while (!Application.quitting && (command = Console.ReadLine()) != null)
{
    if (command.Trim().Length == 0) continue;
    Console.WriteLine("> " + command);
    foreach (string line in host.Execute(command)) Console.WriteLine(line);
}
if (Application.quitting) Console.WriteLine("quit");
