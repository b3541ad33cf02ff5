/*
 * Groups a parsed message with any early actions buffered for the same game, together with its
 * overall and per-table indexes, the source software and the room derived from it. The first
 * message sets the sequence's kind, game number and table handle, while the indexes are only
 * stored here and default to 0.
 */
using System.Collections.Generic;
using ZenreVex.Poker;
using System;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ZenreVex.Hud
{
	public class DynamicMessagesSequence
	{
		public List<IDynamicMessageData> Messages;
		public int IndexOnTable;
		public int IndexOverall;
		public long GameNumber;
		public IntPtr TableHwnd;
		public SideSoftware SideSoftware;
		public Rooms Room;

		/// <summary>
		/// Type, FirstMessage and StartHandMessage all read the first message, which the
		/// constructor always sets; StartHandMessage is null when that message is not a StartHand.
		/// </summary>
		public DynamicMessageTypes Type
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return Messages.First().Type; }
		}

		public bool IsStarupMessage
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return Type == DynamicMessageTypes.StartHand; }
		}

		public IDynamicMessageData FirstMessage
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return Messages.First(); }
		}

		public StartHandMessageData StartHandMessage
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return Messages.First() as StartHandMessageData; }
		}

		public string IndexString
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return string.Format("#{0} (#{1})", IndexOverall, IndexOnTable); }
		}

		/// <summary>
		/// True when early actions were appended after the first message.
		/// </summary>
		public bool ContainsEarlyActions
		{
			get { return Messages.Count > 1; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public DynamicMessagesSequence(IDynamicMessageData msg, List<IDynamicMessageData> earlyActions, SideSoftware sideSoftware, int indexOverall = 0, int indexOnTable = 0)
		{
			Messages = new List<IDynamicMessageData>();
			Messages.Add(msg);
			if (earlyActions?.Count > 0)
			{
				Messages.AddRange(earlyActions);
			}

			GameNumber = msg.GameNumber;
			TableHwnd = msg.TableHwnd;
			this.SideSoftware = sideSoftware;
			this.Room = sideSoftware.ToRoom();
			IndexOnTable = indexOnTable;
			IndexOverall = indexOverall;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			// Appends the total message count only when there is more than one message, giving
			// text ending in " + 3; #5 (#2)".
			return $"{Messages.FirstOrDefault()}{(Messages.Count > 1 ? $" + {Messages.Count}" : null)}; #{this.IndexOverall} (#{this.IndexOnTable})";
		}
    }
}
