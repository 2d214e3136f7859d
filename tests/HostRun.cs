using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Tests
{
    /// <summary>Runs the host as a player would: a scene, a prefs file and typed commands; answers what it printed.</summary>
    public static class HostRun
    {
        public static string NewPrefs(string content = "")
        {
            var path = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(path, content);
            return path;
        }

        public static string Run(string commands, string prefs = null, string scene = "Main")
        {
            prefs = prefs ?? NewPrefs();
            var info = new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "Host.dll")}\" {scene} --prefs \"{prefs}\"")
            {
                RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false,
                WorkingDirectory = AppContext.BaseDirectory,
            };
            using var process = Process.Start(info);
            var output = process.StandardOutput.ReadToEndAsync();
            process.StandardInput.Write(commands.Replace("; ", "\n") + "\n");
            process.StandardInput.Close();
            Assert.True(process.WaitForExit(120000), "host did not end");
            return output.Result;
        }

        /// <summary>
        /// Runs the host inside the test's own process, for tests that set a stand-in's state first
        /// or look at the scene between commands: each step is a command line ("a; b" for two) or
        /// an Action run at that point.
        /// </summary>
        public static string InProcess(string prefs, params object[] steps)
        {
            var output = new StringWriter();
            Host.Program.Run(new[] { "Main", "--prefs", prefs ?? NewPrefs() }, new Script(steps), output);
            return output.ToString();
        }

        class Script : TextReader
        {
            readonly Queue<object> _steps = new Queue<object>();

            public Script(object[] steps)
            {
                foreach (var step in steps)
                {
                    if (step is string line) foreach (var part in line.Split("; ")) _steps.Enqueue(part);
                    else _steps.Enqueue(step);
                }
            }

            public override string ReadLine()
            {
                while (_steps.Count > 0)
                {
                    var step = _steps.Dequeue();
                    if (step is Action probe) probe();
                    else return (string)step;
                }
                return null;
            }
        }

        /// <summary>The last printed line that starts with the given words.</summary>
        public static string Last(string output, string start)
        {
            string found = null;
            foreach (var line in output.Split('\n'))
                if (line.TrimStart().StartsWith(start)) found = line.Trim();
            return found;
        }
    }
}
