using Common;

namespace ZenreVex.Common
{
    public partial class MultiEntityDialogService : IMultiEntityDialogService
    {
    }
}
