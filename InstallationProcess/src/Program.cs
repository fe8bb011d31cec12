/*
 * Parses the command line into a package specification, installs it through InstallationProcess,
 * and turns the outcome into the exit code. Success returns 0, a ProcessException returns its own
 * exit code, and any other failure returns 1. Every failure is logged first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommandLine;
using CommandLine.Text;
using Elvavan.SoftwareUpdater.Utilities;

namespace Elvavan.SoftwareUpdater
{
    class Program
    {
        /// <summary>
        /// Shared by all catch blocks, so each error goes to the console and the log file.
        /// </summary>
        static readonly Log log = new Log();

        static int Main(string[] args)
        {
            try
            {
                var package = ParseCommandLineArgs(args);
                new InstallationProcess().InstallPackage(package);
                return 0;
            }
            catch (ProcessException e)
            {
                log.Error(e.Message);
                // The ProcessException decides the exit code returned to the caller.
                return e.ExitCode;
            }
            catch (CommandLineException e)
            {
                log.Error(e.Message);
                return 1;
            }
            catch (Exception e)
            {
                // Other exceptions are logged by type name and message only, without a stack
                // trace.
                log.Error(e);
                return 1;
            }
        }

        static PackageSpecification ParseCommandLineArgs(string[] args)
        {
            // MapResult calls ConvertCommandLineArgs on success and HandleCommandLineError
            // otherwise. The error path always throws, so no result is returned from it.
            return Parser.Default.ParseArguments<Options>(args)
                .MapResult(
                    ConvertCommandLineArgs,
                    HandleCommandLineError
                );
        }

        static PackageSpecification HandleCommandLineError(IEnumerable<Error> errors)
        {
            // Only the first parser error is reported, and throwing here makes Main return 1.
            throw new CommandLineException(
                  SentenceBuilder.Create()
                      .FormatError(errors.Head()));
        }

        static PackageSpecification ConvertCommandLineArgs(Options options)
        {
            return new PackageSpecification(
                options.Product,
                options.Branch)
            {
                Environment = ParseEnvironment(options.Environment),
                Quiet = options.Quiet,
                KeepLog = options.KeepLog,
                Force = options.Force
            };
        }

        /// <summary>
        /// Each entry splits on its first '=' and both sides are trimmed: " A = 1 " gives A→1. A duplicate
        /// name throws from ToDictionary and ends with exit code 1.
        /// </summary>
        static Dictionary<string, string> ParseEnvironment(IEnumerable<string> variables)
        {
            // A split limit of 2 keeps later '=' signs in the value: "X=a=b" gives X→"a=b". An
            // entry without '=' maps its name to itself, because First and Last are the same
            // element.
            return variables.Select(value => value.Split(new[] { '=' }, 2).Select(v => v.Trim())).ToDictionary(pair => pair.First(), pair => pair.Last());
        }
    }
}
