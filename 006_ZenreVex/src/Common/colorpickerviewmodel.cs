/*
 * Wraps a ColorPickerDialogViewModel for an expandable picker. It creates the dialog, copies the
 * dialog's chosen colour into its own SelectedColor, and passes it on through its own
 * SelectedColorChanged and Closing events. Collapsing the picker, either directly or through
 * CloseCommand, makes the dialog record its choice and close. Instances can only be created
 * through the string constructor, which starts the dialog at the given colour or at Gray.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using Common;

namespace ZenreVex.Common
{
    public partial class ColorPickerViewModel : ObservableObject
    {
        public event ColorPickerDialogViewModel.OnSelectedColorChanged SelectedColorChanged = delegate { };

        public event Action<ColorPickerViewModel> Closing = delegate { };

        private bool isExpanded;
        private ColorPickerDialogViewModel colorPickerDialog;
        private string selectedColor;
        private ICommand closeCommand;

        /// <summary>
        /// All three dialog events are wired before any colour is set, so the starting colour set
        /// by the public constructor already flows back into SelectedColor and
        /// SelectedColorChanged.
        /// </summary>
        private ColorPickerViewModel()
        {
            ColorPickerDialog = new ColorPickerDialogViewModel();
            ColorPickerDialog.SelectedColorChanged += ColorPickerDialogOnSelectedColorChanged;
            ColorPickerDialog.PropertyChanged += OnColorDialogPropertyChanged;
            ColorPickerDialog.Closing += ColorPickerDialogClosing;
            CloseCommand = new RelayCommand(CloseCommandExecute);
        }

        public ColorPickerViewModel(string selectedColor)
            : this()
        {
            // Null, empty or whitespace-only input falls back to "Gray"; for example "  " gives
            // Gray, while "Red" is kept.
            ColorPickerDialog.SelectedColor = string.IsNullOrWhiteSpace(selectedColor)
                ? "Gray"
                : selectedColor;
        }

        public bool IsExpanded
        {
            get { return isExpanded; }
            set
            {
                // OnClose runs only when the value goes from true to false, so setting false while
                // already collapsed records and saves nothing more.
                if (!value)
                    if (isExpanded)
                        ColorPickerDialog.OnClose();
                isExpanded = value;

                RaisePropertyChanged("IsExpanded");
            }
        }

        public ColorPickerDialogViewModel ColorPickerDialog
        {
            get { return colorPickerDialog; }
            set
            {
                colorPickerDialog = value;

                RaisePropertyChanged("ColorPickerDialog");
            }
        }

        public string SelectedColor
        {
            get { return selectedColor; }
            set
            {
                selectedColor = value;

                RaisePropertyChanged("SelectedColor");
            }
        }

        public ICommand CloseCommand
        {
            get { return closeCommand; }
            set { closeCommand = value; }
        }

        private void CloseCommandExecute()
        {
            // Goes through IsExpanded so that collapsing also triggers the dialog's OnClose, and
            // through the dialog's Closing event, this object's Closing.
            IsExpanded = false;
        }

        private void ColorPickerDialogClosing(ColorPickerDialogViewModel obj)
        {
            // Listeners receive this wrapper, not the dialog that raised the event.
            Closing(this);
        }

        /// <summary>
        /// Takes the dialog's new colour before telling it on, as the dialog reports the property
        /// change ahead of its SelectedColorChanged.
        /// </summary>
        private void OnColorDialogPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (SelectedColorChanged != null)
                if (args.PropertyName == "SelectedColor")
                {
                    SelectedColor = ColorPickerDialog.SelectedColor;
                    SelectedColorChanged(SelectedColor);
                }
        }

        private void ColorPickerDialogOnSelectedColorChanged(string newColor)
        {
            SelectedColor = newColor;
        }
    }
}
