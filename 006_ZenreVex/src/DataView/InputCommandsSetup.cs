using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The commands of a note box: a note holds text and hands, in the notes' own font and colour
    /// (the notes settings, ConfigNotes), so the rich-text formatting keys of the box do nothing
    /// and text is pasted plain; a paste, cut, undo or redo from the box's menu updates the note's
    /// state as typing does.
    /// </summary>
    public static class InputCommandsSetup
    {
        private static readonly RoutedUICommand[] FormattingCommands =
        {
            EditingCommands.ToggleBold, EditingCommands.ToggleItalic, EditingCommands.ToggleUnderline,
            EditingCommands.ToggleSubscript, EditingCommands.ToggleSuperscript,
            EditingCommands.IncreaseFontSize, EditingCommands.DecreaseFontSize,
            EditingCommands.AlignLeft, EditingCommands.AlignCenter, EditingCommands.AlignRight, EditingCommands.AlignJustify,
            EditingCommands.ToggleBullets, EditingCommands.ToggleNumbering,
            EditingCommands.IncreaseIndentation, EditingCommands.DecreaseIndentation
        };

        public static void SetupForNoteBox(NoteBox noteBox)
        {
            // The box's own key bindings come before the class's, so these keys run no command.
            foreach (InputGesture gesture in FormattingCommands.SelectMany(x => x.InputGestures.Cast<InputGesture>()))
                noteBox.InputBindings.Add(new InputBinding(ApplicationCommands.NotACommand, gesture));

            DataObject.AddPastingHandler(noteBox, (s, e) =>
            {
                if (e.DataObject.GetDataPresent(DataFormats.UnicodeText))
                    e.FormatToApply = DataFormats.UnicodeText;
            });

            // The box handles these commands itself, so the handler asks for handled events too.
            noteBox.AddHandler(CommandManager.ExecutedEvent, new ExecutedRoutedEventHandler((s, e) =>
            {
                if (e.Command == ApplicationCommands.Paste || e.Command == ApplicationCommands.Cut
                    || e.Command == ApplicationCommands.Undo || e.Command == ApplicationCommands.Redo)
                {
                    noteBox.IsEmpty = noteBox.GetIsEmpty();
                    noteBox.IsDirty = true;
                }
            }), true);
        }
    }
}
