/*
 * Compares extended properties of a source and a target object and records creates, alters and
 * drops in the shared ExtendedPropertiesChanges. Properties on triggers, indexes or constraints
 * are skipped when the matching ignore option is on. Properties on encrypted source triggers are
 * skipped when the trigger is absent from the target. A target parent, when given, is stored with
 * creates and alters so scripting knows where the property goes. Alters are never queued for
 * properties already queued for create, and ConvertAltersToDeletesForSpecifiedObject can later
 * remove alters tied to a given function.
 */
using System;
using System.Linq;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using ZalriLio.DalbeBex.Engine.Model.Interfaces;

namespace ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.SubObjects
{
    internal class ExtendedPropertyChangesCalculator
    {
        private readonly ExtendedPropertiesChanges m_ExtendedPropertiesChanges;
        private readonly Func<IDatabaseObject, IDatabaseObject> m_GetObjectFromOtherDb;
        private readonly Options m_Options;

        public ExtendedPropertyChangesCalculator(ExtendedPropertiesChanges extendedPropertiesChanges, Func<IDatabaseObject, IDatabaseObject> getObjectFromOtherDb, Options options)
        {
            m_ExtendedPropertiesChanges = extendedPropertiesChanges;
            m_GetObjectFromOtherDb = getObjectFromOtherDb;
            m_Options = options;
        }

        /// <summary>
        /// Two one-sided passes: every source property is queued for create and every target
        /// property for drop, with no matching between them.
        /// </summary>
        public void ProcessExtendedPropertiesWithRebuild(ExtendedProperties sourceProperties, ExtendedProperties targetProperties,
            ScriptableDatabaseObject targetParent = null)
        {
            this.ProcessExtendedProperties(sourceProperties, null, targetParent);
            this.ProcessExtendedProperties(null, targetProperties, targetParent);
        }

        public void ProcessExtendedProperties(ExtendedProperties sourceProperties, ExtendedProperties targetProperties,
            ScriptableDatabaseObject targetParent = null)
        {
            // With both sides null there is nothing to compare.
            if (sourceProperties == null && targetProperties == null)
                return;
            // Only the target has properties, so every one that is not ignored is dropped.
            if (sourceProperties == null)
            {
                foreach (var targetProperty in targetProperties)
                {
                    if(ShouldIgnoreExtendedProperty(targetProperty))
                        continue;
                    QueueObjectForDrop(targetProperty);
                }
            }
            else if (targetProperties == null)
            {
                foreach (var sourceProps in sourceProperties)
                {
                    if(ShouldIgnoreExtendedProperty(sourceProps))
                        continue;
                    if(PropertyIsOnEncryptedTriggerNotInTarget(sourceProps))
                        continue;
                    QueueObjectForCreate(sourceProps, targetParent);
                }
            }
            else
            {
                foreach (var sourceProperty in sourceProperties)
                {
                    if(ShouldIgnoreExtendedProperty(sourceProperty))
                        continue;
                    // The indexer finds the matching target property; null means the property is
                    // new.
                    var targetProperty = targetProperties[sourceProperty];
                    if (targetProperty == null)
                    {
                        if(PropertyIsOnEncryptedTriggerNotInTarget(sourceProperty))
                            continue;
                        QueueObjectForCreate(sourceProperty, targetParent);
                    }
                    else
                    {
                        // Matched properties are altered only when they differ under the options.
                        if (!ExtendedProperty.Equals(sourceProperty, targetProperty, m_Options))
                        {
                            QueueObjectForAlter(sourceProperty, targetProperty, targetParent);
                        }
                    }
                }
                // Second pass: target properties with no source match are dropped. Matches were
                // already handled in the first pass.
                foreach (var targetProperty in targetProperties)
                {
                    if(ShouldIgnoreExtendedProperty(targetProperty))
                        continue;
                    var sourceProperty = sourceProperties[targetProperty];
                    if (sourceProperty == null)
                    {
                        QueueObjectForDrop(targetProperty);
                    }
                }
            }
        }

        private void QueueObjectForDrop(ExtendedProperty targetProperty)
        {
            m_ExtendedPropertiesChanges.PropertiesToDrop.AddIfNotExists(targetProperty);
        }

        private void QueueObjectForCreate(ExtendedProperty sourceProperty, ScriptableDatabaseObject targetParent)
        {
            m_ExtendedPropertiesChanges.PropertiesToCreate.AddIfNotExists(sourceProperty);
            
            // Without a parent, no target entry is recorded and only the create is queued.
            if (targetParent != null)
            {
                m_ExtendedPropertiesChanges.ExtPropTargets[sourceProperty] = new ExtendedPropertyTarget(null, targetParent);
            }
        }

