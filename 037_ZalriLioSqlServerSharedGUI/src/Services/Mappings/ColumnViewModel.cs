/*
 * Holds a column's type name and name, both set once in the constructor.
 */
using System.Runtime.CompilerServices;

namespace ZalriLio.SqlServer.SharedGUI.Services.Mappings
{
    public class ColumnViewModel
    {
        public ColumnViewModel(string typeName, string name)
        {
            TypeName = typeName;
            Name = name;
        }
        public string TypeName { get; }
        public string Name { get; }
    }
}
