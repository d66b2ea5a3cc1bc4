/*
 * Checks the installer program end to end. Each test takes a fresh root from Machine.NewRoot and
 * builds a package folder from the built files, with its own INI and movie. It runs BrareTra.exe
 * under mono in that folder through Machine.Run, then inspects the files under the root. Registry
 * checks pass a static job to Machine.Registry, which runs it in a separate application domain;
 * the job leaves its result as domain data named "value" for Machine.Registry to hand back.
 */
using System.IO;
using System.Linq;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    public class InstallerTests
    {
        const string Key = @"HKEY_LOCAL_MACHINE\SOFTWARE\BRIVERIA\BRIVERIA Product Demo Movie";
        const string WowKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node\BRIVERIA\BRIVERIA Product Demo Movie";

        static void ReadVersion()
        {
            // Registry.GetValue gives null when the key is absent, and the null default covers a
            // missing value, so tests can assert null after uninstall either way.
            System.AppDomain.CurrentDomain.SetData("value", Registry.GetValue(Key, "DisplayVersion", null));
        }

        static void ReadWowVersion()
        {
            System.AppDomain.CurrentDomain.SetData("value", Registry.GetValue(WowKey, "DisplayVersion", null));
        }

        static void MoveKeyUnderWow()
        {
            // Removing the whole tree first leaves only the Wow6432Node key, holding version
            // 1.0.0, so uninstall is exercised on that key alone.
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\BRIVERIA");
            Registry.SetValue(WowKey, "DisplayVersion", "1.0.0");
        }

        // A package folder of the built files with its own INI and movie.
        static string Package(string root, string movieName = "Demo.mp4", string movie = "movie")
        {
            // The folder name carries the movie name so that two packages in one root, as in
            // InstallWithNoArgumentReplacesTheMovie, do not land in the same folder, where
            // File.Copy without overwrite would throw.
            string package = Path.Combine(root, "package-" + movieName);
            Directory.CreateDirectory(package);
            foreach (string file in Directory.GetFiles(Machine.Package))
                File.Copy(file, Path.Combine(package, Path.GetFileName(file)));
            // The INI names the movie file and gives version 2.5.1, which the install test reads
            // back from the registry as DisplayVersion.
            File.WriteAllText(Path.Combine(package, "AsNBProductInst.ini"), "[Inst]\r\nName=" + movieName + "\r\nVersion=2.5.1\r\n");
            File.WriteAllText(Path.Combine(package, movieName), movie);
            return package;
        }

        static string BrareTra(string root, string package, params string[] words)
        {
            return Machine.Run(root, package, new[] { "mono", "BrareTra.exe" }.Concat(words).ToArray());
        }

        [Fact]
        public void InstallPutsMoviePlayerIconKeyAndShortcutInPlace()
        {
            string root = Machine.NewRoot();
            string output = BrareTra(root, Package(root, "Demo Movie.mp4", "the movie"), "Install");

            string folder = Path.Combine(root, "Windows", "NorraNia");
            Assert.Contains("Install Finish!", output);
            Assert.Equal("the movie", File.ReadAllText(Path.Combine(folder, "BRIVERIA.mp4")));
            Assert.True(File.Exists(Path.Combine(folder, "BRIVERIA Product Demo Movie.exe")));
            Assert.True(File.Exists(Path.Combine(folder, "BRIVERIA Product Demo Movie.ico")));
            // The movie is stored under a fixed name, so the package's own file name, space
            // included, must not appear in the install folder.
            Assert.False(File.Exists(Path.Combine(folder, "Demo Movie.mp4")));
            Assert.Equal("2.5.1", Machine.Registry(root, ReadVersion));
            string shortcut = File.ReadAllText(Path.Combine(root, "Users", "Public", "Desktop", "BRIVERIA Product Demo Movie.Lnk"));
            // The expected target joins the root to the rest with a forward slash and separates
            // the remaining parts with backslashes.
            Assert.Contains("TargetPath=" + root + "/Windows\\NorraNia\\BRIVERIA Product Demo Movie.exe", shortcut);

            // Started by its name without ".exe", it installs as well.
            root = Machine.NewRoot();
            string package = Package(root);
            File.Copy(Path.Combine(package, "BrareTra.exe"), Path.Combine(package, "BrareTra"));
            Assert.Contains("Install Finish!", Machine.Run(root, package, "mono", "BrareTra", "Install"));
        }

        [Fact]
        public void InstallWithoutTheMovieStopsBeforeTheShortcut()
        {
            string root = Machine.NewRoot();
            string package = Package(root);
            File.Delete(Path.Combine(package, "Demo.mp4"));
            // Machine.Run redirects only standard output, so the shell merges standard error into
            // it to let the failure text be checked.
            string output = Machine.Run(root, package, "sh", "-c", "mono BrareTra.exe Install 2>&1");

            Assert.Contains("The process failed", output);
            Assert.DoesNotContain("Unhandled Exception", output);
            Assert.False(File.Exists(Path.Combine(root, "Users", "Public", "Desktop", "BRIVERIA Product Demo Movie.Lnk")));
        }

        [Fact]
        public void InstallWithNoArgumentReplacesTheMovie()
        {
            string root = Machine.NewRoot();
            BrareTra(root, Package(root, "First.mp4", "first movie"), "Install");
            // No command word is passed here; the second package's movie must still replace the
            // first one in the same root.
            BrareTra(root, Package(root, "Second.mp4", "second movie"));

            Assert.Equal("second movie", File.ReadAllText(Path.Combine(root, "Windows", "NorraNia", "BRIVERIA.mp4")));
        }

        [Fact]
        public void UninstallTakesFolderShortcutAndKeyAway()
        {
            string root = Machine.NewRoot();
            string package = Package(root);
            BrareTra(root, package, "Install");
            // Lowercase here and capitalised in the second uninstall, so both spellings must be
            // accepted as the command.
            string output = BrareTra(root, package, "uninstall");

            Assert.Contains("Uninstall Finish!", output);
            Assert.False(Directory.Exists(Path.Combine(root, "Windows", "NorraNia")));
            // GetFiles would throw on a missing folder, so the desktop folder itself must remain
            // while the shortcut goes.
            Assert.Empty(Directory.GetFiles(Path.Combine(root, "Users", "Public", "Desktop")));
            Assert.Null(Machine.Registry(root, ReadVersion));

            // The key under Wow6432Node goes too.
            root = Machine.NewRoot();
            package = Package(root);
            BrareTra(root, package, "Install");
            Machine.Registry(root, MoveKeyUnderWow);
            Assert.Contains("Uninstall Finish!", BrareTra(root, package, "Uninstall"));
            Assert.Null(Machine.Registry(root, ReadWowVersion));
        }

        [Fact]
        public void AnyOtherCommandChangesNothing()
        {
            string root = Machine.NewRoot();
            string output = BrareTra(root, Package(root), "Reinstall");

            // An unknown command must report the error and leave neither the install folder nor
            // the registry key behind.
            Assert.Contains("Command Error!", output);
            Assert.False(Directory.Exists(Path.Combine(root, "Windows", "NorraNia")));
            Assert.Null(Machine.Registry(root, ReadVersion));
        }
    }
}
