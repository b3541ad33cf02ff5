/*
 * Holds an editable, change-notifying copy of the HUD data-view statistics settings for binding.
 * SetModel reads values from a ConfigHudDataView through the property setters, so a view refreshes
 * as each value arrives. GetModel writes the values onto a model the caller passes in and returns
 * that same instance. Edits made through the properties reach a model only when GetModel is
 * called, and nothing here checks ranges or how the opportunity thresholds relate to each other.
 */
using Common;



namespace ZenreVex.Config

{
    public class ConfigHudDataViewViewModel : ConfigViewModelBase<ConfigHudDataView>

    {

        #region Statistics



        bool showOpportunities;
        public bool ShowOpportunities

        {

            get { return showOpportunities; }

            // Raises the notification on every assignment, even when the value is unchanged, so
            // repeated SetModel calls still refresh bound views.
            set

            {

                showOpportunities = value;

                RaisePropertyChanged(nameof(ShowOpportunities));

            }

        }



        int verticalOffsetBetweenStats;
        public int VerticalOffsetBetweenStats

        {

            get { return verticalOffsetBetweenStats; }

            set

            {

                verticalOffsetBetweenStats = value;

                RaisePropertyChanged(nameof(VerticalOffsetBetweenStats));

            }

        }



        int horizontalOffsetBetweenStats;
        public int HorizontalOffsetBetweenStats

        {

            get { return horizontalOffsetBetweenStats; }

            set

            {

                horizontalOffsetBetweenStats = value;

                RaisePropertyChanged(nameof(HorizontalOffsetBetweenStats));

            }

        }



        /// <summary>
        /// Copied as given, with no check against MinOppsToSubstituteByAutoVsHero; the model's
        /// initial values are 40 for this and 120 for that one.
        /// </summary>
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



        /// <summary>
        /// No lower or upper bound is applied here, so zero or negative values pass straight
        /// through to the model.
        /// </summary>
        int minOppsToSubstituteByAutoVsHero;
        public int MinOppsToSubstituteByAutoVsHero

        {

            get { return minOppsToSubstituteByAutoVsHero; }

            set

            {

                minOppsToSubstituteByAutoVsHero = value;

                RaisePropertyChanged(nameof(MinOppsToSubstituteByAutoVsHero));

            }

        }



        bool showAutoVsHero;
        public bool ShowAutoVsHero

        {

            get { return showAutoVsHero; }

            set

            {

                showAutoVsHero = value;

                RaisePropertyChanged(nameof(ShowAutoVsHero));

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



        /// <summary>
        /// Passes its arguments unchanged to ConfigViewModelBase; this class adds no construction
        /// steps of its own.
        /// </summary>
        public ConfigHudDataViewViewModel(ConfigHudDataView model, bool setModel = true, object parent = null)

            : base(model, setModel, parent)

        {



        }



        #endregion



        #region Overriden imlementation of ViewModelBase



        /// <summary>
        /// Uses the property setters rather than the fields, so each copied value raises its own
        /// change notification for bound views.
        /// </summary>
        public override void SetModel(ConfigHudDataView model)
        {
            ShowOpportunities = model.ShowOpportunities;
            MinOppsToShowAutoVsHero = model.MinOppsToShowAutoVsHero;
            MinOppsToSubstituteByAutoVsHero = model.MinOppsToSubstituteByAutoVsHero;
            ShowAutoVsHero = model.ShowAutoVsHero;
            AddLeadingZeroToSingleDigitStats = model.AddLeadingZeroToSingleDigitStats;
        }



        /// <summary>
        /// Changes the supplied model in place and returns it, so the argument and the result are
        /// the same object, and members this method does not assign keep whatever values the model
        /// already had.
        /// </summary>
        public override ConfigHudDataView GetModel(ConfigHudDataView model)

        {

            model.ShowOpportunities = ShowOpportunities;

            model.MinOppsToShowAutoVsHero = MinOppsToShowAutoVsHero;
            model.MinOppsToSubstituteByAutoVsHero = MinOppsToSubstituteByAutoVsHero;

            model.ShowAutoVsHero = ShowAutoVsHero;
            model.AddLeadingZeroToSingleDigitStats = AddLeadingZeroToSingleDigitStats;



            return model;

        }



        #endregion

    }

}
