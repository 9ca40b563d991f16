// Stands in for the repository browser that shows its window and hands back the folder chosen in
// it (a host: no server is reached here). Its window can give no folder, so nothing is chosen.
using System;
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.CommonUI.Controls;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Vcs;

namespace ZalriLio.SQLSourceControl.RepositoryBrowser.Svn
{
    internal sealed class ScriptsRepositoryBrowser<TLoc> : IRepositoryBrowser<TLoc> where TLoc : ISrcCLocation
    {
        private readonly IWin32Window m_Owner;
        private readonly Func<Form> m_CreateForm;

        public ScriptsRepositoryBrowser(IWin32Window owner, Func<Form> createForm)
        {
            m_Owner = owner;
            m_CreateForm = createForm;
        }

        public bool TryGetSrcCLocation(out TLoc location)
        {
            using (var form = m_CreateForm())
                form.ShowDialog(m_Owner);
            location = default(TLoc);
            return false;
        }
    }
}
