/*
 * Declares an IUnknown-based COM interface for writing symbol data: documents, methods and their
 * bodies, scopes, variables, local slots, namespaces, source ranges and sequence points, then
 * debug information, committing, resetting and flushing. COM calls map to declaration order, so
 * members must stay in this exact order, and none may be inserted or removed.
 */
namespace Binary.Images
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;

    [Guid("ED14AA72-78E2-4884-84E2-334293AE5214")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface ISymbolWriter
    {
        /// <summary>
        /// LPStruct makes each Guid travel as a pointer to a GUID; the result comes back as a COM
        /// interface pointer wrapped as an IDocumentWriter.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        IDocumentWriter DefineDocument([MarshalAs(UnmanagedType.LPWStr)] string url, [MarshalAs(UnmanagedType.LPStruct)] Guid language, [MarshalAs(UnmanagedType.LPStruct)] Guid languageVendor, [MarshalAs(UnmanagedType.LPStruct)] Guid documentType);
        void OpenMethod(int methodToken);
        void CloseMethod(int methodToken);
        void StartMethodBody();
        uint OpenScope(uint startOffset);
        void CloseScope(uint endOffset);
        void SetSourceRange(IDocumentWriter startDoc, uint startLine, uint startColumn, IDocumentWriter endDoc, uint endLine, uint endColumn);
        /// <summary>
        /// SizeParamIndex=2 names sigSize, the third parameter, as the element count of sig, so
        /// sigSize and the array length must agree.
        /// </summary>
        void DefineVariable([MarshalAs(UnmanagedType.LPWStr)] string name, uint attributes, uint sigSize, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex=2)] byte[] sig, uint addrKind, uint addr1, uint addr2, uint addr3, uint startoffset, uint endOffset);
        void DefineLocalSlot([MarshalAs(UnmanagedType.LPWStr)] string name, uint attributes, uint sequence, uint addrKind, uint addr1, uint addr2, uint addr3);
        void OpenNamespace();
        void CloseNamespace();
        void Close();
        void OpenUsingScope();
        void UseNamespace([MarshalAs(UnmanagedType.LPWStr)] string name);
        void EndLocalScope();
        void EndMethodBody();
        void SetMethodSourceRange(IDocumentWriter startDoc, uint startLine, uint startColumn, IDocumentWriter endDoc, uint endLine, uint endColumn);
        void Initialize([MarshalAs(UnmanagedType.IUnknown)] object emitter, [MarshalAs(UnmanagedType.LPWStr)] string filename, IStream stream, bool fullBuild);
        /// <summary>
        /// The caller supplies the debugDirectory and pData buffers, gives cData as an input size,
        /// and receives a size from the callee through cDataOut.
        /// </summary>
        void GetDebugInfo([In, Out, MarshalAs(UnmanagedType.LPArray)] byte[] debugDirectory, [In] uint cData, out uint cDataOut, [Out, MarshalAs(UnmanagedType.LPArray)] byte[] pData);
        /// <summary>
        /// SizeParamIndex=1 ties every array to spCount, the second parameter, so all five arrays
        /// must hold spCount entries; for example, spCount 3 needs three offsets, three lines,
        /// three columns, three end lines and three end columns.
        /// </summary>
        void DefineSequencePoints(IDocumentWriter docWriter, uint spCount, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex=1)] uint[] offsets, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex=1)] uint[] lines, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex=1)] uint[] columns, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex=1)] uint[] endLines, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex=1)] uint[] endColumns);
        void FinishWriting();
        void CommitToFile([MarshalAs(UnmanagedType.IUnknown)] object emitter, [MarshalAs(UnmanagedType.LPWStr)] string tempFilename, IStream stream, bool fullBuild, [MarshalAs(UnmanagedType.LPWStr)] string finalFilename);
        void ResetWriter();
        void FlushData();
    }
}
