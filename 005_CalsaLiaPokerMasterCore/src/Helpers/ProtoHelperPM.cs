using System;
using System.IO;
using System.Runtime.CompilerServices;
using ProtoBuf;

namespace CalsaLia.PokerMasterCore.Helpers
{
    public static class ProtoHelperPM
    {
        /// <summary>
        /// Reads a protobuf message; null when the bytes are not one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T TryDeserialize<T>(byte[] bytes) where T : class
        {
            try
            {
                using (var memoryStream = new MemoryStream(bytes))
                {
                    return Serializer.Deserialize<T>(memoryStream);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
