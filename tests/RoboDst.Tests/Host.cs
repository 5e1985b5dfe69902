using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;

namespace RoboDst.Tests
{
    /// <summary>
    /// Starts the app as the README does, with a paired HC-05 whose file holds the given lines, and
    /// gives what it printed once <c>done</c> holds for that or the time is up.
    /// </summary>
    internal static class Host
    {
        public static string Run(string[] lines, Func<string, bool> done, int seconds = 20,
                                 string adapter = null, string paired = null, string folder = null)
        {
            string file = Path.GetTempFileName();
            File.WriteAllLines(file, lines);
            var start = new ProcessStartInfo("dotnet", Path.Combine(folder ?? AppContext.BaseDirectory, "AndroidHost.dll"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                StandardOutputEncoding = Encoding.UTF8
            };
            start.Environment["BLUETOOTH_PAIRED"] = paired ?? "HC-05=" + file;
            start.Environment["BLUETOOTH_ADAPTER"] = adapter;

            var output = new StringBuilder();
            using (Process process = Process.Start(start))
            {
                process.OutputDataReceived += (sender, e) => { lock (output) output.AppendLine(e.Data); };
                process.BeginOutputReadLine();
                process.BeginErrorReadLine();
                var clock = Stopwatch.StartNew();
                while (clock.Elapsed.TotalSeconds < seconds && !done(Text(output)))
                {
                    Thread.Sleep(100);
                }
                process.StandardInput.Close();
                process.WaitForExit();
            }
            File.Delete(file);
            return Text(output);
        }

        /// <summary>
        /// The last page that was drawn whole.
        /// </summary>
        public static string LastPage(string output)
        {
            string[] pages = output.Split(new string('-', 40));
            return pages.Length > 1 ? pages[pages.Length - 2] : string.Empty;
        }

        private static string Text(StringBuilder output)
        {
            lock (output)
            {
                return output.ToString();
            }
        }
    }
}
