/*
 * Runs one update cycle per timer tick. It first deletes any .msi files left in the common
 * application data folder. It then launches InstallationProcess.exe once per configured product,
 * and finally once more for the updater itself on the "production" branch. Each package's failure
 * is logged without stopping the rest. When the installer exits with one specific code, a
 * scheduled task is registered to delete the updater's msiexec log files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Elvavan.SoftwareUpdater.Utilities;

namespace Elvavan.SoftwareUpdater
{
    class UpdateProcess
    {
        private readonly Log log = new Log();
        private readonly Config config = new Config();
        private readonly Mutex mutex = new Mutex();

        public void Run(object state)
        {
            try
            {
                // With a zero timeout, a tick that finds another run holding the mutex returns at
                // once instead of queuing behind it.
                if (!mutex.WaitOne(0))
                {
                    return;
                }

                RemoveOldPackages();

                // UpdatePackage catches and logs its own errors, so a failing product does not
                // block the remaining ones.
                config.GetProducts().ForEach(p =>
                {
                    UpdatePackage(p);
                });

                // The updater package is handled last, after every configured product.
                UpdatePackage(new PackageSpecification("ElvavanSoftwareUpdater", "production"));
                
                mutex.ReleaseMutex();
            }
            catch (Exception ex)
            {
                log.Info("Service could not complete its update cyclus due to the following error: {}.", ex.Message);
                log.Error(ex);
                mutex.ReleaseMutex();
            }
        }

        private void UpdatePackage(PackageSpecification product)
        {
            try
            {
                TryUpdatePackage(product);
            }
            catch (ProcessException e)
            {
                // -1073741510 is 0xC000013A read as a signed 32-bit exit code; that case schedules
                // log cleanup instead of logging an error.
                if (e.ExitCode == -1073741510)
                {
                    Handle0xc000013a();
                }
                else
                {
                    log.Error(e);
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        private void TryUpdatePackage(PackageSpecification package)
        {
            CreateBuildProcess(package).Run();
        }

        private Utilities.Process CreateBuildProcess(PackageSpecification package)
        {
            // Produces a command like InstallationProcess.exe -p <name> -b <branch> -q, run from
            // the program files folder.
            return Utilities.Process.CreateNew()
                .ExecuteCommand(Path.Combine(ProgramFolders.ProgramFiles, "InstallationProcess.exe"))
                .AddArguments(new List<string>
                {
                    "-p", package.Name,
                    "-b", package.Branch,
                    "-q"
                })
                .Build();
        }

        private void RemoveOldPackages()
        {
            try
            {
                var directoryInfo = new DirectoryInfo(ProgramFolders.CommonApplicationData);
                // ToList takes a snapshot of the listing before deleting; any failure, including
                // one mid-way, is ignored so the updates still run.
                directoryInfo.EnumerateFiles("*.msi").ToList().ForEach(f => f.Delete());
            }
            catch (Exception)
            {
            }
        }

        private void Handle0xc000013a()
        {
            // The wildcard pattern is passed unchanged to del, which expands it when the SYSTEM
            // task runs 30 seconds later.
            new DeleteFileSheduledTask()
                .SheduleDelete(
                    Path.Combine(ProgramFolders.CommonApplicationData, "ElvavanSoftwareUpdater*msiexec.log"),TimeSpan.FromSeconds(30));
        }
    }
}
