// Stand-in for the game's script hook API: only what the scripts call, acting on a small world
// where the player's ped is on foot or in one vehicle, and the game's screen is the console.
using System;
using System.Globalization;
using System.Windows.Forms;
using IniParser;
using IniParser.Exceptions;
using IniParser.Model;

namespace GTA
{
    public abstract class Script
    {
        public event EventHandler Tick;
        public event KeyEventHandler KeyDown;
        public event KeyEventHandler KeyUp;

        internal void OnTick()
        {
            Tick?.Invoke(this, EventArgs.Empty);
        }

        internal void OnKey(Keys key)
        {
            var e = new KeyEventArgs(key);
            KeyDown?.Invoke(this, e);
            KeyUp?.Invoke(this, e);
        }
    }

    public sealed class ScriptSettings
    {
        private readonly IniData data;

        private ScriptSettings(IniData data)
        {
            this.data = data;
        }

        public static ScriptSettings Load(string filename)
        {
            try
            {
                return new ScriptSettings(new FileIniDataParser().ReadFile(filename));
            }
            catch (ParsingException)
            {
                return new ScriptSettings(new IniData());
            }
        }

        public T GetValue<T>(string section, string name, T defaultvalue)
        {
            string value = data[section]?[name];
            if (value == null)
                return defaultvalue;
            try
            {
                return typeof(T).IsEnum ? (T)Enum.Parse(typeof(T), value) : (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return defaultvalue;
            }
        }
    }

    public static class UI
    {
        public static void Notify(string message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Game
    {
        public static Player Player;
    }

    public sealed class Player
    {
        public readonly Ped Character = new Ped();
    }

    public sealed class Ped
    {
        public Vehicle CurrentVehicle;
    }

    public sealed class Vehicle
    {
        public readonly bool[] Indicators = new bool[2];
    }
}

namespace GTA.Math
{
    public struct Vector3
    {
    }
}

namespace GTA.Native
{
    public enum Hash
    {
        GET_PLAYER_PED,
        IS_PED_IN_ANY_VEHICLE,
        GET_VEHICLE_PED_IS_IN,
        SET_VEHICLE_INDICATOR_LIGHTS
    }

    public static class Function
    {
        public static T Call<T>(Hash hash, params object[] arguments)
        {
            switch (hash)
            {
                case Hash.GET_PLAYER_PED:
                    return (T)(object)((Player)arguments[0]).Character;
                case Hash.IS_PED_IN_ANY_VEHICLE:
                    return (T)(object)(((Ped)arguments[0]).CurrentVehicle != null);
                case Hash.GET_VEHICLE_PED_IS_IN:
                    return (T)(object)((Ped)arguments[0]).CurrentVehicle;
                // Any hash other than the three above is handled as the indicator call here, while
                // the real Function.Call runs the game's native for each hash.
                default:
                    // SET_VEHICLE_INDICATOR_LIGHTS(vehicle, index, on): index 1 is the left lamp, 0 the right.
                    int index = (int)arguments[1];
                    bool on = (bool)arguments[2];
                    ((Vehicle)arguments[0]).Indicators[index] = on;
                    Console.WriteLine((index == 1 ? "left" : "right") + " indicator " + (on ? "on" : "off"));
                    return default(T);
            }
        }

        public static void Call(Hash hash, params object[] arguments)
        {
            Call<object>(hash, arguments);
        }
    }
}
