/*
 * Installs one package from start to end. The package is copied out of the PackageSource tree, and
 * its environment variables are set on the current process so that the msiexec child inherits
 * them. msiexec is then run through the Process builder. Run throws on a non-zero exit, which
 * skips both deletes.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using Elvavan.SoftwareUpdater.Utilities;

namespace Elvavan.SoftwareUpdater
{
    /// <summary>
    /// Copies <PackageSource>/<Name>/<Branch>/<Name>.msi to CommonApplicationData and installs it
    /// with msiexec; the copy and the log stay when the install fails.
    /// </summary>
    public class InstallationProcess
    {
        private readonly Log log = new Log();

        public void InstallPackage(PackageSpecification package)
        {
            log.Info("Installing {} of branch {}...", package.Name, package.Branch);
            var source = Path.Combine(ConfigurationManager.AppSettings["PackageSource"], package.Name, package.Branch, package.Name + ".msi");
            // Both names come from Name and Branch, so Demo on beta gives Demo_beta.msi and
            // Demo_beta_msiexec.log.
            var copy = Path.Combine(ProgramFolders.CommonApplicationData, $"{package.Name}_{package.Branch}.msi");
            var logFile = Path.Combine(ProgramFolders.CommonApplicationData, $"{package.Name}_{package.Branch}_msiexec.log");
            // Overwriting replaces any copy that a failed earlier run left behind.
            File.Copy(source, copy, true);

            foreach (var variable in package.Environment)
            {
                Environment.SetEnvironmentVariable(variable.Key, variable.Value);
            }

            var arguments = new List<string> { "/i", copy, "/l*v", logFile };
            if (package.Quiet)
            {
                arguments.Add("/quiet");
            }
            if (package.Force)
            {
                // Makes msiexec reinstall every feature and its files even when the same version
                // is already installed.
                arguments.AddRange(new[] { "REINSTALL=ALL", "REINSTALLMODE=vamus" });
            }
            Utilities.Process.CreateNew()
                .ExecuteCommand("msiexec")
                .AddArguments(arguments)
                .Build()
                .Run();

            File.Delete(copy);
            if (!package.KeepLog)
            {
                File.Delete(logFile);
            }
            log.Info("Installed {} of branch {}.", package.Name, package.Branch);
        }
    }
}
