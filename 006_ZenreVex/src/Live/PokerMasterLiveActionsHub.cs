/*
 * PokerMaster-specific LiveActionsHub; it adds no behaviour and forwards all five dependencies to
 * the base hub unchanged.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Hud;
using ZenreVex.Import;
using ZenreVex.ParseAndProcess;
using ZenreVex.Live;
using JalriVo.HandHistoryConverter;
using JalriVo.LiveActions;

namespace ZenreVex.Live
{
    public class PokerMasterLiveActionsHub : LiveActionsHub
    {
        private bool isSavingHh;

        public PokerMasterLiveActionsHub(
            ILiveHandActionsConverter liveActionsConverter,
            ILiveActionHhConverter hhConverter,
            ILiveHandsSaver liveHandsSaver,
            ILiveActionPostProcessor postProcessor,
            SessionAdvanced log)
            : base(
                liveActionsConverter,
                hhConverter,
                liveHandsSaver,
                postProcessor,
                log) { }
    }
}
