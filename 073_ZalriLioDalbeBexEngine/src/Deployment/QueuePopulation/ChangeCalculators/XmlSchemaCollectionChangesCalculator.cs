/*
 * Works out how one pair of matched XML schema collections is deployed, and records the result in
 * the shared XmlSchemaCollectionsChanges lists and target map. CalculateWork drops a collection
 * missing from the source and creates one missing from the target. It alters when generating
 * script actions, and otherwise rebuilds the collection whenever it differs in anything besides
 * authorization. When dependencies are included, drops and rebuilds spread to message types,
 * stored procedures, functions, and XML indexes on tables with columns bound to the collection.
 * Each of these is queued through its own calculator and recorded with the dependencies collector,
 * and rebuilt dependents also add warnings to the shared message list.
 */
using System;
using System.Linq;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.DalbeBex.Engine.DatabaseObjectCollections;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.SubObjects;

namespace ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators
{
	internal class XmlSchemaCollectionChangesCalculator : IChangesCalculator
	{
		private readonly Messages m_Warnings;
		private readonly XmlSchemaCollectionsChanges m_XMLSchemaCollectionsChanges;
		private readonly PermissionChangesCalculator m_PermissionChangesCalculator;
		private readonly ExtendedPropertyChangesCalculator m_ExtendedPropertyChangesCalculator;
		private readonly AlterAuthorizationChangesCalculator m_AlterAuthorizationChangesCalculator;
		private readonly IndexChangesCalculator m_IndexChangesCalculator;
		private readonly MessageTypeChangesCalculator m_MessageTypeChangesCalculator;
		private readonly StoredProcedureChangesCalculator m_StoredProcedureChangesCalculator;
		private readonly FunctionChangesCalculator m_FunctionChangesCalculator;
		private readonly TableChangesCalculator m_TablesChangesCalculator;
		private readonly DependenciesCollector m_DependenciesCollector;
	    private readonly Options m_Options;
	    private readonly bool m_GeneratingScriptActions;

		public XmlSchemaCollectionChangesCalculator(Messages warnings, 
			XmlSchemaCollectionsChanges xmlSchemaCollectionsChanges,
			PermissionChangesCalculator permissionChangesCalculator,
			ExtendedPropertyChangesCalculator extendedPropertyChangesCalculator,
			AlterAuthorizationChangesCalculator alterAuthorizationChangesCalculator,
			IndexChangesCalculator indexChangesCalculator,
			MessageTypeChangesCalculator messageTypeChangesCalculator,
			StoredProcedureChangesCalculator storedProcedureChangesCalculator,
			FunctionChangesCalculator functionChangesCalculator,
			TableChangesCalculator tablesChangesCalculator,
			DependenciesCollector dependenciesCollector,
            Options options,
            bool generatingScriptActions)
		{
			m_Warnings = warnings;
			m_XMLSchemaCollectionsChanges = xmlSchemaCollectionsChanges;
			m_PermissionChangesCalculator = permissionChangesCalculator;
			m_ExtendedPropertyChangesCalculator = extendedPropertyChangesCalculator;
			m_AlterAuthorizationChangesCalculator = alterAuthorizationChangesCalculator;
			m_IndexChangesCalculator = indexChangesCalculator;
			m_MessageTypeChangesCalculator = messageTypeChangesCalculator;
			m_StoredProcedureChangesCalculator = storedProcedureChangesCalculator;
			m_FunctionChangesCalculator = functionChangesCalculator;
			m_TablesChangesCalculator = tablesChangesCalculator;
			m_DependenciesCollector = dependenciesCollector;
		    m_Options = options;
		    m_GeneratingScriptActions = generatingScriptActions;
		}


