/*
 * Holds the state of a colour selection dialog: a fixed palette of named colours, a list of recent
 * choices taken from ConfigColorPicker.I, and a colour canvas. A choice can come from
 * SelectColorCommand or from the canvas, and both paths set SelectedColor. Setting SelectedColor
 * notifies bindings first and then raises SelectedColorChanged. OnClose stores a non-null choice
 * in the recent selections, saves it and raises Closing.
 */
using Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ZenreVex.Common
{
    public class ColorPickerDialogViewModel : ObservableObject
    {
        public delegate void OnSelectedColorChanged(string newColor);
        /// <summary>
        /// Starts with an empty delegate, so raising it needs no null check even when nothing has
        /// subscribed.
        /// </summary>
        public event OnSelectedColorChanged SelectedColorChanged = delegate { };

        public event Action<ColorPickerDialogViewModel> Closing = delegate { };

        private string selectedBefore;
        private ObservableCollection<string> lastColors;
        private string selectedColor;
        private RelayCommand<string> selectColorCommand;

        public List<string> AvailableColors
        {
            get;
            set;
        }

        public ColorCanvas ColorCanvas
        {
            get;
            set;
        }

        public ObservableCollection<string> LastColors
        {
            get
            {
                return lastColors;
            }
            set
            {
                lastColors = value;
                RaisePropertyChanged("LastColors");
            }
        }

        public string SelectedColor
        {
            get
            {
                return selectedColor;
            }
            set
            {
                selectedColor = value;
                RaisePropertyChanged("SelectedColor");
                // Raised after RaisePropertyChanged on every set, including repeated or null
                // values, so listeners see the property change first.
                SelectedColorChanged(value);
            }
        }

        /// <summary>
        /// The palette of the basic colours, and the colours last chosen in any picker.
        /// </summary>
        public ColorPickerDialogViewModel()
        {
            AvailableColors = new List<string> { "White", "Silver", "Gray", "Black", "Red", "Maroon", "Orange", "Yellow", "Olive", "Lime", "Green", "Aqua", "Teal", "Blue", "Navy", "Fuchsia", "Purple", "Transparent" };
            // The stored recent selections are copied into a new collection once here, so choices
            // added later by OnClose show up only in a dialog built after that.
            LastColors = new ObservableCollection<string>(ConfigColorPicker.I.LastSelection);
            InitColorCanvas();
            InitCommands();
        }

        private new void InitCommands()
        {
            SelectColorCommand = new RelayCommand<string>(SelectColor);
        }

        public RelayCommand<string> SelectColorCommand
        {
            get
            {
                return selectColorCommand;
            }
            set
            {
                selectColorCommand = value;
            }
        }

        public void OnClose()
        {
            // With no colour chosen, nothing is added or saved, but Closing is still raised.
            if (SelectedColor != null)
            {
                ConfigColorPicker.I.AddToLastSelection(SelectedColor);
                ConfigColorPicker.I.Save();

                selectedBefore = SelectedColor;
            }
            Closing(this);
        }

        private void InitColorCanvas()
        {
            this.ColorCanvas = new ColorCanvas();
            ColorCanvas.SelectingColorCompleted += OnSelectColorCompleted;
        }

        private void OnSelectColorCompleted()
        {
            // Compares the string forms, so finishing a canvas selection on the colour already
            // held raises neither a property change nor SelectedColorChanged.
            if(this.SelectedColor != ColorCanvas.SelectedColor.ToString())
                this.SelectedColor = ColorCanvas.SelectedColor.ToString();
        }

        private void SelectColor(string color)
        {
            SelectedColor = color;
        }
    }
}
