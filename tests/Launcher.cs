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
                return output.Result.Split("> ", StringSplitOptions.RemoveEmptyEntries).ToList();
            }
        }
    }
}
