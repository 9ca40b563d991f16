/*
 * Turns an object into DPAPI-protected bytes and back. Protect serializes with the shared
 * BinaryFormatter into a byte array, then passes it to Encrypt on a user-scoped instance.
 * Unprotect reverses the order: it decrypts first, then deserializes. Types named in the stream
 * are resolved through TypeNameBinder.
 */
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.InteropServices;
using System;
using System.IO;
using System.Reflection;
internal partial class DpapiSerializer
{
    [DllImport("Crypt32.dll", EntryPoint = "CryptProtectData", SetLastError = true, CharSet = CharSet.Auto)]
    private static extern bool CryptProtectData(ref DataBlob dataIn, string description, ref DataBlob optionalEntropy, IntPtr reserved, ref PromptStruct prompt, int flags, ref DataBlob dataOut);
    [DllImport("Crypt32.dll", EntryPoint = "CryptUnprotectData", SetLastError = true, CharSet = CharSet.Auto)]
    private static extern bool CryptUnprotectData(ref DataBlob dataIn, string description, ref DataBlob optionalEntropy, IntPtr reserved, ref PromptStruct prompt, int flags, ref DataBlob dataOut);
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct PromptStruct
    {
        public int Size;
        public int Flags;
        public IntPtr WindowHandle;
        public string Prompt;
    }
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct DataBlob
    {
        public int Size;
        public IntPtr Data;
    }
    public DpapiSerializer(TempStorage tempStore)
    {
        tempStorage = tempStore;
        // The formatter is static, so every construction replaces its binder. Unprotect constructs
        // an instance before deserializing, so the binder is set by then.
        formatter.Binder = new TypeNameBinder();
    }
    public static byte[] Protect(object e)
    {
        Stream stream = new MemoryStream();
        formatter.Serialize(stream, e);
        stream.Flush();
        byte[] data = new byte[stream.Length];
        // Serialize leaves the position at the end of the stream; without rewinding, Read would
        // copy nothing.
        stream.Position = 0;
        stream.Read(data, 0, (int)stream.Length);
        stream.Close();
        DpapiSerializer serializer = new DpapiSerializer(TempStorage.User);
        // Unprotect uses the same TempStorage.User scope and null second argument when decrypting.
        return serializer.Encrypt(data, null);
    }
    public static object Unprotect(byte[] e)
    {
        DpapiSerializer serializer = new DpapiSerializer(TempStorage.User);
        byte[] data = serializer.Decrypt(e, null);
        Stream stream = new MemoryStream(data);
        try
        {
            return formatter.Deserialize(stream);
        }
        finally
        {
            stream.Close();
        }
    }
    private void InitPromptStruct(ref PromptStruct e)
    {
        e.Size = Marshal.SizeOf(typeof(PromptStruct));
        e.Flags = 0;
        e.WindowHandle = nullHandle;
        e.Prompt = null;
    }
    private static string FormatError(int e)
    {
        // Prints the code in hex: 255 gives "Error ff".
        return string.Format("Error {0:x}", e);
    }
    private static System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
    private static IntPtr nullHandle = new IntPtr(0);
}
internal sealed class TypeNameBinder : System.Runtime.Serialization.SerializationBinder
{
    /// <summary>
    /// Ignores assemblyName. A name without an assembly is looked up in the calling assembly and
    /// mscorlib.
    /// </summary>
    public override Type BindToType(string assemblyName, string typeName)
    {
        return Type.GetType(typeName);
    }
}
