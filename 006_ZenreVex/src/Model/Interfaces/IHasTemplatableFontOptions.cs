using ZenreVex.Common;

namespace ZenreVex.Model.Interfaces
{
    /// <summary>
    /// Content whose font is either its own value or a shared font template.
    /// </summary>
    public interface IHasTemplatableFontOptions
    {
        Templatable<FontOptions> TemplatableFontOptions { get; set; }
    }
}
