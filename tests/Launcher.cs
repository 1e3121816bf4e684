using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;

namespace Tests
{
    /// <summary>
    /// Runs the device's launcher as a user does: a data folder, commands typed one a line, and the
    /// screens it shows back, one after the start and one after each command.
    /// </summary>
    public sealed class Launcher : IDisposable
    {
        private readonly Process _process;

        public Launcher(string data)
        {
            var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Device.dll"));
            start.ArgumentList.Add("--data");
            start.ArgumentList.Add(data);
            _process = Process.Start(start);
            _process.ErrorDataReceived += (sender, e) => { };
            _process.BeginErrorReadLine();
            Screen = ReadScreen();
        }

        /// <summary>
        /// The screen shown last.
        /// </summary>
        public string Screen { get; private set; }

        public string Send(string command)
        {
            _process.StandardInput.WriteLine(command);
            return Screen = ReadScreen();
        }

        public void Dispose()
        {
            _process.StandardInput.Close();
            if (!_process.WaitForExit(30000))
                _process.Kill(true);
            _process.Dispose();
        }

        /// <summary>
        /// A screen ends with an empty line, or where the device stops.
        /// </summary>
        private string ReadScreen()
        {
            var screen = new StringBuilder();
            var reading = _process.StandardOutput.ReadLineAsync();
            if (!reading.Wait(60000))
                throw new TimeoutException("The device shows no screen.");
            for (var line = reading.Result; !string.IsNullOrEmpty(line); line = _process.StandardOutput.ReadLine())
                screen.AppendLine(line);
            return screen.ToString();
        }

        public static string FreshData()
        {
            return Path.Combine(Path.GetTempPath(), "zalnovex-test-" + Guid.NewGuid());
        }

        public static List<string> Run(string data, params string[] commands)
        {
            using (var device = new Launcher(data))
                return new[] { device.Screen }.Concat(commands.Select(device.Send)).ToList();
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
    }

    public static class Commands
    {
        public static string[] With(this string[] first, params string[] then)
        {
            return first.Concat(then).ToArray();
        }
    }
}
