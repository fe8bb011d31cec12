/*
 * A fluent builder: CreateNew makes an instance, ExecuteCommand stores the command, AddArguments
 * appends to the argument list, Build returns the same object and Run starts it. Repeated
 * AddArguments calls accumulate.
 */
using System.Collections.Generic;
using System.Linq;

namespace Elvavan.SoftwareUpdater.Utilities
{
    /// <summary>
    /// A command that Run starts without a shell.
    /// </summary>
    public class Process
    {
        private readonly List<string> arguments = new List<string>();
        private string command;

        public static Process CreateNew()
        {
            return new Process();
        }

        public Process ExecuteCommand(string path)
        {
            command = path;
            return this;
        }

        public Process AddArguments(List<string> values)
        {
            arguments.AddRange(values);
            return this;
        }

        public Process Build()
        {
            return this;
        }

        /// <summary>
        /// Waits for the command; a non-zero exit throws ProcessException with its code.
        /// </summary>
        public void Run()
        {
            // Arguments are joined with spaces, and any argument that contains a space is wrapped
            // in quotes, so C:\My Data\a.msi reaches the command as one argument.
            var startInfo = new System.Diagnostics.ProcessStartInfo(command, string.Join(" ", arguments.Select(a => a.Contains(" ") ? $"\"{a}\"" : a)))
            {
                UseShellExecute = false
            };
            using (var process = System.Diagnostics.Process.Start(startInfo))
            {
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    // The exit code travels with the exception so callers can report it or exit
                    // with it.
                    throw new ProcessException(process.ExitCode, $"{command} exited with code {process.ExitCode}.");
                }
            }
        }
    }
}
