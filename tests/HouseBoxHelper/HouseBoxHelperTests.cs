/*
 * Runs the helper DLL through dotnet in a fresh temp folder, passing a mode flag, a caller's
 * process id, a program to start and, for a reset, a data folder. The started program is a shell
 * script that writes a marker file, so a test can see that it ran. Each instance makes its folder
 * in the constructor and deletes it in Dispose.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Lanvafen.Tests.HouseBoxHelper
{
    // Runs the helper's Program.Main in its own process, as the application launches it.
    public class HouseBoxHelperTests : IDisposable
    {
        /// <summary>
        /// The random name gives every test instance its own folder, so no test sees another's
        /// files.
        /// </summary>
        private readonly string work = Path.Combine(Path.GetTempPath(), "hbh-" + Guid.NewGuid().ToString("N"));

        public HouseBoxHelperTests() { Directory.CreateDirectory(work); }

        /// <summary>
        /// A failed delete is ignored so that cleanup never fails a test that passed.
        /// </summary>
        public void Dispose() { try { Directory.Delete(work, true); } catch (IOException) { } }

        private int RunHelper(params string[] args)
        {
            // The helper runs with the test folder as its working directory, so files it writes by
            // relative path land there.
            var info = new ProcessStartInfo("dotnet") { WorkingDirectory = work, UseShellExecute = false };
            info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "HouseBoxHelper.dll"));
            foreach (var a in args) info.ArgumentList.Add(a);
            using var p = Process.Start(info);
            // A helper still running after 30 s fails the test instead of blocking it.
            Assert.True(p.WaitForExit(30000));
            return p.ExitCode;
        }

        // A program that records that it was started by writing a marker file.
        private (string program, string marker) MarkerProgram()
        {
            string marker = Path.Combine(work, "started.txt");
            string program = Path.Combine(work, "restart.sh");
            File.WriteAllText(program, "#!/bin/sh\necho started > '" + marker + "'\n");
            File.SetUnixFileMode(program, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
            return (program, marker);
        }

        private static bool WaitFor(string file)
        {
            var sw = Stopwatch.StartNew();
            while (!File.Exists(file) && sw.ElapsedMilliseconds < 10000) System.Threading.Thread.Sleep(50);
            return File.Exists(file);
        }

        [Fact]
        public void ResetWaitsForTheCallerDeletesTheFolderThenStartsTheProgram()
        {
            var (program, marker) = MarkerProgram();
            string data = Path.Combine(work, "data");
            Directory.CreateDirectory(Path.Combine(data, "sub"));
            File.WriteAllText(Path.Combine(data, "sub", "auth"), "x");
            // A one-and-a-half-second sleep process plays the caller; a helper that waits for it
            // takes at least 1000 ms and leaves it exited.
            using var caller = Process.Start(new ProcessStartInfo("sleep", "1.5") { UseShellExecute = false });
            var sw = Stopwatch.StartNew();

            RunHelper("-reset", caller.Id.ToString(), program, data);

            Assert.True(caller.HasExited);
            Assert.True(sw.ElapsedMilliseconds >= 1000);
            Assert.False(Directory.Exists(data));
            Assert.True(WaitFor(marker));
        }

        [Fact]
        public void SwitchWorkspaceStartsTheProgramAndDeletesNothing()
        {
            var (program, marker) = MarkerProgram();
            string data = Path.Combine(work, "data");
            Directory.CreateDirectory(data);

            // No data folder is passed, so the existing folder must survive.
            RunHelper("-switchworkspace", "999999999", program);

            Assert.True(Directory.Exists(data));
            Assert.True(WaitFor(marker));
        }

        [Fact]
        public void AnErrorIsWrittenToTheLogFile()
        {
            RunHelper("-reset", "not-a-pid", "nothing", "nothing");

            // The test expects the log under the working folder, at a path whose first part is
            // "D:".
            string log = Path.Combine(work, "D:", "Recording", "Log.txt");
            Assert.True(File.Exists(log));
            Assert.Contains("not-a-pid", File.ReadAllText(log));
        }
    }
}
