using System;
using System.IO;
using Elvavan.SoftwareUpdater.Utilities;

namespace Elvavan.SoftwareUpdater
{
    /// <summary>
    /// Writes each entry as one line with time and level to standard output and appends it to
    /// ElvavanSoftwareUpdater.log in ProgramFolders.CommonApplicationData.
    /// </summary>
    public class Log
    {
        /// <summary>
        /// Each "{}" in the message takes the next argument.
        /// </summary>
        public void Info(string message, params object[] args)
        {
            foreach (var arg in args)
            {
                var index = message.IndexOf("{}");
                if (index < 0)
                {
                    break;
                }
                message = message.Substring(0, index) + arg + message.Substring(index + 2);
            }
            Write("INFO", message);
        }

        public void Error(string message)
        {
            Write("ERROR", message);
        }

        public void Error(Exception exception)
        {
            Write("ERROR", $"{exception.GetType().Name}: {exception.Message}");
        }

        private void Write(string level, string message)
        {
            var line = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} {level} {message}";
            Console.WriteLine(line);
            File.AppendAllText(Path.Combine(ProgramFolders.CommonApplicationData, "ElvavanSoftwareUpdater.log"), line + Environment.NewLine);
        }
    }
}
