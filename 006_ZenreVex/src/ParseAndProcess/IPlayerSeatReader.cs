using ZenreVex.ParseAndProcess.Parsers;

namespace ZenreVex.ParseAndProcess
{
	/// <summary>
	/// Reads a seat line of a hand history into the player seated there.
	/// </summary>
	public interface IPlayerSeatReader
	{
		PlayerParsedData ReadPlayerOnSeat(StringReader reader, bool readStacksize);
	}
}
