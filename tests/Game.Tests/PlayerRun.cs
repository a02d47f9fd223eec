/*
 * Starts the built player program as a separate dotnet process pointed at a data folder, feeds it
 * one command per line on standard input, and returns everything it printed. NewDataDir gives a
 * fresh, empty folder under the temp directory, and tests pass that folder to several Run calls so
 * later runs see the files earlier ones wrote. The player's path is worked out from this test
 * assembly's own output folder, so both projects must be built with the same configuration and
 * target framework.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace Game.Tests
{
    /// <summary>
    /// Runs the player stand-in as a child process on a data folder, with its commands on standard input.
    /// </summary>
    public static class PlayerRun
    {
        public static string NewDataDir()
        {
            // The GUID in "N" format is 32 hex digits without dashes, so parallel tests never
            // share a folder; nothing here removes it afterwards.
            var dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static string Run(string dataDir, params string[] commands) => Run(new Dictionary<string, string>(), dataDir, commands);

        public static string Run(IDictionary<string, string> environment, string dataDir, params string[] commands)
        {
            // tests/Game.Tests/bin/<Configuration>/<tfm>/ -> stubs/UnityPlayer/bin/<Configuration>/<tfm>/
            var output = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
            // Five steps up from the framework folder: Configuration, bin, Game.Tests, tests, then
            // the repository root.
            var root = output.Parent.Parent.Parent.Parent.Parent.FullName;
            var player = Path.Combine(root, "stubs", "UnityPlayer", "bin", output.Parent.Name, output.Name, "UnityPlayer.dll");

            // The dll path is quoted so a path with spaces stays a single argument.
            var info = new ProcessStartInfo("dotnet", "\"" + player + "\"")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
            };
            info.Environment["GAME_DATA_DIR"] = dataDir;
            // The caller's variables are copied in after GAME_DATA_DIR, so they can override it
            // too.
            foreach (var pair in environment)
                info.Environment[pair.Key] = pair.Value;
            using var process = Process.Start(info);
            // Standard error is drained in the background before any writing or reading, so a
            // child that fills the error pipe cannot stall while this side waits on standard
            // output.
            var stderr = process.StandardError.ReadToEndAsync();
            foreach (var command in commands)
                process.StandardInput.WriteLine(command);
            // Closing input tells the player there are no more commands.
            process.StandardInput.Close();
            // ReadToEnd returns only once the player closes its output, normally when it exits.
            var stdout = process.StandardOutput.ReadToEnd();
            // The wait is 120000 ms, two minutes; on timeout the whole process tree is killed.
            if (!process.WaitForExit(120000))
                process.Kill(true);
            return stdout + "\n--- stderr ---\n" + stderr.Result;
        }
    }
}
