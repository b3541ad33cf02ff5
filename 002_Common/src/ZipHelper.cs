using Ionic.Zip;

namespace Common
{
   public class ZipHelper
   {
      public static void Extract(string file, string destinationDirectory)
      {
         // The ZipFile is disposed once extraction completes, closing the archive file.
         using (var zip = ZipFile.Read(file))
         {
            destinationDirectory.CreateIfNotExists();
            // Existing files in the destination are replaced without any prompt.
            zip.ExtractAll(destinationDirectory, ExtractExistingFileAction.OverwriteSilently);
         }
      }
   }
}
