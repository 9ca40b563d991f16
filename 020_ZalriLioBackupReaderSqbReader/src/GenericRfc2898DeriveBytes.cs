using System;
using System.Security.Cryptography;

namespace ZalriLio.BackupReader.SqbReader
{
    /// <summary>
    /// The same as RFC2898DeriveBytes, but allowing you to provide the
    /// PRF (HMACSHA1 in RFC2898DeriveBytes), enabling slower derivation for
    /// password protected SQB files with the PBKDF2 derivation (in
    /// particular, SHA512Managed seems to be much slower than HMACSHA1 on
    /// 64 bit environments).
    /// </summary>
    public class GenericRfc2898DeriveBytes : DeriveBytes
    {
        private readonly HashAlgorithm m_PRF;
        private readonly byte[] m_Salt;
        private readonly int m_IterationCount;

        /// <summary>
        /// Creates a new instance of the GenericRfc2898DeriveBytes
        /// class derived from the supplied password and salt values.
        /// Unlike the class RFC2898DeriveBytes, this version allows an 
        /// alternative hash algorithm to be used for the pseudorandom function.
        /// </summary>
        /// <param name="prf">
        /// The pseudo-random function to be used (PBKDF2 in RFC2898).
        /// The HashAlgorithm instance passed must declare CanReuseTransform true.
        /// </param>
        /// <param name="salt">
        /// The key salt (S in RFC2898) used to derive the keys.
        /// </param>
        /// <param name="iterationCount">
        /// The number of iterations for the operation.
        /// </param>
        public GenericRfc2898DeriveBytes(HashAlgorithm prf, byte[] salt, int iterationCount)
        {
            if (prf == null)
                throw new ArgumentNullException("prf");
            if (!prf.CanReuseTransform)
                throw new ArgumentException("Must be able to reuse HashAlgorithm!", "prf");

            m_PRF = prf;
            m_Salt = salt;
            m_IterationCount = iterationCount;
        }

        protected override void Dispose(bool disposing)
        {
            if (m_PRF != null)
                m_PRF.Dispose();
            base.Dispose(disposing);
        }

        public override byte[] GetBytes(int cb)
        {
            return DeriveKey(m_PRF, m_Salt, m_IterationCount, cb);
        }

        public override void Reset()
        {
        }

        private static byte[] DeriveKey(HashAlgorithm prf, byte[] s, int c, int dkLen)
        {
            // dkLen is the length in octets to produce
            // hLen is the length in octets of the intermediate bytes produced by 
            //      the specified hash algorithm (160 bits for HMA-SHA1, so 20 octets)
            // l = lowest integer > dkLen/hLen
            //   = ceiling(dkLen/hLen)

            byte[] dk = new byte[dkLen];

            int pos = 0;
            for (int i = 1; pos < dkLen; i++)
            {
                byte[] dkPart = F(prf, s, c, i);
                //Math.Min caps at the number of bytes left
                int copyLength = Math.Min(dkPart.Length, dkLen - pos);
                Buffer.BlockCopy(dkPart, 0, dk, pos, copyLength);
                pos += dkPart.Length;
            }

            return dk;
        }

        private static byte[] F(HashAlgorithm prf, byte[] s, int c, int i)
        {
            // array of bytes corresponding to int i
            byte[] iAsBytes = BitConverter.GetBytes(i);

            // reverse as necessary for endianness
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(iAsBytes);
            }

            //salt, index of block
            prf.Initialize();
            prf.TransformBlock(s, 0, s.Length, null, 0);
            prf.TransformFinalBlock(iAsBytes, 0, iAsBytes.Length);

            byte[] otherArray = prf.Hash;
            byte[] u_step = otherArray;
            for (int j = 2; j <= c; j++)
            {
                prf.Initialize();
                u_step = prf.ComputeHash(u_step, 0, u_step.Length);

                for (int k = 0; k < otherArray.Length; k++)
                {
                    otherArray[k] = (byte)(otherArray[k] ^ u_step[k]);
                }
            }

            return otherArray;
        }
    }
}
