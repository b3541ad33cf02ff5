/*
 * Builds a WPF menu from which the user adds a quick note for the current Player and Hand to one
 * note group or to several. On initialization it creates its commands and then builds a root item
 * holding, for each group, a custom-text entry, an empty-note entry, the group's stored quick
 * notes and a settings entry. Choosing an entry sends the note to QuickNotesService and may close
 * the host window. Each instance subscribes to the ObjectSaved event for NoteGroupQuickNotes and
 * rebuilds its items when notes for a group it shows are saved. NoteGroups or NoteGroup must be
 * set before initialization.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using ZenreVex.Model;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.DataView;
using ZenreVex.ParseAndProcess;
using Common;

namespace ZenreVex.DataView
{
    public partial class QuickNoteMenu : Menu
    {
        #region Properties, fields
        private readonly IEnumerable<NoteGroup> _noteGroups;

        /// <summary>
        /// When non-null, each group gets its own submenu, and this takes precedence over
        /// NoteGroup.
        /// </summary>
        public static readonly DependencyProperty NoteGroupsProperty =
            DependencyProperty.Register("NoteGroups", typeof (IEnumerable<NoteGroup>), typeof (QuickNoteMenu),
                                        new PropertyMetadata(null));

        /// <summary>
        /// The default PlayerAliasKey is one instance, created once when the property is
        /// registered.
        /// </summary>
        public static readonly DependencyProperty PlayerProperty = DependencyProperty.Register("Player",
                                                                                               typeof (
                                                                                                   PlayerAliasKey),
                                                                                               typeof (QuickNoteMenu)
                                                                                               , new PropertyMetadata
                                                                                                     (
                                                                                                     new PlayerAliasKey
                                                                                                         ()));

        public IEnumerable<NoteGroup> NoteGroups
        {
            get { return (IEnumerable<NoteGroup>) GetValue(NoteGroupsProperty); }
            set { SetValue(NoteGroupsProperty, value); }
        }

        public PlayerAliasKey Player
        {
            get { return (PlayerAliasKey) GetValue(PlayerProperty); }
            set { SetValue(PlayerProperty, value); }
        }

        /// <summary>
        /// Read only when the root item is first created, so later changes do not update the
        /// header.
        /// </summary>
        public static readonly DependencyProperty RootHeaderProperty =
          DependencyProperty.Register("RootHeader", typeof(object), typeof(QuickNoteMenu),
                                      new PropertyMetadata(null));

        public object RootHeader
        {
            get { return GetValue(RootHeaderProperty); }
            set { SetValue(RootHeaderProperty, value); }
        }

        public static readonly DependencyProperty HandProperty = DependencyProperty.Register("Hand",
                                                                                             typeof (Hand), typeof (QuickNoteMenu),
                                                                                             new PropertyMetadata(null));

        public Hand Hand
        {
            get { return (Hand) GetValue(HandProperty); }
            set { SetValue(HandProperty, value); }
        }

        /// <summary>
        /// Used only when NoteGroups is null, and its entries are placed directly under the root
        /// item.
        /// </summary>
        public static readonly DependencyProperty NoteGroupProperty = DependencyProperty.Register("NoteGroup",
                                                                                             typeof(NoteGroup), typeof(QuickNoteMenu),
                                                                                             new PropertyMetadata(null));

        public NoteGroup NoteGroup
        {
            get { return (NoteGroup)GetValue(NoteGroupProperty); }
            set { SetValue(NoteGroupProperty, value); }
        }

        /// <summary>
        /// Created lazily by BuildRootMenu and reused on every rebuild.
        /// </summary>
        private MenuItem _rootItem;


        public MenuItem RootItem
        {
            get { return _rootItem; }
            set { _rootItem = value; }
        }


        /// <summary>
        /// These stay null until InitCommands runs from OnInitialized, and menu items copy the
        /// references when they are built.
        /// </summary>
        public RelayCommand<NoteGroup> AddEmptyNoteCommand;
        public RelayCommand<NoteGroup> AddCustomNoteCommand;
        public RelayCommand<NoteGroup> OpenSettingsDialogCommand;

        private QuickNotesRepository _quickNotesRepository;


        #endregion

        /// <summary>
        /// Every instance subscribes here, so a save of any group's quick notes reaches
        /// OnQuickNotesChanged.
        /// </summary>
        public QuickNoteMenu()
        {
            Workflow.EventAggregator.GetEvent<global::Common.CompositeEvents.ObjectSaved<NoteGroupQuickNotes>>().Subscribe(OnQuickNotesChanged);
        }

        /// <summary>
        /// The properties are set before OnInitialized, so the first build sees them.
        /// </summary>
        public QuickNoteMenu(IEnumerable<NoteGroup> noteGroups, PlayerAliasKey player, Hand hand) :
            this()
        {
            Player = player;
            Hand = hand;
            NoteGroups = noteGroups;
        }

        /// <summary>
        /// Building here instead of in the constructor lets values set from XAML or the other
        /// constructor be in place first.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            Init();
        }

        #region Init
        private void Init()
        {
            // Commands must exist before the build, because each menu item stores the command it
            // was given at creation.
            InitCommands();
            BuildRootMenu();
        }

        private void BuildRootMenu()
        {
            // The root is created and added to Items only once, so rebuilds do not stack extra
            // roots.
            if (RootItem == null)
            {
                RootItem = new MenuItem { Header = RootHeader, Padding = new Thickness(2) };
                Items.Add(RootItem);
            }

            // Clearing first lets a rebuild replace the old entries instead of adding to them.
            RootItem.Items.Clear();

            MenuItem noteGroupMenu;

            // The repository is fetched on each build, before FillNoteGroupMenu reads from it.
            _quickNotesRepository = Workflow.Get<QuickNotesRepository>();

            if (NoteGroups != null)
            {
                foreach (NoteGroup noteGroup in NoteGroups)
                {
                    noteGroupMenu = new MenuItem { Header = noteGroup.Title };
                    RootItem.Items.Add(noteGroupMenu);

                    FillNoteGroupMenu(noteGroupMenu, noteGroup);
                }
            }
            else if (NoteGroup != null)
            {
                FillNoteGroupMenu(RootItem, NoteGroup);
            }
            else
            {
                // With neither source set there is nothing to show, so the build fails instead of
                // leaving an empty root.
                throw new InvalidOperationException("Both NoteGroups and NoteGroup are null");
            }
        }

        private void OnQuickNotesChanged(NoteGroupQuickNotes groupQuickNotes)
        {
            // For example, a save with GroupId 5 triggers a rebuild only if NoteGroup has Id 5 or
            // some group in NoteGroups does.
            bool isShownGroup = (NoteGroup != null && NoteGroup.Id == groupQuickNotes.GroupId)
                                || (NoteGroups != null && NoteGroups.Any(x => x.Id == groupQuickNotes.GroupId));

            if (isShownGroup)
                BuildRootMenu();
        }

        #endregion

        #region FillNoteGroupMenu

        void FillNoteGroupMenu(MenuItem noteGroupMenu, NoteGroup noteGroup)
        {
            noteGroupMenu.Items.Add(CreateCustomNoteMenutItem(noteGroup));

            // This entry adds a note with null text through AddEmptyNoteCommand.
            MenuItem emptyNoteMenu = new MenuItem { Header = ZenreVex.Properties.Common.NoText, Command = AddEmptyNoteCommand, CommandParameter = noteGroup };
            CollapseOnDisabled.SetEnable(noteGroupMenu, true);
            noteGroupMenu.Items.Add(emptyNoteMenu);

            // Null when the group has no stored quick notes, in which case the separator and note
            // entries are skipped.
            var notes = _quickNotesRepository.Get(noteGroup.Id);

            if (notes != null && notes.QuickNotes.Count > 0)
            {
                noteGroupMenu.Items.Add(new Separator());

                // Each entry's command captures its own quickNote and the group, and passes the
                // note's text to AddNote.
                foreach (QuickNote quickNote in _quickNotesRepository.Get(noteGroup.Id).QuickNotes)
                    noteGroupMenu.Items.Add(new MenuItem
                    {
                        Header = quickNote.Text,
                        Command = new RelayCommand(() =>
                        {
                            AddNote(quickNote.Text, noteGroup);
                        }),
                        CommandParameter = quickNote
                    });

            }

            // The separator and settings entry are added even when the group has no stored notes.
            noteGroupMenu.Items.Add(new Separator());

            noteGroupMenu.Items.Add(new MenuItem
            {
                Header = ZenreVex.Properties.Common.SettingsWraped,
                Command = OpenSettingsDialogCommand,
                CommandParameter = noteGroup
            });
        }
        #endregion



        private void InitCommands()
        {
            AddEmptyNoteCommand = new RelayCommand<NoteGroup>(AddEmptyNoteCommand_Execute);
            AddCustomNoteCommand = new RelayCommand<NoteGroup>(AddCustomNoteCommand_Execute);
            OpenSettingsDialogCommand = new RelayCommand<NoteGroup>(OpenSettingsDialogCommand_Execute);
        }

        #region Commands implementation

        /// <summary>
        /// Public so that other code can get the same custom-text entry, bound to
        /// AddCustomNoteCommand.
        /// </summary>
        public MenuItem CreateCustomNoteMenutItem(NoteGroup noteGroup)
        {
            return new MenuItem { Header = "Custom text...", Command = AddCustomNoteCommand, CommandParameter = noteGroup };
        }

        /// <summary>
        /// Adds the note with the current Player and Hand, then lets CloseIfNeed decide whether the
        /// host window closes.
        /// </summary>
        void AddNote(string text, NoteGroup noteGroup)
        {
            var quickNotesService = Workflow.Get<QuickNotesService>();
            quickNotesService.AddQuickNote(Player, noteGroup, text, Hand);
            CloseIfNeed();
        }

        void OpenSettingsDialogCommand_Execute(NoteGroup noteGroup)
        {
            QuickNotesSettingsWindow quickNotesSettingsWindow = new QuickNotesSettingsWindow();

            var repo = Workflow.Get<QuickNotesRepository>();

            // A group with no stored notes gets a fresh NoteGroupQuickNotes carrying its GroupId,
            // so the settings window edits and saves under the right group.
            NoteGroupQuickNotes noteGroupQuickNotes = repo.Get(noteGroup.Id);

            if (noteGroupQuickNotes == null)
            {
                noteGroupQuickNotes = new NoteGroupQuickNotes();
                noteGroupQuickNotes.GroupId = noteGroup.Id;
            }

            quickNotesSettingsWindow.DataContext = new QuickNotesSettingsViewModel(noteGroupQuickNotes);
            // The window is shown modeless and on top, so the menu stays usable while it is open.
            quickNotesSettingsWindow.Topmost = true;
            quickNotesSettingsWindow.NoteGroupName = noteGroup.Title;
            quickNotesSettingsWindow.Show();
        }

        void AddCustomNoteCommand_Execute(NoteGroup noteGroup)
        {
            // Closing any open CustomNoteWindow first keeps only one open at a time.
            AppWindowsHelper.CloseWindowsOfType<CustomNoteWindow>();

            // The callback closes the menu's host window, if needed, once the custom note is
            // added; the window opens near the mouse with zero offsets.
            WindowPositionHelper.SetToOpenNearMouseToFitMonitor(new CustomNoteWindow(Player,
                noteGroup,
                Hand, 
                () =>
                {
                    CloseIfNeed();
                }), 0, 0).Show();
        }

        /// <summary>
        /// Closes only when the menu sits inside a window whose CloseAfterNote attached property is
        /// true; otherwise it does nothing.
        /// </summary>
        void CloseIfNeed()
        {
            Window window = this.FindParentWindow();

            if (window != null)
                if (WindowAttachedProperties.GetCloseAfterNote(window))
                    window.Close();
        }

        void AddEmptyNoteCommand_Execute(NoteGroup noteGroup)
        {
            // A null text gives a note with no text for the group.
            AddNote(null, noteGroup);
        }
        #endregion
    }
}
