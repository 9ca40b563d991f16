using System;
using System.Security.Permissions;
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.Meta;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// Dependency classes that will be returned by dependency queries
    /// </summary>
    [ZalriLio.DalbeBex.Engine.SmartAssembly.DoNotObfuscate]
    enum DependencyClass
    {
        /// <summary>
        /// Values are explicit so each member keeps a fixed number; renumbering changes what each
        /// value maps to.
        /// </summary>
        ObjectOrColumn = 1,
        Type = 6,
        XmlSchemaCollection = 10,
        PartitionFunction = 21,
    }
}
