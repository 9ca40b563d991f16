/*
 * Output formats Binary (0, the default value), Text and Xml.
 */
namespace ModuleOutput
{
    internal enum OutputFormat
    {
        Binary,
        Text,
        Xml
    }
}
