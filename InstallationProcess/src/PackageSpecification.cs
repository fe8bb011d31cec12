/*
 * Name and branch are fixed at construction; the settable members tell InstallationProcess which
 * environment variables to set, whether to run quiet, whether to force a reinstall and whether to
 * keep the msiexec log.
 */
using System.Collections.Generic;

namespace Elvavan.SoftwareUpdater
{
    public class PackageSpecification
    {
        public PackageSpecification(string name, string branch)
        {
            Name = name;
            Branch = branch;
        }

        public string Name { get; }
        public string Branch { get; }
        public Dictionary<string, string> Environment { get; set; } = new Dictionary<string, string>();
        public bool Quiet { get; set; }
        public bool Force { get; set; }
        public bool KeepLog { get; set; }
    }
}
