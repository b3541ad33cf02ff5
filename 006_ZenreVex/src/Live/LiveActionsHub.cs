/*
 * Turns a batch of live hand actions into a Hand, feeds it to the HUD, and auto-imports the
 * resulting hand history once the hand has ended. The post-processor runs first. The converter
 * builds the Hand, which is tagged with the table window. The HUD gets the Hand only when a window
 * handle is present. For ended hands, AutoImportHh verifies the final state, then saves and
 * imports the converted text.
 */
using System;
using System.Text;
using Common;
using ZenreVex;
using ZenreVex.Common;
using ZenreVex.Hud;
using ZenreVex.Import;
using ZenreVex.ParseAndProcess;
using ZenreVex.ParseAndProcess.Helpers;
using JalriVo.HandHistoryConverter;
using JalriVo.LiveActions;

namespace ZenreVex.Live
{
    public partial class LiveActionsHub
    {
        private readonly ILiveHandActionsConverter liveActionsConverter;
        private readonly ILiveActionHhConverter hhConverter;
        private readonly ILiveHandsSaver liveHandsSaver;
        private readonly ILiveActionPostProcessor postProcessor;
        private readonly SessionAdvanced log;
        private readonly LiveAutoImportService liveAutoImportService;
        private readonly HudManager hudManager;

        public void HandleLiveHandActions(LiveHandActions liveHandActions, IntPtr tableHwnd)
        {
            // A missing post-processor also leaves null here through the null-conditional, so that
            // case throws as well.
            liveHandActions = this.postProcessor?.Process(liveHandActions);
            if (liveHandActions == null)
            {
                throw new InvalidOperationException("Post processed liva actions can't be null");
            }

            this.log.LogString("ConvertedActions", JsonHelper.ToJson(liveHandActions));

            Hand hand = null;
            hand = this.liveActionsConverter.Convert(liveHandActions);
            // A null hand is not treated as an error; the batch is simply not shown or imported.
            if (hand == null)
            {
                return;
            }

            hand.TableHwnd = tableHwnd;

            // A zero handle means no table window, so the HUD is skipped. HUD failures are logged
            // and swallowed, which still lets an ended hand get imported.
            if (tableHwnd != IntPtr.Zero)
            {
                try
                {
                    this.hudManager.OnLiveHandReceived(hand);
                }
                catch (Exception ex)
                {
                    this.log?.LogException("Failed to show HUD on live action", ex);
                }
            }

            if (liveHandActions.IsEnded)
            {
                this.AutoImportHh(liveHandActions, hand);
            }
        }

        /// <summary>
        /// On a failed final-state check, the converted history is logged under the game number for
        /// inspection and the exception is rethrown, so nothing is saved or imported. On success,
        /// the history is converted, logged, saved to disk and auto-imported. All three steps are
        /// skipped when the conversion yields null.
        /// </summary>
        public virtual void AutoImportHh(LiveHandActions liveHandActions, Hand hand)
        {
            string hh = null;
            try
            {
                VerifyHandHelper.VerifyFinalState(hand);
            }
            catch (InvalidHandDataException)
            {
                LogSessions.PokerMaster.LogString(
                    $"HandHistory #{hand?.GameNumber}", this.hhConverter?.Convert(liveHandActions)?.ToString());

                throw;
            }

            hh = this.hhConverter?.Convert(liveHandActions)?.ToString();
            if (hh != null)
            {
                this.log?.LogString($"HH #{liveHandActions.GameNumber}", hh);
                this.liveHandsSaver?.SaveLiveHh(hh, hand.DatePlayed, hand.TableName, hand.Room.ToString());
                this.liveAutoImportService?.ImportLiveHand(hh, hand);
            }
        }
    }
}