		public void CalculateWork(IDatabaseObject sourceObject, IDatabaseObject targetObject, bool ignored = false)
		{
			var sourceXmlSchemaCollection = sourceObject as XmlSchemaCollection;
			var targetXmlSchemaCollection = targetObject as XmlSchemaCollection;

			if (sourceXmlSchemaCollection == null && targetXmlSchemaCollection == null)
			{
				// Only the both-null case is rejected. A single null side selects drop or create
				// below.
				throw new ArgumentException("Both database objects to migrate are null.", "sourceObject");
			}

			if (sourceXmlSchemaCollection == null)
			{
				QueueObjectForDrop(targetXmlSchemaCollection);
				return;
			}
            
		    if (targetXmlSchemaCollection == null)
		    {
                QueueObjectForCreate(sourceXmlSchemaCollection);
                return;
		    }

			if (m_GeneratingScriptActions)
			{
				// In script-action mode every matched pair goes through alter, even when nothing
				// differs, so permissions, extended properties and authorization are still diffed.
				QueueObjectForAlter(sourceXmlSchemaCollection, targetXmlSchemaCollection);
                return;
			}
            
            // Outside script-action mode the collection itself is never altered in place. Any
            // difference other than authorization becomes a drop and create.
            if (MustRebuild(sourceXmlSchemaCollection, targetXmlSchemaCollection))
			{
				QueueObjectForRebuild(sourceXmlSchemaCollection, targetXmlSchemaCollection);
			    return;
			}
            
			// Equal collections only have their authorization compared.
			m_AlterAuthorizationChangesCalculator.ProcessAuthorization(sourceXmlSchemaCollection, targetXmlSchemaCollection);
		}

		private bool MustRebuild(XmlSchemaCollection sourceXmlSchemaCollection, XmlSchemaCollection targetXmlSchemaCollection)
		{
		    // Authorization is ignored here because ProcessAuthorization handles it without a
		    // rebuild.
		    return !sourceXmlSchemaCollection.Equals(targetXmlSchemaCollection, m_Options.Plus(Options.IgnoreSchemaObjectAuthorization));
		}

		private void QueueObjectForDrop(XmlSchemaCollection targetXmlSchemaCollection)
		{
			m_XMLSchemaCollectionsChanges.XmlSchemaCollectionsToDrop.AddIfNotExists(targetXmlSchemaCollection);

			// Without IncludeDependencies only the collection itself is queued, and none of its
			// dependents are.
			if (!m_Options.AreAnyEnabled(Options.IncludeDependencies))
			{
				return;
			}

			DropDependentObjects(targetXmlSchemaCollection);
		}

		private void QueueObjectForCreate(XmlSchemaCollection xmlSchemaCollection)
		{
			m_XMLSchemaCollectionsChanges.XmlSchemaCollectionsToCreate.AddIfNotExists(xmlSchemaCollection);

			// Each of the three calculators receives the new collection with no target, so
			// permissions, extended properties and authorization are all queued as part of the
			// create.
			m_PermissionChangesCalculator.AlterPermissionsAfterCreate(xmlSchemaCollection, m_Options);
			m_ExtendedPropertyChangesCalculator.ProcessExtendedProperties(xmlSchemaCollection.ExtendedProperties, null, null);
			m_AlterAuthorizationChangesCalculator.ProcessAuthorization(xmlSchemaCollection, null);
		}

		private void QueueObjectForAlter(XmlSchemaCollection xmlSchemaCollection, XmlSchemaCollection targetXmlSchemaCollection)
		{
			// The mapping is stored for every altered pair. The alter entry is added only when the
			// collections differ apart from authorization.
			m_XMLSchemaCollectionsChanges.XmlSchemaTargets[xmlSchemaCollection] = targetXmlSchemaCollection;
		    if (!xmlSchemaCollection.Equals(targetXmlSchemaCollection, m_Options.Plus(Options.IgnoreSchemaObjectAuthorization)))
		    {
				m_XMLSchemaCollectionsChanges.XmlSchemaCollectionsToAlter.AddIfNotExists(xmlSchemaCollection);
			}

			m_PermissionChangesCalculator.ProcessPermissions(xmlSchemaCollection, targetXmlSchemaCollection, m_Options);
			m_ExtendedPropertyChangesCalculator.ProcessExtendedProperties(xmlSchemaCollection.ExtendedProperties, targetXmlSchemaCollection.ExtendedProperties, targetXmlSchemaCollection);
			m_AlterAuthorizationChangesCalculator.ProcessAuthorization(xmlSchemaCollection, targetXmlSchemaCollection);
		}

