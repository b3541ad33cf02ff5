namespace ZenreVex.Common
{
    /// <summary>
    /// Cell content whose font options can be set directly or taken from a template.
    /// </summary>
    public interface IHasTemplatableFontOptionsViewModel
    {
        TemplatableViewModel<FontOptions, FontOptionsViewModel> FontOptions { get; }
    }
}
