using CalsaLia.PokerMasterCore;

namespace ZenreVex.PokerMaster
{
    /// <summary>
    /// STAND-IN for the decryption of the game's packet bodies. Nothing in this source tree tells
    /// which cipher the game client uses for the body of an SCPacket, so no cipher is written here:
    /// every body is answered with null, which IPokerMasterBodyDecryptor defines as "the key does
    /// not fit". Packets whose bodies must be opened are therefore never read as table states.
    /// </summary>
    public class PokerMasterBodyDecryptor : IPokerMasterBodyDecryptor
    {
        public byte[] Decrypt(byte[] body, byte[] key)
        {
            return null;
        }
    }
}
