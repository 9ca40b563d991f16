using System;
using System.Runtime.InteropServices;

/// <summary>
/// Whose key DPAPI encrypts with: the current user's, or the machine's.
/// </summary>
internal enum TempStorage
{
	User,
	Machine
}

internal partial class DpapiSerializer
{
	private const int CRYPTPROTECT_UI_FORBIDDEN = 0x1;
	private const int CRYPTPROTECT_LOCAL_MACHINE = 0x4;
	private TempStorage tempStorage;

	public byte[] Encrypt(byte[] plainText, byte[] optionalEntropy)
	{
		return Transform(plainText, optionalEntropy, true);
	}

	public byte[] Decrypt(byte[] cipherText, byte[] optionalEntropy)
	{
		return Transform(cipherText, optionalEntropy, false);
	}

	/// <summary>
	/// Protects or unprotects through crypt32 on Windows, and through its stand-in (stubs/Win32)
	/// elsewhere. A failure throws with the error code, e.g. "Decryption failed. Error d" for data
	/// that is no protected blob of this user.
	/// </summary>
	private byte[] Transform(byte[] data, byte[] entropy, bool protect)
	{
		int flags = CRYPTPROTECT_UI_FORBIDDEN | (tempStorage == TempStorage.Machine ? CRYPTPROTECT_LOCAL_MACHINE : 0);
		string failure = protect ? "Encryption failed. " : "Decryption failed. ";
		byte[] result;
		if (Environment.OSVersion.Platform != PlatformID.Win32NT)
		{
			bool done = protect ? ZalriLio.Win32.Crypt32.CryptProtectData(data, entropy, flags, out result) : ZalriLio.Win32.Crypt32.CryptUnprotectData(data, entropy, flags, out result);
			if (!done)
				throw new Exception(failure + FormatError(ZalriLio.Win32.Crypt32.LastError));
			return result;
		}
		DataBlob dataIn = ToBlob(data);
		DataBlob entropyBlob = ToBlob(entropy == null ? new byte[0] : entropy);
		DataBlob dataOut = new DataBlob();
		PromptStruct prompt = new PromptStruct();
		InitPromptStruct(ref prompt);
		try
		{
			bool done = protect
				? CryptProtectData(ref dataIn, "", ref entropyBlob, IntPtr.Zero, ref prompt, flags, ref dataOut)
				: CryptUnprotectData(ref dataIn, null, ref entropyBlob, IntPtr.Zero, ref prompt, flags, ref dataOut);
			if (!done)
				throw new Exception(failure + FormatError(Marshal.GetLastWin32Error()));
			result = new byte[dataOut.Size];
			Marshal.Copy(dataOut.Data, result, 0, dataOut.Size);
			return result;
		}
		finally
		{
			// FreeHGlobal is LocalFree on Windows, which is what DPAPI's output needs.
			Marshal.FreeHGlobal(dataIn.Data);
			Marshal.FreeHGlobal(entropyBlob.Data);
			if (dataOut.Data != IntPtr.Zero)
				Marshal.FreeHGlobal(dataOut.Data);
		}
	}

	private static DataBlob ToBlob(byte[] data)
	{
		DataBlob blob = new DataBlob();
		blob.Size = data.Length;
		blob.Data = Marshal.AllocHGlobal(Math.Max(1, data.Length));
		Marshal.Copy(data, 0, blob.Data, data.Length);
		return blob;
	}
}
