/*
 * A serializable hands-counter cell tied to a filter by id, with alignment and font options that
 * may come from a template or a custom value. FontOptions reads the templatable value and, on set,
 * creates the wrapper if needed.
 */
using ZenreVex.Common;
using ZenreVex.Model.Interfaces;
using System.Windows;

namespace ZenreVex.Model
{
	[ProtoBuf.ProtoContract()]
	public class HandsCounterCellContent : ProtoObject, IFilterContainer, IHasFontOptions, IHasTemplatableFontOptions, IAlignable, IShouldBeShownAfterFold
	{
		[ProtoBuf.ProtoMember(1)]
		public int FilterId { get; set; }
		[ProtoBuf.ProtoMember(2)]
		public Templatable<ZenreVex.Common.FontOptions> TemplatableFontOptions { get; set; }
		/// <summary>
		/// IsRequired makes both alignments serialize even at their default enum value.
		/// </summary>
		[ProtoBuf.ProtoMember(3, IsRequired = true)]
		public System.Windows.HorizontalAlignment HorizontalAlignment { get; set; }
		[ProtoBuf.ProtoMember(4, IsRequired = true)]
		public System.Windows.VerticalAlignment VerticalAlignment { get; set; }

		/// <summary>
		/// Shows "HC:" plus the filter name, or "not found" when the id resolves to no filter.
		/// </summary>
		public override string ToString()
		{
			var filter = FilterId.GetEntity<Filter>();
			return "HC:" + (filter?.Name ?? "not found");
		}

		public FontOptions FontOptions
		{
			get { return TemplatableFontOptions?.Value; }
			set 
			{
				var templatable = TemplatableFontOptions;
				// Creating the wrapper lazily lets a fresh cell accept fonts; setting always
				// stores a custom value.
				if (templatable == null)
					templatable = TemplatableFontOptions = new Templatable<FontOptions>();
				templatable.SetCustomValue(value);
			}
		}
	}
}
