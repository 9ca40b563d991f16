/*
 * Wraps the IVsProject that is handed to SSMS's script factory, so the name of a new query window
 * follows a NameGenerationStrategy. GenerateUniqueItemName chooses the name, and AddItem is
 * forwarded to the wrapped project. The other IVsProject methods shown throw, because the factory
 * is not expected to call them. The wrapper releases the COM reference it is given when it is
 * disposed.
 */
using System;
using System.ComponentModel;
using Microsoft.VisualStudio.Shell.Interop;
using OLE_Interop = Microsoft.VisualStudio.OLE.Interop;


namespace ZalriLio.SharedSSMS.VersionSpecific
{
    internal class ProjectWithZalriLioNameGenerator : IVsProject, IDisposable
    {
        /// <summary>
        /// COM project that receives the forwarded calls. It is released in Dispose, after which no
        /// call may be forwarded to it.
        /// </summary>
        private readonly IVsProject m_Wrapped;
        private readonly NameGenerationStrategy m_NameGenerationStrategy;

        internal ProjectWithZalriLioNameGenerator(IVsProject wrapped, NameGenerationStrategy nameGenerationStrategy)
        {
            // A null project is refused up front, since every forwarded call and Dispose depend on
            // it.
            if (wrapped == null) throw new ArgumentNullException("wrapped");
            this.m_Wrapped = wrapped;
            this.m_NameGenerationStrategy = nameGenerationStrategy;
        }

        public int IsDocumentInProject(string pszMkDocument, out int pfFound, VSDOCUMENTPRIORITY[] pdwPriority,
                                       out uint pitemid)
        {
            // Throwing here makes any such call from the factory fail with this message instead of
            // reaching the wrapped project.
            throw new InvalidOperationException("SSMS API has changed. Didn't expect this to be called");
        }

        public int GetMkDocument(uint itemid, out string pbstrMkDocument)
        {
            throw new InvalidOperationException("SSMS API has changed. Didn't expect this to be called");
        }

        public int OpenItem(uint itemid, ref Guid rguidLogicalView, IntPtr punkDocDataExisting, out IVsWindowFrame ppWindowFrame)
        {
            throw new InvalidOperationException("SSMS API has changed. Didn't expect this to be called");
        }

        public int GetItemContext(uint itemid, out OLE_Interop.IServiceProvider ppSP)
        {
            throw new InvalidOperationException("SSMS API has changed. Didn't expect this to be called");
        }

        /// <summary>
        /// This method is called by SSMS to obtain a name for the new query window.
        /// </summary>
        /// <param name="pszSuggestedRoot">Typically SQLQuery</param>
        /// <param name="pszExt">Typically .sql</param>
        public int GenerateUniqueItemName(uint itemidLoc, string pszExt, string pszSuggestedRoot, out string pbstrItemName)
        {
            // UniqueQueryName lets the wrapped project produce its own unique name. The two
            // precise strategies build the name from the suggested root and do no clash check. For
            // example, root "Report" with extension ".sql" gives "Report.sql", or just "Report"
            // when the extension is ignored.
            switch (m_NameGenerationStrategy)
            {
                case NameGenerationStrategy.UniqueQueryName:
                    return m_Wrapped.GenerateUniqueItemName(
                        itemidLoc,
                        pszExt,
                        pszSuggestedRoot,
                        out pbstrItemName);
                case NameGenerationStrategy.PrecisePlainName:
                    pbstrItemName = pszSuggestedRoot + pszExt;
                    return VSConstants.S_OK;
                case NameGenerationStrategy.PrecisePlainNameIgnoringExtension:
                    pbstrItemName = pszSuggestedRoot;
                    return VSConstants.S_OK;
                default:
                    // Any other value, such as an integer cast to the enum that has no member,
                    // raises InvalidEnumArgumentException.
                    throw new InvalidEnumArgumentException("m_NameGenerationStrategy", (int)m_NameGenerationStrategy, typeof(NameGenerationStrategy));
            }
        }

        public int AddItem(uint itemidLoc, VSADDITEMOPERATION dwAddItemOperation, string pszItemName, uint cFilesToOpen, string[] rgpszFilesToOpen, IntPtr hwndDlgOwner, VSADDRESULT[] pResult)
        {
            // Adding the item is left entirely to the real project, so only the chosen name
            // differs from the factory's normal flow.
            return m_Wrapped.AddItem(
                itemidLoc,
                dwAddItemOperation,
                pszItemName,
                cFilesToOpen,
                rgpszFilesToOpen,
                hwndDlgOwner,
                pResult);
        }

        public void Dispose()
        {
            // Drops this wrapper's COM reference to the wrapped project.
            System.Runtime.InteropServices.Marshal.ReleaseComObject(m_Wrapped);
        }
    }
}
