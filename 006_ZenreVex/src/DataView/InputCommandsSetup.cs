// STAND-IN: the keyboard/input command setup of the note box. Nothing in the tree says which
// commands a note box adds or removes, so the box keeps the RichTextBox's default commands.

namespace ZenreVex.DataView
{
    public static class InputCommandsSetup
    {
        public static void SetupForNoteBox(NoteBox noteBox)
        {
        }
    }
}
