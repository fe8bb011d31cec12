/*
 * Windows service that runs the update cycle on a thread-pool timer from start until stop.
 */
using System.Threading;

namespace Elvavan.SoftwareUpdater
{
    public class Service : System.ServiceProcess.ServiceBase
    {
        private readonly Log log = new Log();
        private readonly UpdateProcess updateProcess = new UpdateProcess();

        private Timer timer;

        protected override void OnStart(string[] args)
        {
            log.Info("Starting service...");

            // The first tick comes after 10 seconds and then every 60 seconds, so slow runs can
            // overlap; UpdateProcess guards against that.
            timer = new Timer(updateProcess.Run, null, 10 * 1000, 60 * 1000);

            log.Info("Service started!");
        }

        protected override void OnStop()
        {
            log.Info("Stopping service...");

            timer.Dispose();

            log.Info("Stopped service!");
        }
    }
}
