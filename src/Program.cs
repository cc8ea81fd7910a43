using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace ProcessWatcherWin7
{
    internal class Program
    {
        static async Task Main(string[] args)
        {
            // Needs an interval plus at least one path argument.
            if (args.Length < 2) return;

            var rescannTimer = DefaultOrArgumentTimer(3000, args[0]);
            // Remaining arguments are joined with one space, as a path with spaces arrives split at them.
            var processToStart = args.Skip(1).Aggregate((a, b) => a + " " + b);

            //Inital Starup of Start process
            DetectedClose(processToStart, true);

            //check every rescannTimer if a process is target
            while (true)
            {
                await Task.Delay(rescannTimer);
                // Substring match, so any process whose name merely contains this text counts as
                // running, and the program is restarted only when none does.
                var hasStopped = Process.GetProcesses().All(p => !p.ProcessName.Contains("FlandersIniWatcherWin7"));
                if (hasStopped) DetectedClose(processToStart, false);
            }

        }
        private static void DetectedClose(string filePath, bool silent)
        {
            if (silent)
                System.Diagnostics.Process.Start(filePath);
            else
                System.Diagnostics.Process.Start(filePath, "true");
           
        }
        private static int DefaultOrArgumentTimer(int defaultTimer, string timeText)
        {
            int result;
            // Unparsable or too-small values fall back to the default, e.g. "1000" gives 3000 ms
            // while "5000" stays 5000 ms.
            return int.TryParse(timeText, out result) && result >= defaultTimer ? result : defaultTimer;
        }
    }
}
