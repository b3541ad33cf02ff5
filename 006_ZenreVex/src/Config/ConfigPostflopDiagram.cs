using Common;
using ProtoBuf;
using System;
using System.Collections.Generic;
using ZenreVex.Poker;

namespace ZenreVex.Config
{
	/// <summary>
	/// The filter groups the postflop diagram shows on each street when a filter names none of
	/// its own, for Hold'em and for Omaha.
	/// </summary>
	[Serializable]
	[ProtoContract]
	[Config]
	[ViewModel(typeof(Postflop_Diagram.ConfigPostflopDiagramViewModel))]
	public class ConfigPostflopDiagram : SingleFileObject<ConfigPostflopDiagram>
	{
		private static ConfigPostflopDiagram configPostflopDiagram;

		public static ConfigPostflopDiagram I => configPostflopDiagram ?? (configPostflopDiagram = new ConfigPostflopDiagram().Load());

		[ProtoMember(1)]
		public List<int> FlopGroupsHoldem = new List<int>();

		[ProtoMember(2)]
		public List<int> TurnGroupsHoldem = new List<int>();

		[ProtoMember(3)]
		public List<int> RiverGroupsHoldem = new List<int>();

		[ProtoMember(4)]
		public List<int> FlopGroupsOmaha = new List<int>();

		[ProtoMember(5)]
		public List<int> TurnGroupsOmaha = new List<int>();

		[ProtoMember(6)]
		public List<int> RiverGroupsOmaha = new List<int>();

		/// <summary>
		/// Minimum height of each table row a postflop diagram cell spans, in the HUD and in
		/// popups (PostflopDiagramViewLogical.MinHeightPerCell by default).
		/// </summary>
		[ProtoMember(7)]
		public double MinHeightPerCellInHud = 15.0;

		[ProtoMember(8)]
		public double MinHeightPerCellInPopup = 15.0;

		/// <summary>
		/// Whether diagrams draw the share of hands in weak groups (cells with options of their
		/// own use theirs), and its font size.
		/// </summary>
		[ProtoMember(9)]
		public bool ShowWeakHandsPercent;

		[ProtoMember(10)]
		public double WeakHandsPercentFontSize = 11.0;

		/// <summary>
		/// Text colour of the diagrams shown as text when restrictions apply.
		/// </summary>
		public static System.Windows.Media.Brush RestrictedDiagramTextForegound = "White".ToBrush();

		/// <summary>
		/// The groups of a postflop street (callers pass no preflop).
		/// </summary>
		public List<int> GetPostflopGroupsHoldem(Streets street)
		{
			return street == Streets.River ? RiverGroupsHoldem : street == Streets.Turn ? TurnGroupsHoldem : FlopGroupsHoldem;
		}

		public List<int> GetPostflopGroupsOmaha(Streets street)
		{
			return street == Streets.River ? RiverGroupsOmaha : street == Streets.Turn ? TurnGroupsOmaha : FlopGroupsOmaha;
		}
	}
}
