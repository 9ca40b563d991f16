/*
 * Casing modes for generated text. None comes first and so is the zero default, and ComVisible
 * exposes the enum to COM.
 */
using System.Runtime.InteropServices;

namespace ZalriLio.SqlPrompt.Metadata.Options
{
    [ComVisible(true)]
    public enum AutoCasingBehaviour
    {
        None,
        ForceUpperCase,
        ForceLowerCase,
        ForceUpperCamelCase,
        ForceLowerCamelCase
    }
}