		private void QueueObjectForRebuild(XmlSchemaCollection sourceXmlSchemaCollection, XmlSchemaCollection targetXmlSchemaCollection)
		{
			// The target is queued for drop and mapped before dependents are processed. The source
			// is added to the create list only after them.
			m_XMLSchemaCollectionsChanges.XmlSchemaCollectionsToDrop.AddIfNotExists(targetXmlSchemaCollection);
			m_XMLSchemaCollectionsChanges.XmlSchemaTargets[sourceXmlSchemaCollection] = targetXmlSchemaCollection;

			if (m_Options.AreAnyEnabled(Options.IncludeDependencies))
			{
				RebuildDependentObjects(sourceXmlSchemaCollection, targetXmlSchemaCollection);
			}

			m_XMLSchemaCollectionsChanges.XmlSchemaCollectionsToCreate.AddIfNotExists(sourceXmlSchemaCollection);

            m_ExtendedPropertyChangesCalculator.ProcessExtendedProperties(sourceXmlSchemaCollection.ExtendedProperties, null, null);
            m_AlterAuthorizationChangesCalculator.ProcessAuthorization(sourceXmlSchemaCollection, null);
            // Permissions are re-added through AddAlterPermission only when the source has any.
            if (sourceXmlSchemaCollection.Permissions.Any())
			{
				m_PermissionChangesCalculator.AddAlterPermission(sourceXmlSchemaCollection.Permissions);
			}
		}

		private void DropDependentObjects(XmlSchemaCollection targetXmlSchemaCollection)
		{
			// Each dependent message type, stored procedure and function is queued for drop. It is
			// also recorded against the collection so it can be shown as a dependency.
			foreach (var messageType in targetXmlSchemaCollection.MessageTypes)
			{
				m_MessageTypeChangesCalculator.QueueObjectForDrop(messageType);
				m_DependenciesCollector.AddDependencyForUi(messageType, targetXmlSchemaCollection);
			}

			foreach (var storedProcedure in targetXmlSchemaCollection.DependentStoredProcedures)
			{
				m_StoredProcedureChangesCalculator.QueueObjectForDrop(storedProcedure);
				m_DependenciesCollector.AddDependencyForUi(storedProcedure, targetXmlSchemaCollection);
			}

			foreach (var function in targetXmlSchemaCollection.DependentFunctions)
			{
				m_FunctionChangesCalculator.QueueObjectForDrop(function, null);
				m_DependenciesCollector.AddDependencyForUi(function, targetXmlSchemaCollection);
			}

			foreach (var dependentField in targetXmlSchemaCollection.DependentFields)
			{
				// Fields without a table are skipped. For the rest, the table is recorded as a
				// dependency and its XML indexes are searched.
				if (dependentField.Table == null)
				{
					continue;
				}
				m_DependenciesCollector.AddDependencyForUi(dependentField.Table, targetXmlSchemaCollection);
				var dependentIndexes = dependentField.Table.Indexes.Xml();
				foreach (var dependentIndex in dependentIndexes)
				{
					// Indexes that have a primary XML index are secondaries and are skipped here.
					// The first index without one is treated as the primary.
					if (dependentIndex.XmlPrimaryIndex != null)
					{
						continue;
					}
					// we'll need to drop the dependent xml indexes that have this primary xml index
					var dependentSecondaryIndexes = dependentField.Table.Indexes.Xml();
					// Secondaries pointing at that primary are queued for drop before the primary
					// itself.
					foreach (var dependentIndex2 in dependentSecondaryIndexes)
					{
						if (dependentIndex2.XmlPrimaryIndex == dependentIndex)
						{
							m_IndexChangesCalculator.QueueObjectForDrop(dependentIndex2);
						}
					}
					m_IndexChangesCalculator.QueueObjectForDrop(dependentIndex);
					// Only the first primary XML index found on the table is handled, and its
					// fields are not checked against the dependent field.
					break;
				}
			}
		}

