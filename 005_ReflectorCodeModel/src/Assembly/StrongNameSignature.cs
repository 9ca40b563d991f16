/*
 * Declares platform-invoke entry points for StrongNameGetPublicKey and
 * StrongNameSignatureGeneration, each bound in both mscoree.dll and mscorsn.dll. The private
 * constructor keeps the class from being instantiated from outside.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace Reflector.CodeModel.Assembly
{
	internal class StrongNameSignature
	{
		/// <summary>
		/// Unicode marshalling passes the key container name as a wide string, and SizeParamIndex 2
		/// tells the marshaller that cbKeyBlob holds the key blob's length. The public key comes
		/// back as an unmanaged pointer and a byte count. SetLastError lets a caller read the Win32
		/// error after a false return.
		/// </summary>
		[DllImport("mscoree.dll", EntryPoint="StrongNameGetPublicKey", CharSet=CharSet.Unicode, SetLastError=true, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
		private static extern bool MscoreeStrongNameGetPublicKey(string wszKeyContainer, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex=2)] byte[] pbKeyBlob, int cbKeyBlob, out IntPtr ppbPublicKeyBlob, out int pcbPublicKeyBlob);

		[DllImport("mscorsn.dll", EntryPoint="StrongNameGetPublicKey", CharSet=CharSet.Unicode, SetLastError=true, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
		private static extern bool MscorsnStrongNameGetPublicKey(string wszKeyContainer, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex=2)] byte[] pbKeyBlob, int cbKeyBlob, out IntPtr ppbPublicKeyBlob, out int pcbPublicKeyBlob);

		/// <summary>
		/// Here the key blob length is the fourth argument, hence SizeParamIndex 3. The signature
		/// blob and its size are passed as raw pointers rather than out parameters.
		/// </summary>
		[DllImport("mscorsn.dll", EntryPoint="StrongNameSignatureGeneration", CharSet=CharSet.Unicode, SetLastError=true, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
		private static extern bool MscorsnStrongNameSignatureGeneration(string wszFilePath, string wszKeyContainer, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex=3)] byte[] pbKeyBlob, int cbKeyBlob, IntPtr ppbSignatureBlob, IntPtr pcbSignatureBlob);

		[DllImport("mscoree.dll", EntryPoint="StrongNameSignatureGeneration", CharSet=CharSet.Unicode, SetLastError=true, ExactSpelling=true, CallingConvention=CallingConvention.StdCall)]
		private static extern bool MscoreeStrongNameSignatureGeneration(string wszFilePath, string wszKeyContainer, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex=3)] byte[] pbKeyBlob, int cbKeyBlob, IntPtr ppbSignatureBlob, IntPtr pcbSignatureBlob);

		private StrongNameSignature() { }
	}
}
