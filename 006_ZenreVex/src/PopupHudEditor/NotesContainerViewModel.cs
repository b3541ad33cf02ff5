/*
 * Exposes a NotesContainer's group title for editing. SetModel copies the model's title into
 * NotesGroup, and GetModel writes the current NotesGroup back onto the model it is given and
 * returns that same instance.
 */
using Common;
using ZenreVex.Model;
using System.Runtime.CompilerServices;

namespace ZenreVex.PopupHudEditor
{
  public class NotesContainerViewModel : ViewModelBase<NotesContainer>
  {
    private string _notesGroup;

    public string NotesGroup
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        return _notesGroup;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        _notesGroup = value;
        RaisePropertyChanged("NotesGroup");
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public NotesContainerViewModel(NotesContainer model, object parent)
      : base(model, true, parent)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void SetModel(NotesContainer model)
    {
      // Assigning through the property raises the change notification, so bound views show the
      // loaded title.
      NotesGroup = model.NoteGroupTitle;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override NotesContainer GetModel(NotesContainer model)
    {
      model.NoteGroupTitle = NotesGroup;
      return model;
    }
  }
}
