/*
 * Dispatches an IName to the matching abstract handler by its runtime type, so subclasses only
 * implement one method per name kind and recurse through Visit. ObjectName is tested before
 * DatabaseName, so a name that is both is handled as an object.
 */
using System;
using Microsoft.SqlServer.Management.UI.VSIntegration.ObjectExplorer;
using ZalriLio.SharedSSMS.Interface;
using ZalriLio.SharedSSMS.ObjectExplorer;

namespace ZalriLio.SharedSSMS.ObjectExplorer
{
    internal abstract class NameVisitor
    {
        abstract protected string VisitDatabaseName(DatabaseName databaseName,
                                                          IConnectionProperties connProp,
                                                          IExplorerHierarchy hierarchy);

        abstract protected string VisitObjectName(ObjectName objectName,
                                                        IConnectionProperties connProp,
                                                        IExplorerHierarchy hierarchy);
        internal string Visit(IName name,
                              IConnectionProperties connProp,
                              IExplorerHierarchy hierarchy)
        {
            if (name is ObjectName)
            {
                return VisitObjectName((ObjectName)name, connProp, hierarchy);
            }
            else if (name is DatabaseName)
            {
                return VisitDatabaseName((DatabaseName)name, connProp, hierarchy);
            }

            // Any other IName implementation, or a null name, fails the is checks and ends here.
            throw new NotSupportedException();
        }
    }
}
