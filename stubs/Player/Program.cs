// The host program standing in for the Unity player: starts the game and runs the commands
// typed on standard input, one per line, printing what the game prints.
using System;
using UnityEngine;

namespace Player
{
    public static class Program
    {
        public static void Main()
        {
            EngineHost.Printed += Console.WriteLine;
            var runner = new CommandRunner();
            runner.Start();
            string line;
            while ((line = Console.ReadLine()) != null && runner.Execute(line)) { }
            if (line == null) runner.Execute("quit");
        }
    }
}
