/*
 * Holds border settings that serialize through both protobuf and .NET serialization, and turns the
 * border type into a WPF Thickness where each selected side takes EdgeValue. IsDefault recognizes
 * the empty setting: near-zero edge, blank brush and the Outer type.
 */
using System;
using System.Windows;

using Common;
using ProtoBuf;

namespace ZenreVex.Common
{
	[Serializable]
	[ProtoContract]
	public class BorderOptions : IHasIsDefault
	{
		[ProtoMember(1, IsRequired = true)]
		public Double EdgeValue;

		[ProtoMember(2)]
		public string Brush;

		[ProtoMember(3)]
        public BorderTypes BorderType;

		public Thickness BorderThickness
		{
			get
			{
				BorderTypes borderType = BorderType;
				switch (borderType)
				{
					case BorderTypes.Outer:
					case BorderTypes.All:
						return ThicknessHelper.Create(true, true, true, true).Multiply(EdgeValue);
					// Only the fourth flag is set here, so only the bottom side is drawn.
					case BorderTypes.BottomOnly:
						return ThicknessHelper.Create(false, false, false, true).Multiply(EdgeValue);
					case BorderTypes.Inner:
					case BorderTypes.NoBoder:
						return default(Thickness);

					case BorderTypes.LeftOnly:
						return ThicknessHelper.Create(true, false, false, false).Multiply(EdgeValue);
					case BorderTypes.RightOnly:
						return ThicknessHelper.Create(false, false, true, false).Multiply(EdgeValue);
					case BorderTypes.TopOnly:
						return ThicknessHelper.Create(false, true, false, false).Multiply(EdgeValue);
				}
				// Reached only for a value outside the listed cases, such as an integer cast to
				// the enum.
				throw new ArgumentOutOfRangeException(nameof(BorderType));
			}
		}

		public bool IsDefault()
		{
			// The 1e-05 tolerance lets an edge of 0.000001 still count as zero.
			return EdgeValue.IsAlmostZero(1e-05) && string.IsNullOrWhiteSpace(Brush) && BorderType == BorderTypes.Outer;
		}
	}
}
