/*
 * Converts a hand to hand-history text, then logs that text, saves it and passes it to the live
 * auto-import service. The lock makes each conversion and its three follow-up steps finish before
 * another hand starts. Null collaborators are skipped, and a null conversion ends the call.
 */
using System;
using Common;
using Gurock.SmartInspect;
using ZenreVex.ParseAndProcess;
using JalriVo.LiveActions;

namespace ZenreVex.Live
{
    public class LiveHhHelper
    {
        private readonly IHandToHhConverter _handToHhConverter;        
        private readonly ILiveHandsSaver _liveHandsSaver;
        private readonly LiveAutoImportService _liveAutoImportService = Workflow.Get<LiveAutoImportService>();
        private readonly Session _session;

        private object _convertionLock = new object();

        public void AutoImportHh(Hand hand)
        {
            lock (_convertionLock)
            {
                var hhText = _handToHhConverter?.Convert(hand);
                if (hhText == null)
                    return;

                _session?.LogString($"HH #{hand.GameNumber}", hhText);
                _liveHandsSaver?.SaveLiveHh(hhText, hand.DatePlayed, hand.TableName, hand.Room.ToString());
                _liveAutoImportService?.ImportLiveHand(hhText, hand);
            }
        }
    }
}
