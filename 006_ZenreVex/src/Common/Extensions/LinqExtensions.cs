/*
 * Keeps paths ending in .txt or .xml; EndsWith here is case-sensitive, so a .TXT path is dropped.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ZenreVex.Common.Extensions
{
    public static class LinqExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<string> WithHandHistoryFilesExtensions(this IEnumerable<string> files)
        {
            return files.Where(x => x.EndsWith(".txt") || x.EndsWith(".xml"));
        }
    }
}
