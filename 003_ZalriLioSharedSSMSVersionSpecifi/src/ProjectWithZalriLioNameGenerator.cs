/*
 * Wraps an SSMS IVsProject and takes over only how new document names are chosen.
 * GenerateUniqueItemName picks a name according to the strategy fixed at construction: it either
 * defers to SSMS or builds the name from the suggested root. AddItem is forwarded unchanged to the
 * wrapped project. The other IVsProject members throw InvalidStateException. Every member runs the
 * disposed check first. Disposal releases the wrapped COM object, so the wrapper owns that
 * reference from construction on.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell.Interop;
using ZalriLio.Shared.Utils;
using ZalriLio.SharedSSMS.Util;
using VSDOCUMENTPRIORITY = Microsoft.VisualStudio.Shell.Interop.VSDOCUMENTPRIORITY;
using IServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;

namespace ZalriLio.SharedSSMS.VersionSpecific
{
    /// <summary>
    /// This implementation of <see cref="IVsProject"/> is a wrapper around the one provided by SSMS that
    /// generates names for new documents according to a <see cref="NameGenerationStrategy"/>.
    /// </summary>
    internal class ProjectWithZalriLioNameGenerator : DisposableBase, IVsProject
    {
        /// <summary>
        /// Owned by this wrapper and released through Marshal.ReleaseComObject on explicit
        /// disposal.
        /// </summary>
        private readonly IVsProject m_Wrapped;
        /// <summary>
        /// Read on every GenerateUniqueItemName call; a value outside the three handled cases makes
        /// that call throw.
        /// </summary>
        private readonly NameGenerationStrategy m_NameGenerationStrategy;

        internal ProjectWithZalriLioNameGenerator(IVsProject wrapped, NameGenerationStrategy nameGenerationStrategy)
        {
            // Only the wrapped project is checked here; the strategy is validated only when a name
            // is generated.
            Aver.ArgumentNotNull(wrapped, "wrapped");
            m_Wrapped = wrapped;
            m_NameGenerationStrategy = nameGenerationStrategy;
        }

        public int IsDocumentInProject(string pszMkDocument, out int pfFound, VSDOCUMENTPRIORITY[] pdwPriority, out uint pitemid)
        {
            base.CheckDisposed();
            // This member, like the other three stubs, throws unconditionally, so a caller gets an
            // exception rather than an HRESULT.
            throw new InvalidStateException("SSMS API has changed. Didn't expect this to be called");
        }

        public int GetMkDocument(uint itemid, out string pbstrMkDocument)
        {
            base.CheckDisposed();
            throw new InvalidStateException("SSMS API has changed. Didn't expect this to be called");
        }

        public int OpenItem(uint itemid, ref Guid rguidLogicalView, IntPtr punkDocDataExisting, out IVsWindowFrame ppWindowFrame)
        {
            base.CheckDisposed();
            throw new InvalidStateException("SSMS API has changed. Didn't expect this to be called");
        }

        public int GetItemContext(uint itemid, out IServiceProvider ppSP)
        {
            base.CheckDisposed();
            throw new InvalidStateException("SSMS API has changed. Didn't expect this to be called");
        }

        public int GenerateUniqueItemName(uint itemidLoc, string pszExt, string pszSuggestedRoot, out string pbstrItemName)
        {
            base.CheckDisposed();
            switch (m_NameGenerationStrategy)
            {
                case NameGenerationStrategy.QueryEditorName:
                    // Defers to SSMS's own numbering of new query names.
                    return m_Wrapped.GenerateUniqueItemName(itemidLoc, pszExt, pszSuggestedRoot, out pbstrItemName);
                case NameGenerationStrategy.ScriptName:
                    // Example: root "Proc1" with extension ".sql" gives "Proc1.sql"; 0 is returned
                    // as success and no check against existing items is made here.
                    pbstrItemName = pszSuggestedRoot + pszExt;
                    return 0;
                case NameGenerationStrategy.ScriptNameWithoutExtension:
                    // Example: root "Proc1" gives "Proc1", whatever the extension.
                    pbstrItemName = pszSuggestedRoot;
                    return 0;
                default:
                    throw new InvalidEnumArgumentException("m_NameGenerationStrategy", (int) m_NameGenerationStrategy, typeof (NameGenerationStrategy));
            }
        }

        public int AddItem(uint itemidLoc, VSADDITEMOPERATION dwAddItemOperation, string pszItemName, uint cFilesToOpen, string[] rgpszFilesToOpen, IntPtr hwndDlgOwner, VSADDRESULT[] pResult)
        {
            base.CheckDisposed();
            // Passed through unchanged, so the file is added under whatever name was generated
            // above.
            return m_Wrapped.AddItem(itemidLoc, dwAddItemOperation, pszItemName, cFilesToOpen, rgpszFilesToOpen, hwndDlgOwner, pResult);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                base.CheckDisposed();
                // The COM reference is released only on explicit disposal; the finalizer path
                // (disposing false) leaves it alone.
                Marshal.ReleaseComObject(m_Wrapped);
            }
            base.Dispose(disposing);
        }
    }
}
