using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Saves the notes edited in a window's note containers when the window closes. The window is
    /// marked with Enabled and the player whose notes it edits; the containers join the window's
    /// instance when they are loaded.
    /// </summary>
    public class SaveNotesInWindowHelper
    {
        public static readonly DependencyProperty EnabledProperty =
            DependencyProperty.RegisterAttached("Enabled", typeof(bool), typeof(SaveNotesInWindowHelper), new PropertyMetadata(false));

        public static readonly DependencyProperty PlayerProperty =
            DependencyProperty.RegisterAttached("Player", typeof(PlayerAliasKey), typeof(SaveNotesInWindowHelper), new PropertyMetadata(default(PlayerAliasKey)));

        public static readonly DependencyProperty InstanceProperty =
            DependencyProperty.RegisterAttached("Instance", typeof(SaveNotesInWindowHelper), typeof(SaveNotesInWindowHelper), new PropertyMetadata(null));

        private readonly Window window;
        private readonly List<NotesContainerManualView> notesContainers = new List<NotesContainerManualView>();

        public SaveNotesInWindowHelper(Window window)
        {
            this.window = window;
            window.Closed += OnWindowClosed;
        }

        public static void SetEnabled(Window window, bool value) => window.SetValue(EnabledProperty, value);

        public static bool GetEnabled(Window window) => (bool) window.GetValue(EnabledProperty);

        public static void SetPlayer(Window window, PlayerAliasKey value) => window.SetValue(PlayerProperty, value);

        public static PlayerAliasKey GetPlayer(Window window) => (PlayerAliasKey) window.GetValue(PlayerProperty);

        public static void SetInstance(Window window, SaveNotesInWindowHelper value) => window.SetValue(InstanceProperty, value);

        /// <summary>
        /// An enabled window that has no instance yet gets one here.
        /// </summary>
        public static SaveNotesInWindowHelper GetInstance(Window window)
        {
            var instance = (SaveNotesInWindowHelper) window.GetValue(InstanceProperty);
            if (instance == null && GetEnabled(window))
            {
                instance = new SaveNotesInWindowHelper(window);
                SetInstance(window, instance);
            }

            return instance;
        }

        public void AddNotesContainer(NotesContainerManualView notesContainer)
        {
            notesContainers.Add(notesContainer);
        }

        /// <summary>
        /// Each container's notes replace the notes it was opened with, so a note emptied in the
        /// window is removed and other notes of the player stay. Empty boxes are not saved.
        /// </summary>
        private void OnWindowClosed(object sender, EventArgs e)
        {
            window.Closed -= OnWindowClosed;
            if (!GetEnabled(window) || notesContainers.Count == 0)
                return;

            PlayerNotes playerNotes = PlayerAliasNotesProvider.GetNotes(GetPlayer(window));
            foreach (var notesContainer in notesContainers)
            {
                var initialIds = new HashSet<Guid>((notesContainer.InitialNotes ?? new List<Note>()).Select(x => x.Id));
                playerNotes.Notes.RemoveAll(x => initialIds.Contains(x.Id));
                foreach (Note note in notesContainer.NoteViews.Where(x => !x.NoteBox.IsEmpty).Select(x => x.GetNote()))
                {
                    // A note written in this window gets its id here.
                    if (note.Id == Guid.Empty)
                        note.Id = Guid.NewGuid();
                    playerNotes.Notes.Add(note);
                }
            }

            PlayerAliasNotesProvider.SaveNotes(playerNotes);
        }
    }
}
