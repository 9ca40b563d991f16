/*
 * Works out extended property changes and records them in the shared ExtendedPropertiesChanges
 * lists. CompareExtendedProperties matches whole source and target property sets, CalculateWork
 * handles a single pre-paired property, and ConvertAltersToDeletesForSpecifiedObject takes pending
 * alters for one function back out. WorkFields is read only to find a trigger parent's target
 * object.
 */
using System.Linq;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;

namespace ZalriLio.DalbeBex.Engine {
	internal class ExtendedPropertyChangesCalculator
	{
		private readonly Messages m_Warnings;
		private readonly WorkFields m_WorkFields;
		private readonly ExtendedPropertiesChanges m_ExtendedPropertiesChanges;

		public ExtendedPropertyChangesCalculator(Messages warnings, WorkFields workFields, ExtendedPropertiesChanges extendedPropertiesChanges)
		{
			m_ExtendedPropertiesChanges = extendedPropertiesChanges;
			m_Warnings = warnings;
			m_WorkFields = workFields;
		}

		private void AddTargetUnsupportedExtendedPropertiesWarning()
		{
			m_Warnings.Add(new Message("TargetUnsupportedExtendedProperties", null, WarningSeverity.Severe, "Extended properties are not supported in the target database version."));
		}

		/// <summary>
		/// The first pass queues source properties for create or alter, and the second drops target
		/// properties that have no source counterpart. A null set on one side turns every property
		/// on the other side into a create or a drop.
		/// </summary>
		public void CompareExtendedProperties(ExtendedProperties properties, ExtendedProperties targetProperties, Options options, ScriptableDatabaseObject targetParent, IFeatureChecker targetFeatures)
		{
			if (properties != null)
			{
				foreach (var p1 in properties)
				{
					if (ShouldIgnoreExtendedProperty(options, p1))
						continue;

					var adjustTarget = false;
					var dependency = false;
					ExtendedProperty targetProperty = null;

					var addToCreate = m_ExtendedPropertiesChanges.PropertiesToCreate;

					if (targetProperties == null)
					{
                        // A property on an undecryptable trigger that the target lacks is not
                        // queued here; the comment further down says such triggers are recreated
                        // through dependency.
                        if (!PropertyIsOnEncryptedTriggerNotInTarget(p1, options))
                        {
						addToCreate.AddIfNotExists(p1);
						dependency = true;
					}
				}
					else
					{
						targetProperty = targetProperties[p1];
						if (targetProperty == null)
						{
							dependency = true;
                            if (!PropertyIsOnEncryptedTriggerNotInTarget(p1, options))
                            {
							    
							addToCreate.AddIfNotExists(p1);
						}
					}
						else
						{
							if (!ExtendedProperty.Equals(p1, targetProperty, options))
							{
								dependency = true;
								adjustTarget = true;
							    
							    // A property already queued for creation is not queued as an alter
							    // as well.
							    if (addToCreate[p1] == null)
							    {
								m_ExtendedPropertiesChanges.PropertiesToAlter.AddIfNotExists(p1);
							}
						}
					}
					}

					// Alters always get a target entry. Missing properties get one only when a
					// target parent is given, which ties them to that parent. Example: with
					// targetParent null, a missing property is created without an ExtPropTargets
					// entry.
					if (adjustTarget || (dependency && targetParent != null))
					{
						m_ExtendedPropertiesChanges.ExtPropTargets[p1] = new ExtendedPropertyTarget(targetProperty, targetParent);
					}
				}
			}

			if (targetProperties != null)
			{
				// The same ignore rules apply here, so ignored kinds of property are never
				// dropped.
				foreach (var p1 in targetProperties)
				{
					if (ShouldIgnoreExtendedProperty(options, p1))
						continue;

					var addToDrop = m_ExtendedPropertiesChanges.PropertiesToDrop;

					if (properties == null)
					{
						addToDrop.AddIfNotExists(p1);
					}
					else
					{
						var property = properties[p1];
						if (property == null)
						{
							addToDrop.AddIfNotExists(p1);
						}
					}
				}
			}
		}
		/// <summary>
		/// Properties with a negative level are always skipped. Properties on triggers, indexes or
		/// constraints under a USER- or SCHEMA-owned table or view are skipped when that kind of
		/// object is ignored.
		/// </summary>
		static private bool ShouldIgnoreExtendedProperty(Options options, ExtendedProperty p1)
		{
			var ignore = p1.Level < 0;

			if (p1.Level0Type == "USER" || p1.Level0Type == "SCHEMA")
			{
				if (p1.Level1Type == "TABLE" || p1.Level1Type == "VIEW")
				{
					if (options.AreAnyEnabled(Options.IgnoreTriggers) && p1.Level2Type == "TRIGGER")
						ignore = true;
					if (options.AreAnyEnabled(Options.IgnoreIndexes) && p1.Level2Type == "INDEX")
						ignore = true;
					if (options.AreAnyEnabled(Options.IgnoreChecks) && p1.Level2Type == "CONSTRAINT")
						ignore = true;
				}
			}
			return ignore;
		}

