using System;
using System.IO;
using GTA;
using Xunit;

namespace SolvaNia.Tests
{
    public class MainTests
    {
        private const string Notice = "Mileria's Indicating System 1.1b by Mileria";

        // Starts the game with the script in a new game folder laid out like the build output, types the
        // lines, and gives back what it printed.
        private static string[] Play(string input, string ini = null)
        {
            string build = AppDomain.CurrentDomain.BaseDirectory;
            string game = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            foreach (string file in Directory.GetFiles(Path.Combine(build, "scripts"), "*", SearchOption.AllDirectories))
            {
                // Cutting the build path off each file keeps its path below the build folder, so
                // build/scripts/a.ini becomes game/scripts/a.ini; trimming the trailing separator
                // keeps the leading separator on the remainder.
                string copy = game + file.Substring(build.TrimEnd(Path.DirectorySeparatorChar).Length);
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            if (ini != null)
                File.WriteAllText(Path.Combine(game, "scripts", "Mileria Indicating System.ini"), ini);
            Environment.CurrentDirectory = game;
            var output = new StringWriter();
            Console.SetIn(new StringReader(input));
            Console.SetOut(output);
            // Main returns once the StringReader runs out of lines, because ReadLine then gives
            // null.
            Program.Main(new[] { Path.Combine(build, "SolvaNia.dll") });
            Environment.CurrentDirectory = build;
            Directory.Delete(game, true);
            // Dropping empty entries removes the blank piece after the final newline, and any
            // empty printed line too.
            return output.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
        }

        [Fact]
        public void WrittenSettingsMoveTheLeftKey()
        {
            Assert.Equal(new[] { Notice, "left indicator on" },
                Play("get in\nNumPad1\nNumPad4\n", "[Controlls]\nLeft Indicator = NumPad1\n"));
        }

        [Fact]
        public void UnparsedOrMissingSettingsFallBackToTheDefaults()
        {
            // Nonsense does not parse as a key, so the left key stays NumPad4 and NumPad6 still
            // works as the right key.
            Assert.Equal(new[] { Notice, "left indicator on", "left indicator off", "right indicator on" },
                Play("get in\nNumPad4\nNumPad6\n", "[Controlls]\nLeft Indicator = Nonsense\n"));
        }

        [Fact]
        public void NoticeShowsOnTheFirstTickOnly()
        {
            Assert.Single(Play("get in\nget out\n"), Notice);
        }

        [Fact]
        public void LeftKeyTogglesTheLeftLampOnlyInAVehicle()
        {
            Assert.Equal(new[] { Notice, "left indicator on", "left indicator off" },
                Play("get in\nNumPad4\nget out\nNumPad4\nget in\nNumPad4\n"));
        }

        [Fact]
        public void RightKeyLightsTheRightLampAndTheLeftKeyClearsIt()
        {
            Assert.Equal(new[] { Notice, "right indicator on", "right indicator off", "left indicator on" },
                Play("get in\nNumPad6\nNumPad4\n"));
        }
    }
}
