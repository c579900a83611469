using System;
using System.Security.Cryptography;

namespace Zaldato.CommonHelper
{
    /// <summary>
    /// An MD5 digest fed in pieces: Update adds bytes, Digest returns the hash of all bytes added
    /// since the last Digest and starts over.
    /// </summary>
    public sealed class MessageDigest : IDisposable
    {
        private readonly IncrementalHash hash = IncrementalHash.CreateHash(HashAlgorithmName.MD5);

        public void Update(byte[] input)
        {
            hash.AppendData(input);
        }

        public byte[] Digest()
        {
            return hash.GetHashAndReset();
        }

        public void Dispose()
        {
            hash.Dispose();
        }
    }
}
