/*
 * Unmasks an embedded license resource and applies it, from memory, as the document library's
 * license.
 */
using System;
using System.IO;
using ImageResources;

namespace App.Core
{
	internal static class LicenseLoader
	{
		internal const int LicenseSeed = 1980234692;

		public static void ApplyLicense()
		{
			new Aspose.Words.License().SetLicense(new MemoryStream(DecryptLicense(LicenseSeed, ImageResourceAccessor.EncryptedAsposeWordsLicence)));
		}

		internal static byte[] DecryptLicense(int seed, byte[] data)
		{
			Random random = new Random(seed);
			byte[] array = new byte[data.Length];
			for (int i = 0; i < data.Length; i++)
			{
				int num = data[i];
				// XOR with the low byte of the next seeded Random value; the same seed reproduces
				// the same mask.
				num ^= random.Next();
				array[i] = (byte)num;
			}
			return array;
		}
	}
}
