namespace Reflector.CodeModel.Assembly
{
    /// <summary>
    /// The calling-convention kind in the low four bits of a signature blob's first byte.
    /// </summary>
    internal enum SignatureType
    {
        Field = 0x06
    }
}
