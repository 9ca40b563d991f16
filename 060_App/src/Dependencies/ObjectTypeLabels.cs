/*
 * Turns database object types into user-facing labels and converts between the two object-type
 * enumerations. Both label methods use the enum member's name as a key in one shared resource
 * table. For values their switch does not list, they fall back to the key of the None member.
 * ToDependencyViewerObjectType maps an ObjectType onto the DependencyViewerObjectType of the same
 * name, except for two renamed members. A label can therefore be read directly from an ObjectType
 * or after conversion, and the two routes can read different keys.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Resources;
using System.Text;
using ZalriLio.DependencyViewer.Engine;
using ZalriLio.DalbeBex.Engine;

namespace Dependencies
{
    /// <summary>
    /// Match SQL Compare:s ObjectType with Dependency Viewers DependencyViewerObjectType.
    /// </summary>
    internal class ObjectTypeLabels
    {
        /// <summary>
        /// Created once, on the class's first use. ResourceManagerFactory names the resource set
        /// after this type's full name and looks for it in this type's assembly, so every label key
        /// used below has to exist in that resource set. ResourceManager.GetString returns null for
        /// a key it cannot find.
        /// </summary>
        private static readonly ResourceManager ResourceManager = ResourceManagerFactory.CreateResourceManager(typeof(ObjectTypeLabels));

        /// <summary>
        /// Private, so the class is used only through its static members.
        /// </summary>
        private ObjectTypeLabels()
        {
        }

        /// <summary>
        /// Gets the friendly name (as used in the user interface) for an object type from SQL Compare.
        /// </summary>
        /// <param name="objectType">The type of database object.</param>
        /// <returns>The user-friendly name of that type of object.</returns>
        public static string GetObjectTypeLabel(ObjectType objectType)
        {
            // Each listed member reads the resource keyed by its own name; for example,
            // ObjectType.Table reads the key Table. Any other value reads the key None, including
            // an integer cast to ObjectType that has no named member.
            switch (objectType)
            {
                case ObjectType.None:
                case ObjectType.Table:
                case ObjectType.StoredProcedure:
                case ObjectType.View:
                case ObjectType.Default:
                case ObjectType.FullTextCatalog:
                case ObjectType.Function:
                case ObjectType.Role:
                case ObjectType.Rule:
                case ObjectType.User:
                case ObjectType.UserDefinedType:
                case ObjectType.Trigger:
                case ObjectType.DatabaseTrigger:
                case ObjectType.Assembly:
                case ObjectType.Synonym:
                case ObjectType.XmlSchemaCollection:
                case ObjectType.MessageType:
                case ObjectType.Contract:
                case ObjectType.Queue:
                case ObjectType.Service:
                case ObjectType.Route:
                case ObjectType.EventNotification:
                case ObjectType.PartitionScheme:
                case ObjectType.PartitionFunction:
                case ObjectType.Column:
                case ObjectType.Index:
                case ObjectType.Schema:
                case ObjectType.ServiceBinding:
                case ObjectType.Certificate:
                case ObjectType.SymmetricKey:
                case ObjectType.AsymmetricKey:
                case ObjectType.FullTextStoplist:
                case ObjectType.Sequence:
                case ObjectType.SearchPropertyList:
                    // ToString on a named enum member gives its identifier, and that identifier is
                    // the resource key. Renaming an enum member therefore changes which label is
                    // read.
                    return ResourceManager.GetString(objectType.ToString());
                default:
                    // Reads the None label instead of looking up the value's own name, so every
                    // unlisted type shows the same text as None.
                    return ResourceManager.GetString(ObjectType.None.ToString());
            }
        }


        /// <summary>
        /// Uses the same lookup scheme as GetObjectTypeLabel on the Dependency Viewer enumeration.
        /// Listed members read the key of their own name, and everything else reads the key None.
        /// Where a member was renamed in conversion, the key differs from the ObjectType one, for
        /// example Field instead of Column and DdlTrigger instead of DatabaseTrigger.
        /// </summary>
        public static string GetDependencyViewerLabel(DependencyViewerObjectType dependencyViewerObjectType)
        {
            switch (dependencyViewerObjectType)
            {
                // Unknown reads its own key Unknown instead of falling into the default branch, so
                // it keeps a label separate from None.
                case DependencyViewerObjectType.Unknown:
                    return ResourceManager.GetString(dependencyViewerObjectType.ToString());
                case DependencyViewerObjectType.None:
                case DependencyViewerObjectType.Table:
                case DependencyViewerObjectType.StoredProcedure:
                case DependencyViewerObjectType.View:
                case DependencyViewerObjectType.Default:
                case DependencyViewerObjectType.FullTextCatalog:
                case DependencyViewerObjectType.Function:
                case DependencyViewerObjectType.Role:
                case DependencyViewerObjectType.Rule:
                case DependencyViewerObjectType.User:
                case DependencyViewerObjectType.UserDefinedType:
                case DependencyViewerObjectType.Trigger:
                case DependencyViewerObjectType.DdlTrigger:
                case DependencyViewerObjectType.Assembly:
                case DependencyViewerObjectType.Synonym:
                case DependencyViewerObjectType.XmlSchemaCollection:
                case DependencyViewerObjectType.MessageType:
                case DependencyViewerObjectType.Contract:
                case DependencyViewerObjectType.Queue:
                case DependencyViewerObjectType.Service:
                case DependencyViewerObjectType.Route:
                case DependencyViewerObjectType.EventNotification:
                case DependencyViewerObjectType.PartitionScheme:
                case DependencyViewerObjectType.PartitionFunction:
                // Field is the key reached from ObjectType.Column through
                // ToDependencyViewerObjectType.
                case DependencyViewerObjectType.Field:
                case DependencyViewerObjectType.Index:
                case DependencyViewerObjectType.Schema:
                case DependencyViewerObjectType.ServiceBinding:
                case DependencyViewerObjectType.Certificate:
                case DependencyViewerObjectType.SymmetricKey:
                case DependencyViewerObjectType.AsymmetricKey:
                // ForeignKey, FileGroup and CheckConstraint have labels here, but
                // ToDependencyViewerObjectType never returns them. A label for them therefore
                // comes only from values that were not converted from an ObjectType.
                case DependencyViewerObjectType.ForeignKey:
                case DependencyViewerObjectType.FileGroup:
                case DependencyViewerObjectType.CheckConstraint:
                case DependencyViewerObjectType.FullTextStoplist:
                case DependencyViewerObjectType.Sequence:
                case DependencyViewerObjectType.SearchPropertyList:
                    return ResourceManager.GetString(dependencyViewerObjectType.ToString());
                default:
                    // Unlike Unknown, every value outside the list shares the None label.
                    return ResourceManager.GetString(DependencyViewerObjectType.None.ToString());
            }
        }

        /// <summary>
        /// Maps each listed ObjectType to the DependencyViewerObjectType member of the same name,
        /// with two exceptions: DatabaseTrigger becomes DdlTrigger and Column becomes Field. Traced
        /// through the label methods, ObjectType.Column reads the key Column in GetObjectTypeLabel
        /// but the key Field in GetDependencyViewerLabel after conversion. The two routes thus read
        /// separate resource entries.
        /// </summary>
        public static DependencyViewerObjectType ToDependencyViewerObjectType(ObjectType objectType)
        {
            switch (objectType)
            {
                case ObjectType.None:
                    return DependencyViewerObjectType.None;
                case ObjectType.Table:
                    return DependencyViewerObjectType.Table;
                case ObjectType.StoredProcedure:
                    return DependencyViewerObjectType.StoredProcedure;
                case ObjectType.View:
                    return DependencyViewerObjectType.View;
                case ObjectType.Default:
                    return DependencyViewerObjectType.Default;
                case ObjectType.FullTextCatalog:
                    return DependencyViewerObjectType.FullTextCatalog;
                case ObjectType.Function:
                    return DependencyViewerObjectType.Function;
                case ObjectType.Role:
                    return DependencyViewerObjectType.Role;
                case ObjectType.Rule:
                    return DependencyViewerObjectType.Rule;
                case ObjectType.User:
                    return DependencyViewerObjectType.User;
                case ObjectType.UserDefinedType:
                    return DependencyViewerObjectType.UserDefinedType;
                case ObjectType.Trigger:
                    return DependencyViewerObjectType.Trigger;
                // After conversion, the label for DatabaseTrigger is read from the key DdlTrigger.
                case ObjectType.DatabaseTrigger:
                    return DependencyViewerObjectType.DdlTrigger;
                case ObjectType.Assembly:
                    return DependencyViewerObjectType.Assembly;
                case ObjectType.Synonym:
                    return DependencyViewerObjectType.Synonym;
                case ObjectType.XmlSchemaCollection:
                    return DependencyViewerObjectType.XmlSchemaCollection;
                case ObjectType.MessageType:
                    return DependencyViewerObjectType.MessageType;
                case ObjectType.Contract:
                    return DependencyViewerObjectType.Contract;
                case ObjectType.Queue:
                    return DependencyViewerObjectType.Queue;
                case ObjectType.Service:
                    return DependencyViewerObjectType.Service;
                case ObjectType.Route:
                    return DependencyViewerObjectType.Route;
                case ObjectType.EventNotification:
                    return DependencyViewerObjectType.EventNotification;
                case ObjectType.PartitionScheme:
                    return DependencyViewerObjectType.PartitionScheme;
                case ObjectType.PartitionFunction:
                    return DependencyViewerObjectType.PartitionFunction;
                // After conversion, a column's label comes from the key Field.
                case ObjectType.Column:
                    return DependencyViewerObjectType.Field;
                case ObjectType.Index:
                    return DependencyViewerObjectType.Index;
                case ObjectType.Schema:
                    return DependencyViewerObjectType.Schema;
                case ObjectType.ServiceBinding:
                    return DependencyViewerObjectType.ServiceBinding;
                case ObjectType.Certificate:
                    return DependencyViewerObjectType.Certificate;
                case ObjectType.SymmetricKey:
                    return DependencyViewerObjectType.SymmetricKey;
                case ObjectType.AsymmetricKey:
                    return DependencyViewerObjectType.AsymmetricKey;
                case ObjectType.FullTextStoplist:
                    return DependencyViewerObjectType.FullTextStoplist;
                case ObjectType.Sequence:
                    return DependencyViewerObjectType.Sequence;
                case ObjectType.SearchPropertyList:
                    return DependencyViewerObjectType.SearchPropertyList;
                default:
                    // Unlisted ObjectType values become None, whose label is the same None text
                    // that both label methods use as their fallback.
                    return DependencyViewerObjectType.None;
            }
        }
    }
}
