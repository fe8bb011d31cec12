/*
 * Declares the options the CommandLine parser fills in: product and branch are required, the three
 * flags default to false, and environment values are split on semicolons.
 */
using System.Collections.Generic;
using CommandLine;

namespace Elvavan.SoftwareUpdater
{
    internal class Options
    {
        [Option('p', "product", Required = true)]
        public string Product { get; set; }
        [Option('b', "branch", Required = true)]
        public string Branch { get; set; }
        [Option('q', "quiet", Default = false)]
        public bool Quiet { get; set; }
        [Option('k', "keeplog", Default = false)]
        public bool KeepLog { get; set; }
        /// <summary>
        /// For example, the value a;b yields two entries, "a" and "b".
        /// </summary>
        [Option('e', "environment", Separator = ';')]
        public IEnumerable<string> Environment { get; set; }
        [Option('f', "force", Default = false)]
        public bool Force { get; set; }
    }
}
