using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Common;

namespace ZenreVex.Hud
{
	/// <summary>
	/// Start of a hand with stakes, table size and seated players; Caption tools also supply the
	/// hero name.
	/// </summary>
	public class StartHandMessageData : IDynamicMessageData
	{
		/// <summary>
		/// Gets or sets the type.
		/// </summary>
		/// <value>The type.</value>
		public DynamicMessageTypes Type { get; set; }

		/// <summary>
		/// Gets or sets the gamenumber.
		/// </summary>
		/// <value>The gamenumber.</value>
		public long GameNumber { get; set; }

		/// <summary>
		/// Gets or sets the TableHWND.
		/// </summary>
		/// <value>The TableHWND.</value>
		public IntPtr TableHwnd { get; set; }

		public string OriginalMessage { get; set; }

		#region Fields

		public double SBAmount, BBAmount, Ante;
		public int TableSize;
		public string Heroname;
		public List<PlayerMessageData> Players = new List<PlayerMessageData>();

		#endregion Fields

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			// Stakes print big blind before small blind, and the ante only when it is positive.
			return string.Format("StartHand, {0}, {1}, {2}/{3}{4}, {5}max, {6}\n{7}", this.GameNumber, this.TableHwnd, this.BBAmount, this.SBAmount,
				this.Ante > 0 ? " ante " + this.Ante : null, this.TableSize, this.Heroname, this.Players.AggregateToStr(x => x.ToString(), "\n"));
		}
	}
}
