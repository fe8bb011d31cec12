/*
 * A shared fixture, with tests run one at a time because they share InstallationProcess.exe's
 * config, the log and CommonApplicationData. Each test calls PackageSource first, since that call
 * also records where NewLog starts.
 */
using System;
using System.Configuration;
using System.IO;
using Elvavan.SoftwareUpdater.Utilities;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Elvavan.SoftwareUpdater.Tests
{
    /// <summary>
    /// Puts stubs/ on PATH; PackageSource points InstallationProcess.exe at a new folder and clears
    /// what earlier runs left.
    /// </summary>
    static class Setup
    {
        public static readonly string Output = AppDomain.CurrentDomain.BaseDirectory;
        public static readonly string Installed = Path.Combine(ProgramFolders.CommonApplicationData, "installed");
        public static readonly string Log = Path.Combine(ProgramFolders.CommonApplicationData, "ElvavanSoftwareUpdater.log");
        /// <summary>
        /// The log's length in bytes at the last PackageSource call.
        /// </summary>
        private static long logStart;

        static Setup()
        {
            // The stubs folder sits four levels above the test output folder.
            var stubs = Path.GetFullPath(Path.Combine(Output, "../../../../stubs"));
            Environment.SetEnvironmentVariable("PATH", stubs + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
            // Creates an empty log if none exists, so that FileInfo.Length in PackageSource does
            // not throw.
            File.AppendAllText(Log, "");
        }

        public static string PackageSource()
        {
            logStart = new FileInfo(Log).Length;
            var source = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(source);
            var config = ConfigurationManager.OpenExeConfiguration(Path.Combine(Output, "InstallationProcess.exe"));
            // The PackageSource key must already exist in the config, or the indexer yields null;
            // saving lets each InstallationProcess.exe started afterwards read the new folder.
            config.AppSettings.Settings["PackageSource"].Value = source;
            config.Save();

            // Deletes every file with msi in its name, both copies and msiexec logs, so each test
            // starts without them.
            foreach (var file in Directory.GetFiles(ProgramFolders.CommonApplicationData, "*msi*"))
            {
                File.Delete(file);
            }
            if (Directory.Exists(Installed))
            {
                Directory.Delete(Installed, true);
            }
            return source;
        }

        public static void AddPackage(string source, string name, string branch, string content)
        {
            var folder = Directory.CreateDirectory(Path.Combine(source, name, branch));
            File.WriteAllText(Path.Combine(folder.FullName, name + ".msi"), content);
        }

        public static int Install(string arguments)
        {
            using (var process = System.Diagnostics.Process.Start(Path.Combine(Output, "InstallationProcess.exe"), arguments))
            {
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        /// <summary>
        /// What was logged since the last PackageSource().
        /// </summary>
        public static string NewLog()
        {
            // The byte offset serves as a character index; for ASCII text the two coincide, so 120
            // logged bytes skip 120 characters.
            return File.ReadAllText(Log).Substring((int)logStart);
        }
    }
}
