// Stand-in for the game with its script hook: loads the script assemblies named on the command line,
// ticks their scripts, and takes the player's moves and key presses from standard input.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

namespace GTA
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Game.Player = new Player();
            var vehicle = new Vehicle();
            var scripts = new List<Script>();
            foreach (string path in args)
                foreach (Type type in Assembly.LoadFrom(path).GetTypes())
                    if (type.IsSubclassOf(typeof(Script)) && !type.IsAbstract)
                        Run(() => scripts.Add((Script)Activator.CreateInstance(type)));
            scripts.ForEach(script => Run(script.OnTick));

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line == "get in")
                    Game.Player.Character.CurrentVehicle = vehicle;
                else if (line == "get out")
                    Game.Player.Character.CurrentVehicle = null;
                else if (Enum.TryParse(line, out Keys key))
                    scripts.ForEach(script => Run(() => script.OnKey(key)));
                else
                    Console.WriteLine("not a move or a key: " + line);
                scripts.ForEach(script => Run(script.OnTick));
            }
        }

        private static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Exception error = e.GetBaseException();
                Console.WriteLine("script error: " + error.GetType().Name + ": " + error.Message);
            }
        }
    }
}
