using System;
using System.Diagnostics;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Tests
{
    /// <summary>
    /// Runs the example as a player would: a fresh process fed typed commands, with its own save
    /// folder (GAME_DATA_DIR) and working folder, so the scripts' static state starts clean.
    /// </summary>
    public sealed class Play
    {
        public readonly string Folder;

        public Play()
        {
            Folder = Path.Combine(Path.GetTempPath(), "crash-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
        }

        /// <summary>Plays one session and returns everything it printed.</summary>
        public string Run(params string[] commands)
        {
            var info = new ProcessStartInfo("dotnet", Quote(ExamplePath()))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = Folder,
                UseShellExecute = false,
            };
            info.Environment["GAME_DATA_DIR"] = Folder;
            using (var process = Process.Start(info))
            {
                var error = process.StandardError.ReadToEndAsync();
                var output = process.StandardOutput.ReadToEndAsync();
                foreach (var command in commands)
                    process.StandardInput.WriteLine(command);
                process.StandardInput.Close();
                if (!process.WaitForExit(120000))
                {
                    process.Kill(true);
                    throw new TimeoutException("the example did not finish: " + string.Join(" | ", commands));
                }
                return output.Result + error.Result;
            }
        }

        /// <summary>What was printed after the last time COMMAND was typed, up to the next command.</summary>
        public static string After(string output, string command)
        {
            int at = output.LastIndexOf("> " + command + "\n", StringComparison.Ordinal);
            if (at < 0)
                throw new ArgumentException("not typed: " + command);
            at += command.Length + 3;
            int end = output.IndexOf("\n> ", at - 1, StringComparison.Ordinal);
            return end < 0 ? output.Substring(at) : output.Substring(at, end - at);
        }

        /// <summary>The save as the game wrote it (PlayerPrefs key "Data"), edited and written back.</summary>
        public void EditSave(Action<JObject> edit)
        {
            string file = Path.Combine(Folder, "PlayerPrefs.json");
            JObject prefs = JObject.Parse(File.ReadAllText(file));
            JObject data = JObject.Parse((string)prefs["Data"]);
            edit(data);
            prefs["Data"] = data.ToString(Formatting.None);
            File.WriteAllText(file, prefs.ToString());
        }

        public JObject Save()
        {
            string file = Path.Combine(Folder, "PlayerPrefs.json");
            return JObject.Parse((string)JObject.Parse(File.ReadAllText(file))["Data"]);
        }

        static string ExamplePath()
        {
            string dir = AppContext.BaseDirectory;
            while (dir != null && !File.Exists(Path.Combine(dir, "Game.sln")))
                dir = Path.GetDirectoryName(dir);
            string config = AppContext.BaseDirectory.Contains("Release") ? "Release" : "Debug";
            return Path.Combine(dir, "example", "bin", config, "net10.0", "Example.dll");
        }

        static string Quote(string path) => "\"" + path + "\"";
    }
}
