using System.Windows;

namespace ZenreVex.Common
{
    /// <summary>
    /// Cell content whose horizontal and vertical alignment can be set.
    /// </summary>
    public interface IHasAlignment
    {
        HorizontalAlignment HorizontalAlignment { get; set; }

        VerticalAlignment VerticalAlignment { get; set; }
    }
}
