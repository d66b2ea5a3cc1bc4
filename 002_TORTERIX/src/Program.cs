using System;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using System.Runtime.InteropServices;

namespace TORTERIX
{
    class Program
    {
        /// <summary>
        /// WshShell and Shell32 are COM objects that require a single-threaded apartment.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // Installation path.
            string SysDrv = Environment.GetEnvironmentVariable("SystemRoot");
            // With SystemRoot at C:\Windows this gives C:\Windows\NorraNia.
            // Writing here and under HKLM needs administrator rights.
            string DestPath = SysDrv + "\\NorraNia";
            // Return all the command-line argument and output to array
            string[] commandLineArgs = Environment.GetCommandLineArgs();
            // GetCommandLineArgs puts the program first, as typed or as a full path, so its name with
            // ".exe" is taken and the joined string reads like "BrareTra.exe Install". A mode matches
            // only when that name is exactly "BrareTra.exe", ignoring case.
            commandLineArgs[0] = Path.GetFileNameWithoutExtension(commandLineArgs[0]) + ".exe";
            string commandLine = String.Join(" ", commandLineArgs);
            // Uninstall command string(Manual Uninstall Mode)
            string Cmd_uninstall = "BrareTra.exe Uninstall";
            // Install command string(Manual Install Mode)
            string Cmd_install = "BrareTra.exe Install";
            // Install command string(Auto setup Install Mode)
            string Cmd_autosetupInst = "BrareTra.exe";

            if (args.Length > 0)
            {
                if (String.Compare(commandLine, Cmd_uninstall, ignoreCase: true) == 0)
                {
                    DeleteDesktopShortcuts();
                    // GetFiles throws on a missing folder, so an absent one is skipped.
                    if (Directory.Exists(DestPath))
                        DeleteDirectory(DestPath);
                    DeleteRegisterKey();
                    Console.WriteLine("Uninstall Finish!");
                    return;
                }
                else if (String.Compare(commandLine, Cmd_install, ignoreCase: true) == 0)
                {
                    CreateFile();
                    Console.WriteLine("Install Finish!");
                    return;
                }
                else if (String.Compare(commandLine, Cmd_autosetupInst, ignoreCase: true) == 0)
                {
                    CreateFile();
                    Console.WriteLine("Install Finish!");
                    return;
                }
                else
                {
                    Console.WriteLine("Command Error!");
                    return;
                }
            }
            else
            {
                // With no arguments, install runs without a finish message.
                CreateFile();
            }
        }

        [DllImport("kernel32")]
        static extern int GetPrivateProfileString(
           string section,
           string key,
           string def,
           System.Text.StringBuilder retVal,
           int size,
           string filePath);

