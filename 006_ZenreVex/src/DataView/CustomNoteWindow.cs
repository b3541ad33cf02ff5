using System;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using MaterialDalronexDesign;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Asks for the text of a custom quick note and adds it, with the hand, to the player under the
    /// note group; noteAdded runs after the note is added.
    /// </summary>
    public class CustomNoteWindow : MaterialWindow
    {
        public CustomNoteWindow(PlayerAliasKey player, NoteGroup noteGroup, Hand hand, Action noteAdded)
        {
            Title = noteGroup.Title;
            SizeToContent = SizeToContent.WidthAndHeight;
            TextBox textBox = new TextBox { MinWidth = 300.0, MinHeight = 60.0, AcceptsReturn = true, TextWrapping = TextWrapping.Wrap };
            Button addButton = new Button { Content = "OK", IsDefault = true, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0.0, 8.0, 0.0, 0.0) };
            addButton.Click += delegate
            {
                Workflow.Get<QuickNotesService>().AddQuickNote(player, noteGroup, textBox.Text, hand);
                Close();
                noteAdded();
            };
            StackPanel panel = new StackPanel { Margin = new Thickness(10.0) };
            panel.Children.Add(textBox);
            panel.Children.Add(addButton);
            Content = panel;
        }
    }
}
