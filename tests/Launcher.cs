using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Tests
{
    /// <summary>
    /// Runs the device's launcher as a user does: a data folder, commands typed one a line, and the
    /// screens it shows back, one after the start and one after each command.
    /// </summary>
    public static class Launcher
    {
        public static string FreshData()
        {
            return Path.Combine(Path.GetTempPath(), "zalnovex-test-" + Guid.NewGuid());
        }

        /// <summary>
        /// A first start on a fresh device: storage allowed, then the commands; the last screen.
        /// </summary>
        public static string Use(params string[] commands)
        {
            return Run(FreshData(), new[] { "answer Allow" }.Concat(commands).ToArray()).Last();
        }

        public static string[] NewSubject(string name, string from, string to)
        {
            return new[] { "tap Nieuw", "type 1 " + name, "pick 2 " + from, "pick 3 " + to, "tap Save" };
        }

        /// <summary>
        /// A subject "French words" (French to Dutch) with the given words, its word list open.
        /// </summary>
        public static string[] FrenchWords(params string[] words)
        {
            var commands = NewSubject("French words", "French (France)", "Dutch (The Netherlands)").Concat(new[] { "tap 4" }).ToList();
            for (int i = 0; i + 1 < words.Length; i += 2)
                commands.AddRange(new[] { "tap Nieuw", "type 1 " + words[i], "type 2 " + words[i + 1], "tap Save and close" });
            return commands.ToArray();
        }

        public static string[] With(this string[] first, params string[] then)
        {
            return first.Concat(then).ToArray();
        }

        public static List<string> Run(string data, params string[] commands)
        {
            var start = new ProcessStartInfo("dotnet")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false
            };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Device.dll"));
            start.ArgumentList.Add("--data");
            start.ArgumentList.Add(data);
            using (var process = Process.Start(start))
            {
                var error = process.StandardError.ReadToEndAsync();
                foreach (var command in commands)
                    process.StandardInput.WriteLine(command);
                process.StandardInput.Close();
                var output = process.StandardOutput.ReadToEndAsync();
                if (!process.WaitForExit(120000))
                {
                    process.Kill(true);
                    throw new TimeoutException("The device did not finish: " + output.Result);
                }
                if (process.ExitCode != 0)
                    throw new InvalidOperationException("The device failed: " + error.Result + output.Result);
                return System.Text.RegularExpressions.Regex.Split(output.Result, "^> ", System.Text.RegularExpressions.RegexOptions.Multiline).Skip(1).ToList();
            }
        }
    }
}
