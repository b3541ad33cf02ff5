/*
 * A list of per-player showdown entries, null until it is set.
 */
using System.Collections.Generic;

namespace ZenreVex.Live
{
    public class ShowdownLive
    {
        public List<PlayerShowdownLive> PlayerShowdowns;
    }
}
