/*
 * Checks the SQL that UpdatePlayersCash builds from the players added to it: one values row per
 * distinct player, with quotes escaped. It also checks that Execute with nothing added never
 * reaches the database.
 */
using Xunit;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace CalsaLia.Tests.ZenreVex.Database
{
    public class UpdatePlayersCashTests
    {
        private static Player NewPlayer(string nickname, int hands)
        {
            return new Player { Room = (Rooms)1, Nickname = nickname, BaseStats = new BaseStats { VpipCases = 3, PfrCases = 2, VpipOpps = 10, LimpCases = 1, LimpOpps = 4, Hands = hands } };
        }

        [Fact]
        public void Query_lists_each_added_player_once_with_quotes_doubled()
        {
            var cash = new UpdatePlayersCash();
            Player player = NewPlayer("o'neil", 25);
            cash.Add(player);
            cash.Add(player);
            cash.Add(NewPlayer("bob", 7));

            string query = cash.GetQuery();

            // Columns run room, nickname, VPIP cases, PFR cases, VPIP opportunities, limp cases,
            // limp opportunities, hands; the player added twice yields one row, and its quote is
            // doubled as SQL requires.
            Assert.Contains("\n(1,'o''neil',3,2,10,1,4,25),\n(1,'bob',3,2,10,1,4,7)) as insvalues", query);
        }

        [Fact]
        public void Execute_with_no_players_runs_no_query()
        {
            // No database is reachable here: a query would throw.
            new UpdatePlayersCash().Execute();
        }
    }
}
