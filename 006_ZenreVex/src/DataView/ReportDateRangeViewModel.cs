/*
 * Backs a date-range picker dialog: it holds one flag per preset range plus hour, day and
 * text-date inputs, loads them from a ReportDateRange with SetModel and packs them back with
 * GetModel. User edits pass through OnOwnPropertyChanged, which switches on the matching mode and
 * recomputes SelectedDateStart and SelectedDateEnd from the model's GetDateRange. Closing the
 * dialog, by ApplyRangeCommand or by clearing IsDialogOpened, raises DateRangeChanged only when
 * the packed range differs from LastAppliedDateRange, while CancelCommand reloads the inputs from
 * it. _isProgrammaticChange and _isClosingDialog keep these paths from reacting to their own
 * property changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Input;
using Common;

namespace ZenreVex.DataView
{
    public class ReportDateRangeViewModel : ObservableObject, IDataErrorInfo
    {
        /// <summary>
        /// Baseline for change detection: ApplyRangeCommand compares each new range with it by
        /// Equals and replaces it only when they differ, and CancelCommand reloads the inputs from
        /// it.
        /// </summary>
        public ReportDateRange LastAppliedDateRange;

        /// <summary>
        /// True while SetModel copies a model in, so OnOwnPropertyChanged ignores those setter
        /// notifications instead of treating them as user edits.
        /// </summary>
        private bool _isProgrammaticChange;
        /// <summary>
        /// True while a command closes the dialog itself, so the IsDialogOpened setter neither runs
        /// ApplyRangeCommand a second time nor applies the range on cancel.
        /// </summary>
        private bool _isClosingDialog;

        private List<int> _availableHours;
        private List<int> _availableDays;
        private DateTime _selectedDateStart;
        private DateTime _selectedDateEnd;
        private bool _isAllTime;
        private bool _isToday;
        private bool _isYesterday;
        private bool _isThisWeek;
        private bool _isLastWeek;
        private bool _isThisMonth;
        private bool _isLastMonth;
        private bool _isThisYear;
        private bool _isLastYear;
        private bool _isLastHoursSelected;
        private bool _isLastDaysSelected;
        private bool _isSpecificDatesSelected;
        private int _lastHoursCount;
        private int _lastDaysCount;
        private string _dateStarts;
        private string _dateEnds;
        private bool _isDialogOpened;
        private string _error;

        public event Action<ReportDateRange> DateRangeChanged;

        /// <summary>
        /// Static, so one format is shared by every instance; it is used both to write DateStarts
        /// and DateEnds and to parse them back.
        /// </summary>
        public static string DateFormat = "dd.MM.yyyy";

        public ReportDateRangeViewModel()
        {
            // Subscribing to its own notifications is how each property setter below reaches the
            // auto-selection and recalculation in OnOwnPropertyChanged.
            PropertyChanged += OnOwnPropertyChanged;
        }

        public void SetModel(ReportDateRange model)
        {
            // Suppresses OnOwnPropertyChanged for the whole copy; without it, setting
            // LastDaysCount would force IsLastDaysSelected to true and overwrite the model's flag.
            _isProgrammaticChange = true;

            AllTime = model.AllTime;
            Today = model.Today;
            Yesterday = model.Yesterday;
            ThisWeek = model.ThisWeek;
            LastWeek = model.LastWeek;
            ThisMonth = model.ThisMonth;
            LastMonth = model.LastMonth;
            ThisYear = model.ThisYear;
            LastYear = model.LastYear;
            IsLastHoursSelected = model.IsLastHoursSelected;
            IsLastDaysSelected = model.IsLastDaysSelected;
            IsSpecificDatesSelected = model.IsSpecificDatesSelected;
            // Non-positive counts fall back to defaults, e.g. a LastHoursCount of 0 shows 12 and a
            // LastDaysCount of 0 shows 3.
            LastHoursCount = model.LastHoursCount > 0 ? model.LastHoursCount : 12;
            LastDaysCount = model.LastDaysCount > 0 ? model.LastDaysCount : 3;
            DateEnds = model.DateEnds.ToString(DateFormat);
            // A DateStarts equal to new DateTime() is replaced by DateEnds minus one month;
            // AddMonths clamps the day, so an end on the 31st following a 30-day month gives a
            // start on the 30th.
            DateStarts = model.DateStarts.Equals(new DateTime()) ? model.DateEnds.AddMonths(-1).ToString(DateFormat) : model.DateStarts.ToString(DateFormat);

            // Called explicitly because the handler that would otherwise recompute
            // SelectedDateStart and SelectedDateEnd is suppressed here.
            UpdateSelectedDates(model);

            _isProgrammaticChange = false;
        }

        /// <summary>
        /// returns package describing data we should load
        /// </summary>
        public ReportDateRange GetModel()
        {
            // The text dates are parsed only in specific-dates mode; otherwise DateStarts stays
            // new DateTime() and DateEnds is stamped with DateTime.Now. ParseExact throws on text
            // not in DateFormat, so the paths in this class that reach it check
            // IsSelectedRangeCorrect first.
            ReportDateRange range = new ReportDateRange()
            {
                AllTime = AllTime,
                Today = Today,
                Yesterday = Yesterday,
                ThisWeek = ThisWeek,
                LastWeek = LastWeek,
                ThisMonth = ThisMonth,
                LastMonth = LastMonth,
                ThisYear = ThisYear,
                LastYear = LastYear,
                IsLastHoursSelected = IsLastHoursSelected,
                IsLastDaysSelected = IsLastDaysSelected,
                IsSpecificDatesSelected = IsSpecificDatesSelected,
                LastHoursCount = LastHoursCount,
                LastDaysCount = LastDaysCount,
                DateStarts = IsSpecificDatesSelected ? DateTime.ParseExact(DateStarts.Trim(), DateFormat, null) : new DateTime(),
                DateEnds = IsSpecificDatesSelected ? DateTime.ParseExact(DateEnds.Trim(), DateFormat, null) : DateTime.Now
            };

            return range;
        }

        public List<int> AvailableHours
        {
            get { return _availableHours; }
            set { _availableHours = value; }
        }

        public List<int> AvailableDays
        {
            get { return _availableDays; }
            set { _availableDays = value; }
        }

        public DateTime SelectedDateStart
        {
            get { return _selectedDateStart; }
            set
            {
                _selectedDateStart = value;
                RaisePropertyChanged("SelectedDateStart");
            }
        }

        public DateTime SelectedDateEnd
        {
            get { return _selectedDateEnd; }
            set
            {
                _selectedDateEnd = value;
                RaisePropertyChanged("SelectedDateEnd");
            }
        }

        public bool AllTime
        {
            get { return _isAllTime; }
            set
            {
                _isAllTime = value;
                RaisePropertyChanged("AllTime");
            }
        }


        public bool Today
        {
            get { return _isToday; }
            set
            {
                _isToday = value;
                RaisePropertyChanged("Today");
            }
        }


        public bool Yesterday
        {
            get { return _isYesterday; }
            set
            {
                _isYesterday = value;
                RaisePropertyChanged("Yesterday");
            }
        }


        public bool ThisWeek
        {
            get { return _isThisWeek; }
            set
            {
                _isThisWeek = value;
                RaisePropertyChanged("ThisWeek");
            }
        }


        public bool LastWeek
        {
            get { return _isLastWeek; }
            set
            {
                _isLastWeek = value;
                RaisePropertyChanged("LastWeek");
            }
        }


        public bool ThisMonth
        {
            get { return _isThisMonth; }
            set
            {
                _isThisMonth = value;
                RaisePropertyChanged("ThisMonth");
            }
        }


        public bool LastMonth
        {
            get { return _isLastMonth; }
            set
            {
                _isLastMonth = value;
                RaisePropertyChanged("LastMonth");
            }
        }


        public bool ThisYear
        {
            get { return _isThisYear; }
            set
            {
                _isThisYear = value;
                RaisePropertyChanged("ThisYear");
            }
        }


        public bool LastYear
        {
            get { return _isLastYear; }
            set
            {
                _isLastYear = value;
                RaisePropertyChanged("LastYear");
            }
        }

        public bool IsLastHoursSelected
        {
            get { return _isLastHoursSelected; }
            set
            {
                _isLastHoursSelected = value;
                RaisePropertyChanged("IsLastHoursSelected");
            }
        }

        public bool IsLastDaysSelected
        {
            get { return _isLastDaysSelected; }
            set
            {
                _isLastDaysSelected = value;
                RaisePropertyChanged("IsLastDaysSelected");
            }
        }

        public bool IsSpecificDatesSelected
        {
            get { return _isSpecificDatesSelected; }
            set
            {
                _isSpecificDatesSelected = value;
                RaisePropertyChanged("IsSpecificDatesSelected");
            }
        }


        public int LastHoursCount
        {
            get { return _lastHoursCount; }
            set
            {
                _lastHoursCount = value;
                RaisePropertyChanged("LastHoursCount");
            }
        }

        public int LastDaysCount
        {
            get { return _lastDaysCount; }
            set
            {
                _lastDaysCount = value;
                RaisePropertyChanged("LastDaysCount");
            }
        }

        public string DateStarts
        {
            get { return _dateStarts; }
            set
            {
                _dateStarts = value;
                RaisePropertyChanged("DateStarts");
            }
        }

        public string DateEnds
        {
            get { return _dateEnds; }
            set
            {
                _dateEnds = value;
                RaisePropertyChanged("DateEnds");
            }
        }

        public bool IsDialogOpened
        {
            get { return _isDialogOpened; }
            set
            {
                bool isChanged = _isDialogOpened != value;

                _isDialogOpened = value;
                RaisePropertyChanged("IsDialogOpened");

                // Only an open-to-closed transition continues; opening, or setting the same value
                // again, just notifies.
                if (!isChanged || _isDialogOpened)
                {
                    return;
                }

                // A close that does not come from a command applies the range when it is valid;
                // command-driven closes set _isClosingDialog so this neither re-runs
                // ApplyRangeCommand nor applies after CancelCommand.
                if (!_isClosingDialog && ApplyRangeCommand.CanExecute(null))
                {
                    ApplyRangeCommand.Execute(null);
                }
            }
        }

        public ICommand ApplyRangeCommand
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        // Set before IsDialogOpened is cleared below, so that setter skips its own
                        // apply path and the command does not recurse into itself.
                        _isClosingDialog = true;
                        var newRange = GetModel();

                        // DateRangeChanged fires only on a real change as judged by
                        // ReportDateRange.Equals; reapplying the same selection just closes the
                        // dialog.
                        if (!LastAppliedDateRange.Equals(newRange))
                        {
                            LastAppliedDateRange = newRange;
                            DateRangeChanged?.Invoke(newRange);
                        }

                        IsDialogOpened = false;
                        _isClosingDialog = false;
                    },
                    () =>
                    {
                        // Preset and last-hours or last-days modes can always be applied; only
                        // specific dates depend on valid text.
                        if (!IsSpecificDatesSelected)
                        {
                            return true;
                        }

                        return IsSelectedRangeCorrect();
                    });
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        // The guard comes first so closing does not trigger ApplyRangeCommand,
                        // then SetModel discards the unapplied edits by reloading
                        // LastAppliedDateRange.
                        _isClosingDialog = true;
                        IsDialogOpened = false;
                        SetModel(LastAppliedDateRange);
                        _isClosingDialog = false;
                    });
            }
        }

        public void OnSelectedDateChanged()
        {
            UpdateSelectedDates(GetModel());
        }

        #region Private

        /// <summary>
        /// True only when both texts parse exactly as DateFormat and the start is not after the
        /// end, so equal dates pass. Unlike GetModel and the indexer it does not trim, so text with
        /// surrounding spaces fails here.
        /// </summary>
        private bool IsSelectedRangeCorrect()
        {
            DateTime startDate;

            if (!DateTime.TryParseExact(DateStarts, DateFormat, null, DateTimeStyles.None, out startDate))
            {
                return false;
            }

            DateTime endDate;
            if (!DateTime.TryParseExact(DateEnds, DateFormat, null, DateTimeStyles.None, out endDate))
            {
                return false;
            }

            if (startDate > endDate)
            {
                return false;
            }
            
            return true;
        }

        private void UpdateSelectedDates(ReportDateRange range)
        {
            // When GetDateRange returns null, the previously selected dates stay as they were.
            DateRange dateRange = range.GetDateRange();

            if (dateRange != null)
            {
                SelectedDateStart = dateRange.StartDate;
                SelectedDateEnd = dateRange.EndDate;
            }
        }

        private void OnOwnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_isProgrammaticChange)
            {
                return;
            }

            // Editing a count or a text date selects its mode; setting that flag raises
            // PropertyChanged again and re-enters this handler, which then recomputes as well.
            if (e.PropertyName == "LastDaysCount")
            {
                IsLastDaysSelected = true;
            }

            if (e.PropertyName == "LastHoursCount")
            {
                IsLastHoursSelected = true;
            }

            if (e.PropertyName == "DateStarts")
            {
                IsSpecificDatesSelected = true;
            }

            if (e.PropertyName == "DateEnds")
            {
                IsSpecificDatesSelected = true;
            }

            // SelectedDateStart and SelectedDateEnd are written by UpdateSelectedDates itself, so
            // recomputing on them would recurse; IsDialogOpened does not affect the range.
            if (e.PropertyName == "SelectedDateStart" || e.PropertyName == "SelectedDateEnd" || e.PropertyName == "IsDialogOpened")
            {
                return;
            }

            // With specific dates chosen, unparsable text would make GetModel's ParseExact throw
            // and reversed text gives no usable range, so recalculation waits until the text is
            // valid.
            if (IsSpecificDatesSelected && !IsSelectedRangeCorrect())
            {
                return;
            }

            OnSelectedDateChanged();
        }

        #endregion

        #region IDataErrorInfo

        /// <summary>
        /// DateStarts and DateEnds return a message when their trimmed text does not match
        /// DateFormat; any other column, or a valid date, returns null, meaning no error.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                DateTime date;

                if (columnName == "DateStarts" && !DateTime.TryParseExact(DateStarts.Trim(), DateFormat, null, DateTimeStyles.None, out date))
                {
                    return "Incorrect format";
                }

                if (columnName == "DateEnds" && !DateTime.TryParseExact(DateEnds.Trim(), DateFormat, null, DateTimeStyles.None, out date))
                {
                    return "Incorrect format";
                }

                return null;
            }
        }

        public string Error
        {
            get { return _error; }
            set { _error = value; }
        }

        #endregion
        
        #region override

        public override string ToString()
        {
            // Spans under a day also show times, e.g. a 12-hour selection prints both ends with
            // H:mm, while a span of a day or more prints dates only.
            if ((SelectedDateEnd - SelectedDateStart).TotalHours < 24d)
            {
                return String.Format("{0} - {1}", SelectedDateStart.ToString("dd.MM.yyyy H:mm"), SelectedDateEnd.ToString("dd.MM.yyyy H:mm"));
            }

            return String.Format("{0} - {1}", SelectedDateStart.ToString("dd.MM.yyyy"), SelectedDateEnd.ToString("dd.MM.yyyy"));
        }
        #endregion
    }
}
