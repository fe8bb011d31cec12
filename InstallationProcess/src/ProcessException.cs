/*
 * Thrown by Process.Run on a non-zero exit, carrying that exit code.
 */
using System;

namespace Elvavan.SoftwareUpdater.Utilities
{
    public class ProcessException : Exception
    {
        public ProcessException(int exitCode, string message) : base(message)
        {
            ExitCode = exitCode;
        }

        public int ExitCode { get; }
    }
}
