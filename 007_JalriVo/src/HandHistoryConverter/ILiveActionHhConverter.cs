using System.Text;
using JalriVo.LiveActions;

namespace JalriVo.HandHistoryConverter
{
    /// <summary>
    /// Writes the live actions of one hand as hand history text.
    /// </summary>
    public interface ILiveActionHhConverter
    {
        StringBuilder Convert(LiveHandActions liveHandActions);
    }
}
