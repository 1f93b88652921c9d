using System;
using System.Diagnostics;
using System.IO;
using Example;
using Xunit;

// The tests share one loaded plug-in and the stand-in's static game, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>The plug-in, loaded once for this process by the example's own load command.</summary>
    public static class Loaded
    {
        private static readonly StringWriter output = new StringWriter();
        public static readonly string Folder = Directory.CreateTempSubdirectory("evraRo").FullName;
        public static readonly Game Game = Load();
        public static string LoadOutput;

        private static Game Load()
        {
            Directory.SetCurrentDirectory(Folder);
            Game game = new Game(output);
            game.Execute("load");
            LoadOutput = Take();
            return game;
        }

        /// <summary>Runs the commands and gives what they printed.</summary>
        public static string Play(params string[] commands)
        {
            Take();
            foreach (string command in commands) Game.Execute(command);
            return Take();
        }

        private static string Take()
        {
            string text = output.ToString();
            output.GetStringBuilder().Clear();
            return text;
        }
    }

    /// <summary>Runs the example as its own process in a new working folder.</summary>
    public static class Example
    {
        public const string ConfigPath = "BepInEx/config/com.ixdevan.beltetroItems.cfg";

        public static string NewFolder() => Directory.CreateTempSubdirectory("evraRo").FullName;

        public static string Run(string folder, params string[] commands)
        {
            ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "example.dll"))
            {
                WorkingDirectory = folder,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            using Process process = Process.Start(start);
            process.StandardInput.Write(string.Join("\n", commands) + "\n");
            process.StandardInput.Close();
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output;
        }
    }
}
