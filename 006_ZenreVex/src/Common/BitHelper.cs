using System.Runtime.CompilerServices;

namespace ZenreVex.Common
{
    /// <summary>
    /// Packs small numbers and flags into the bits of an int or a long. A field is given by its
    /// width (count) and the index of its lowest bit (offset).
    /// </summary>
    public static class BitHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetBits(this int data, int count, int offset)
        {
            return (int)GetBits((uint)data, count, offset);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static long GetBits(long data, int count, int offset)
        {
            return (long)(((ulong)data >> offset) & Mask(count));
        }

        /// <summary>
        /// Writes the low count bits of value into the field; the other bits of data stay as
        /// they are.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int SetBits(int data, int value, int count, int offset)
        {
            return (int)SetBits((uint)data, (uint)value, count, offset);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static long SetBits(long data, long value, int count, int offset)
        {
            ulong field = Mask(count) << offset;
            return (long)(((ulong)data & ~field) | (((ulong)value << offset) & field));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetBoolFromBits(int data, int offset)
        {
            return GetBits(data, 1, offset) != 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetBoolFromBits(long data, int offset)
        {
            return GetBits(data, 1, offset) != 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int SetBool(int data, int offset, bool value)
        {
            return SetBits(data, value ? 1 : 0, 1, offset);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static long SetBool(long data, int offset, bool value)
        {
            return SetBits(data, value ? 1L : 0L, 1, offset);
        }

        /// <summary>
        /// Shifts data left by count and puts value into the freed low bits.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int PushBits(int data, int value, int count)
        {
            return (int)(((uint)data << count) | ((uint)value & (uint)Mask(count)));
        }

        /// <summary>
        /// Adds delta to the number in the field; the sum is cut to the field's width, so it never
        /// carries into the neighbouring bits.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static long Increment(long data, int count, int offset, int delta)
        {
            return SetBits(data, GetBits(data, count, offset) + delta, count, offset);
        }

        /// <summary>
        /// Counts the bits of data that are set (ones true) or clear (ones false) among its 32
        /// bits.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetBitsCount(int data, bool ones)
        {
            int count = 0;
            for (uint bits = (uint)data; bits != 0; bits &= bits - 1)
                count++;
            return ones ? count : 32 - count;
        }

        private static ulong Mask(int count)
        {
            return count >= 64 ? ulong.MaxValue : (1uL << count) - 1;
        }
    }
}
