using System;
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

        /// <summary>Runs the host inside the test's own process, for tests that set a stand-in's state first.</summary>
        public static string InProcess(string commands, string prefs = null)
        {
            var output = new StringWriter();
            Host.Program.Run(new[] { "Main", "--prefs", prefs ?? NewPrefs() }, new StringReader(commands.Replace("; ", "\n")), output);
            return output.ToString();
        }

        /// <summary>The text after the last `show` marker line that starts with the given words.</summary>
        public static string Last(string output, string start)
        {
            string found = null;
            foreach (var line in output.Split('\n'))
                if (line.TrimStart().StartsWith(start)) found = line.Trim();
            return found;
        }
    }
}
