/*
 * Caches, per stat page item id, whether a stats-table item holds a preflop chart, built by
 * scanning the popups of every HUD profile and popup profile. The cache is rebuilt lazily: saving
 * either profile type only raises a flag, and the next lookup runs Prepare under the shared lock
 * before it reads. Prepare clears the map, walks each popup's stat page items whose content is a
 * StatsTable, and stores the detection result, forced to false for items marked ignored. A
 * manual-reset event is reset when a rebuild starts and set when it ends, and lookups wait on it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Properties;

namespace ZenreVex.Model
{
    public class PreflopChartsDetectionManager
    {
        /// <summary>
        /// Keyed by IdInPage; filled only by Prepare through AddIfNotExists.
        /// </summary>
        private readonly Dictionary<Guid, bool> _preflopChartedStatPageItemGuidToContainsPreflopChart = new Dictionary<Guid, bool>();
        private readonly object _lock = new object();
        private readonly ManualResetEvent _readyEvent = new ManualResetEvent(false);
        /// <summary>
        /// Starts true so the first lookup builds the cache.
        /// </summary>
        private bool _shouldBePrepared = true;
        private bool _isWarningShown;

        public PreflopChartsDetectionManager()
        {
            Workflow.EventAggregator.GetEvent<MultiEntitySaved<HudProfile>>().Subscribe(OnHudProfileChanged);
            Workflow.EventAggregator.GetEvent<MultiEntitySaved<PopupProfile>>().Subscribe(OnPopupProfileChanged);
        }

        public bool StatPageItemContainsPreflopChart(Guid statPageItemGuid)
        {
            lock (_lock)
            {
                // Prepare takes _lock again; Monitor locks are reentrant, so the same thread does
                // not block itself here.
                if (_shouldBePrepared)
                    Prepare();

                _readyEvent.WaitOne();
                // An id not found in the map is reported as false.
                return _preflopChartedStatPageItemGuidToContainsPreflopChart.TryGetValue(statPageItemGuid, out var result) ? result : false;
            }
        }

        public void ShowWarningOnce()
        {
            if (!_isWarningShown)
            {
                Workflow.Get<IMessageDialogService>().ShowOkDialog(MainWindow.PreflopChartsWarning);
                // The flag is set after the dialog call, so each manager instance shows the
                // warning at most once.
                _isWarningShown = true;
            }
        }

        public PreflopChartsDetectionManager Prepare()
        {
            LogSessions.Main.LogMessage($"{nameof(PreflopChartsDetectionManager)}.Prepare");
            var sw = Stopwatch.StartNew();
            lock (_lock)
            {
                _readyEvent.Reset();
                _preflopChartedStatPageItemGuidToContainsPreflopChart.Clear();

                // Popups from both repositories are merged, so a popup shared by several profiles
                // is scanned once under its equality.
                foreach (var popup in Workflow.Get<Repository<HudProfile>>().ListObjects
                    .Select(x => x.Popup).Union(Workflow.Get<Repository<PopupProfile>>().ListObjects.Select(x => x.Popup)).Distinct())
                {
                    foreach (var spi in popup.GetAllStatPageItems().Where(x => x.Content is StatsTable))
                    {
                        // Example: an item with IsIgnored true is stored as false without running
                        // detection; with DisplayOptions null, detection alone decides.
                        _preflopChartedStatPageItemGuidToContainsPreflopChart.AddIfNotExists(spi.IdInPage, 
                            !(spi.DisplayOptions?.IsIgnored == true) &&
                            PreflopChartsDetectionHelper.DetectPreflopChart((StatsTable)spi.Content));
                    }
                }
                _shouldBePrepared = false;
                _readyEvent.Set();
            }
            sw.Stop();
            LogSessions.Main.LeaveMethod($"{nameof(PreflopChartsDetectionManager)}.Prepare ({sw.Elapsed})");
            return this;
        }

        /// <summary>
        /// The popup argument is not used: any profile save marks the whole cache stale, and the
        /// next lookup rebuilds it in full.
        /// </summary>
        void OnPopupChanged(Popup popup)
        {
            _shouldBePrepared = true;
        }

        void OnHudProfileChanged(HudProfile profile)
        {
            OnPopupChanged(profile.Popup);
        }

        void OnPopupProfileChanged(PopupProfile profile)
        {
            OnPopupChanged(profile.Popup);
        }
    }
}
