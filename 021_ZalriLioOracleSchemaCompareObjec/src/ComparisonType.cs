/*
 * Lists the values a Comparison attribute takes on model members: None, Parent or Class.
 */
using System.ComponentModel;
using System.Reflection;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    [Obfuscation(Exclude = false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public enum ComparisonType
    {
                None = 0,
                Parent = 1,
                Class = 2,
    }
}
