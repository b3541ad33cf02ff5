using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Common
{
    public static class UniqueNameHelper
    {
        /// <summary>
        /// The name itself when no existing name equals it (ignoring case), else the name followed
        /// by the first free number from 2: "new folder", "new folder 2", "new folder 3" ...
        /// </summary>
        public static string CreateNewName(string name, List<string> existingNames)
        {
            string newName = name;
            for (int number = 2; existingNames.Any(x => string.Equals(x, newName, StringComparison.OrdinalIgnoreCase)); number++)
            {
                newName = name + " " + number;
            }

            return newName;
        }
    }
}
