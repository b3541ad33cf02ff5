using System.Threading.Tasks;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A list of sessions (cash or tournament) the sessions window shows; it is loaded when first
    /// selected.
    /// </summary>
    public interface ISessionsViewModel
    {
        bool IsLoaded { get; }

        Task Load();
    }
}
