/*
 * Runs the built watcher as a child dotnet process and checks its standard output. It also calls
 * its private interval method by reflection.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

namespace ProcessWatcherWin7.Tests
{
    public class ProgramTests
    {
        /// <summary>
        /// Starts the watcher DLL from the test output folder with output redirected, so tests can
        /// read it line by line or all at once.
        /// </summary>
        static Process Watch(params string[] args) =>
            Process.Start(new ProcessStartInfo("dotnet", args.Prepend("ProcessWatcherWin7.dll")) { WorkingDirectory = AppContext.BaseDirectory, RedirectStandardOutput = true })!;

        [Fact]
        public void StartsTheProgramAndRestartsItWithTrue()
        {
            var path = Path.Combine(Directory.CreateTempSubdirectory("watch test").FullName, "FlandersIniWatcherWin7");
            // The relative path climbs four folders from the output folder to reach the stub
            // program.
            File.Copy(Path.Combine(AppContext.BaseDirectory, "../../../../stubs/FlandersIniWatcherWin7"), path);
            var watcher = Watch(("1000 " + path).Split(' '));
            try
            {
                // Each read waits at most ten seconds, so a silent watcher fails the test instead
                // of hanging it.
                string Line() => watcher.StandardOutput.ReadLineAsync().WaitAsync(TimeSpan.FromSeconds(10)).Result;
                Assert.Equal("FlandersIniWatcherWin7 started", Line());
                // pkill -P kills only the watcher's children, so the next line must come from a
                // restart.
                Process.Start("pkill", $"-P {watcher.Id}").WaitForExit();
                Assert.Equal("FlandersIniWatcherWin7 started true", Line());
            }
            finally { watcher.Kill(true); }
        }

        [Fact]
        public void EndsAtOnceWithTooFewArguments()
        {
            var watcher = Watch("3000");
            try
            {
                Assert.True(watcher.WaitForExit(10000));
                Assert.Equal(0, watcher.ExitCode);
                Assert.Equal("", watcher.StandardOutput.ReadToEnd());
            }
            finally { watcher.Kill(true); }
        }

        [Fact]
        public void IntervalIsAtLeastTheDefault()
        {
            var method = Type.GetType("ProcessWatcherWin7.Program, ProcessWatcherWin7")!.GetMethod("DefaultOrArgumentTimer", BindingFlags.NonPublic | BindingFlags.Static)!;
            int Timer(string text) => (int)method.Invoke(null, new object[] { 3000, text })!;
            // 1000 is below the 3000 default, so 3000 comes back. Text that is not a number also
            // gives the default, and 5000 is kept.
            Assert.Equal(3000, Timer("1000"));
            Assert.Equal(3000, Timer("no number"));
            Assert.Equal(5000, Timer("5000"));
        }
    }
}
