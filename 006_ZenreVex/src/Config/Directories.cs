/*
 * Config and Images are recomputed from Root, the working directory captured at type
 * initialization, on every read.
 */
using System;

namespace ZenreVex.Config
{
    public class Directories
    {
        public static string Root = Environment.CurrentDirectory;
        public static string Config => Root + "\\Config";
        public static string Images => Config + "\\Images";
    }
}
