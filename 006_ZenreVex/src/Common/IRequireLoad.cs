using System.Threading.Tasks;

namespace ZenreVex.Common
{
    /// <summary>
    /// A view model whose data is loaded after its view is shown (see LoadingControl).
    /// </summary>
    public interface IRequireLoad
    {
        Task LoadAsync();
    }
}
