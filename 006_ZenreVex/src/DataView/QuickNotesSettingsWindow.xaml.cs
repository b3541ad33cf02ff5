/*
 * Code-behind for the quick notes settings dialog. Its Save button hands off to the view model in
 * DataContext, which must be a QuickNotesSettingsViewModel, then closes the window.
 */
using Common;
using MaterialDalronexDesign;
using System.Windows;
using System.Runtime.CompilerServices;

namespace ZenreVex.DataView
{
    public partial class QuickNotesSettingsWindow : MaterialWindow
    {
        public QuickNotesSettingsWindow()
        {
            InitializeComponent();
        }

      /// <summary>
      /// Registered as a dependency property so XAML can bind the group name. It defaults to null.
      /// </summary>
      public static readonly DependencyProperty NoteGroupNameProperty = DependencyProperty.Register(nameof(NoteGroupName), typeof(string), typeof(QuickNotesSettingsWindow), new PropertyMetadata(default(string)));

      [MethodImpl(MethodImplOptions.NoInlining)]
      private void SaveButton_Click(object sender, RoutedEventArgs e)
      {
        // Save runs before Close, so the window closes only if Save returns without throwing.
        DataContext.Cast<QuickNotesSettingsViewModel>().Save();
        this.Close();
      }

      public string NoteGroupName
      {
        [MethodImpl(MethodImplOptions.NoInlining)] get => (string) GetValue(NoteGroupNameProperty);
        [MethodImpl(MethodImplOptions.NoInlining)] set => SetValue(NoteGroupNameProperty, value);
      }
    }
}
