/*
 * Extends ISymbolWriter as a COM interface and redeclares every inherited member with new, because
 * COM interop builds a derived IUnknown interface's vtable only from its own declarations. The
 * order here therefore defines every slot. Two slots differ from the base: parameterless clear
 * methods take the positions where the base declares its two source-range setters. Constant
 * definitions and opening and closing of local scopes are added after all the redeclared members.
 */
namespace Binary.Images
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;

    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("0B97726E-9E6D-4f05-9A26-424022093CAA")]
    internal interface ISymbolWriterExtended : ISymbolWriter
    {
        [return: MarshalAs(UnmanagedType.Interface)]
        new IDocumentWriter DefineDocument([MarshalAs(UnmanagedType.LPWStr)] string url, [MarshalAs(UnmanagedType.LPStruct)] Guid language, [MarshalAs(UnmanagedType.LPStruct)] Guid languageVendor, [MarshalAs(UnmanagedType.LPStruct)] Guid documentType);
        new void OpenMethod(int methodToken);
        new void CloseMethod(int methodToken);
        new void StartMethodBody();
        new uint OpenScope(uint startOffset);
        new void CloseScope(uint endOffset);
        /// <summary>
        /// Takes the seventh slot, where ISymbolWriter declares SetSourceRange, and accepts no
        /// arguments.
        /// </summary>
        void ClearSourceRange();
        new void DefineVariable([MarshalAs(UnmanagedType.LPWStr)] string name, uint attributes, uint sigSize, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex=2)] byte[] sig, uint addrKind, uint addr1, uint addr2, uint addr3, uint startoffset, uint endOffset);
        new void DefineLocalSlot([MarshalAs(UnmanagedType.LPWStr)] string name, uint attributes, uint sequence, uint addrKind, uint addr1, uint addr2, uint addr3);
        new void OpenNamespace();
        new void CloseNamespace();
        new void Close();
        new void OpenUsingScope();
        new void UseNamespace([MarshalAs(UnmanagedType.LPWStr)] string name);
        new void EndLocalScope();
        new void EndMethodBody();
        /// <summary>
        /// Takes the seventeenth slot, matching SetMethodSourceRange's position in the base
        /// declaration, and accepts no arguments.
        /// </summary>
        void ClearMethodSourceRange();
        new void Initialize([MarshalAs(UnmanagedType.IUnknown)] object emitter, [MarshalAs(UnmanagedType.LPWStr)] string filename, IStream stream, bool fullBuild);
        new void GetDebugInfo([In, Out, MarshalAs(UnmanagedType.LPArray)] byte[] debugDirectory, [In] uint cData, out uint cDataOut, [Out, MarshalAs(UnmanagedType.LPArray)] byte[] pData);
        new void DefineSequencePoints(IDocumentWriter docWriter, uint spCount, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex=1)] uint[] offsets, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex=1)] uint[] lines, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex=1)] uint[] columns, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex=1)] uint[] endLines, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex=1)] uint[] endColumns);
        new void FinishWriting();
        new void CommitToFile([MarshalAs(UnmanagedType.IUnknown)] object emitter, [MarshalAs(UnmanagedType.LPWStr)] string tempFilename, IStream stream, bool fullBuild, [MarshalAs(UnmanagedType.LPWStr)] string finalFilename);
        new void ResetWriter();
        new void FlushData();
        /// <summary>
        /// New slots begin here, after every redeclared member; unlike DefineVariable,
        /// DefineConstant takes a signature token instead of a signature byte array.
        /// </summary>
        void DefineConstant([MarshalAs(UnmanagedType.LPWStr)] string name, uint attributes, uint sigToken, uint addrKind, uint addr1, uint addr2, uint addr3, uint startOffset, uint endOffset);
        /// <summary>
        /// OpenLocalScope and CloseLocalScope fill the last two slots and, unlike OpenScope and
        /// CloseScope, take no offsets.
        /// </summary>
        void OpenLocalScope();
        void CloseLocalScope();
    }
}
