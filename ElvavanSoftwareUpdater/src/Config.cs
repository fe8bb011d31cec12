using System.Collections.Generic;
using System.Configuration;
using System.Linq;

namespace Elvavan.SoftwareUpdater
{
    /// <summary>
    /// Each appSettings entry of ElvavanSoftwareUpdater.exe.config is a product: its key the name,
    /// its value the branch.
    /// </summary>
    class Config
    {
        public List<PackageSpecification> GetProducts()
        {
            return ConfigurationManager.AppSettings.AllKeys
                .Select(name => new PackageSpecification(name, ConfigurationManager.AppSettings[name]))
                .ToList();
        }
    }
}