        private void QueueObjectForAlter(ExtendedProperty sourceProperty, ExtendedProperty targetProperty,
            ScriptableDatabaseObject targetParent)
        {
            // The target entry is updated even when the alter itself is skipped below.
            if (targetParent != null)
            {
                m_ExtendedPropertiesChanges.ExtPropTargets[sourceProperty] = new ExtendedPropertyTarget(targetProperty, targetParent);
            }
            
            // A property already queued for create, for example by
            // ProcessExtendedPropertiesWithRebuild, is not also queued for alter.
            if (m_ExtendedPropertiesChanges.PropertiesToCreate[sourceProperty] == null)
            {
                m_ExtendedPropertiesChanges.PropertiesToAlter.AddIfNotExists(sourceProperty);
            }
        }

        private bool ShouldIgnoreExtendedProperty(ExtendedProperty property)
        {
            // Properties with a negative level are always ignored.
            var ignore = property.Level < 0;
            // If we are looking at an EP that is applied on a table or view trigger, index or constraint
            if ((property.Level0Type == "SCHEMA" || property.Level0Type == "USER") && (property.Level1Type == "TABLE" || 
                property.Level1Type == "VIEW"))
            {
                // The three checks are ORed, so any single enabled option with a matching level-2
                // type is enough to ignore the property.
                ignore |= m_Options.AreAnyEnabled(Options.IgnoreTriggers) && property.Level2Type == "TRIGGER";
                ignore |= m_Options.AreAnyEnabled(Options.IgnoreIndexes) && property.Level2Type == "INDEX";
                ignore |= m_Options.AreAnyEnabled(Options.IgnoreChecks) && property.Level2Type == "CONSTRAINT";
            }
            return ignore;
        }
        
        private bool PropertyIsOnEncryptedTriggerNotInTarget(ExtendedProperty sourceProperty)
        {
            // Returns false at once unless the property is on a table or view trigger and
            // IgnoreTriggers is not fully enabled.
            if (m_Options.AreAllEnabled(Options.IgnoreTriggers) || !((sourceProperty.Level1Type == "TABLE" || sourceProperty.Level1Type == "VIEW") && sourceProperty.Level2Type == "TRIGGER"))
            {
                return false;
            }
            // if the source database contains a table or view with a trigger which has encrypted text and the trigger doesn't exist in the target database, don't queue up so its not added
            var table =
                sourceProperty.Database.Tables[Utils.BuildFullyQualifiedName(sourceProperty.Level0Name,
                    sourceProperty.Level1Name)] ??
                sourceProperty.Database.Views[Utils.BuildFullyQualifiedName(sourceProperty.Level0Name,
                    sourceProperty.Level1Name)];

            if (table != null)
            {
                var sourceTrigger = table.Triggers[Utils.BuildFullyQualifiedName(sourceProperty.Level0Name, sourceProperty.Level2Name)];
                    
                // Only triggers whose text cannot be recovered are checked against the target.
                if (sourceTrigger.HasNonRecoverableContent)
                {
                    var targetViewTable = m_GetObjectFromOtherDb(table) as ViewTableSuperClass;
                     
                    // True when the target has no matching table or view, or has no trigger of the
                    // same name.
                    if (targetViewTable == null || !targetViewTable.Triggers.Any(targetTrig => targetTrig.Name == sourceTrigger.Name))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Removes from the alter list every property on a function whose schema and name match
        /// otherObject. The matches are copied to a list first so the collection is not changed
        /// while it is being enumerated.
        /// </summary>
        internal void ConvertAltersToDeletesForSpecifiedObject(IDatabaseObject otherObject)
        {
            var extendedPropertiesToRemove = m_ExtendedPropertiesChanges.PropertiesToAlter
                .Where(extendedProperty => WillDeleteExtendedProperty(otherObject, extendedProperty)).ToList();

            foreach (var extendedProperty in extendedPropertiesToRemove)
            {
                m_ExtendedPropertiesChanges.PropertiesToAlter.Remove(extendedProperty);
            }
        }

        private bool WillDeleteExtendedProperty(IDatabaseObject otherObject, ExtendedProperty extendedProperty)
        {
            // Only schema- or user-level properties on functions can match. Every other property
            // returns false.
            if ((extendedProperty.Level0Type == "SCHEMA" ||
                 extendedProperty.Level0Type == "USER") &&
                extendedProperty.Level1Type == "FUNCTION")
            {
                return Utils.IdenticalStrings(extendedProperty.Level0Name,
                           otherObject.Owner, m_Options)
                       && Utils.IdenticalStrings(extendedProperty.Level1Name, otherObject.Name, m_Options);
            }
            return false;
        }
    }
}
