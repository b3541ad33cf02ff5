/*
 * Turns table window titles into TableTitleData. On its first call, RemoteTitleHelperPSOnce sends
 * the title to a remote service through the encrypted message sender and retries until connected.
 * The reply names a type in the ZenreVex.Hud namespace, which it creates by reflection and then
 * uses for every later title, caching results per title. TTPrs is one such parser; it reads game
 * kind, stakes and buy-in from keywords in the title. The observer only logs connection loss and
 * reconnection during that request.
 */
using System;
using System.Collections.Generic;
using Common;


using ClientServerCommon;
using Gurock.SmartInspect;
using ZenreVex.Common;

namespace ZenreVex.Hud
{
    public class RemoteTitleHelperPSOnce : ITableTitleDataHelper
    {
        private readonly object _locker = new object();
        private ITableTitleDataHelper helper;
        /// <summary>
        /// Only non-null results are stored, and all access to it happens under _locker.
        /// </summary>
        private readonly Dictionary<string, TableTitleData> remoteParsedTableTitles = new Dictionary<string, TableTitleData>();

        public TableTitleData GetData(string tableTitle)
        {
            lock (_locker)
            {
                if (helper == null)
                {
                    var resultData = Workflow.Get<IEncryptedMessageSender>().RequestUntilConnected(
                        new TableTitleDataRequest
                        {
                            RoomId = 10,
                            TableTitle = tableTitle
                        }, new RemoteTableTitleDataConnectionLostObserver(tableTitle));
                    // An out-of-limits reply is returned as it is and helper stays null, so the
                    // next call sends the request again.
                    if (resultData.IsOutOfLicenseLimits)
                        return resultData;

                    // Type.GetType with a name that is not assembly-qualified looks in the calling
                    // assembly and mscorlib.
                    helper =
                        (ITableTitleDataHelper)
                            Activator.CreateInstance(Type.GetType(string.Format("ZenreVex.Hud.{0}", resultData.TypeName)));
                }
                TableTitleData res;
                if (remoteParsedTableTitles.TryGetValue(tableTitle, out res))
                    return res;
                if (helper == null)
                    throw new InvalidOperationException("undefined ttp");
                var data = helper.GetData(tableTitle);
                if (data != null)
                    remoteParsedTableTitles.Add(tableTitle, data);
                return data;
            }
        }
    }
    public class TTPrs : ITableTitleDataHelper
    {
        public TableTitleData GetData(string tableTitle)
        {
            TableTitleData data;
            data = new TableTitleData();
            data.TableTitle = tableTitle;
            // The name is the text before the first '-' minus one more character, the space before
            // it: "Alpha II - NL" gives "Alpha II".
            data.TableName = tableTitle.Substring(0, tableTitle.IndexOf("-", StringComparison.Ordinal) - 1);
            data.IsCap = tableTitle.Contains("CAP");
            data.IsTourney = tableTitle.Contains("Tournament");
            data.IsZoom = tableTitle.Contains(" Zoom ");
            // Limit needs "Limit" or "FL" and none of the no-limit or pot-limit markers, so "Pot
            // Limit Omaha" is not limit.
            data.IsLimit = (tableTitle.Contains("Limit") || tableTitle.Contains("FL")) && (!tableTitle.Contains("No Limit") && !tableTitle.Contains("Pot Limit") && !tableTitle.Contains("NL") && !tableTitle.Contains("PL"));
            data.IsOmaha = tableTitle.Contains("Omaha");
            data.IsHoldem = !tableTitle.Contains("Omaha");
            data.IsPotLimit = tableTitle.Contains("Pot Limit");

            if (data.IsTourney)
                data.BuyinInCents = ParseBuyIn(tableTitle);
            else
                data.BBAmount = ParseBb(tableTitle, data.IsLimit);

            return data;
        }

        public int? ParseBuyIn(string tableTitle)
        {
            // Free, FPP and points events count as a buy-in of 0.
            if (tableTitle.Contains("FPP") || tableTitle.Contains(" Points ") || tableTitle.Contains("Free "))
                return 0;

            string tableTitleLower = tableTitle.ToLower();
            if (tableTitle.Contains("The Big $22"))
                return 2200;
            bool sat = tableTitle.Contains(" Sat:");
            if (!sat && (tableTitleLower.Contains("sunday million") || tableTitleLower.Contains("sunday storm") || tableTitleLower.Contains("the big")))
                return 0;

            // Satellites are parsed at "Sat", other titles at "$". The amount is scaled to cents
            // and truncated: 1.5 gives 150, and anything over 5000 gives 0.
            if (tableTitle.Contains(sat ? "Sat:" : "$"))
            {
                double buyIn = tableTitle.ParseDouble(sat ? "Sat" : "$");
                if (buyIn > 5000)
                    return 0;

                return (int) (buyIn*100);
            }

            // A title with neither marker gives null rather than 0.
            return null;
        }

        public int ParseBb(string tableTitle, bool isLimit)
        {
            // The amount parsed at "/" is scaled to cents and halved for limit games: 4.00 gives
            // 400, then 200.
            int bb = (int) (tableTitle.ParseDouble("/")*100);

            if (isLimit)
            {
                bb /= 2;
            }
            
            return bb;
        }
    }

    public class RemoteTableTitleDataConnectionLostObserver : IConnectionObserver
    {
        private readonly string tableTitle;

        public RemoteTableTitleDataConnectionLostObserver(string tableTitle)
        {
            this.tableTitle = tableTitle;
        }

        public void OnConnectionLost()
        {
            LogSessions.Hud.LogMessage("Connection lost while  remote parsing of tableTitleData = " + tableTitle);
        }

        public void OnReconnected()
        {
            LogSessions.Hud.LogMessage("Reconnected while  remote parsing of tableTitleData = " + tableTitle);
        }
    }
}
