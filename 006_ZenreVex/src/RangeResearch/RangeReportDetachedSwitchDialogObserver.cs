/*
 * On a profile switch, closes any open popup, reopens the range report popup detached for the
 * chosen profile, and saves that profile id to the range research config.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.Model;
using System;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.RangeResearch
{
    public class RangeReportDetachedSwitchDialogObserver : ISwitchProfileDialogObserver
    {
        public RangeReportResultViewModel RangeReportResultViewModel;
        public Window PopupWindow;

        public void OnProfileSwitched(GameTypeOption gameType, int profileId)
        {
            // PopupWindow may be null when no popup is open, so it is closed only when set.
            if (PopupWindow != null)
                PopupWindow.Close();

            RangeReportResultViewModel.OpenPopupDetached(RangeReportResultViewModel.StatisticsViewContext.Do(x => x.PopupProfile = profileId.GetEntity<PopupProfile>()));

            ConfigRangeResearch.I.ReportPopupProfileId = profileId;
            ConfigRangeResearch.I.Save();
        }
        public void OnGameTypeSwitched(GameTypeOption gameType, int profileId)
        {
            // Only profile switches are handled; a game type switch throws.
            throw new NotSupportedException();
        }
    }
}
