/*
 * Stores the hub's collaborators for the rest of the partial class: converters for live actions
 * and hand histories, a hand saver, a post-processor and a log.
 */
using Common;
using ZenreVex.Hud;
using JalriVo.HandHistoryConverter;
using JalriVo.LiveActions;

namespace ZenreVex.Live
{
    public partial class LiveActionsHub
    {
        /// <summary>
        /// The auto-import service and the HUD manager are the ones the program has registered.
        /// </summary>
        public LiveActionsHub(
            ILiveHandActionsConverter liveActionsConverter,
            ILiveActionHhConverter hhConverter,
            ILiveHandsSaver liveHandsSaver,
            ILiveActionPostProcessor postProcessor,
            SessionAdvanced log)
        {
            this.liveActionsConverter = liveActionsConverter;
            this.hhConverter = hhConverter;
            this.liveHandsSaver = liveHandsSaver;
            this.postProcessor = postProcessor;
            this.log = log;
            // Both are looked up once, so the hub keeps whatever instances Workflow returns at
            // construction.
            this.liveAutoImportService = Workflow.Get<LiveAutoImportService>();
            this.hudManager = Workflow.Get<HudManager>();
        }
    }
}
