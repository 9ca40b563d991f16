/*
 * Supplies the shared Object Explorer logic with the Urn type, loaded by name from the
 * Microsoft.SqlServer.SmoEnum assembly.
 */
using System;
using ZalriLio.SharedSSMS.ObjectExplorer;
using ZalriLio.SharedSSMS.Util;

namespace ZalriLio.SharedSSMS.VersionSpecific
{
    public sealed class ObjectExplorer : ObjectExplorerSharedExceptR2, IObjectExplorer
    {
        protected override Type UrnType
        {
            get { return ReflectionUtils.GetType("Microsoft.SqlServer.SmoEnum", "Microsoft.SqlServer.Management.Smo.Urn"); }
        }
    }
}
