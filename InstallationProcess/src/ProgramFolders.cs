using System;
using System.IO;

namespace Elvavan.SoftwareUpdater.Utilities
{
    public static class ProgramFolders
    {
        /// <summary>
        /// The folder that the running program was installed in.
        /// </summary>
        public static string ProgramFiles => AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// The machine's CommonApplicationData folder + Elvavan/SoftwareUpdater, created when missing.
        /// </summary>
        public static string CommonApplicationData
        {
            get
            {
                var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Elvavan", "SoftwareUpdater");
                Directory.CreateDirectory(path);
                return path;
            }
        }
    }
}
