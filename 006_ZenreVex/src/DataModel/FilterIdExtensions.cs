using Common;
using ZenreVex.Model;

namespace ZenreVex.DataModel
{
    public static class FilterIdExtensions
    {
        /// <summary>
        /// The short id of the filter, through the workflow's FilterIdRepository.
        /// </summary>
        public static ushort GetFilterShortId(this int filterId)
        {
            return Workflow.Get<FilterIdRepository>().GetShort(filterId);
        }
    }
}