        /// <summary>
        /// Returns true only for a property on a table or view trigger whose content cannot be
        /// recovered and whose parent has no target, or whose target parent has no trigger with the
        /// same name. It returns false when triggers are ignored or the parent is not found in p1's
        /// database.
        /// </summary>
        private bool PropertyIsOnEncryptedTriggerNotInTarget(ExtendedProperty p1, Options options)
        {
            if (options.AreAllEnabled(Options.IgnoreTriggers) || (p1.Level1Type != "TABLE" && p1.Level1Type != "VIEW") || p1.Level2Type != "TRIGGER")
                return false;

            var fullyQualifiedName = Utils.BuildFullyQualifiedName(p1.Level0Name, p1.Level1Name);
            var parentObject = (ViewTableSuperClass) p1.Database.Tables[fullyQualifiedName] ?? p1.Database.Views[fullyQualifiedName];

            if (parentObject != null)
            {
                var extendedPropertyLevel2Object = Utils.BuildFullyQualifiedName(p1.Level0Name, p1.Level2Name);
                var trig = parentObject.Triggers[extendedPropertyLevel2Object];
                if (trig.HasNonRecoverableContent)
                {
                    var targetParentObject = m_WorkFields.VtscTarget(parentObject);
                    if (targetParentObject == null || targetParentObject.Triggers.All(targetTrig => targetTrig.Name != trig.Name))
                    {
                        //no trigger with target name, so have to recreate thru dependency
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Handles one pre-paired property: a missing target means create, a missing source means
        /// drop, and otherwise alter with no target parent.
        /// </summary>
        public void CalculateWork(ExtendedProperty extendedProperty, ExtendedProperty targetExtendedProperty, Options options, IFeatureChecker targetFeatures)
		{
			if (targetExtendedProperty == null)
			{
				m_ExtendedPropertiesChanges.PropertiesToCreate.AddIfNotExists(extendedProperty);
			}
			else if (extendedProperty == null)
			{
				m_ExtendedPropertiesChanges.PropertiesToDrop.AddIfNotExists(targetExtendedProperty);
			}
			else
			{
				m_ExtendedPropertiesChanges.PropertiesToAlter.AddIfNotExists(extendedProperty);
				m_ExtendedPropertiesChanges.ExtPropTargets[extendedProperty] = new ExtendedPropertyTarget(targetExtendedProperty, null);
			}
		}

		/// <summary>
		/// Removes from the pending alter list every property that WillDeleteExtendedProperty
		/// matches to otherObject. Matches are collected into a list first, so the alter list is
		/// not changed while it is being enumerated.
		/// </summary>
		public void ConvertAltersToDeletesForSpecifiedObject(IDatabaseObject otherObject, Options options)
		{
			var extendedProperties = m_ExtendedPropertiesChanges.PropertiesToAlter;
			var propertiesToDelete =
				extendedProperties.Where(extendedProperty => WillDeleteExtendedProperty(otherObject, options, extendedProperty)).ToList();

			foreach (var extendedProperty in propertiesToDelete)
			{
				extendedProperties.Remove(extendedProperty);
			}
		}

		/// <summary>
		/// Matches properties attached at level one to a FUNCTION under a SCHEMA or USER, where the
		/// owner and name equal otherObject's under the options' string rules.
		/// </summary>
		private static bool WillDeleteExtendedProperty(IDatabaseObject otherObject, Options options, ExtendedProperty extendedProperty)
		{
			if ((extendedProperty.Level0Type == "SCHEMA" || extendedProperty.Level0Type == "USER") &&
			    extendedProperty.Level1Type == "FUNCTION")
			{
				if (Utils.IdenticalStrings(extendedProperty.Level0Name, otherObject.Owner, options))
				{
					if (Utils.IdenticalStrings(extendedProperty.Level1Name, otherObject.Name, options))
					{
						return true;
					}
				}
			}
			return false;
		}
	}
}
