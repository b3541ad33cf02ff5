/*
 * Holds the raw bytes of one poker client packet.
 */
namespace JalriVo
{
public class PokerClientPacket
{
    public byte[] Bytes;
}
}
