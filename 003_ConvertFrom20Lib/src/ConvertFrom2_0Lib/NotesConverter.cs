/*
 * Moves player notes from .h2nnote XML files under Notes, including subfolders, into
 * PlayerNotesSaveLoad storage, deleting each file once it is saved.
 */
using Common;
using System;
using System.IO;

namespace ConvertFrom2_0Lib
{
    public class NotesConverter
    {
        public static void ConvertAllNotes()
        {
            var path = Environment.CurrentDirectory + "\\Notes";
            // Without a Notes folder there is nothing to convert and the method returns.
            if (Directory.Exists(path))
            {
                var files = Directory.GetFiles(path, "*.h2nnote", SearchOption.AllDirectories);

                for (int i = 0; i < files.Length; i++)
                {
                    var file = files[i];

                    // A file that fails to load yields null; it is skipped and left in
                    // place.
                    var notes = new Common.SaveLoadObjectXML().TryLoadObject<ZenreVex.DataModel.PlayerNotes>(file);
                    if (notes != null)
                    {
                        new ZenreVex.Database.PlayerNotesSaveLoad().SaveNotes(notes);

                        // The file is deleted only after SaveNotes returns. An exception there is
                        // not caught, so it stops the loop and leaves the file in place.
                        File.Delete(file);
                    }
                }
            }
        }
    }
}
