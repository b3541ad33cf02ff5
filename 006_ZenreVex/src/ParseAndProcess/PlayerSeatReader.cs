/*
 * Parses one seat entry in order (seat number, nickname, then an optional stack size), skipping a
 * fixed count before each value.
 */
using ZenreVex.ParseAndProcess.Parsers;

namespace ZenreVex.ParseAndProcess
{
    public class PlayerSeatReader : IPlayerSeatReader
    {
        public PlayerParsedData ReadPlayerOnSeat(StringReader reader, bool readStacksize)
        {
            // The nickname runs up to the line's last '(', so a '(' inside the name stays in it;
            // trailing spaces are trimmed.
            PlayerParsedData data = new PlayerParsedData
            {
                SeatNmb = reader.Skip(5).ReadInt().Value,
                Nickname = reader.Skip(2).ReadUntil(reader.Stroke.LastIndexOf('(')).TrimEnd()
            };

            if (readStacksize)
                data.Stacksize = reader.Skip(1).ReadDouble();

            return data;
        }
    }
}
