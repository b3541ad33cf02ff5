/*
 * Holds one filters view model for binding, and each replacement raises a change notification so
 * that a bound view picks up the new instance.
 */
using Common;
using ZenreVex.Common;
using System.Runtime.CompilerServices;
using System.Windows;

namespace ZenreVex.Config
{
    public class ConfigMaintainanceViewModel : ObservableObject
    {
        #region FieldVeriables

        FiltersMaintainaceViewModel _maintainceFilters;


        #endregion

        #region PropertyBindings

        public FiltersMaintainaceViewModel FiltersMaintainance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _maintainceFilters;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _maintainceFilters = value;
                // The string must match the property name exactly, or bound views will not
                // refresh.
                RaisePropertyChanged("FiltersMaintainance");
            }
        }
        #endregion

    }
}
