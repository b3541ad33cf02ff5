/*
 * Builds TableTitleData from fixed keywords in a title, marking limit, tournament and Omaha games
 * and reading a tournament buy-in.
 */
using System.Collections.Generic;
using ClientServerCommon;
using Common;

namespace ZenreVex.Hud
{
    public class TableTitleDataHelperPAC : ITableTitleDataHelper
    {
        private static List<string> newGameTableNames = new List<string>() {
            "Carmen", "Apatzingan", "Frisco", "Porto", "Leganes", "Balakovo", "Le Mans"
        };

        public TableTitleData GetData(string tableTitle)
        {
            TableTitleData data;

            // Cash tables get no stakes here, and no pot-limit or no-limit flag is set, so a title
            // without "FLH" is only marked as not limit.
            data =
            new TableTitleData()
            {
                TableTitle = tableTitle,

                // LIMIT | NL
                IsLimit = tableTitle.Contains("FLH"),

                // CASH | TOURNEY
                IsTourney = tableTitle.Contains("SNG") || tableTitle.StartsWith("Tour") || tableTitle.Contains("Sit & Go"),

                // OMAHA | HOLDEM
                IsOmaha = tableTitle.Contains("PLO"),
                IsHoldem = !tableTitle.Contains("PLO")
            };

            // BUYIN, in cents: "$5" gives 500 and "50¢" gives 50.
            if (data.IsTourney)
                data.BuyinInCents = tableTitle.ParseDouble(0, null) * (tableTitle.Contains("¢") ? 1 : 100);
            
            return data;
        }
    }
}
