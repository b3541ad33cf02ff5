/*
 * Carries the board cards newly dealt on one street, along with the same IDynamicMessageData
 * header as the action message: type, game number, table handle and raw text. The header
 * properties pass straight through to their backing fields.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
	public class DealMessageData : IDynamicMessageData
	{
		private DynamicMessageTypes _type;
		private long _gameNumber;
		private nint _tableHwnd;
		private string _originalMessage;
		public Streets Street;
		/// <summary>
		/// Starts as an empty list, so cards can be added without creating it first. The field is
		/// public, though, and can be set to null.
		/// </summary>
		public List<Card> NewBoardCards = new List<Card>();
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
			// The null-conditional call makes a null card list show as nothing after the colon
			// instead of throwing.
			return $"Deal, {GameNumber}, {TableHwnd}, {Street}:{NewBoardCards?.AggregateToStr((Card x) => x.ToString())}";
		}
	}
}
