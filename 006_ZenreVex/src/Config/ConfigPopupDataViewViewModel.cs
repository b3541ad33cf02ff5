/*
 * Holds an editable, change-notifying copy of the popup statistics settings for binding. SetModel
 * copies the four values from a ConfigPopupDataView through the property setters. GetModel writes
 * the same four onto a model the caller passes in and returns it, so edits reach a model only when
 * GetModel runs.
 */
using Common;



namespace ZenreVex.Config

{
    public class ConfigPopupDataViewViewModel : ConfigViewModelBase<ConfigPopupDataView>

    {

        #region Statistics



        bool showAutoVsHero;
        public bool ShowAutoVsHero

        {

            get { return showAutoVsHero; }

            // Notifies on every assignment, even when the value is unchanged, so bound views
            // refresh whenever SetModel runs.
            set

            {

                showAutoVsHero = value;

                RaisePropertyChanged(nameof(ShowAutoVsHero));

            }

        }



        int minOppsToShowAutoVsHero;
        public int MinOppsToShowAutoVsHero

        {

            get { return minOppsToShowAutoVsHero; }

            set

            {

                minOppsToShowAutoVsHero = value;

                RaisePropertyChanged(nameof(MinOppsToShowAutoVsHero));

            }

        }



        int minOppsToSubstituteByAutoVsHero;
        /// <summary>
        /// Copied as given, with no check that it exceeds MinOppsToShowAutoVsHero; the model starts
        /// these at 120 and 40.
        /// </summary>
        public int MinOppsToSubstituteByAutoVsHero

        {

            get { return minOppsToSubstituteByAutoVsHero; }

            set

            {

                minOppsToSubstituteByAutoVsHero = value;

                RaisePropertyChanged(nameof(MinOppsToSubstituteByAutoVsHero));

            }

        }



        bool addLeadingZeroToSingleDigitStats;
        public bool AddLeadingZeroToSingleDigitStats

        {

            get { return addLeadingZeroToSingleDigitStats; }

            set

            {

                addLeadingZeroToSingleDigitStats = value;

                RaisePropertyChanged(nameof(AddLeadingZeroToSingleDigitStats));

            }

        }



        #endregion



        #region Ctor



        public ConfigPopupDataViewViewModel(ConfigPopupDataView model, bool setModel = true, object parent = null)

            : base(model, setModel, parent)

        {

        }



        #endregion



        #region Overriden imlementation of ViewModelBase



        /// <summary>
        /// Assigns through the setters, so each of the four values raises its own change
        /// notification.
        /// </summary>
        public override void SetModel(ConfigPopupDataView model)
        {
            ShowAutoVsHero = model.ShowAutoVsHero;
            MinOppsToShowAutoVsHero = model.MinOppsToShowAutoVsHero;
            MinOppsToSubstituteByAutoVsHero = model.MinOppsToSubstituteByAutoVsHero;
            AddLeadingZeroToSingleDigitStats = model.AddLeadingZeroToSingleDigitStats;
        }



        /// <summary>
        /// Changes the supplied model in place and returns that same object rather than a copy.
        /// </summary>
        public override ConfigPopupDataView GetModel(ConfigPopupDataView model)
        {
            model.ShowAutoVsHero = ShowAutoVsHero;
            model.MinOppsToShowAutoVsHero = MinOppsToShowAutoVsHero;
            model.MinOppsToSubstituteByAutoVsHero = MinOppsToSubstituteByAutoVsHero;
            model.AddLeadingZeroToSingleDigitStats = AddLeadingZeroToSingleDigitStats;

            return model;
        }



        #endregion

    }

}
