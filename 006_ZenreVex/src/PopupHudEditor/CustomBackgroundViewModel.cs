/*
 * View model for choosing a custom background colour string. Background holds the current choice,
 * which SetModel sets and GetModel returns. Clicking a recent colour or changing the colour
 * picker's selection both overwrite Background. When the picker popup closes on a colour not yet
 * listed, that colour is added to the visible recent list and to the persisted
 * ConfigPopupHudEditor list, both are trimmed, and the config is saved. LastSelectedColors and
 * ColorPicker must be assigned before SetModel or ColorPopupClosed runs.
 */
using System;
using System.Collections.ObjectModel;
using Common;
using ZenreVex.Common;

namespace ZenreVex.PopupHudEditor {
    public class CustomBackgroundViewModel : ViewModelBase<string> {
        private string _background;
        private ObservableCollection<string> _lastSelectedColors;
        private ColorPickerViewModel _colorPicker;

        public override void SetModel(string model) {
            Background = model;

            // Only a colour missing from the recent list is pushed into the picker. Picking a
            // listed colour leaves the picker's selection unchanged.
            if(!LastSelectedColors.Contains(model)) {
                ColorPicker.SelectedColor = model;
            }
        }

        /// <summary>
        /// The argument is ignored; the edited Background is returned.
        /// </summary>
        public override string GetModel(string model) {
            return Background;
        }

        public string Background {
            get => _background;
            set {
                _background = value;
                RaisePropertyChanged("Background");
            }
        }

        public ObservableCollection<string> LastSelectedColors {
            get => _lastSelectedColors;
            set {
                _lastSelectedColors = value;
                RaisePropertyChanged("LastSelectedColors");
            }
        }

        public ColorPickerViewModel ColorPicker {
            get => _colorPicker;
            set {
                _colorPicker = value;
                RaisePropertyChanged("ColorPicker");
            }
        }

        /// <summary>
        /// Applies the clicked recent colour as the background.
        /// </summary>
        private void ItemClicked(string color) {
            Background = color;
        }

        private void SelectedColorChanged(string color) {
            Background = color;
        }

        private void ColorPopupClosed(ColorPickerViewModel colorPicker) {
            var newColor = colorPicker.SelectedColor;

            if(!LastSelectedColors.Contains(newColor)) {
                // The new colour goes at index 1, so the entry at index 0 stays first. The config
                // list instead receives it at its front.
                LastSelectedColors.Insert(1, newColor);

                ConfigPopupHudEditor.I.LastSelectedBackgrounds.Insert(0, newColor);

                // Example: a list of six grows to seven, so its last entry is removed and the
                // oldest config entry is dropped as well, leaving six shown.
                if(LastSelectedColors.Count > 6) {
                    LastSelectedColors.RemoveAt(LastSelectedColors.Count - 1);
                    ConfigPopupHudEditor.I.LastSelectedBackgrounds.RemoveLast();
                }

                // Saving happens only when a new colour was actually added.
                ConfigPopupHudEditor.I.Save();
            }
        }
    }
}
