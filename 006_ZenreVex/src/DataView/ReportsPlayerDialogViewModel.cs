/*
 * View model for a players dialog, built from an initial dialog result and offering an event that
 * carries a new result.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public class ReportsPlayerDialogViewModel : ObservableObject
    {
        public ReportsPlayerDialogViewModel(ReportsPlayersDialogResult initialDialogResult)
        {
        }

        public event Action<ReportsPlayersDialogResult> OnSelectedPlayersChanged;
    }
}
