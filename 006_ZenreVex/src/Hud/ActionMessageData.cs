/*
 * Carries one player action at a table: nickname, action type and bet amount. It also has the
 * IDynamicMessageData header: message type, game number, table window handle and the raw message
 * text. The header properties only store and return their backing fields, with no checks.
 */
using System.Runtime.CompilerServices;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
	public class ActionMessageData : IDynamicMessageData
	{
		private DynamicMessageTypes _type;
		private long _gameNumber;
		private nint _tableHwnd;
		private string _originalMessage;
		public string Nickname;
		public ActionTypes ActionType;
		public double BetAmount;
		public DynamicMessageTypes Type
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _type;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_type = value;
			}
		}

		public long GameNumber
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _gameNumber;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_gameNumber = value;
			}
		}

		public nint TableHwnd
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _tableHwnd;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_tableHwnd = value;
			}
		}

		public string OriginalMessage
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _originalMessage;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_originalMessage = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			// The game number and window handle are separated by semicolons, and the nickname,
			// action and amount by spaces. Type and OriginalMessage are left out of the text.
			return $"{GameNumber};{TableHwnd};{Nickname} {ActionType} {BetAmount}";
		}
	}
}
