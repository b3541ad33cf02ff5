using Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Indicator of whether the program follows the tables of a room as they are played: active
    /// while its dynamic messages arrive, and whether that room's hands are auto-imported. The
    /// kinds of indicator decide from the hands and messages they are told of.
    /// </summary>
    public abstract class ActionHelperIndicatorViewModel : ObservableObject
    {
        private bool isActive;
        private bool isHandsAutoImporting;

        public Rooms Room { get; set; }

        public bool IsActive
        {
            get => isActive;
            set
            {
                isActive = value;
                RaisePropertyChanged();
            }
        }

        public bool IsHandsAutoImporting
        {
            get => isHandsAutoImporting;
            set
            {
                isHandsAutoImporting = value;
                RaisePropertyChanged();
            }
        }

        public abstract void OnHandAutoImported(Hand hand);

        public abstract void OnDynamicMessagesSequenceProcessed(DynamicHandData msg);
    }
}
