/*
 * Declares platform-invoke entry points for the native strong-name functions that extract a public
 * key and generate an assembly signature. Each function is bound once to mscoree.dll and once to
 * mscorsn.dll under the same native entry point name. The private constructor keeps the class from
 * being instantiated.
 */
using Reflector.CodeModel.Memory;
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;

namespace Reflector.CodeModel.Assembly
{
    internal class StrongNameSignature
    {
        /// <summary>
        /// SizeParamIndex = 2 tells the marshaller that cbKeyBlob gives the length of pbKeyBlob.
        /// The public key comes back as a native pointer and byte count rather than as a managed
        /// array. SetLastError lets a caller read the native error code through
        /// Marshal.GetLastWin32Error after a false return.
        /// </summary>
        [DllImport("mscoree.dll", EntryPoint = "StrongNameGetPublicKey", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool MscoreeStrongNameGetPublicKey(string wszKeyContainer, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] pbKeyBlob, int cbKeyBlob, out IntPtr ppbPublicKeyBlob, out int pcbPublicKeyBlob);

        [DllImport("mscorsn.dll", EntryPoint = "StrongNameGetPublicKey", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool MscorsnStrongNameGetPublicKey(string wszKeyContainer, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] pbKeyBlob, int cbKeyBlob, out IntPtr ppbPublicKeyBlob, out int pcbPublicKeyBlob);

        /// <summary>
        /// The signature outputs are taken as raw IntPtr values instead of out parameters, so a
        /// caller can pass IntPtr.Zero for them; SizeParamIndex = 3 ties pbKeyBlob to cbKeyBlob.
        /// </summary>
        [DllImport("mscorsn.dll", EntryPoint = "StrongNameSignatureGeneration", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool MscorsnStrongNameSignatureGeneration(string wszFilePath, string wszKeyContainer, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 3)] byte[] pbKeyBlob, int cbKeyBlob, IntPtr ppbSignatureBlob, IntPtr pcbSignatureBlob);

        [DllImport("mscoree.dll", EntryPoint = "StrongNameSignatureGeneration", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true, CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool MscoreeStrongNameSignatureGeneration(string wszFilePath, string wszKeyContainer, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 3)] byte[] pbKeyBlob, int cbKeyBlob, IntPtr ppbSignatureBlob, IntPtr pcbSignatureBlob);

        private StrongNameSignature()
        {
        }
    }
}
