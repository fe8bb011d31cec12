/*
 * Runs InstallationProcess.exe against the stub msiexec and checks exit codes, which files remain
 * afterwards and what the msiexec log records.
 */
using System.IO;
using Elvavan.SoftwareUpdater.Utilities;
using Xunit;

namespace Elvavan.SoftwareUpdater.Tests
{
    public class InstallationProcessTests
    {
        /// <summary>
        /// These are the copy and log names that InstallationProcess builds for product Demo on
        /// branch beta.
        /// </summary>
        private readonly string copy = Path.Combine(ProgramFolders.CommonApplicationData, "Demo_beta.msi");
        private readonly string msiexecLog = Path.Combine(ProgramFolders.CommonApplicationData, "Demo_beta_msiexec.log");

        [Fact]
        public void InstallsThePackageAndKeepsTheLogOnlyWithKeepLog()
        {
            Setup.AddPackage(Setup.PackageSource(), "Demo", "beta", "package");

            // -k keeps the log and -f forces a reinstall; "B = 2=3" must arrive as B=2=3, so key
            // and value are trimmed and only the first '=' separates them.
            Assert.Equal(0, Setup.Install("-p Demo -b beta -e \"A=1;B = 2=3\" -k -f"));
            Assert.True(File.Exists(Path.Combine(Setup.Installed, "Demo_beta.msi")));
            Assert.False(File.Exists(copy));
            var lines = File.ReadAllLines(msiexecLog);
            Assert.Contains("A=1", lines);
            Assert.Contains("B=2=3", lines);
            Assert.Contains("REINSTALL=ALL", File.ReadAllText(msiexecLog));

            // Without -k, the log is deleted after a successful install.
            Assert.Equal(0, Setup.Install("-p Demo -b beta"));
            Assert.False(File.Exists(msiexecLog));
        }

        [Fact]
        public void ArgumentErrorsEndWithExitCodeOneAndAMessage()
        {
            Setup.PackageSource();

            Assert.Equal(1, Setup.Install("-b beta"));
            // A repeated key makes argument parsing fail with a message that contains "same key".
            Assert.Equal(1, Setup.Install("-p Demo -b beta -e \"A=1;A=2\""));
            var log = Setup.NewLog();
            Assert.Contains("Required option 'p, product' is missing.", log);
            Assert.Contains("same key", log);
        }

        [Fact]
        public void AFailingInstallExitsWithMsiexecsCodeAndLeavesTheCopyAndTheLog()
        {
            // An empty package file is the case in which msiexec is expected to fail with 1620.
            Setup.AddPackage(Setup.PackageSource(), "Demo", "beta", "");

            // Linux keeps only the low byte of msiexec's 1620.
            Assert.Equal(1620 & 0xFF, Setup.Install("-p Demo -b beta"));
            Assert.True(File.Exists(copy));
            Assert.True(File.Exists(msiexecLog));
        }
    }
}
