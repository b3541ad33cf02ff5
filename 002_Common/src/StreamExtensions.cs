using System.IO;
using System.Runtime.CompilerServices;

namespace Common
{
    public static class StreamExtensions
    {
        /// <summary>
        /// Reads the stream to its end, chunkSize bytes at a time, but no more than maxBytes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] ReadBytesByChunks(this Stream stream, int chunkSize, int maxBytes)
        {
            var buffer = new byte[chunkSize];
            using (var result = new MemoryStream())
            {
                int read;
                while (result.Length < maxBytes &&
                       (read = stream.Read(buffer, 0, (int)System.Math.Min(chunkSize, maxBytes - result.Length))) > 0)
                {
                    result.Write(buffer, 0, read);
                }

                return result.ToArray();
            }
        }

        /// <summary>
        /// Reads a little-endian int (as BitConverter writes it) from the current position.
        /// </summary>
        public static int ReadInt(this Stream stream)
        {
            var buffer = new byte[4];
            stream.Read(buffer, 0, 4);
            return System.BitConverter.ToInt32(buffer, 0);
        }

        /// <summary>
        /// Reads a little-endian ushort (as BitConverter writes it) from the current position.
        /// </summary>
        public static ushort ReadUshort(this Stream stream)
        {
            var buffer = new byte[2];
            stream.Read(buffer, 0, 2);
            return System.BitConverter.ToUInt16(buffer, 0);
        }
    }
}
