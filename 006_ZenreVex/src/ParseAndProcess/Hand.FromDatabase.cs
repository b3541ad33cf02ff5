using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using ZenreVex.Database;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    public partial class Hand
    {
        /// <summary>
        /// A hand stored in the handhistory table: its text is parsed for the known room and the
        /// hand keeps its id in the database. Null when the text can't be parsed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Hand FromDatabaseHh(int idInDatabase, Rooms room, string hh, List<string> strokes = null, IRegHelper iRegHelper = null)
        {
            Hand hand = FromHandHistory(new StringBuilder(hh), strokes, iRegHelper, room);
            if (hand != null)
                hand.IdInDatabase = idInDatabase;
            return hand;
        }
    }
}
