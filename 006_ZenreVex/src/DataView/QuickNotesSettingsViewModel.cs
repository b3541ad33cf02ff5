/*
 * View models that edit the quick notes of one note group. SetModel wraps each QuickNote in a
 * QuickNoteViewModel inside a list view model with its own undo history. GetModel writes the
 * edited texts back and drops blank ones, and Save stores the result through QuickNotesRepository.
 */
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    public class QuickNotesSettingsViewModel : ViewModelBase<NoteGroupQuickNotes>
    {
        public QuickNotesSettingsViewModel(NoteGroupQuickNotes model, bool setModel = true, object parent = null) : base(model, setModel, parent)
        {
        }

        public override void SetModel(NoteGroupQuickNotes model)
        {
            // Each call creates a new UndoRedoManager, so undo history starts over whenever the
            // model is set.
            QuickNotes = new ListViewModel<QuickNote, QuickNoteViewModel>(model.QuickNotes, new UndoRedoManager(), x => new QuickNoteViewModel(x, true));
        }

        public override NoteGroupQuickNotes GetModel(NoteGroupQuickNotes model)
        {
            // For example, edited texts "Fold", "" and "  " leave only "Fold" in the saved list.
            model.QuickNotes = QuickNotes.GetModel().Where(x => !string.IsNullOrWhiteSpace(x.Text)).ToList();
            return model;
        }

        private ListViewModel<QuickNote, QuickNoteViewModel> _quickNotes;
        public ListViewModel<QuickNote, QuickNoteViewModel> QuickNotes {
            get { return _quickNotes; }
            set
            {
                _quickNotes = value;
                RaisePropertyChanged("QuickNotes");
            }
        }

        public void Save()
        {
            // Builds the model from the edited list and passes it to the repository's Save.
            Workflow.Get<QuickNotesRepository>().Save(GetModel());
        }
    }

    public class QuickNoteViewModel : ViewModelBase<QuickNote>
    {
        public QuickNoteViewModel(QuickNote model, bool setModel = true, object parent = null) : base(model, setModel, parent)
        {
        }

        public override void SetModel(QuickNote model)
        {
            Text = model.Text;
        }

        public override QuickNote GetModel(QuickNote model)
        {
            // Copies the edited text back into the given QuickNote and returns that same instance.
            model.Text = Text;
            return model;
        }

        private string _text;
        public string Text
        {
            get { return _text; }
            set
            {
                _text = value;
                RaisePropertyChanged("Text");
            }
        }
    }
}
