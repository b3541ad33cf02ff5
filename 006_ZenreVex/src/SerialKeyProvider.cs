/*
 * Keeps the serial key Guid in a static cache that is filled lazily from the encrypted file
 * "appoptions". SetSerialKey updates the cache and then writes the Guid's text, encoded as UTF-16
 * and encrypted with Key and Init. ReadKey reverses those steps, and ClearKey deletes the file and
 * empties the cache.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using ClientServerCommon;
using Common;

namespace ZenreVex
{
    public class SerialKeyProvider
    {
        public static Guid? _serialKey;
        private const string FilePath = "appoptions";

        private static readonly byte[] Key = new byte[16]; // key placeholder
        private static readonly byte[] Init = new byte[16]; // init vector placeholder


        public static Guid? SerialKey
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // A null from ReadKey is not cached, so each later get checks the file again until
                // a key is found or set.
                if (_serialKey == null)
                {
                    _serialKey = ReadKey(); // init on first call
                }

                return _serialKey;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _serialKey = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetSerialKey(Guid key, string fileName = FilePath)
        {
            FileStream fileStream = null;

            // The cache is set before the file is written, so if the write throws, the in-memory
            // key still holds the new value.
            SerialKey = key;

            try
            {
                fileStream = File.Create(fileName);

                // key.ToString() yields 36 characters, and UTF-16 doubles that to 72 bytes before
                // encryption.
                byte[] enc = SymmetricCryptHelper.Encrypt(Encoding.Unicode.GetBytes(key.ToString()), Key, Init);
                fileStream.Write(enc, 0, enc.Length);
            }
            finally
            {
                fileStream?.Dispose();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Guid? ReadKey(string fileName = FilePath)
        {
            if (!File.Exists(fileName))
                return null;

            Guid? res;
            using (FileStream fileStream = File.OpenRead(fileName))
            {
                byte[] binaryKey = fileStream.ReadBytesByChunks(1024, int.MaxValue);

                // If the decrypted text is not a Guid, Guid.Parse throws a FormatException, which
                // reaches the caller, including callers of the SerialKey getter.
                res = Guid.Parse(Encoding.Unicode.GetString(SymmetricCryptHelper.Decrypt(binaryKey, Key, Init)));
            }

            return res;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ClearKey()
        {
            // Only the default path is deleted, so a key saved through SetSerialKey under another
            // fileName stays on disk.
            FileHelper.RemoveIfExists(FilePath);
            SerialKey = null;
        }
    }
}
