// Stand-in for the Windows shell's COM objects (Shell32): only the members that 002_TORTERIX calls. A folder
// finds a file in it (null when absent), and a shortcut's Path reads back the target that
// IWshShortcut.Save wrote.
using System.IO;
using System.Linq;

namespace Shell32
{
    public class Shell
    {
        public Folder NameSpace(object vDir)
        {
            return new Folder((string)vDir);
        }
    }

    public class Folder
    {
        readonly string path;

        public Folder(string path)
        {
            this.path = path;
        }

        public FolderItem ParseName(string bName)
        {
            string file = Path.Combine(path, bName);
            return File.Exists(file) ? new FolderItem(file) : null;
        }
    }

    public class FolderItem
    {
        readonly string file;

        public FolderItem(string file)
        {
            this.file = file;
        }

        public object GetLink
        {
            get { return new ShellLinkObject(file); }
        }
    }

    public class ShellLinkObject
    {
        readonly string file;

        public ShellLinkObject(string file)
        {
            this.file = file;
        }

        public string Path
        {
            get { return File.ReadLines(file).First().Substring("TargetPath=".Length); }
        }
    }
}
