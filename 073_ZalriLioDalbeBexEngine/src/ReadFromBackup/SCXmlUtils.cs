/*
 * Escapes a string for XML, replacing markup characters and line feeds with entity references; a
 * null input returns null.
 */
namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    internal static class SCXmlUtils
    {
        internal static string RemoveUnsafeChars(string s)
        {
            if (s == null)
            {
                return null;
            }
            // Ampersands are replaced first so that the entities added below are not escaped a
            // second time.
            var strXML = s.Replace("&", "&amp;");
            strXML = strXML.Replace("\n", "&#xA;");
            strXML = strXML.Replace("<", "&lt;");
            strXML = strXML.Replace(">", "&gt;");
            strXML = strXML.Replace("'", "&apos;");
            strXML = strXML.Replace("\"", "&quot;");
            return strXML;
        }
    }
}
