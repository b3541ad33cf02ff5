using Common;
using ZenreVex.Poker;
using ProtoBuf;
using System;

namespace ZenreVex.Config
{
	[Serializable]
	[ProtoContract]
	[ConfigAttribute]
	[ViewModel(typeof(ConfigHandViewViewModel))]
	public class ConfigHandView : SingleFileObject<ConfigHandView>
	{
		private static ConfigHandView configHandView;

		public static ConfigHandView I => configHandView ?? (configHandView = new ConfigHandView().Load());

		/// <summary>
		/// ProtoMember numbers identify fields in the saved data, so changing or reusing a number
		/// breaks reading files written earlier.
		/// </summary>
		[ProtoMember(1)]
		public string BackgroundColor;

		[ProtoMember(2)]
		public string SeparatorColor { get; set; }

		[ProtoMember(3)]
		public string UtgColor;

		[ProtoMember(4)]
		public string Utg1Color;

		[ProtoMember(5)]
		public string Utg2Color;

		[ProtoMember(6)]
		public string MpColor;

		[ProtoMember(7)]
		public string Mp1Color;

		[ProtoMember(8)]
		public string Mp2Color;

		[ProtoMember(9)]
		public string COColor;

		[ProtoMember(10)]
		public string BtnColor;

		[ProtoMember(11)]
		public string SBColor;

		[ProtoMember(12)]
		public string BBColor;

		[ProtoMember(13)]
		public string HeartsColor;

		[ProtoMember(14)]
		public string DiamondsColor;

		[ProtoMember(15)]
		public string SpadesColor;

		[ProtoMember(16)]
		public string ClubsColor;

		[ProtoMember(17)]
		public string PotColor;

		[ProtoMember(18)]
		public string InfoColor;

		[ProtoMember(19)]
		public string GroupColor;

		[ProtoMember(20)]
		public string ActionSeparator { get; set; }

		[ProtoMember(21)]
		public bool AmountInDollars;

		/// <summary>
		/// IsRequired makes protobuf-net write the value even when it is false, which it otherwise
		/// leaves out as a default.
		/// </summary>
		[ProtoMember(22, IsRequired = true)]
		public bool AmountInBB;

		[ProtoMember(23)]
		public bool ToNotShowAmount;

		[ProtoMember(24)]
		public bool IsSpaceInAction;

		[ProtoMember(25)]
		public double ActionFontSize;

		[ProtoMember(26)]
		public double PotFontSize;

		[ProtoMember(27)]
		public double GroupFontSize;

		[ProtoMember(28)]
		public double InfoFontSize;

		[ProtoMember(29, IsRequired = true)]
		public bool IsAllActionInOneRow;

		[ProtoMember(30)]
		public bool IsOneActionRoundInOneRow;

		[ProtoMember(31)]
		public bool IsEveryActionInOneRow;

		[ProtoMember(32)]
		public bool IsPotUnderBoardCards;

		[ProtoMember(33)]
		public bool IsPotInScopes;

		[ProtoMember(34)]
		public bool IsGroupAboveBoardCards;

		[ProtoMember(35, IsRequired = true)]
		public bool IsHerosActionBold;

		[ProtoMember(36)]
		public double HerosActionFontSize;

		[ProtoMember(37)]
		public bool IsPotAboveBoardCards;

		[ProtoMember(38)]
		public bool IsGroupUnderBoardCards;

		[ProtoMember(39)]
		public string CardsAbbreviationForeground;

		[ProtoMember(40)]
		public bool ShowBlindsLevelBeforeCards;

		[ProtoMember(41, IsRequired = true)]
		public bool ShowAnte;

		[ProtoMember(42, IsRequired = true)]
		public bool AutoReplay;

		[ProtoMember(43)]
		public double CardsWidth;

		[ProtoMember(44)]
		public bool ShowEffStacksize;

		[ProtoMember(45)]
		public double StacksizeFontSize;

		[ProtoMember(46)]
		public string StraddleColor;

		/// <summary>
		/// True only when the group is placed neither above nor under the board cards, so the two
		/// flags also encode this third layout.
		/// </summary>
		public bool IsGroupToTheLeftOfCards => !IsGroupAboveBoardCards && !IsGroupUnderBoardCards;

		/// <summary>
		/// These margin and width fields carry no ProtoMember, so they are not part of the protobuf
		/// contract and are not stored with the other settings.
		/// </summary>
		public double CardLeftMargin;
		public double ActionLeftMargin;
		public double PreflopActionMinWidth;
		public double PotLeftMargin;

		/// <summary>
		/// Maps a seat position to its action text colour; a position without a branch here throws
		/// instead of returning null.
		/// </summary>
		public string GetActionForeground(Positions position)
		{
			switch (position)
			{
				case Positions.UTG:
					return UtgColor;

				// Straddle has its own colour field, separate from UTG.
				case Positions.Straddle:
					return StraddleColor;
			}

			if (position == Positions.UTG1)
			{
				return Utg1Color;
			}

			if (position == Positions.UTG2)
			{
				return Utg2Color;
			}

			if (position == Positions.MP)
			{
				return MpColor;
			}

			if (position == Positions.MP1)
			{
				return Mp1Color;
			}

			if (position == Positions.MP2)
			{
				return Mp2Color;
			}

			if (position == Positions.CO)
			{
				return COColor;
			}

			if (position == Positions.BTN)
			{
				return BtnColor;
			}

			if (position == Positions.SB)
			{
				return SBColor;
			}

			if (position == Positions.BB)
			{
				return BBColor;
			}

			// Reached for any Positions value not matched above, including values added to the
			// enum later.
			throw new ArgumentOutOfRangeException(nameof(position));
		}

		/// <summary>
		/// Maps a suit to the card background colour; any other Suits value throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public string GetCardBackground(Suits suit)
		{
			if (suit == Suits.Hearts)
			{
				return HeartsColor;
			}

			if (suit == Suits.Diamonds)
			{
				return DiamondsColor;
			}

			if (suit == Suits.Spades)
			{
				return SpadesColor;
			}

			if (suit == Suits.Clubs)
			{
				return ClubsColor;
			}
			
			throw new ArgumentOutOfRangeException(nameof(suit));
		}
	}
}
