using Common;
using System;
using System.IO;

namespace ConvertFrom2_0Lib
{
    /// <summary>
    /// Runs a conversion over every 2.0 file of one kind in a folder.
    /// </summary>
    public static class RefactoredObjectConverter
    {
        /// <summary>
        /// Loads each file with the given extension in dir (XML unless another service is given)
        /// and hands it to convert. A file that fails to load or convert is logged and left where
        /// it is; the others go on. With removeOldFiles the converted files are deleted; callers
        /// whose new files may land on the old paths pass false.
        /// </summary>
        public static void ConvertAll<T>(string dir, string extension, Action<T> convert, bool removeOldFiles = true, ISaveLoadObjectService saveLoadObject = null)
        {
            if (!Directory.Exists(dir))
                return;

            var loadService = saveLoadObject ?? new SaveLoadObjectXML();

            foreach (string file in Directory.GetFiles(dir, "*" + extension))
            {
                try
                {
                    convert(loadService.LoadObject<T>(file));

                    if (removeOldFiles)
                        File.Delete(file);
                }
                catch (Exception exc)
                {
                    Logger.Main.LogException("Error when convert " + typeof(T) + " from " + file, exc);
                }
            }
        }
    }
}
