/*
 * Keeps this room's action-helper indicator in step with two event streams. Processed dynamic
 * message sequences switch it on. Auto-imported hero hands switch it off, unless a dynamic message
 * was already seen for that hand's table window. Those window handles are kept in a set that both
 * handlers use only under one lock, and each handle excuses just one later imported hand.
 */
using ZenreVex.Common;
using ZenreVex.Import;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using System;
using System.Collections.Generic;

namespace ZenreVex.Hud
{
    public class ActionHelperIndicatorByTableHwnd : ActionHelperIndicatorViewModel
    {
        private IFindTable tableFinder = global::Common.Workflow.Get<IFindTable>();
        private HashSet<IntPtr> ignoredHwnds = new HashSet<IntPtr>();

        private object _locker = new object();

        public override void OnHandAutoImported(Hand hand)
        {

            lock (_locker)
            {
                if (hand.Room != Room || !hand.HasHero || !AutoImportWorker.IsStarted)
                    return;

                IsHandsAutoImporting = true;

                if (hand.TableHwnd == IntPtr.Zero)
                    hand.TableHwnd = tableFinder.FindTable(hand);

                // If no window could be found, the hand changes nothing except
                // IsHandsAutoImporting.
                if (hand.TableHwnd != IntPtr.Zero)
                {
                    // The handle is used up here, so a second imported hand from the same window
                    // with no new dynamic message turns the indicator off.
                    if (ignoredHwnds.Contains(hand.TableHwnd))
                    {
                        ignoredHwnds.Remove(hand.TableHwnd);
                        return;
                    }
                    else
                    {
                        if (IsActive)
                        {
                            LogSessions.Main.LogMessage("Turn off isActive for Room = " + Room);
                            IsActive = false;
                        }
                    }
                }
            }
        }

        public override void OnDynamicMessagesSequenceProcessed(DynamicHandData msg)
        {
            lock (_locker)
            {
                if (msg == null)
                    return;

                if (msg.Room == Room)
                {
                    IsActive = true;
                    if (!ignoredHwnds.Contains(msg.TableHwnd) && msg.TableHwnd != IntPtr.Zero)
                    {
                        ignoredHwnds.Add(msg.TableHwnd);
                    }
                }
            }
        }
    }
}
