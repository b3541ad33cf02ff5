using ZenreVex.Common;

namespace ZenreVex.Model.Interfaces
{
    /// <summary>
    /// Content drawn with a font of its own.
    /// </summary>
    public interface IHasFontOptions
    {
        FontOptions FontOptions { get; set; }
    }
}
