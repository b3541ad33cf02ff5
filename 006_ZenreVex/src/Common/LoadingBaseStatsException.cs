using System;

namespace ZenreVex.Common
{
    /// <summary>
    /// Base stats could not be loaded; Hand.Process lets it through unwrapped.
    /// </summary>
    public class LoadingBaseStatsException : Exception
    {
    }
}