		private void RebuildDependentObjects(XmlSchemaCollection sourceXmlSchemaCollection, XmlSchemaCollection targetXmlSchemaCollection)
		{
			foreach (var dependentMessageType in targetXmlSchemaCollection.MessageTypes)
			{
				// Message types are matched by name. When the source has no match, the target's
				// type is shown as the dependency and a null source is passed to
				// QueueObjectForRebuild.
				var sourceMessageType = sourceXmlSchemaCollection.MessageTypes[dependentMessageType.FullyQualifiedName];
				m_DependenciesCollector.AddDependencyForUi(sourceMessageType ?? dependentMessageType, sourceXmlSchemaCollection);
				m_MessageTypeChangesCalculator.QueueObjectForRebuild(sourceMessageType, dependentMessageType);
			}

			// The count is checked on the target, and the loop runs over the target's fields,
			// which are the columns to unbind and rebind.
			if (targetXmlSchemaCollection.DependentFields.Count > 0)
			{
				foreach (var dependentField in targetXmlSchemaCollection.DependentFields)
				{
					IncludeDependentField(dependentField, targetXmlSchemaCollection);
				}
			}

			// Stored procedures and functions are taken from the source collection, while fields
			// come from the target. Each procedure and function is then looked up by name in the
			// target database.
			if (sourceXmlSchemaCollection.DependentStoredProcedures.Count > 0)
			{
				foreach (var dependentStoredProcedures in sourceXmlSchemaCollection.DependentStoredProcedures)
				{
					IncludeDependentSproc(dependentStoredProcedures, targetXmlSchemaCollection);
				}
			}

			if (sourceXmlSchemaCollection.DependentFunctions.Count > 0)
			{
				foreach (var dependentFunction in sourceXmlSchemaCollection.DependentFunctions)
				{
					IncludeDependentFunction(dependentFunction, targetXmlSchemaCollection);
				}
			}
		}

		private void IncludeDependentFunction(Function dependentFunction, XmlSchemaCollection targetXmlSchemaCollection)
		{
			// The warning is added before the lookup. It therefore appears even when the function
			// is absent from the target database and nothing else is queued.
			AddNonTableRebuildWarning(dependentFunction, targetXmlSchemaCollection);

			var targetFunction = targetXmlSchemaCollection.Database.Functions[dependentFunction.FullyQualifiedName];
			if (targetFunction == null)
			{
				return;
			}
			// The source function is recorded as the dependency. The target function is dropped
			// with the source passed alongside, and then the source is created.
			m_DependenciesCollector.AddDependencyForUi(dependentFunction, targetXmlSchemaCollection);
			m_FunctionChangesCalculator.QueueObjectForDrop(targetFunction, dependentFunction);
			m_FunctionChangesCalculator.QueueObjectForCreate(dependentFunction, null);
		}

		private void IncludeDependentSproc(StoredProcedure dependentSproc, XmlSchemaCollection targetXmlSchemaCollection)
		{
			AddNonTableRebuildWarning(dependentSproc, targetXmlSchemaCollection);

			var targetSproc = targetXmlSchemaCollection.Database.StoredProcedures[dependentSproc.FullyQualifiedName];
			if (targetSproc == null)
			{
				return;
			}

			// Unlike the function case, the target procedure is the one recorded as the
			// dependency.
			m_DependenciesCollector.AddDependencyForUi(targetSproc, targetXmlSchemaCollection);
			m_StoredProcedureChangesCalculator.QueueObjectForDrop(targetSproc);
			m_StoredProcedureChangesCalculator.QueueObjectForCreate(dependentSproc);
		}

		private void AddNonTableRebuildWarning(IDatabaseObject dependentObject, XmlSchemaCollection targetXmlSchemaCollection)
		{
			// {0} is filled with the collection's name and {1} with the dependent object's name.
			m_Warnings.Add(new Message("XMLSchemaRebuildForNonTables", "XML schema collection rebuild", dependentObject, WarningSeverity.Low, 
                "The XML schema collection {0} needs to be rebuilt. The dependent {1} will also be rebuilt. Data will be preserved.", targetXmlSchemaCollection.FullyQualifiedName, dependentObject.FullyQualifiedName));
		}

