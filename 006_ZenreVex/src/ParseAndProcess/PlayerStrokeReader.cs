using ZenreVex.ParseAndProcess.Parsers;

namespace ZenreVex.ParseAndProcess
{
	/// <summary>
	/// A hand-history line that begins with a player's nickname: the player, and a reader placed
	/// just after the nickname.
	/// </summary>
	public class PlayerStrokeReader
	{
		public readonly PlayerParsedData Player;
		public readonly StringReader Reader;

		public PlayerStrokeReader(PlayerParsedData player, StringReader reader)
		{
			Player = player;
			Reader = reader;
		}
	}
}
