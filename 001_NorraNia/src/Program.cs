/*
 * Plays a bundled demo video in Windows Media Player at full screen: it searches the 32-bit
 * program files folder for player directories and their executables, then starts the player with
 * the video path under the Windows system root, or shows an information message box if no player
 * was found.
 */
using System;
using System.Windows.Forms;
using System.IO;

namespace NorraNia
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            // Both calls must run before any window, including the message box below, is created.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // On a 32-bit Windows this variable is unset, so the path is null and GetDirectories
            // throws inside the try block, which falls through to the message box.
            string ProgramFiles32Path = Environment.GetEnvironmentVariable("ProgramFiles(x86)");
            string WmpDirPath = "";
            // Stays empty unless an executable is found, and File.Exists returns false for the
            // empty string, which selects the message box.
            string WmpExePath = "";
            string SystemDriver = Environment.GetEnvironmentVariable("SystemRoot");
            string BriveriaMovePath = SystemDriver + "\\NorraNia\\BRIVERIA.mp4";
            System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo();

            try
            {
                string[] dirs = System.IO.Directory.GetDirectories(ProgramFiles32Path, "Windows Media Player*");
                foreach (string dir in dirs)
                {
                    System.Console.WriteLine(dir);
                    WmpDirPath = dir;

                    // Failures are caught per directory, so the remaining matching directories are
                    // still searched.
                    try
                    {
                        string[] files = System.IO.Directory.GetFiles(WmpDirPath, "wmplayer*.exe");
                        System.Console.WriteLine("The number of files starting with c is {0}.", files.Length);

                        foreach (string file in files)
                        {
                            System.Console.WriteLine(file);
                            // Each match overwrites the previous one, so with two matching player
                            // folders the last executable found in the second folder is the one
                            // launched.
                            WmpExePath = file;
                        }
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("The process failed: {0}", e.ToString());
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("The process failed: {0}", e.ToString());
            }

            if (System.IO.File.Exists(WmpExePath))
            {
                startInfo.FileName = WmpExePath;
                // The video path is wrapped in quotes so that a path containing spaces is passed
                // as a single argument.
                startInfo.Arguments = ("\"" + SystemDriver + "\\NorraNia\\BRIVERIA.mp4" + "\"" + " /fullscreen");
                System.Diagnostics.Process.Start(startInfo);
            }
            else
            {
                MessageBox.Show("Can not play the BRIVERIA Product Demo Movie,Please Install Windows Media Player !", "BRIVERIA Product Demo Movie", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
    }
}