		private void IncludeDependentField(IField dependentField, XmlSchemaCollection targetXmlSchemaCollection)
		{
			if (dependentField.Table == null)
			{
				return;
			}

			// The three placeholders take the collection, column and table names in that order.
			m_Warnings.Add(new Message("XMLSchemaRebuildForTables", "XML schema collection rebuild", dependentField.Table, WarningSeverity.Low, "The XML schema collection {0} needs to be rebuilt. It will be unbound from the {1} column of the {2} table. " +
				"After the rebuild the XML schema collection will be rebound to the table. The data in the table will be preserved.",
				targetXmlSchemaCollection.FullyQualifiedName, dependentField.FullyQualifiedName, dependentField.Table.FullyQualifiedName));

			m_DependenciesCollector.AddDependencyForUi(dependentField.Table, targetXmlSchemaCollection);
			var xmlIndexes = dependentField.Table.Indexes.Xml();
			// The loop stops at the first primary XML index that covers the column. That index is
			// dropped and possibly recreated, and its secondaries follow through
			// RebuildSecondaryIndexes before the method returns.
			foreach (var xmlIndex in xmlIndexes)
			{
				// we don't need to drop the secondary indexes first since dropping the primary index will result in the secondary indexes being dropped!
				var indexWillNotCascadeDropSecondaryIndexes = xmlIndex.XmlPrimaryIndex != null ||
					!xmlIndex.Fields.ContainsField(dependentField.FullyQualifiedName);
				if (indexWillNotCascadeDropSecondaryIndexes)
				{
					continue;
				}

				// The target table is found by the source table's fully qualified name, and it is
				// null when no such table exists in the target.
				var targetTable = targetXmlSchemaCollection.Database.Tables[dependentField.Table.FullyQualifiedName];
				m_IndexChangesCalculator.QueueObjectForDrop(xmlIndex);
				// Recreation is skipped when the table calculator already drops or rebuilds the
				// table. Otherwise the index is recreated if the target table is missing or its
				// indexes contain this index.
				if (!m_TablesChangesCalculator.IsDroppedOrRebuilt(dependentField.Table))
				{
					// if we couldn't drop it we shouldn't recreate it
					if (targetTable == null || targetTable.Indexes.Contains(xmlIndex))
						m_IndexChangesCalculator.QueueObjectForCreate(xmlIndex);
				}
				// Here the primary is queued before its secondaries, the reverse of the order in
				// DropDependentObjects.
				RebuildSecondaryIndexes(dependentField, xmlIndex, targetTable);
				return;
			}
		}

		private void RebuildSecondaryIndexes(IField dependentField, Model.XmlIndexes.XmlIndex potentialPrimaryIndex, Table targetTable)
		{
			//rebuild the secondary indexes in this case
			foreach (var dependentXmlIndex in dependentField.Table.Indexes.Xml())
			{
				// Only secondaries whose XmlPrimaryIndex is the given primary, and which cover the
				// same column, are handled.
				var indexWillNotCascadeDropSecondaryIndex = dependentXmlIndex.XmlPrimaryIndex != potentialPrimaryIndex || !dependentXmlIndex.Fields.ContainsField(dependentField.FullyQualifiedName);
				if (indexWillNotCascadeDropSecondaryIndex)
				{
					continue;
				}
				m_IndexChangesCalculator.QueueObjectForDrop(dependentXmlIndex);
				// The recreate rule matches the one for the primary, except that the target table
				// is checked for the primary index rather than for this secondary.
				if (!m_TablesChangesCalculator.IsDroppedOrRebuilt(dependentField.Table))
				{
					// if we couldn't drop it we shouldn't recreate it
					if (targetTable == null || targetTable.Indexes.Contains(potentialPrimaryIndex))
						m_IndexChangesCalculator.QueueObjectForCreate(dependentXmlIndex);
				}
			}
		}
	}
}