        public static void CreateFile()
        {
            // The INI file and the source files are taken from the folder holding the executable.
            string Source_path = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            string File_path = Source_path + @"\AsNBProductInst.ini";

            int size = 255;
            System.Text.StringBuilder buffer = new System.Text.StringBuilder(size);
            // If the file or key is missing, the default text is written into the buffer and
            // becomes the name. The buffer is reused, so the second call overwrites the first
            // value. Values longer than 254 characters are cut short.
            GetPrivateProfileString("Inst", "Name", "Read Application Name Error!", buffer, size, File_path);
            String AppName = buffer.ToString();
            GetPrivateProfileString("Inst", "Version", "Read Application Version Error!", buffer, size, File_path);
            String AppVer = buffer.ToString();

            string keyName = @"DisplayVersion";
            string keyValue = AppVer;

            string SysDrv = Environment.GetEnvironmentVariable("SystemRoot");
            string DestPath = SysDrv + "\\NorraNia";

            //Create BRIVERIA SubKey
            Console.WriteLine("Starting creating subkey");
            RegistryKey RegKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE", true);
            if (!RegKey.GetSubKeyNames().Contains("BRIVERIA", StringComparer.OrdinalIgnoreCase))
            {
                Console.WriteLine("Create Sub Key - for BRIVERIA");
                RegKey.CreateSubKey("BRIVERIA");
                CheckFolder(RegKey, keyName, keyValue);
            }
            else
            {
                Console.WriteLine("Find BRIVERIA Subkey");
                CheckFolder(RegKey, keyName, keyValue);
            }

            // The Name value is the video file name. It is copied under that name and then renamed
            // to BRIVERIA.mp4.
            string filefullpath1 = System.IO.Path.Combine(Source_path, AppName);
            string filefullpath2 = System.IO.Path.Combine(DestPath, AppName);
            string Filename1 = "BRIVERIA Product Demo Movie.ico";
            string Filename2 = "BRIVERIA Product Demo Movie.exe";
            string filefullpath3 = System.IO.Path.Combine(Source_path, Filename1);
            string filefullpath4 = System.IO.Path.Combine(DestPath, Filename1);

            string filefullpath5 = System.IO.Path.Combine(Source_path, Filename2);
            string filefullpath6 = System.IO.Path.Combine(DestPath, Filename2);
            // Path of the renamed video file BRIVERIA.MP4
            string BRIVERIAPath = SysDrv + "\\NorraNia\\BRIVERIA.mp4";
            try
            {
                // Create the folder
                bool isExists = Directory.Exists(@DestPath);
                if (isExists)
                {
                    Console.WriteLine("That path exists already.");
                }
                else
                {
                    Directory.CreateDirectory(@DestPath);

                    Console.WriteLine("The directory was created successfully at {0}.", Directory.GetCreationTime(@DestPath));
                }

                // Copy the video, the icon and EXE files to the new location.
                File.Copy(filefullpath1, filefullpath2, true);
                Console.WriteLine("{0} copied to {1}", filefullpath1, filefullpath2);

                File.Copy(filefullpath3, filefullpath4, true);
                Console.WriteLine("{0} copied to {1}", filefullpath3, filefullpath4);

                File.Copy(filefullpath5, filefullpath6, true);
                Console.WriteLine("{0} copied to {1}", filefullpath5, filefullpath6);

                // Rename the video to BRIVERIA.MP4
                if (File.Exists(BRIVERIAPath))
                {
                    File.Delete(BRIVERIAPath);
                }
                // File.Move throws when the target exists, so any earlier BRIVERIA.mp4 is deleted
                // first.
                File.Move(filefullpath2, BRIVERIAPath);
            }
            catch (Exception e)
            {
                // The install stops here, so no shortcut is made to files that are missing.
                Console.WriteLine("The process failed: {0}", e.ToString());
                Console.WriteLine("Double copying is not allowed, as expected.");
                Environment.Exit(1);
            }

            //Dual Check
            if (File.Exists(BRIVERIAPath))
            {
                Console.WriteLine("The original file still exists, which is unexpected.");
                File.Delete(filefullpath2);
            }
            else
            {
                Console.WriteLine("The original file no longer exists, which is expected.");
                File.Move(filefullpath2, BRIVERIAPath);
                File.Delete(filefullpath2);
            }

            //Creat shortcut.
            CreateShortcut();
        }

        public static void CreateShortcut()
        {
            var wsh = new IWshRuntimeLibrary.WshShellClass();
            IWshRuntimeLibrary.IWshShortcut shortcut;
            // Create desktop shortcut for all user.
            string desktopFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonDesktopDirectory);
            // Where there is no all-users desktop (Mono answers ""), the desktop is taken.
            if (desktopFolderPath == "")
                desktopFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            string pfx86 = Environment.GetEnvironmentVariable("ProgramFiles(x86)");
            // This opens or creates the shortcut object in memory. Nothing is written to disk
            // until Save.
            shortcut = (IWshRuntimeLibrary.IWshShortcut)wsh.CreateShortcut(desktopFolderPath + "\\" + "BRIVERIA Product Demo Movie.Lnk");


            // please DONT CHANGE DISPLAY NAME plus create path.
            string SysDrv = Environment.GetEnvironmentVariable("SystemRoot");
            string DestPath = SysDrv + "\\NorraNia";
            shortcut.TargetPath = DestPath + "\\BRIVERIA Product Demo Movie.exe";
            shortcut.WorkingDirectory = DestPath;

            // In WSH shortcuts, 3 opens the target maximized.
            shortcut.WindowStyle = 3;
            shortcut.IconLocation = DestPath + "\\BRIVERIA Product Demo Movie.ico";

