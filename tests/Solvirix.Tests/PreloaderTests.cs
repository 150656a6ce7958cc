/*
 * Runs two built executables under mono and locates them from the test assembly's output folder.
 * The preloader itself must exit with 0. A check program's standard output must list 14 bitmap
 * lines, including a 1x1 pre_load_game entry.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Solvirix.Tests
{
    public class PreloaderTests
    {
        static string Mono(string exe, out int exitCode)
        {
            ProcessStartInfo start = new ProcessStartInfo("mono", exe) { RedirectStandardOutput = true };
            using (Process process = Process.Start(start))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                exitCode = process.ExitCode;
                return output;
            }
        }

        [Fact]
        public void MainRunsUnderMonoAndTheResourcesAreBitmaps()
        {
            string configuration = new DirectoryInfo(AppContext.BaseDirectory).Parent.Name;
            // Four levels up from the output folder is the tests directory, and its parent holds
            // the preloader project.
            string tests = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "..", "..", "..", ".."));
            int exitCode;
            Mono(Path.Combine(tests, "..", "SolvirixPreloader", "bin", configuration, "net48", "SolvirixPreloader.exe"), out exitCode);
            Assert.Equal(0, exitCode);

            string[] bitmaps = Mono(Path.Combine(tests, "PreloaderCheck", "bin", configuration, "net48", "PreloaderCheck.exe"), out exitCode)
                .Trim().Split('\n');
            Assert.Equal(0, exitCode);
            Assert.Equal(14, bitmaps.Length);
            Assert.Contains("pre_load_game 1x1", bitmaps);
        }
    }
}
