using Ionic.Zip;

namespace Common
{
   public class ZipHelper
   {
      public static void Extract(string file, string destinationDirectory)
      {
         // The ZipFile is never disposed, so the archive file stays open.
         var zip = ZipFile.Read(file);
         destinationDirectory.CreateIfNotExists();
         // Existing files in the destination are replaced without any prompt.
         zip.ExtractAll(destinationDirectory, ExtractExistingFileAction.OverwriteSilently);
      }
   }
}