            shortcut.Save();

        }

        //Create Registry
        public static void CheckFolder(RegistryKey Reg, string KeyName, string KeyValue)
        {
            // Both branches write the same value. Registry.SetValue creates any missing keys on
            // the path. Reg is closed here, so the caller must not use it afterwards.
            if (!Reg.GetSubKeyNames().Contains("BRIVERIA Product Demo Movie", StringComparer.OrdinalIgnoreCase))
            {
                // If NB_ProductDemoMovie folder can't find in this Registy path.
                Console.WriteLine(KeyName);
                Console.WriteLine(KeyValue);
                //original wow6432node path is "HKEY_LOCAL_MACHINE\\SOFTWARE\\WOW6432Node\\" + params name.
                Registry.SetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\BRIVERIA\\BRIVERIA Product Demo Movie", KeyName, KeyValue, RegistryValueKind.String);
                // close 
                Reg.Close();
                return;

            }
            else
                Registry.SetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\BRIVERIA\\BRIVERIA Product Demo Movie", KeyName, KeyValue, RegistryValueKind.String);
            // close
            Reg.Close();

        }
        // Delete folder
        public static void DeleteDirectory(string target_dir)
        {
            string[] files = Directory.GetFiles(target_dir);
            string[] dirs = Directory.GetDirectories(target_dir);

            foreach (string file in files)
            {
                // File.Delete throws on read-only files, so attributes are reset first.
                File.SetAttributes(file, FileAttributes.Normal);
                File.Delete(file);
            }

            foreach (string dir in dirs)
            {
                DeleteDirectory(dir);
            }

            // Non-recursive delete works because the files and subfolders were removed above.
            Directory.Delete(target_dir, false);
        }
        // Delete the desktop icon of this application for all users.
        public static void DeleteDesktopShortcuts()
        {

            // please DONT CHANGE DISPLAY NAME.
            string desktopFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonDesktopDirectory);
            // Where there is no all-users desktop (Mono answers ""), the desktop is taken.
            if (desktopFolderPath == "")
                desktopFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            Console.WriteLine(desktopFolderPath);
            DirectoryInfo dirInfo = new DirectoryInfo(desktopFolderPath);
            // The pattern has the ".Lnk" spelling that CreateShortcut saves, as a match may heed case.
            FileInfo[] files = dirInfo.GetFiles("BRIVERIA Product Demo Movie.Lnk");

            foreach (FileInfo file in files)
            {
                string targetFile = GetShortcutTargetFile(file.FullName);
                Console.WriteLine("{0} -> {1}", file.Name, targetFile);

                File.Delete(file.FullName);
            }
        }

        // Get shortcut-linking path
        public static string GetShortcutTargetFile(string shortcutFilename)
        {
            string pathOnly = Path.GetDirectoryName(shortcutFilename);
            string filenameOnly = Path.GetFileName(shortcutFilename);

            Shell32.Shell shell = new Shell32.Shell();
            Shell32.Folder folder = shell.NameSpace(pathOnly);
            // ParseName returns null when the file is not in the folder.
            Shell32.FolderItem folderItem = folder.ParseName(filenameOnly);

            if (folderItem != null)
            {
                Shell32.ShellLinkObject link = (Shell32.ShellLinkObject)folderItem.GetLink;
                return link.Path;
            }

            return String.Empty;  // Not found
        }

        // Delete registry key
        public static void DeleteRegisterKey()
        {
            // OpenSubKey returns null for a missing key. Each result is checked before use.
            RegistryKey RegKey = Registry.LocalMachine.OpenSubKey(@"Software", true);
            //The original path is on 32bit system is\\SOFTWARE\\WOW6432Node\\
            RegistryKey RegKeySub = RegKey.OpenSubKey(@"BRIVERIA", true);
            //Add Wow Node Checking
            RegistryKey RegKeySubWow = RegKey.OpenSubKey(@"Wow6432Node", true);

            // The Wow6432Node branch is reached only when SOFTWARE\BRIVERIA cannot be opened.
            if ((RegKey != null) && (RegKeySub != null))
            {
                if (RegKeySub.GetSubKeyNames().Contains("BRIVERIA Product Demo Movie", StringComparer.OrdinalIgnoreCase))
                {
                    RegKeySub.DeleteSubKey("BRIVERIA Product Demo Movie", true);
                    RegKey.Close();
                    RegKeySub.Close();
                }
            }
            else if ((RegKeySubWow != null) && (RegKey != null))
            {
                if (RegKeySubWow.GetSubKeyNames().Contains("BRIVERIA", StringComparer.OrdinalIgnoreCase))
                {
                    RegKeySubWow.DeleteSubKey("BRIVERIA\\BRIVERIA Product Demo Movie", true);
                    RegKey.Close();
                    RegKeySubWow.Close();
                }
            }
        }
    }
}
