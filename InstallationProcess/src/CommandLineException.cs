/*
 * Defines an exception that carries only a caller-supplied message to its base.
 */
using System;

namespace Elvavan.SoftwareUpdater
{
    public class CommandLineException : Exception
    {
        public CommandLineException(string message) : base(message)
        {
        }
    }
}
