/*
 * Bundles a parsed login element with its encapsulating element, the file it came from and whether
 * it is a Windows login; every property stays settable after construction.
 */
using System.IO;
using ZalriLio.DalbeBex.ASTParser.Syntax;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder
{
    internal sealed class LoginInfo
    {
        internal LoginInfo(Element login, Element encapElement, FileInfo fileInfo, bool windowsLogin)
        {
            LoginAst = login;
            LoginEncapsulatingElement = encapElement;
            ElementFileInfo = fileInfo;
            WindowsLogin = windowsLogin;
        }

        internal FileInfo ElementFileInfo { get; set; }
        internal Element LoginEncapsulatingElement { get; set; }
        internal Element LoginAst { get; set; }
        internal bool WindowsLogin { get; set; }
    }
}
