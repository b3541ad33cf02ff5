using System.IO;

namespace Common
{
    public static class FileHelper
    {
        /// <summary> Creates the file, empty, together with its directory, when it does not exist. </summary>
        public static void CreateIfNotExists(string path)
        {
            if (File.Exists(path))
                return;
            string dir = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(dir))
                DirectoryHelper.CreateIfNotExists(dir);
            File.Create(path).Dispose();
        }

        public static void RemoveIfExists(string path)
        {
            if (File.Exists(path))
                File.Delete(path);
        }

        public static string GetDirFromPath(string path)
        {
            return Path.GetDirectoryName(path);
        }

        /// <summary> The file name with its extension, without the directory. </summary>
        public static string GetJustFileName(string path)
        {
            return Path.GetFileName(path);
        }

        /// <summary> The path that a file of the same name has in dir. </summary>
        public static string GetFilePathInAnotherDir(string file, string dir)
        {
            return Path.Combine(dir, Path.GetFileName(file));
        }
    }
}
