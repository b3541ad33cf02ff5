/*
 * Recognises hand history files by extension: a name ending in .txt or .xml. The check is
 * case-sensitive, so .TXT does not match.
 */
using System;
using System.Runtime.CompilerServices;

namespace ZenreVex.Import.Providers.HandsFromFiles
{
    public class HandHistoryFilesHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool HasHandHistoryFileExtension(string file)
        {
            return file.EndsWith(".txt") || file.EndsWith(".xml");
        }
    }
}
