/*
 * Text encodings a script file can use; UTF-8 appears twice, once with a byte order mark and once
 * without.
 */
using ZalriLio.DalbeBex.Engine.SmartAssembly;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder
{
    [DoNotObfuscateType]
    public enum ScriptEncodingType
    {
        ASCII,
        Windows1252,
        UTF8,
        UTF8_BOM,
        UTF16
    }
}
