/*
 * Decides, for one pair of source and target XML schema collections, which drop, create, alter,
 * rebuild or authorization changes to record, and adds them to change lists passed in through the
 * constructor. CalculateWork is the entry point and picks one of five paths. The choice depends on
 * which side is null, whether the target comes from a script folder, and whether the pair is equal
 * once schema object authorization is ignored. When the IncludeDependencies option is on, the drop
 * and rebuild paths also pull in dependent message types, stored procedures, functions and XML
 * indexes. They link those objects' differences to the collection's difference through the
 * dependencies collector. Nothing is executed here: work is only recorded, and AddIfNotExists
 * keeps repeated entries out of each list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.Engine.Model.XmlIndexes;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjectCollections;
using IndexesExtensions = ZalriLio.DalbeBex.Engine.IndexesExtensions;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// Keeps no state of its own beyond the injected calculators and change lists, so every result
    /// of CalculateWork lands in those objects and builds up across calls.
    /// </summary>
    internal class XmlSchemaCollectionChangesCalculator
    {
        private readonly AlterAuthorizationChangesCalculator m_AlterAuthorizationChangesCalculator;
        private readonly DependenciesCollector m_DependenciesCollector;
        private readonly DependenciesResultCalculator m_DependenciesResultCalculator;
        private readonly ExtendedPropertyChangesCalculator m_ExtendedPropertyChangesCalculator;
        private readonly FunctionChangesCalculator m_FunctionChangesCalculator;
        private readonly MessageTypeChangesCalculator m_MessageTypeChangesCalculator;
        /// <summary>
        /// Warnings added here have Possibility severity and tell the user which dependent objects
        /// will be rebuilt or unbound along with the collection.
        /// </summary>
        private readonly Messages m_Warnings;
        private readonly PermissionChangesCalculator m_PermissionChangesCalculator;
        private readonly StoredProcedureChangesCalculator m_StoredProcedureChangesCalculator;
        /// <summary>
        /// The five change sets from here down are only appended to; the function, index, procedure
        /// and table sets receive dependents of the collection, not just the collection itself.
        /// </summary>
        private readonly FunctionsChanges m_FunctionsChanges;
        private readonly IndexesChanges m_IndexesChanges;
        private readonly StoredProceduresChanges m_StoredProceduresChanges;
        private readonly TablesChanges m_TablesChanges;
        private readonly XmlSchemaCollectionsChanges m_XMLSchemaCollectionsChanges;

        /// <summary>
        /// Stores each argument as given; none is checked for null, so a missing one fails only
        /// when a path that uses it runs.
        /// </summary>
        public XmlSchemaCollectionChangesCalculator(MessageTypeChangesCalculator messageTypeChangesCalculator,
            DependenciesCollector dependenciesCollector,
            PermissionChangesCalculator permissionChangesCalculator,
            ExtendedPropertyChangesCalculator extendedPropertyChangesCalculator,
            AlterAuthorizationChangesCalculator alterAuthorizationChangesCalculator,
            DependenciesResultCalculator dependenciesResultCalculator,
            Messages warnings,
            StoredProcedureChangesCalculator storedProcedureChangesCalculator,
            FunctionChangesCalculator functionChangesCalculator,
            FunctionsChanges functionsChanges, XmlSchemaCollectionsChanges xmlSchemaCollectionsChanges, 
            IndexesChanges indexesChanges, StoredProceduresChanges storedProceduresChanges, TablesChanges tablesChanges)
        {
            m_AlterAuthorizationChangesCalculator = alterAuthorizationChangesCalculator;
            m_DependenciesCollector = dependenciesCollector;
            m_DependenciesResultCalculator = dependenciesResultCalculator;
            m_ExtendedPropertyChangesCalculator = extendedPropertyChangesCalculator;
            m_FunctionChangesCalculator = functionChangesCalculator;
            m_FunctionsChanges = functionsChanges;
            m_IndexesChanges = indexesChanges;
            m_MessageTypeChangesCalculator = messageTypeChangesCalculator;
            m_PermissionChangesCalculator = permissionChangesCalculator;
            m_StoredProceduresChanges = storedProceduresChanges;
            m_StoredProcedureChangesCalculator = storedProcedureChangesCalculator;
            m_TablesChanges = tablesChanges;
            m_Warnings = warnings;
            m_XMLSchemaCollectionsChanges = xmlSchemaCollectionsChanges;
        }

        /// <summary>
        /// xmlSchemaCollection is the source side and targetXmlSchemaCollection the target side;
        /// either may be null, but not both.
        /// </summary>
        public void CalculateWork(
            XmlSchemaCollection xmlSchemaCollection,
            XmlSchemaCollection targetXmlSchemaCollection,
            Database sourceDatabase,
            Differences differences,
            Options options,
            IFeatureChecker targetFeatures)
        {
            // With both sides null there is nothing to compare and no difference to look up, so
            // the call is rejected.
            if (xmlSchemaCollection == null && targetXmlSchemaCollection == null)
                throw new ArgumentException("Both database objects to migrate are null.", "xmlSchemaCollection");

            // The difference comes from whichever side exists; the drop and rebuild paths use it
            // as the object that dependents are linked to.
            var xmlDifference = differences.GetDifferenceFromObject(xmlSchemaCollection ?? targetXmlSchemaCollection);

            // Only the target exists, so the collection is removed from the target.
            if (targetXmlSchemaCollection != null && xmlSchemaCollection == null)
            {
                CalculateXmlSchemaCollectionDrop(targetXmlSchemaCollection, differences, options, targetFeatures, xmlDifference);
                return;
            }

            // Only the source exists, since both-null was ruled out above, so the collection is
            // created.
            if (targetXmlSchemaCollection == null)
            {
                CalculateXmlSchemaCollectionCreate(xmlSchemaCollection, options, targetFeatures);
                return;
            }

            // A script-folder target is altered in place and never rebuilt; this test comes before
            // the equality test, so even equal pairs still get permissions and extended properties
            // compared.
            if (targetXmlSchemaCollection.Database.DatabaseSource == DatabaseSource.ScriptFolder)
            {
                CalculateXmlSchemaCollectionAlterInScriptsFolder(xmlSchemaCollection, targetXmlSchemaCollection, options);
                return;
            }

            // Equal once schema object authorization is ignored means only the owner can differ,
            // so an authorization comparison is all that is needed.
            if (xmlSchemaCollection.Equals(targetXmlSchemaCollection, options.Plus(Options.IgnoreSchemaObjectAuthorization)))
            {
                m_AlterAuthorizationChangesCalculator.CompareAlterAuthorization(xmlSchemaCollection, targetXmlSchemaCollection, options); 
                return;
            }

            // Any other difference in the definition is handled by dropping the target collection
            // and creating it again.
            CalculateXmlSchemaCollectionRebuild(xmlSchemaCollection, targetXmlSchemaCollection, sourceDatabase, differences, options, targetFeatures, xmlDifference);
        }

        /// <summary>
        /// Records the target for drop and the source for create; when dependencies are included,
        /// it first unwinds every object bound to the collection so it can be dropped and recreated
        /// around it.
        /// </summary>
        private void CalculateXmlSchemaCollectionRebuild(XmlSchemaCollection xmlSchemaCollection, XmlSchemaCollection targetXmlSchemaCollection, Database sourceDatabase, Differences differences, Options options, IFeatureChecker targetFeatures, Difference xmlDifference)
        {
            m_XMLSchemaCollectionsChanges.XmlSchemaCollectionsToDrop.AddIfNotExists(targetXmlSchemaCollection);
            // Maps the source collection to the target it replaces.
            m_XMLSchemaCollectionsChanges.XmlSchemaTargets[xmlSchemaCollection] = targetXmlSchemaCollection;

            if (options.AreAnyEnabled(Options.IncludeDependencies))
            {
                // rebuild dependent message types
                var sourceMessages = new Dictionary<string, MessageType>();
                // Message types are read from the target collection, because those are the ones
                // bound to the collection being dropped.
                foreach (var messageType in targetXmlSchemaCollection.MessageTypes)
                {
                    // The source message type is looked up by fully qualified name; when it is
                    // absent, the target message type itself is kept below, so whichever exists is
                    // the one recreated.
                    var sourceMessageType = xmlSchemaCollection.MessageTypes[messageType.FullyQualifiedName];
                    m_MessageTypeChangesCalculator.PrepareMessageTypeForDropOrRebuild(sourceMessageType, messageType, options, targetFeatures);
                    // Dictionary.Add throws on a name already present, so each message type name
                    // must occur only once in the target collection.
                    sourceMessages.Add(messageType.FullyQualifiedName, sourceMessageType ?? messageType);
                }

                if (sourceMessages.Count > 0)
                {
                    // Scans all differences for message types whose target object was collected
                    // above; each hit gets a dependency on the collection and is prepared for
                    // creation. For example, if the target holds A and B and only A has a source
                    // counterpart, A is recreated from its source version and B from its target
                    // version.
                    foreach (var difference in differences)
                    {
                        MessageType sourceMessageType;
                        if (difference.DatabaseObjectType == ObjectType.MessageType && difference.ObjectIn2 != null &&
                            sourceMessages.TryGetValue(difference.ObjectIn2.FullyQualifiedName, out sourceMessageType))
                        {
                            // The third argument is true only here; every other AddDependency call
                            // in this class passes false.
                            m_DependenciesCollector.AddDependency(difference, xmlDifference, true);
                            m_MessageTypeChangesCalculator.PrepareMessageTypeForCreate(sourceMessageType, options, targetFeatures);
                        }
                    }

                    // Runs once, after all message type dependencies are added, and only when at
                    // least one message type was found.
                    m_DependenciesResultCalculator.CalculateWorkSetDependencyForMessageTypes(differences);
                }

                // XML fields
                if (targetXmlSchemaCollection.DependentFields.Count > 0)
                {
                    // Bound columns are taken from the target collection, because their indexes
                    // must come off before the drop.
                    foreach (var xmlField in targetXmlSchemaCollection.DependentFields)
                    {
                        IncludeDependentField(xmlField, targetXmlSchemaCollection, differences, xmlDifference);
                    }
                }
                // sprocs
                if (xmlSchemaCollection.DependentStoredProcedures.Count > 0)
                {
                    // Stored procedures and functions come from the source collection's dependents
                    // and are matched to target objects by name in the helpers below.
                    foreach (var sproc in xmlSchemaCollection.DependentStoredProcedures)
                    {
                        IncludeDependentSproc(sproc, targetXmlSchemaCollection, sourceDatabase, differences, options, xmlDifference);
                    }
                }

                // functions
                if (xmlSchemaCollection.DependentFunctions.Count > 0)
                {
                    foreach (var function in xmlSchemaCollection.DependentFunctions)
                    {
                        IncludeDependentFunction(function, targetXmlSchemaCollection, sourceDatabase, differences, options, targetFeatures, xmlDifference);
                    }
                }

            }

            // recreate XML
            m_XMLSchemaCollectionsChanges.XmlSchemaCollectionsToCreate.AddIfNotExists(xmlSchemaCollection);
            // Extended properties and authorization are compared against null, so each one set on
            // the source is treated as new for the recreated collection.
            m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(xmlSchemaCollection.ExtendedProperties, null, options, null, targetFeatures);
            m_AlterAuthorizationChangesCalculator.CompareAlterAuthorization(xmlSchemaCollection, null, options);
            // Permissions are added back only when the source collection has any.
            if (xmlSchemaCollection.Permissions.Any())
            {
                m_PermissionChangesCalculator.AddAlterPermission(xmlSchemaCollection.Permissions);
            }
        }

        /// <summary>
        /// Warns that the function will be rebuilt. If the target database has a function of the
        /// same name, it drops that function and prepares the source function for creation.
        /// </summary>
        private void IncludeDependentFunction(Function f, XmlSchemaCollection targetXmlSchemaCollection, Database sourceDatabase, Differences differences, Options options, IFeatureChecker targetFeatures, Difference xmlDifference)
        {
            var dependentSchemaColDefWarning = "The XML schema collection {0} needs to be rebuilt. The dependent {1} will also be rebuilt. Data will be preserved.";
            m_Warnings.Add(new Message("XMLSchemaRebuildForNonTables", f, WarningSeverity.Possibility, dependentSchemaColDefWarning, targetXmlSchemaCollection.FullyQualifiedName, f.FullyQualifiedName));

            // The lookup uses the source function's fully qualified name in the target
            // collection's database.
            var targetFunction = targetXmlSchemaCollection.Database.Functions[f.FullyQualifiedName];
            if (targetFunction == null)
            {
                // Without a target function there is nothing to drop; the warning above has
                // already been added.
                return;
            }

            m_FunctionsChanges.FunctionsToDrop.AddIfNotExists(targetFunction);
            // Source features come from the source database and target features from the caller's
            // targetFeatures.
            m_FunctionChangesCalculator.PrepareFunctionForCreate(f, sourceDatabase, options, sourceDatabase.GetSupportedFeatures(), targetFeatures);
            // The target function's own dependencies are prepared for recreation as well, since
            // that function is being dropped.
            m_FunctionChangesCalculator.PrepareFunctionDependenciesForReCreate(targetFunction, sourceDatabase, options, false, targetFeatures);
            // The dependency is keyed on the difference of the source function f, whereas the
            // stored procedure helper uses the target procedure's difference.
            m_DependenciesCollector.AddDependency(differences.GetDifferenceFromObject(f), xmlDifference, false);
        }

        /// <summary>
        /// Follows the same steps as IncludeDependentFunction for a stored procedure, but does not
        /// prepare dependents of the target procedure.
        /// </summary>
        private void IncludeDependentSproc(StoredProcedure sproc, XmlSchemaCollection targetXmlSchemaCollection, Database sourceDatabase, Differences differences, Options options, Difference xmlDifference)
        {
            var dependentSchemaColDefWarning = "The XML schema collection {0} needs to be rebuilt. The dependent {1} will also be rebuilt. Data will be preserved.";
            m_Warnings.Add(new Message("XMLSchemaRebuildForNonTables", sproc, WarningSeverity.Possibility, dependentSchemaColDefWarning, targetXmlSchemaCollection.FullyQualifiedName, sproc.FullyQualifiedName));

            var targetSproc = targetXmlSchemaCollection.Database.StoredProcedures[sproc.FullyQualifiedName];
            if (targetSproc == null)
            {
                return;
            }

            m_StoredProceduresChanges.ProceduresToDrop.AddIfNotExists(targetSproc);
            var sourceSupportedFeatures = sourceDatabase.GetSupportedFeatures();
            // Target features come from the target collection's database here, not from a
            // caller-supplied feature checker.
            var targetSupportedFeatures = targetXmlSchemaCollection.Database.GetSupportedFeatures();
            m_StoredProcedureChangesCalculator.PrepareProcedureForCreate(sproc, options, sourceSupportedFeatures, targetSupportedFeatures);
            m_DependenciesCollector.AddDependency(differences.GetDifferenceFromObject(targetSproc), xmlDifference, false);
        }

        /// <summary>
        /// Warns about unbinding the column and links the column's table to the collection. It then
        /// drops the table's XML indexes built on that column, recreating them where the table is
        /// kept.
        /// </summary>
        private void IncludeDependentField(IField f, XmlSchemaCollection targetXmlSchemaCollection, Differences differences, Difference xmlDifference)
        {
            var dependentSchemaColDefWarning = "The XML schema collection {0} needs to be rebuilt. It will be unbound from the {1} column of the {2} table. After the rebuild the XML schema collection will be rebound to the table. The data in the table will be preserved.";
            
            // The table is preferred when set; otherwise the function is used as the owner.
            var parent = (IDatabaseObject)f.Table ?? (IDatabaseObject)f.Function;

            // The warning names the owner, so it is skipped when the field has neither a table nor
            // a function.
            if (parent != null)
            {
                m_Warnings.Add(new Message("XMLSchemaRebuildForTables", parent, WarningSeverity.Possibility, dependentSchemaColDefWarning, targetXmlSchemaCollection.FullyQualifiedName, f.FullyQualifiedName, parent.FullyQualifiedName));
            }

            var dependentTable = f.Table;
            // Fields without a table get only the warning; no dependency or index work follows.
            if (dependentTable == null)
            {
                return;
            }

            m_DependenciesCollector.AddDependency(differences.GetDifferenceFromObject(dependentTable), xmlDifference, false);

            //Drop the primary xml index and its dependent secondary indexes, and recreate them where the table is kept

            var primaryIndex = IndexesExtensions.Xml(dependentTable.Indexes).FirstOrDefault(x => x.XmlPrimaryIndex == null && x.Fields.ContainsField(f.FullyQualifiedName));
            if (primaryIndex == null)
            {
                return;
            }

            // Finds the table in the modify list, if any, whose target is this field's table; the
            // result is null when that table is not being modified.
            var sourceTable = TryGetTargetTableFromSourceField(f);

            var indexesToCreate = m_IndexesChanges.IndexesToCreate;
            var indexesToDrop = m_IndexesChanges.IndexesToDrop;
            var tablesToDrop = m_TablesChanges.TablesToDrop;
            var tablesToRebuild = m_TablesChanges.TablesToRebuild;

            // Secondary XML indexes of that primary which also contain the field are dropped, and
            // recreated unless the skip test below holds.
            foreach (var index in IndexesExtensions.Xml(f.Table.Indexes).Where(x => x.XmlPrimaryIndex == primaryIndex && x.Fields.ContainsField(f.FullyQualifiedName)))
            {
                indexesToDrop.AddIfNotExists(index);

                // Recreation is skipped when the table is dropped or rebuilt, or when a modified
                // source table lacks the primary index; because && binds tighter than ||, a null
                // sourceTable alone never causes a skip. For example, a table in none of the table
                // lists gives sourceTable null and all three tests false, so its indexes are
                // recreated.
                if (tablesToDrop.Contains(f.Table) || tablesToRebuild.Contains(f.Table)
                    || sourceTable != null && !sourceTable.Indexes.Contains(primaryIndex))
                {
                    continue;
                }

                indexesToCreate.AddIfNotExists(index);
            }

            // The primary index is added to the drop list after its secondary indexes.
            indexesToDrop.AddIfNotExists(primaryIndex);

            // Same skip test as inside the loop, applied to the primary index itself.
            if (tablesToDrop.Contains(f.Table) || tablesToRebuild.Contains(f.Table)
                || sourceTable != null && !sourceTable.Indexes.Contains(primaryIndex))
            {
                return;
            }

            indexesToCreate.AddIfNotExists(primaryIndex);
        }

        /// <summary>
        /// Scans every table in the modify list without stopping early, so if several map to
        /// f.Table the last one wins. Returns null when none does; the result is the source-side
        /// key, not the target table.
        /// </summary>
        private Table TryGetTargetTableFromSourceField(IField f)
        {
            Table sourceTable = null;
            foreach (var changedTable in m_TablesChanges.TablesToModify)
            {
                // TableTargets is indexed by the source table, and its value is compared with the
                // field's table.
                if (m_TablesChanges.TableTargets[changedTable.Table] == f.Table)
                {
                    sourceTable = changedTable.Table;
                }
            }
            return sourceTable;
        }

        /// <summary>
        /// For a script-folder target the collection is altered rather than dropped, and only when
        /// its definition differs once schema object authorization is ignored.
        /// </summary>
        private void CalculateXmlSchemaCollectionAlterInScriptsFolder(XmlSchemaCollection xmlSchemaCollection, XmlSchemaCollection targetXmlSchemaCollection, Options options)
        {
            m_XMLSchemaCollectionsChanges.XmlSchemaTargets[xmlSchemaCollection] = targetXmlSchemaCollection;

            if (!xmlSchemaCollection.Equals(targetXmlSchemaCollection, options.Plus(Options.IgnoreSchemaObjectAuthorization)))
            {
                m_XMLSchemaCollectionsChanges.XmlSchemaCollectionsToAlter.AddIfNotExists(xmlSchemaCollection);
            }

            // Permissions, extended properties and authorization are compared between both sides
            // even when no alter was recorded.
            m_PermissionChangesCalculator.AlterPermissions(xmlSchemaCollection, targetXmlSchemaCollection, options);
            // Extended properties use the target database's supported features, not a
            // caller-supplied feature checker.
            m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(xmlSchemaCollection.ExtendedProperties, targetXmlSchemaCollection.ExtendedProperties, options, targetXmlSchemaCollection, targetXmlSchemaCollection.Database.GetSupportedFeatures());
            m_AlterAuthorizationChangesCalculator.CompareAlterAuthorization(xmlSchemaCollection, targetXmlSchemaCollection, options);
        }

        /// <summary>
        /// Creates a collection that exists only in the source, then adds its permissions, extended
        /// properties and authorization as new.
        /// </summary>
        private void CalculateXmlSchemaCollectionCreate(XmlSchemaCollection xmlSchemaCollection, Options options, IFeatureChecker targetFeatures)
        {
            m_XMLSchemaCollectionsChanges.XmlSchemaCollectionsToCreate.AddIfNotExists(xmlSchemaCollection);
            m_PermissionChangesCalculator.AlterPermissionsAfterCreate(xmlSchemaCollection, options);
            m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(xmlSchemaCollection.ExtendedProperties, null, options, null, targetFeatures);
            m_AlterAuthorizationChangesCalculator.CompareAlterAuthorization(xmlSchemaCollection, null, options);
        }

        /// <summary>
        /// Drops a collection that exists only in the target; when dependencies are included, its
        /// dependents are dropped too, and nothing is recreated here.
        /// </summary>
        private void CalculateXmlSchemaCollectionDrop(XmlSchemaCollection targetXmlSchemaCollection,
            Differences differences, Options options, IFeatureChecker targetFeatures, Difference xmlDifference)
        {
            m_XMLSchemaCollectionsChanges.XmlSchemaCollectionsToDrop.AddIfNotExists(targetXmlSchemaCollection);

            if (options.AreAnyEnabled(Options.IncludeDependencies))
            {
                // sortout dependent message types
                foreach (var messageType in targetXmlSchemaCollection.MessageTypes)
                {
                    // A null source message type is passed because the collection has no source
                    // counterpart.
                    m_MessageTypeChangesCalculator.PrepareMessageTypeForDropOrRebuild(null, messageType, options, targetFeatures);
                    var difference = differences.GetDifferenceFromObject(messageType);
                    m_DependenciesCollector.AddDependency(difference, xmlDifference, false);
                }

                // sprocs
                foreach (var sproc in targetXmlSchemaCollection.DependentStoredProcedures)
                {
                    // Unlike the rebuild path, stored procedures and functions come from the
                    // target collection and are dropped directly, without a name lookup or
                    // warning.
                    m_StoredProceduresChanges.ProceduresToDrop.AddIfNotExists(sproc);
                    var difference = differences.GetDifferenceFromObject(sproc);
                    m_DependenciesCollector.AddDependency(difference, xmlDifference, false);
                }

                // functions
                foreach (var function in targetXmlSchemaCollection.DependentFunctions)
                {
                    m_FunctionsChanges.FunctionsToDrop.AddIfNotExists(function);
                    var difference = differences.GetDifferenceFromObject(function);
                    m_DependenciesCollector.AddDependency(difference, xmlDifference, false);
                }

                //dependent XML indexes
                foreach (var xmlField in targetXmlSchemaCollection.DependentFields)
                {
                    // Fields without a table are skipped entirely, without the warning the rebuild
                    // path gives.
                    if (xmlField.Table == null)
                    {
                        continue;
                    }

                    var difference = differences.GetDifferenceFromObject(xmlField.Table);
                    m_DependenciesCollector.AddDependency(difference, xmlDifference, false);

                    //Drop the primary index and its secondary indexes
                    var primaryIndex = IndexesExtensions.Xml(xmlField.Table.Indexes).FirstOrDefault(x => x.XmlPrimaryIndex == null && x.Fields.ContainsField(xmlField.FullyQualifiedName));
                    if (primaryIndex != null)
                    {
                        var xmlIndexes = m_IndexesChanges.IndexesToDrop;
                        // Here every secondary index of the primary is dropped whether or not it
                        // lists the field, unlike the rebuild path, and none is recreated.
                        foreach (var index in IndexesExtensions.Xml(xmlField.Table.Indexes).Where(x => x.XmlPrimaryIndex == primaryIndex))
                            xmlIndexes.AddIfNotExists(index);

                        xmlIndexes.AddIfNotExists(primaryIndex);
                    }
                }
            }
        }

    }    
}
