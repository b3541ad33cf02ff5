/*
 * Mirrors the hand-plot settings as bindable properties for a settings view. Each setter stores
 * its field and calls RaisePropertyChanged. The constructor subscribes to PropertyChanged, so each
 * change copies all five values into the shared ConfigHandPlot instance, saves it, then fires
 * Changed. SetModel and GetModel copy values between a model and these properties in either
 * direction.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ZenreVex.Config;
using ProtoBuf;

namespace ZenreVex.DataView
{
    /// <summary>
    /// For show view on settings.
    /// </summary>
    public class ConfigHandPlotViewModel : ConfigViewModelBase<ConfigHandPlot>
    {
        private bool _showStats;
        private bool _hideNicknames;
        private int _fontSize;
        private List<int> _availableFontSizes;
        private bool _showActionInBb;
        private bool _showBetSizing;

        /// <summary>
        /// Backing delegate for Changed. The accessors update it by compare-and-swap, so concurrent
        /// subscribes and unsubscribes don't overwrite each other.
        /// </summary>
        private Action _changed;

        /// <summary>
        /// The settings of the hand details window (HandPlotWindow), saved as each changes.
        /// </summary>
        public ConfigHandPlotViewModel(ConfigHandPlot model) : base(model)
        {
            // The view model listens to its own notifications, so every property assignment below
            // leads to a save.
            PropertyChanged += ModelOnPropertyChanged;
        }

        private void ModelOnPropertyChanged(object sender, PropertyChangedEventArgs propChangedEv)
        {
            // The values are written into the shared instance before saving, so the saved data
            // holds the values just set.
            var model = GetModel(ConfigHandPlot.I);
            ConfigHandPlot.I.Save();

            // Listeners run after the save, so they see values that are already stored.
            _changed?.Invoke();
        }

        public event Action Changed
        {
            add
            {
                Action oldHandler;
                Action combinedHandler;

                // Delegate.Combine builds a new delegate. The loop retries until no other thread
                // replaced _changed between the read and the swap.
                do
                {
                    oldHandler = _changed;
                    combinedHandler = (Action)Delegate.Combine(oldHandler, value);
                } while (System.Threading.Interlocked.CompareExchange(ref _changed, combinedHandler, oldHandler) !=
                         oldHandler);
            }
            remove
            {
                Action oldHandler;
                Action removedHandler;

                // This is the same retry loop as in add. Removing a handler that was never added
                // leaves the list unchanged.
                do
                {
                    oldHandler = _changed;
                    removedHandler = (Action)Delegate.Remove(oldHandler, value);
                } while (System.Threading.Interlocked.CompareExchange(ref _changed, removedHandler, oldHandler) !=
                         oldHandler);
            }
        }

        /// <summary>
        /// Every assignment raises a notification even when the value is unchanged, so loading a
        /// model saves the shared instance five times.
        /// </summary>
        public override void SetModel(ConfigHandPlot model)
        {
            ShowStats = model.ShowStats;
            HideNicknames = model.HideNicknames;
            FontSize = model.FontSize;
            ShowActionInBb = model.ShowActionInBb;
            ShowBetSizing = model.ShowBetSizing;
        }

        /// <summary>
        /// HidePokerRoom in the target model is left as it was.
        /// </summary>
        public override ConfigHandPlot GetModel(ConfigHandPlot model)
        {
            model.ShowStats = ShowStats;
            model.HideNicknames = HideNicknames;
            model.FontSize = FontSize;
            model.ShowActionInBb = ShowActionInBb;
            model.ShowBetSizing = ShowBetSizing;

            return model;
        }
        
        public bool ShowStats
        {
            get { return _showStats; }
            set
            {
                _showStats = value;
                RaisePropertyChanged(nameof(ShowStats));
            }
        }

        public bool HideNicknames
        {
            get { return _hideNicknames; }
            set
            {
                _hideNicknames = value;
                RaisePropertyChanged(nameof(HideNicknames));
            }
        }

        /// <summary>
        /// There is no range check here. The model derives its small and big sizes as this value
        /// minus and plus two.
        /// </summary>
        public int FontSize
        {
            get { return _fontSize; }
            set
            {
                _fontSize = value;
                RaisePropertyChanged(nameof(FontSize));
            }
        }

        /// <summary>
        /// Unlike the other properties, this one raises no notification and triggers no save. A
        /// binding only sees a new list if it reads the property again.
        /// </summary>
        public List<int> AvailableFontSizes
        {
            get { return _availableFontSizes; }
            set
            {
                _availableFontSizes = value;
            }
        }

        public bool ShowActionInBb
        {
            get { return _showActionInBb; }
            set
            {
                _showActionInBb = value;
                RaisePropertyChanged(nameof(ShowActionInBb));
            }
        }

        public bool ShowBetSizing
        {
            get { return _showBetSizing; }
            set
            {
                _showBetSizing = value;
                RaisePropertyChanged(nameof(ShowBetSizing));
            }
        }
    }
}
