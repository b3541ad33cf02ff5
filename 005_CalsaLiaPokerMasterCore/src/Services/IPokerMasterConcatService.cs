using CalsaLia.PokerMasterCore.Packets;
using JalriVo;

namespace CalsaLia.PokerMasterCore.Services
{
    /// <summary>
    /// Joins the captured fragments of a connection into whole packets.
    /// </summary>
    public interface IPokerMasterConcatService
    {
        /// <summary>
        /// The packet the fragment completes, or null while it is incomplete or unreadable.
        /// </summary>
        SCPacket TryParse(PacketReceivedEventArgs e);
    }
}
