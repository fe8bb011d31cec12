/*
 * Checks one update cycle called in-process and the whole service run under mono-service, using
 * the stub msiexec and the log offsets from Setup.
 */
using System.IO;
using System.Threading;
using Elvavan.SoftwareUpdater.Utilities;
using Xunit;

namespace Elvavan.SoftwareUpdater.Tests
{
    public class ServiceTests
    {
        [Fact]
        public void OneCycleRemovesLeftoversThenUpdatesEachProductAndItself()
        {
            var source = Setup.PackageSource();
            Setup.AddPackage(source, "Present", "production", "package");
            Setup.AddPackage(source, "ElvavanSoftwareUpdater", "production", "package");
            var leftover = Path.Combine(ProgramFolders.CommonApplicationData, "Leftover_beta.msi");
            // A stray msi file in CommonApplicationData, which the cycle is expected to delete.
            File.WriteAllText(leftover, "");

            new UpdateProcess().Run(null);

            Assert.False(File.Exists(leftover));
            Assert.True(File.Exists(Path.Combine(Setup.Installed, "Present_production.msi")));
            Assert.True(File.Exists(Path.Combine(Setup.Installed, "ElvavanSoftwareUpdater_production.msi")));
            // One InstallationProcess.exe run that fails with code 1 is logged, yet both packages
            // above are still installed.
            Assert.Contains("InstallationProcess.exe exited with code 1.", Setup.NewLog());
        }

        [Fact]
        public void StartsUnderMonoServiceRunsACycleAndStops()
        {
            var source = Setup.PackageSource();
            Setup.AddPackage(source, "ElvavanSoftwareUpdater", "production", "package");
            var installed = Path.Combine(Setup.Installed, "ElvavanSoftwareUpdater_production.msi");
            var lockFile = Path.Combine(source, "service.lock");

            // -l: names a lock file that receives the service's process id, and -d: sets its
            // working folder; the test then polls rather than waiting on the service.
            System.Diagnostics.Process.Start("mono-service", $"-l:{lockFile} -d:{Setup.Output} ElvavanSoftwareUpdater.exe").WaitForExit();
            // Polls for up to 60 seconds until the updater's own package is installed.
            for (var i = 0; i < 60 && !File.Exists(installed); i++)
            {
                Thread.Sleep(1000);
            }
            // kill sends SIGTERM to the process id read from the lock file, which should log
            // "Stopped service!"; the next loop waits up to 10 seconds for that line.
            System.Diagnostics.Process.Start("kill", File.ReadAllText(lockFile).Trim()).WaitForExit();
            for (var i = 0; i < 10 && !Setup.NewLog().Contains("Stopped service!"); i++)
            {
                Thread.Sleep(1000);
            }

            var log = Setup.NewLog();
            Assert.Contains("Service started!", log);
            Assert.Contains("Installed ElvavanSoftwareUpdater of branch production.", log);
            Assert.Contains("Stopped service!", log);
        }
    }
}
