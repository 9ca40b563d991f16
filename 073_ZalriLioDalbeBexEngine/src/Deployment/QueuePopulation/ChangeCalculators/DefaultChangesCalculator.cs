/*
 * Handles Default objects, which are never altered: a pair present on both sides is always
 * rebuilt. The rebuild drops the target, queues unbinds for target fields and UDTs bound to it by
 * name, creates the source, then queues rebinds for the source database's fields and UDTs. Which
 * tables and UDTs are touched depends on IncludeDependencies or the selection predicate. Each
 * queue goes through AddIfNotExists, so repeat calls add nothing.
 */
namespace ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators
{
    using System;
    using ZalriLio.DalbeBex.Engine.Deployment.Changes;
    using ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.SubObjects;

    internal class DefaultChangesCalculator : IChangesCalculator
    {
        private readonly DefaultsChanges m_DefaultsChanges;
        private readonly ExtendedPropertyChangesCalculator m_ExtendedPropertyChangesCalculator;
        private readonly DependenciesCollector m_DependenciesCollector;
        private readonly Func<IDatabaseObject, bool> m_ObjectIsSelected;
        private readonly Func<IDatabaseObject, IDatabaseObject> m_GetObjectFromOtherDb;
        private readonly Options m_Options;
        private readonly bool m_GeneratingScriptActions;

        public DefaultChangesCalculator(DefaultsChanges defaultsChanges, ExtendedPropertyChangesCalculator extendedPropertyChangesCalculator,
            DependenciesCollector dependenciesCollector, Func<IDatabaseObject, bool> objectIsSelected, Func<IDatabaseObject, IDatabaseObject> getObjectFromOtherDb,
            Options options, bool generatingScriptActions)
        {
            m_DefaultsChanges = defaultsChanges;
            m_ExtendedPropertyChangesCalculator = extendedPropertyChangesCalculator;
            m_DependenciesCollector = dependenciesCollector;
            m_ObjectIsSelected = objectIsSelected;
            m_GetObjectFromOtherDb = getObjectFromOtherDb;
            m_Options = options;
            m_GeneratingScriptActions = generatingScriptActions;
        }

        public void CalculateWork(IDatabaseObject sourceObject, IDatabaseObject targetObject, bool ignored = false)
        {
            Default sourceDefault = sourceObject as Default;
            Default targetDefault = targetObject as Default;

            if (sourceDefault == null)
            {
                QueueObjectForDrop(targetDefault);
                return;
            }

            if (targetDefault == null)
            {
                QueueObjectForCreate(sourceDefault);
                return;
            }

            QueueObjectForRebuild(sourceDefault, targetDefault);
        }

        /// <summary>
        /// rebuild is only true when called from QueueObjectForRebuild; it enables the
        /// script-generation skip below.
        /// </summary>
        private void QueueObjectForDrop(Default targetDefault, bool rebuild = false)
        {
            m_DefaultsChanges.DefaultsToDrop.AddIfNotExists(targetDefault);
            foreach (Table table in targetDefault.Database.Tables)
            {
                if (!(m_Options.AreAnyEnabled(Options.IncludeDependencies) || m_ObjectIsSelected(table))) continue;
                foreach (var field in table.Fields)
                {
                    // Bindings are matched by the default's Name, not its fully qualified name,
                    // using the option-dependent comparison.
                    if (field.Default == null ||
                        !Utils.IdenticalStrings(field.Default.Name, targetDefault.Name, m_Options)) continue;

                    m_DependenciesCollector.AddDependencyForUi(table, targetDefault);

                    var tableInOtherDb = m_GetObjectFromOtherDb(table) as Table;
                    // When generating script actions during a rebuild, no unbind is queued if the
                    // same field in the other database's table is still bound to a default of this
                    // name. A missing table, field or default in that chain yields null.
                    if (m_GeneratingScriptActions && rebuild &&
                        Utils.IdenticalStrings(tableInOtherDb?.Fields[field.Name]?.Default?.Name, targetDefault.Name, m_Options)) continue;

                    QueueObjectForUnbind(new FieldBinding(field, targetDefault.FullyQualifiedName));
                }
            }
            foreach (UserDefinedType udt in targetDefault.Database.UserDefinedTypes)
            {
                if (udt.Default != null && Utils.IdenticalStrings(udt.Default.Name, targetDefault.Name, m_Options))
                {
                    // Unlike the field loop, the match is tested before the inclusion check, and
                    // the UI dependency is recorded only for included UDTs.
                    if (m_Options.AreAnyEnabled(Options.IncludeDependencies) || m_ObjectIsSelected(udt))
                    {
                        QueueObjectForUnbind(new UDTBinding(udt, targetDefault.FullyQualifiedName));
                        m_DependenciesCollector.AddDependencyForUi(udt, targetDefault);
                    }
                }
            }
        }

