/*
 * Runs the built player under mono through Machine. One test lays out a root with the wmplayer
 * stub and the movie and checks the stub's output line. The other checks that a message box titled
 * with the player's name appears when no player can be found.
 */
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Tests
{
    public class PlayerTests
    {
        static readonly string Player = Path.Combine(Machine.Package, "BRIVERIA Product Demo Movie.exe");

        [Fact]
        public void PlaysTheMovieFullScreen()
        {
            string root = Machine.NewRoot();
            string wmpFolder = Path.Combine(root, "Program Files (x86)", "Windows Media Player");
            Directory.CreateDirectory(wmpFolder);
            File.Copy(Path.Combine(Machine.Repo, "out", "Program Files (x86)", "Windows Media Player", "wmplayer.exe"), Path.Combine(wmpFolder, "wmplayer.exe"));
            Directory.CreateDirectory(Path.Combine(root, "Windows", "NorraNia"));
            File.WriteAllText(Path.Combine(root, "Windows", "NorraNia", "BRIVERIA.mp4"), "movie");

            // The working directory is the root; the stub echoes the path it was given and whether
            // full screen was asked for.
            string output = Machine.Run(root, root, "mono", Player);

            Assert.Contains("Windows Media Player plays " + root + "/Windows\\NorraNia\\BRIVERIA.mp4 full screen", output);
        }

        [Fact]
        public void AsksForThePlayerWhereThereIsNone()
        {
            // No Windows Media Player folder, then no ProgramFiles(x86) at all.
            foreach (string[] command in new[] { new[] { "mono", Player }, new[] { "env", "-u", "ProgramFiles(x86)", "mono", Player } })
            {
                // Start is used instead of Run because the player stays open while its message box
                // is shown.
                Process player = Machine.Start(Machine.NewRoot(), Machine.Package, command);
                try
                {
                    // With --sync, xdotool keeps searching until a window of that name exists; the
                    // 60-second limit and Kill keep a missing box from hanging the test.
                    var search = Process.Start(new ProcessStartInfo("xdotool", "search --sync --name \"BRIVERIA Product Demo Movie\"") { UseShellExecute = false, RedirectStandardOutput = true });
                    bool shown = search.WaitForExit(60000);
                    if (!shown)
                        search.Kill();
                    Assert.True(shown, "no message box for " + string.Join(" ", command));
                }
                finally
                {
                    // The player is killed in finally because the open message box would otherwise
                    // keep it running.
                    player.Kill();
                    player.WaitForExit();
                }
            }
        }
    }
}
