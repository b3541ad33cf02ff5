/*
 * Holds a cell's protobuf-serialized style: templatable font options and background, plus
 * alignments that default to vertically centered and horizontally stretched.
 */
using ZenreVex.Common;
using ZenreVex.Model;
using ProtoBuf;
using System.Windows;

namespace ZenreVex.PopupHudEditor
{
    [ProtoContract]
	public class CellStyle
	{
		[ProtoMember(1)]
		public Templatable<FontOptions> FontOptions;
		[ProtoMember(2)]
		public VerticalAlignment VerticalAlignment = System.Windows.VerticalAlignment.Center;
		[ProtoMember(3)]
		public HorizontalAlignment HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
		[ProtoMember(4)]
		public Templatable<CellBackground> Background = CellBackground.Empty;
	}
}
