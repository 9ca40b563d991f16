using System.Windows.Forms;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Vcs;

namespace ZalriLio.SQLSourceControl.CommonUI.Forms
{
    /// <summary>
    /// Asks whether to accept a server certificate that is not trusted (written from the callers:
    /// the read-only callbacks; the certificate error carries no details in this version).
    /// </summary>
    internal static class SrcCInvalidHttpsCertificate
    {
        public static bool Show(IHttpsCertificateError httpsCertificateError, WindowStack windowStack)
        {
            return windowStack.GetBlockingWithParent(parent => MessageBox.Show(parent,
                "The source control server's HTTPS certificate is not trusted. Do you want to accept it?",
                "Untrusted certificate", MessageBoxButtons.YesNo, MessageBoxIcon.Warning)) == DialogResult.Yes;
        }
    }
}
