// Stand-in for the System.Data.HashFunction.CityHash package, which no registry here serves:
// the config and factory its callers use, computing the 64-bit CityHash (v1.1, no seed) of a byte
// array. Other hash sizes are not used and not built.
using System;

namespace System.Data.HashFunction.CityHash
{
    public interface ICityHashConfig
    {
        int HashSizeInBits { get; }
    }

    public class CityHashConfig : ICityHashConfig
    {
        public int HashSizeInBits { get; set; } = 32;
    }

    public interface ICityHash
    {
        CityHashValue ComputeHash(byte[] data);
    }

    public sealed class CityHashValue
    {
        /// <summary>The hash, least significant byte first.</summary>
        public byte[] Hash { get; }

        internal CityHashValue(byte[] hash)
        {
            Hash = hash;
        }
    }

    public class CityHashFactory
    {
        public static CityHashFactory Instance { get; } = new CityHashFactory();

        public ICityHash Create(ICityHashConfig config)
        {
            if (config.HashSizeInBits != 64)
                throw new ArgumentOutOfRangeException(nameof(config), "only 64-bit CityHash is available");
            return new CityHash64();
        }
    }

    internal class CityHash64 : ICityHash
    {
        private const ulong K0 = 0xc3a5c85c97cb3127UL;
        private const ulong K1 = 0xb492b66fbe98f273UL;
        private const ulong K2 = 0x9ae16a3b2f90404fUL;
        private const ulong KMul = 0x9ddfea08eb382d69UL;

        public CityHashValue ComputeHash(byte[] data)
        {
            return new CityHashValue(BitConverter.GetBytes(Hash(data)));
        }

        private static ulong Fetch64(byte[] s, int i) { return BitConverter.ToUInt64(s, i); }
        private static ulong Fetch32(byte[] s, int i) { return BitConverter.ToUInt32(s, i); }
        private static ulong Rotate(ulong v, int shift) { return shift == 0 ? v : (v >> shift) | (v << (64 - shift)); }
        private static ulong ShiftMix(ulong v) { return v ^ (v >> 47); }
        private static ulong Swap(ulong v) { return System.Buffers.Binary.BinaryPrimitives.ReverseEndianness(v); }

        private static ulong HashLen16(ulong u, ulong v, ulong mul = KMul)
        {
            ulong a = (u ^ v) * mul;
            a ^= a >> 47;
            ulong b = (v ^ a) * mul;
            b ^= b >> 47;
            return b * mul;
        }

        private static ulong HashLen0to16(byte[] s, int len)
        {
            ulong l = (ulong)len;
            if (len >= 8)
            {
                ulong mul = K2 + l * 2, a = Fetch64(s, 0) + K2, b = Fetch64(s, len - 8);
                return HashLen16(Rotate(b, 37) * mul + a, (Rotate(a, 25) + b) * mul, mul);
            }
            if (len >= 4)
                return HashLen16(l + (Fetch32(s, 0) << 3), Fetch32(s, len - 4), K2 + l * 2);
            if (len > 0)
            {
                ulong y = s[0] + ((ulong)s[len >> 1] << 8), z = l + ((ulong)s[len - 1] << 2);
                return ShiftMix(y * K2 ^ z * K0) * K2;
            }
            return K2;
        }

        private static ulong HashLen17to32(byte[] s, int len)
        {
            ulong mul = K2 + (ulong)len * 2, a = Fetch64(s, 0) * K1, b = Fetch64(s, 8);
            ulong c = Fetch64(s, len - 8) * mul, d = Fetch64(s, len - 16) * K2;
            return HashLen16(Rotate(a + b, 43) + Rotate(c, 30) + d, a + Rotate(b + K2, 18) + c, mul);
        }

        private static ulong HashLen33to64(byte[] s, int len)
        {
            ulong mul = K2 + (ulong)len * 2, a = Fetch64(s, 0) * K2, b = Fetch64(s, 8);
            ulong c = Fetch64(s, len - 24), d = Fetch64(s, len - 32), e = Fetch64(s, 16) * K2;
            ulong f = Fetch64(s, 24) * 9, g = Fetch64(s, len - 8), h = Fetch64(s, len - 16) * mul;
            ulong u = Rotate(a + g, 43) + (Rotate(b, 30) + c) * 9, v = ((a + g) ^ d) + f + 1;
            ulong w = Swap((u + v) * mul) + h, x = Rotate(e + f, 42) + c;
            ulong y = (Swap((v + w) * mul) + g) * mul, z = e + f + c;
            a = Swap((x + z) * mul + y) + b;
            b = ShiftMix((z + a) * mul + d + h) * mul;
            return b + x;
        }

        private static (ulong, ulong) WeakHashLen32WithSeeds(byte[] s, int i, ulong a, ulong b)
        {
            ulong w = Fetch64(s, i), x = Fetch64(s, i + 8), y = Fetch64(s, i + 16), z = Fetch64(s, i + 24);
            a += w;
            b = Rotate(b + a + z, 21);
            ulong c = a;
            a += x + y;
            b += Rotate(a, 44);
            return (a + z, b + c);
        }

        internal static ulong Hash(byte[] s)
        {
            int len = s.Length;
            if (len <= 16) return HashLen0to16(s, len);
            if (len <= 32) return HashLen17to32(s, len);
            if (len <= 64) return HashLen33to64(s, len);

            ulong x = Fetch64(s, len - 40), y = Fetch64(s, len - 16) + Fetch64(s, len - 56);
            ulong z = HashLen16(Fetch64(s, len - 48) + (ulong)len, Fetch64(s, len - 24));
            var v = WeakHashLen32WithSeeds(s, len - 64, (ulong)len, z);
            var w = WeakHashLen32WithSeeds(s, len - 32, y + K1, x);
            x = x * K1 + Fetch64(s, 0);
            int pos = 0, left = (len - 1) & ~63;
            do
            {
                x = Rotate(x + y + v.Item1 + Fetch64(s, pos + 8), 37) * K1;
                y = Rotate(y + v.Item2 + Fetch64(s, pos + 48), 42) * K1;
                x ^= w.Item2;
                y += v.Item1 + Fetch64(s, pos + 40);
                z = Rotate(z + w.Item1, 33) * K1;
                v = WeakHashLen32WithSeeds(s, pos, v.Item2 * K1, x + w.Item1);
                w = WeakHashLen32WithSeeds(s, pos + 32, z + w.Item2, y + Fetch64(s, pos + 16));
                (z, x) = (x, z);
                pos += 64;
                left -= 64;
            } while (left != 0);
            return HashLen16(HashLen16(v.Item1, w.Item1) + ShiftMix(y) * K1 + z, HashLen16(v.Item2, w.Item2) + x);
        }
    }
}
