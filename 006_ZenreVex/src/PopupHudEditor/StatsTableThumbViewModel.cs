/*
 * Observable holder of an integer index, where setting Index raises a change notification for
 * Index every time, even when the value is unchanged.
 */
using System;
using System.Windows;
using Common;

namespace ZenreVex.PopupHudEditor
{
    public class StatsTableThumbViewModel : ObservableObject
    {
        private int _index;
        public int Index
        {
            get
            {
                return _index;
            }
            set
            {
                _index = value;
                RaisePropertyChanged("Index");
            }
        }

        public StatsTableThumbViewModel()
        {
        }
    }
}
