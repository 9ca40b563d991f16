/*
 * Checks an RSA signature over raw data by hashing the data first and verifying the hash, and
 * falls back to the provider's own VerifyData if that path throws.
 */
using System;
using System.Security.Cryptography;
using App.Resources;

namespace App.Licensing.Activation2;

internal static class SignatureVerifier
{
    internal static bool VerifySignatureWithFallback(RSACryptoServiceProvider rsa, byte[] data, HashAlgorithm hashAlgorithm, byte[] signature)
    {
        try
        {
            // Any exception here, including the CryptographicException for an unmapped hash type,
            // is caught and retried through VerifyData.
            return VerifyByHash(rsa, data, hashAlgorithm, signature);
        }
        catch (System.Exception)
        {
            return rsa.VerifyData(data, hashAlgorithm, signature);
        }
    }

    private static bool VerifyByHash(RSACryptoServiceProvider rsa, byte[] data, HashAlgorithm hashAlgorithm, byte[] signature)
    {
        var fullName = hashAlgorithm.GetType().ToString();
        // A null result means CryptoConfig has no OID for this hash type.
        var text = CryptoConfig.MapNameToOID(fullName);
        if (text == null)
        {
            throw new CryptographicException((string?)StringTable2.bxl(), fullName);
        }

        var obj = hashAlgorithm;
        var hash = obj.ComputeHash(data);
        return rsa.VerifyHash(hash, fullName, signature);
    }
}
