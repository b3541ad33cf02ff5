using System.IO;
using System.Linq;

namespace Common
{
    public static class DirectoryHelper
    {
        public static void CreateIfNotExists(string dir)
        {
            if (!Directory.Exists(dir))
                Directory.CreateDirectory(dir);
        }

        /// <summary> Deletes the directory with everything in it. </summary>
        public static void DeleteIfExists(string dir)
        {
            if (Directory.Exists(dir))
                Directory.Delete(dir, true);
        }

        /// <summary> The absolute path of the directory that holds the given file. </summary>
        public static string GetDirectoryAbsolutePath(string filePath)
        {
            return Path.GetDirectoryName(Path.GetFullPath(filePath));
        }

        public static bool NotExistOrEmpty(string dir)
        {
            return !Directory.Exists(dir) || !Directory.EnumerateFileSystemEntries(dir).Any();
        }

        /// <summary> Removes every empty directory below dir, deepest first; dir itself stays. </summary>
        public static void RemoveEmptyDirectories(string dir)
        {
            foreach (string subDir in Directory.GetDirectories(dir))
            {
                RemoveEmptyDirectories(subDir);
                if (!Directory.EnumerateFileSystemEntries(subDir).Any())
                    Directory.Delete(subDir);
            }
        }

        /// <summary> Whether the name can be used as the name of a folder. </summary>
        public static bool VerifyFolderName(string name)
        {
            return !string.IsNullOrWhiteSpace(name)
                   && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
        }
    }
}
