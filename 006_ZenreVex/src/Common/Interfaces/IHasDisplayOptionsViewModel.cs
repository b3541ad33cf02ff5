using ZenreVex.PopupHudEditor;

namespace ZenreVex.Common
{
    /// <summary>
    /// An editor item whose display options can be edited.
    /// </summary>
    public interface IHasDisplayOptionsViewModel
    {
        DisplayOptionsViewModel DisplayOptions { get; }
    }
}
