/*
 * Holds editable copies of the general data-view display settings so a view can bind to them. Each
 * property setter stores its value and raises a change notification naming that property. SetModel
 * copies values from a ConfigDataViewGeneral into the properties and wraps the stored foreground
 * colour in a new ColorPickerViewModel. GetModel writes the properties back onto a model the
 * caller passes in and returns that same instance. The colour picker must be set before GetModel
 * runs, because GetModel reads its SelectedColor.
 */
using Common;

using ZenreVex.Common;



namespace ZenreVex.Config

{
    public class ConfigDataViewGeneralViewModel : ConfigViewModelBase<ConfigDataViewGeneral>

    {

        #region Settings



        double maxValueToDisplayOneDecimal;

        public double MaxValueToDisplayOneDecimal

        {

            get { return maxValueToDisplayOneDecimal; }

            // The setter notifies even when the new value equals the old one, so bound views
            // refresh on every assignment, including each one SetModel makes.
            set

            {

                maxValueToDisplayOneDecimal = value;

                RaisePropertyChanged(nameof(MaxValueToDisplayOneDecimal));

            }

        }



        bool displayDecimalOnlyForNonStandartStats;
        public bool DisplayDecimalOnlyForNonStandartStats

        {

            get { return displayDecimalOnlyForNonStandartStats; }

            set

            {

                displayDecimalOnlyForNonStandartStats = value;

                RaisePropertyChanged(nameof(DisplayDecimalOnlyForNonStandartStats));

            }

        }



        bool display99InsteadOf100;
        public bool Display99InsteadOf100

        {

            get { return display99InsteadOf100; }

            set

            {

                display99InsteadOf100 = value;

                RaisePropertyChanged(nameof(Display99InsteadOf100));

            }

        }



        double oppsFontSize;
        public double OppsFontSize

        {

            get { return oppsFontSize; }

            set

            {

                oppsFontSize = value;

                RaisePropertyChanged(nameof(OppsFontSize));

            }

        }



        /// <summary>
        /// Wraps the model's colour for editing; GetModel reads back only its SelectedColor, so if
        /// this is null GetModel throws when it dereferences it.
        /// </summary>
        ColorPickerViewModel oppsForegroundBrush;
        public ColorPickerViewModel OppsForegroundBrush

        {

            get { return oppsForegroundBrush; }

            set

            {

                oppsForegroundBrush = value;

                RaisePropertyChanged(nameof(OppsForegroundBrush));

            }

        }



        int maxOppsToShowOpps;
        public int MaxOppsToShowOpps

        {

            get { return maxOppsToShowOpps; }

            set

            {

                maxOppsToShowOpps = value;

                RaisePropertyChanged(nameof(MaxOppsToShowOpps));

            }

        }



        double statOpacityInCaseOfSmallSample;
        public double StatOpacityInCaseOfSmallSample

        {

            get { return statOpacityInCaseOfSmallSample; }

            set

            {

                statOpacityInCaseOfSmallSample = value;

                RaisePropertyChanged(nameof(StatOpacityInCaseOfSmallSample));

            }

        }



        int maxOppsToEnableStatOpacity;
        public int MaxOppsToEnableStatOpacity

        {

            get { return maxOppsToEnableStatOpacity; }

            set

            {

                maxOppsToEnableStatOpacity = value;

                RaisePropertyChanged(nameof(MaxOppsToEnableStatOpacity));

            }

        }



        bool isOpportunitiesInScopes;
        public bool IsOpportunitiesInScopes

        {

            get { return isOpportunitiesInScopes; }

            set

            {

                isOpportunitiesInScopes = value;

                RaisePropertyChanged(nameof(IsOpportunitiesInScopes));

            }

        }



        #endregion



        #region Ctor



        /// <summary>
        /// Passes model, setModel and parent unchanged to ConfigViewModelBase and adds no
        /// construction steps of its own.
        /// </summary>
        public ConfigDataViewGeneralViewModel(ConfigDataViewGeneral model, bool setModel = true, object parent = null)

            : base(model, setModel, parent)

        {

        }



        #endregion



        #region Overriden imlementation of ViewModelBase



        /// <summary>
        /// Assigns through the property setters rather than the backing fields, so each copied
        /// value raises its own change notification.
        /// </summary>
        public override void SetModel(ConfigDataViewGeneral model)

        {

            MaxValueToDisplayOneDecimal = model.MaxValueToDisplayOneDecimal;

            Display99InsteadOf100 = model.Display99InsteadOf100;

            OppsFontSize = model.OppsFontSize;

            // A new picker is created on every call and replaces the earlier one, so anything
            // still holding the previous picker no longer edits this property.
            OppsForegroundBrush = new ColorPickerViewModel(model.OppsForegroundBrush);

            MaxOppsToShowOpps = model.MaxOppsToShowOpps;

            StatOpacityInCaseOfSmallSample = model.StatOpacityInCaseOfSmallSample;

            IsOpportunitiesInScopes = model.IsOpportunitiesInScopes;

            MaxOppsToEnableStatOpacity = model.MaxOppsToEnableStatOpacity;

        }



        /// <summary>
        /// Changes the passed model in place rather than building a new one and returns it, so the
        /// argument and the result are the same object.
        /// </summary>
        public override ConfigDataViewGeneral GetModel(ConfigDataViewGeneral model)
        {
            model.MaxValueToDisplayOneDecimal = MaxValueToDisplayOneDecimal;
            model.Display99InsteadOf100 = Display99InsteadOf100;
            model.OppsFontSize = OppsFontSize;
            // Only the picker's chosen colour goes into the model; the picker object itself stays
            // with this view model.
            model.OppsForegroundBrush = OppsForegroundBrush.SelectedColor;
            model.MaxOppsToShowOpps = MaxOppsToShowOpps;
            model.StatOpacityInCaseOfSmallSample = StatOpacityInCaseOfSmallSample;
            model.MaxOppsToEnableStatOpacity = MaxOppsToEnableStatOpacity;
            model.IsOpportunitiesInScopes = IsOpportunitiesInScopes;
            return model;
        }



        #endregion
    }
}
