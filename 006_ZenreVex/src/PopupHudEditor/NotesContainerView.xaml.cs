using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace ZenreVex.PopupHudEditor
{
  public class NotesContainerView : UserControl, IComponentConnector
  {
    internal TextBox tbGroupName;
    private bool m_contentLoaded;

    public NotesContainerView()
    {
      GotFocus += OnGotFocus;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    [DebuggerNonUserCode]
    [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
    public void InitializeComponent()
    {
      if (m_contentLoaded)
      {
        return;
      }
      m_contentLoaded = true;
      Application.LoadComponent(this, new System.Uri("/ZenreVex;component/popuphudeditor/popup/statpage/notes/notescontainerview.xaml", UriKind.Relative));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    [DebuggerNonUserCode]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
    void IComponentConnector.Connect(int connectionId, object target)
    {
      switch (connectionId)
      {
        default:
          m_contentLoaded = true;
          break;
        case 1:
          tbGroupName = (TextBox)target;
          break;
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnGotFocus(object sender, RoutedEventArgs e)
    {
      tbGroupName.Focus();
      if (!string.IsNullOrEmpty(tbGroupName.Text))
      {
        tbGroupName.CaretIndex = tbGroupName.Text.Length - 1;
        tbGroupName.Select(0, tbGroupName.Text.Length);
      }
    }
  }
}
