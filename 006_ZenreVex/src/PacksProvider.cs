using System.Collections.Generic;

namespace ZenreVex
{
    /// <summary>
    /// The key and IV that locked pack entities are encrypted with (and the pair used before
    /// them), and the ids of the packs this client has in use, sent with every server request.
    /// </summary>
    public class PacksProvider
    {
        public static readonly byte[] Key = new byte[32]; // key placeholder
        public static readonly byte[] IV = new byte[16]; // init vector placeholder

        public static readonly byte[] KeyObsolete = new byte[32]; // key placeholder
        public static readonly byte[] IVObsolete = new byte[16]; // init vector placeholder

        public static List<string> UsedPacksIds = new List<string>();
    }
}
