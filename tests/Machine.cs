/*
 * Starts the built programs through stubs/windows with a per-test root passed in WINDOWS_ROOT, and
 * collects their standard output. It also opens a root's registry under Mono inside a throwaway
 * application domain. Repo and Package locate the repository and its built package relative to the
 * test assembly's base directory.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Tests
{
    // Runs the built programs through stubs/windows, each test on a Windows root of its own.
    static class Machine
    {
        public static readonly string Repo = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));
        public static readonly string Package = Path.Combine(Repo, "out", "package");

        public static string NewRoot()
        {
            // A GUID in the name keeps every test's root apart; nothing here removes the roots
            // afterwards.
            string root = Path.Combine(Path.GetTempPath(), "windows-" + Guid.NewGuid());
            Directory.CreateDirectory(root);
            return root;
        }

        public static Process Start(string root, string folder, params string[] command)
        {
            // Each word is wrapped in quotes so that paths containing spaces stay a single
            // argument.
            var startInfo = new ProcessStartInfo(Path.Combine(Repo, "stubs", "windows"), string.Join(" ", command.Select(word => "\"" + word + "\"")))
            {
                WorkingDirectory = folder,
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            startInfo.EnvironmentVariables["WINDOWS_ROOT"] = root;
            return Process.Start(startInfo);
        }

        public static string Run(string root, string folder, params string[] command)
        {
            using (Process process = Start(root, folder, command))
            {
                // Reading all output before WaitForExit keeps a child that fills the pipe from
                // blocking both processes.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }

        // Mono reads MONO_REGISTRY_PATH once in each application domain, so a root's registry is
        // opened in a domain of its own; the job hands back "value".
        public static object Registry(string root, CrossAppDomainDelegate job)
        {
            // The variable is set in this process before the domain is created, so the new domain
            // reads this root's registry path.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(root, "registry"));
            AppDomain domain = AppDomain.CreateDomain(root, null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.DoCallBack(job);
                return domain.GetData("value");
            }
            finally
            {
                // Unloading in finally discards the domain even when the job throws, so the next
                // call starts a fresh one.
                AppDomain.Unload(domain);
            }
        }
    }
}
