// Stand-in for the Windows Script Host's shell COM object (IWshRuntimeLibrary): only the members that
// 002_TORTERIX calls. Save writes the shortcut's four values into the shortcut file as plain text.
using System.IO;

namespace IWshRuntimeLibrary
{
    public class WshShellClass
    {
        public object CreateShortcut(string PathLink)
        {
            return new IWshShortcut(PathLink);
        }
    }

    public class IWshShortcut
    {
        readonly string pathLink;

        public IWshShortcut(string pathLink)
        {
            this.pathLink = pathLink;
        }

        public string TargetPath { get; set; }
        public string WorkingDirectory { get; set; }
        public int WindowStyle { get; set; }
        public string IconLocation { get; set; }

        public void Save()
        {
            File.WriteAllLines(pathLink, new[] { "TargetPath=" + TargetPath, "WorkingDirectory=" + WorkingDirectory,
                "WindowStyle=" + WindowStyle, "IconLocation=" + IconLocation });
        }
    }
}
