/*
 * Builds and runs a single PostgreSQL UPDATE that copies base statistics for a batch of players
 * from an inline VALUES table, matching rows by room and nickname. Add passes each player to the
 * base class and also records it in a set. Execute runs the base execution only when that set is
 * non-empty and then empties it, and GetQuery turns the set into the statement text.
 */
namespace ZenreVex.Database
{
    using System.Collections.Generic;
    using System.Text;
    using global::Common;
    using Import;
    using Poker;

    /// <summary>
    ///     Создает запрос на обновление существующих игроков
    ///     С использованием VALUES.
    /// </summary>
    public class UpdatePlayersCash : InsertPlayersCash
    {
        /// <summary>
        /// A set, so a player added twice appears once in the VALUES list.
        /// </summary>
        private HashSet<DataModel.Player> inDatabasePlayers = new HashSet<DataModel.Player>();

        public override void Add(DataModel.Player player)
        {
            base.Add(player);

            if (inDatabasePlayers.Contains(player))
            {
                return;
            }

            inDatabasePlayers.Add(player);
        }

        public override void GetBulkStr(DataModel.Player player)
        {
        }

        public override void Execute()
        {
            // With no players the query would have an empty VALUES list, so nothing is run.
            if (inDatabasePlayers.Count <= 0)
            {
                return;
            }

            base.Execute();
            // Cleared only after base.Execute returns, so if it throws the batch is kept.
            inDatabasePlayers.Clear();
        }

        /// <summary>
        ///     UPDATE все игроков КОТОРЫЕ есть в базе.
        /// </summary>
        /// <returns>Строка с запросом.</returns>
        public override string GetQuery()
        {
            StringBuilder builder = new StringBuilder();

            builder.Append(
                @"
UPDATE players SET
vpip_cases =insvalues.vpip_cases,
pfr_cases = insvalues.pfr_cases,
vpip_opps = insvalues.vpip_opps,
limp_cases = insvalues.limp_cases,
limp_opps = insvalues.limp_opps,
hands = insvalues.hands
FROM( VALUES
");
            // Separates rows: two players give "\n(...)" followed by ",\n(...)".
            bool isFirstAdded = false;

            foreach (var player in inDatabasePlayers)
            {
                if (isFirstAdded)
                {
                    builder.Append(",\n(");
                }
                else
                {
                    builder.Append("\n(");
                    isFirstAdded = true;
                }

                // Values must follow the insvalues column order, e.g. (2,'nick',10,5,40,3,20,100);
                // only the nickname is quoted and passed through ReplacePgChars.
                builder.Append((int) player.Room);
                builder.Append(",'");
                builder.Append(player.Nickname.ReplacePgChars());
                builder.Append("',");
                builder.Append(player.BaseStats.VpipCases);
                builder.Append(",");
                builder.Append(player.BaseStats.PfrCases);
                builder.Append(",");
                builder.Append(player.BaseStats.VpipOpps);
                builder.Append(",");
                builder.Append(player.BaseStats.LimpCases);
                builder.Append(",");
                builder.Append(player.BaseStats.LimpOpps);
                builder.Append(",");
                builder.Append(player.BaseStats.Hands);
                builder.Append(")");
            }

            // The join updates existing rows only; players with no matching room and nickname are
            // left untouched.
            builder.Append(
                @") as insvalues (room_id, nickname, vpip_cases, pfr_cases, vpip_opps,limp_cases, limp_opps, hands)
WHERE 
players.room_id = insvalues.room_id AND players.nickname = insvalues.nickname");

            return builder.ToString();
        }
    }
}