        internal void QueueObjectForCreate(Default sourceDefault)
        {
            // A null target list makes every source extended property count as new.
            m_ExtendedPropertyChangesCalculator.ProcessExtendedProperties(sourceDefault.ExtendedProperties, null, null);
            m_DefaultsChanges.DefaultsToCreate.AddIfNotExists(sourceDefault);
        }

        private void QueueObjectForRebuild(Default sourceDefault, Default targetDefault)
        {
            QueueObjectForDrop(targetDefault, true);

            // Script generation compares the two extended-property lists in one call. Otherwise
            // each list is passed alone against null, source first and target second.
            if (m_GeneratingScriptActions)
                m_ExtendedPropertyChangesCalculator.ProcessExtendedProperties(sourceDefault.ExtendedProperties,
                    targetDefault.ExtendedProperties, targetDefault);
            else
            {
                m_ExtendedPropertyChangesCalculator.ProcessExtendedProperties(sourceDefault.ExtendedProperties, null,
                    null);
                    // deal with these two lists separately, to maintain order.
                m_ExtendedPropertyChangesCalculator.ProcessExtendedProperties(null, targetDefault.ExtendedProperties,
                    targetDefault);
            }

            // The create is queued after the drop and its unbinds, then rebinds follow, giving
            // unbind, drop, create and rebind.
            m_DefaultsChanges.DefaultsToCreate.AddIfNotExists(sourceDefault);
            RebindAfterRebuild(sourceDefault);
        }

        private void RebindAfterRebuild(Default sourceDefault)
        {
            // Rebinds come from the source database's tables and UDTs, so only bindings that exist
            // on the source side are restored.
            foreach (Table table in sourceDefault.Database.Tables)
            {
                if (!(m_Options.AreAnyEnabled(Options.IncludeDependencies) || m_ObjectIsSelected(table))) continue;
                foreach (var field in table.Fields)
                {
                    if (field.Default == null || !Utils.IdenticalStrings(field.Default.Name, sourceDefault.Name, m_Options) || !table.Fields.ContainsField(field.Name))
                        continue;

                    m_DefaultsChanges.FieldDefaultsToBind.AddIfNotExists(new FieldBinding(field, sourceDefault.FullyQualifiedName));
                }
            }
            foreach (UserDefinedType udt in sourceDefault.Database.UserDefinedTypes)
            {
                if (!(m_Options.AreAnyEnabled(Options.IncludeDependencies) || m_ObjectIsSelected(udt))) continue;
                if (udt.Default != null && Utils.IdenticalStrings(udt.Default.Name, sourceDefault.Name, m_Options))
                    m_DefaultsChanges.UDTDefaultsToBind.AddIfNotExists(new UDTBinding(udt, sourceDefault.FullyQualifiedName));
            }
        }

        /// <summary>
        /// The overloads only differ in the list they fill; each dedupes through AddIfNotExists.
        /// </summary>
        internal void QueueObjectForUnbind(FieldBinding binding)
        {
            m_DefaultsChanges.FieldDefaultsToUnbind.AddIfNotExists(binding);
        }

        internal void QueueObjectForBind(FieldBinding binding)
        {
            m_DefaultsChanges.FieldDefaultsToBind.AddIfNotExists(binding);
        }

        internal void QueueObjectForUnbind(UDTBinding binding)
        {
            m_DefaultsChanges.UDTDefaultsToUnbind.AddIfNotExists(binding);
        }

        internal void QueueObjectForBind(UDTBinding binding)
        {
            m_DefaultsChanges.UDTDefaultsToBind.AddIfNotExists(binding);
        }
    }

}
