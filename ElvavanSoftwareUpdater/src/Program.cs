/*
 * Entry point that hosts Service under the Windows service control manager.
 */
using System.ServiceProcess;

namespace Elvavan.SoftwareUpdater
{
    public static class Program
    {
        static void Main()
        {
            ServiceBase.Run(new Service());
        }
    }
}
