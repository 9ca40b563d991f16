/*
 * Decides whether a partition function pair is dropped, created, altered or dropped and recreated.
 * Results are written into PartitionFunctionsChanges, and for rebuilds also into
 * PartitionSchemesChanges. A change of range direction or of the first parameter forces a rebuild,
 * and any other difference becomes an alter. With IncludeDependencies, each dependent scheme
 * present on both sides is checked; one that differs and cannot be altered turns the function
 * alter into a rebuild. A script folder target gets an alter instead of a rebuild. Dropping a
 * target-only function adds an Info warning and selects no dependents.
 */
using System;
using System.Linq;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;

namespace ZalriLio.DalbeBex.Engine {
    internal class PartitionFunctionChangesCalculator {
        private readonly ExtendedPropertyChangesCalculator m_ExtendedPropertyChangesCalculator;
        private readonly Messages m_Warnings;
        private readonly PartitionFunctionsChanges m_PartitionFunctionsChanges;
        private readonly PartitionSchemesChanges m_PartitionSchemesChanges;

        public PartitionFunctionChangesCalculator(Messages warnings, ExtendedPropertyChangesCalculator extendedPropertyChangesCalculator,
            PartitionSchemesChanges partitionSchemeChanges, PartitionFunctionsChanges partitionFunctionsChanges) {
            m_ExtendedPropertyChangesCalculator = extendedPropertyChangesCalculator;
            m_PartitionFunctionsChanges = partitionFunctionsChanges;
            m_PartitionSchemesChanges = partitionSchemeChanges;
            m_Warnings = warnings;
        }

        public void CalculateWork(PartitionFunction partitionFunction, PartitionFunction targetPartitionFunction, Options options, IFeatureChecker targetFeatures) {
            // The warning is keyed "PartitionFunctionDrop" and its {0} placeholder is filled with
            // the target function's fully qualified name.
            if (partitionFunction == null) {
                //Drop
                m_Warnings.Add(new Message("PartitionFunctionDrop", targetPartitionFunction, WarningSeverity.Info,
                   "Dropping a partition function is a potentially dangerous operation. Dependencies for the {0} partition function" +
                   " are not selected automatically. If you are sure you want to drop this partition function please select the objects that use this partition function manually.",
                   targetPartitionFunction.FullyQualifiedName));

                m_PartitionFunctionsChanges.PartitionFunctionsToDrop.AddIfNotExists(targetPartitionFunction);
            } else {
                if (targetPartitionFunction == null) {
                    //create
                    m_PartitionFunctionsChanges.PartitionFunctionsToCreate.AddIfNotExists(partitionFunction);
                    m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(partitionFunction.ExtendedProperties, null, options, null, targetFeatures);
                } else {
                    //maybe alter
                    bool shouldDrop = false;
                    bool shouldAlter = false;

                    // Extended properties are excluded here because they are compared at the end
                    // of the method.
                    if (!partitionFunction.Equals(targetPartitionFunction, options.Plus(Options.IgnoreExtendedProperties))) {
                        //check range direction and then the parameter type - don't need to check all the others together.

                        shouldDrop = (partitionFunction.OnRight != targetPartitionFunction.OnRight);
                        if (!shouldDrop) {
                            // A missing parameter on either side counts as a rebuild, so
                            // Parameters[0] is read only when both sides have at least one. For
                            // example, a source with no parameters sets shouldDrop without any
                            // comparison.
                            shouldDrop = (partitionFunction.Parameters.Count < 1 || targetPartitionFunction.Parameters.Count < 1 ||
                                 !partitionFunction.Parameters[0].Equals(targetPartitionFunction.Parameters[0], options));
                        }
                        if (!shouldDrop) {
                            shouldAlter = true;
                        }
                    }

                    // now scan all the partition schemes, ones that dont need changing are unaffected, otherwise we drop and create and alter the scheme.

                    //only for function alter
                    if (!shouldDrop && options.AreAnyEnabled(Options.IncludeDependencies)) {
                        //check each scheme uses same partitions and that it either doesn't change or is false,
                        foreach (PartitionScheme scheme in partitionFunction.DependentPartitionSchemes) {
                            // Schemes are paired by name. A source scheme with no target
                            // counterpart gives null and is skipped in this scan.
                            PartitionScheme targetScheme = targetPartitionFunction.DependentPartitionSchemes[scheme.FullyQualifiedName];
                            if (targetScheme != null) {
                                //Don't drop existing ones as would not be described alterable if they did change.
                                if (!scheme.Equals(targetScheme, options.Plus(Options.IgnoreExtendedProperties)) ||
                                        partitionFunction.Values.Length != targetPartitionFunction.Values.Length) {
                                    if (!scheme.CanUseAlter(targetScheme, options)) {
                                        shouldDrop = true;
                                        // The first scheme that cannot be altered decides the
                                        // rebuild, and the remaining schemes are not examined.
                                        break;
                                    } else {
                                        shouldAlter = true;
                                    }
                                }
                            }
                        }
                    }

                    // On a script folder target, a rebuild decision is turned into an alter.
                    if (targetPartitionFunction.Database.DatabaseSource == DatabaseSource.ScriptFolder & shouldDrop) {
                        //for a script folder target, alter instead of dropping.
                        shouldDrop = false;
                        shouldAlter = true;
                    }

                    if (shouldDrop) {
                        // A rebuild drops the target function and creates the source one. It also
                        // drops every target dependent scheme and creates every source dependent
                        // scheme.
                        m_PartitionFunctionsChanges.PartitionFunctionsToDrop.AddIfNotExists(targetPartitionFunction);
                        m_PartitionFunctionsChanges.PartitionFunctionsToCreate.AddIfNotExists(partitionFunction);
                        m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(partitionFunction.ExtendedProperties, null, options, null, targetFeatures);

                        foreach (PartitionScheme scheme in targetPartitionFunction.DependentPartitionSchemes) {
                            m_PartitionSchemesChanges.PartitionSchemesToDrop.AddIfNotExists(scheme);
                        }
                        foreach (PartitionScheme scheme in partitionFunction.DependentPartitionSchemes) {
                            // The Contains check keeps a scheme already queued for creation from
                            // having its extended properties compared a second time.
                            if (!m_PartitionSchemesChanges.PartitionSchemesToCreate.Contains(scheme)) {
                                m_PartitionSchemesChanges.PartitionSchemesToCreate.Add(scheme);
                                m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(scheme.ExtendedProperties, null, options, null, targetFeatures);
                            }
                        }
                    } else if (shouldAlter) {
                        // The source-to-target pairing is stored only for alters; rebuilds need no
                        // pairing.
                        m_PartitionFunctionsChanges.PartFuncTargets[partitionFunction] = targetPartitionFunction;
                        m_PartitionFunctionsChanges.PartitionFunctionsToAlter.AddIfNotExists(partitionFunction);
                    }
                    // This is skipped after a drop, when the call above has already compared the
                    // extended properties against a null target.
                    if (!shouldDrop) {
                        m_ExtendedPropertyChangesCalculator.CompareExtendedProperties(partitionFunction.ExtendedProperties, targetPartitionFunction.ExtendedProperties,
                            options, targetPartitionFunction, targetPartitionFunction.Database.GetSupportedFeatures());
                    }
                }
            }
        }
    }
}
