using System.Collections.Generic;
using System.Linq;
using System.Windows;
using ZenreVex.Database;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Saves the notes edited in a window's notes containers when the window closes: each changed
    /// container's note group gets the container's notes, in the notes of the window's player.
    /// </summary>
    public class SaveNotesInWindowHelper
    {
        public static readonly DependencyProperty EnabledProperty = DependencyProperty.RegisterAttached("Enabled", typeof(bool), typeof(SaveNotesInWindowHelper), new PropertyMetadata(false));

        public static readonly DependencyProperty PlayerProperty = DependencyProperty.RegisterAttached("Player", typeof(PlayerAliasKey), typeof(SaveNotesInWindowHelper), new PropertyMetadata(default(PlayerAliasKey)));

        public static readonly DependencyProperty InstanceProperty = DependencyProperty.RegisterAttached("Instance", typeof(SaveNotesInWindowHelper), typeof(SaveNotesInWindowHelper), new PropertyMetadata(null));

        private readonly Window _window;
        private readonly List<NotesContainerManualView> _notesContainers = new List<NotesContainerManualView>();

        public SaveNotesInWindowHelper(Window window)
        {
            _window = window;
            _window.Closing += (s, e) => SaveNotes();
        }

        public static void SetEnabled(DependencyObject obj, bool value) => obj.SetValue(EnabledProperty, value);

        public static bool GetEnabled(DependencyObject obj) => (bool)obj.GetValue(EnabledProperty);

        public static void SetPlayer(DependencyObject obj, PlayerAliasKey value) => obj.SetValue(PlayerProperty, value);

        public static PlayerAliasKey GetPlayer(DependencyObject obj) => (PlayerAliasKey)obj.GetValue(PlayerProperty);

        public static void SetInstance(DependencyObject obj, SaveNotesInWindowHelper value) => obj.SetValue(InstanceProperty, value);

        /// <summary>
        /// The helper of the window; a window without one gets one on first use.
        /// </summary>
        public static SaveNotesInWindowHelper GetInstance(Window window)
        {
            var instance = (SaveNotesInWindowHelper)window.GetValue(InstanceProperty);
            if (instance == null)
            {
                instance = new SaveNotesInWindowHelper(window);
                SetInstance(window, instance);
            }
            return instance;
        }

        public void AddNotesContainer(NotesContainerManualView notesContainer)
        {
            _notesContainers.Add(notesContainer);
        }

        private void SaveNotes()
        {
            if (!GetEnabled(_window))
                return;

            var changed = _notesContainers.Where(x => x.RequiresSave()).ToList();
            if (changed.Count == 0)
                return;

            var playerNotes = PlayerAliasNotesProvider.GetNotes(GetPlayer(_window));

            foreach (var container in changed)
            {
                playerNotes.Notes.RemoveAll(x => x.NoteGroupId == container.NoteGroupId);
                playerNotes.AddNotes(container.GetNotes());
            }

            PlayerAliasNotesProvider.SaveNotes(playerNotes);
        }
    }
}
