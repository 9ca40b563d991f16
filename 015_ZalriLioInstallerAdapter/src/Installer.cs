/*
 * Reads the project from the provider only once, in the constructor, and serves its title and EULA
 * bytes from those cached fields, so a project the provider returns later is not seen.
 */
using ZalriLio.Installer.Adapter.Interfaces;
using ZalriLio.Installer.Model.Interfaces;

namespace ZalriLio.Installer.Adapter
{
    public class Installer : IInstaller
    {
        readonly byte[] m_Eula;
        readonly string m_Title;

        public Installer(IProjectProvider projectProvider)
        {
            var project = projectProvider.GetProject();
            this.m_Title = project.Title;
            this.m_Eula = project.EULA;
        }

        public string GetTitle()
        {
            return m_Title;
        }

        public byte[] GetEulaAsBytes()
        {
            return m_Eula;
        }
    }
}
