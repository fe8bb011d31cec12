/*
 * Head returns a sequence's first element, throwing InvalidOperationException when the sequence is
 * empty.
 */
using System.Collections.Generic;
using System.Linq;

namespace Elvavan.SoftwareUpdater.Utilities
{
    public static class EnumerableExtensions
    {
        public static T Head<T>(this IEnumerable<T> source)
        {
            return source.First();
        }
    }
}
