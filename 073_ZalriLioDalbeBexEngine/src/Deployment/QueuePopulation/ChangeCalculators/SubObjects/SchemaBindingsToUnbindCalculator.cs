/*
 * Finds the schema-bound views and functions that must be unbound before a table, view or function
 * is changed, then records each in SchemaBindings together with a UI dependency. Each object
 * unbound is then searched for its own schema-bound dependants, so the whole dependency chain is
 * covered. The ContainsID check ends the recursion for objects already recorded, which also stops
 * cycles. Natively compiled functions are not unbound: a critical warning is added instead, and
 * their dependants are not searched.
 */
using System;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;

namespace ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.SubObjects
{
    public class SchemaBindingsToUnbindCalculator
    {
        private readonly Messages m_Warnings;
        private readonly SchemaBindings m_SchemaBindingsToUnbind;
        private readonly DependenciesCollector m_DependenciesCollector;
        private readonly Func<IDatabaseObject, bool> m_ObjectIsSelected;
        private readonly Options m_Options;

        public SchemaBindingsToUnbindCalculator(Messages warnings, SchemaBindings schemaBindingsToUnbind,
            DependenciesCollector dependenciesCollector, Func<IDatabaseObject, bool> objectIsSelected, Options options)
        {
            this.m_Warnings = warnings;
            this.m_SchemaBindingsToUnbind = schemaBindingsToUnbind;
            this.m_DependenciesCollector = dependenciesCollector;
            this.m_ObjectIsSelected = objectIsSelected;
            this.m_Options = options;
        }

        public void DropSchemaBindings(ViewTableSuperClass targetTableOrView)
        {
            foreach (Function depFunc in targetTableOrView.SchemaBoundFunctions)
            {
                this.UnbindFromFunction(targetTableOrView, depFunc);
            }
            foreach (View depView in targetTableOrView.SchemaBoundViews)
            {
                this.UnbindFromView(targetTableOrView, depView);
            }
        }

        public void DropSchemaBindings(Function functionBase)
        {
            foreach (Function depFunc in functionBase.SchemaBoundFunctions)
            {
                this.UnbindFromFunction(functionBase, depFunc);
            }
            foreach (View depView in functionBase.SchemaBoundViews)
            {
                this.UnbindFromView(functionBase, depView);
            }
        }
        
        private void UnbindFromView(IDatabaseObject dependedOnBy, View targetView)
        {
            // The view is skipped when dependencies are not included and the view itself is
            // unselected, or when it is already recorded.
            if ((!this.m_Options.AreAnyEnabled(Options.IncludeDependencies) && !this.m_ObjectIsSelected(targetView)) ||
                this.m_SchemaBindingsToUnbind.ContainsID(targetView.ID))
            {
                return;
            }
            this.m_DependenciesCollector.AddDependencyForUi(targetView, dependedOnBy);
            this.m_SchemaBindingsToUnbind.AddIfNotExists(new SchemaBinding(targetView));

            // The recursion runs after the view is recorded, so a cycle back to it stops at the
            // ContainsID check.
            DropSchemaBindings(targetView);
        }
        
        private void UnbindFromFunction(IDatabaseObject dependedOnBy, Function targetFunction)
        {
            // Unlike views, this selection test checks the object depended on, not the function.
            if ((!this.m_Options.AreAnyEnabled(Options.IncludeDependencies) && !this.m_ObjectIsSelected(dependedOnBy)) ||
                this.m_SchemaBindingsToUnbind.ContainsID(targetFunction.ID))
            {
                return;
            }
            // The warning replaces the unbind, and the function's own schema-bound dependants are
            // not visited.
            if (targetFunction.NativelyCompiled)
            {
                m_Warnings.Add(new Message("NativelyCompiledFunctionDropSchemabinding", "Dependent natively compiled function", dependedOnBy,
                    WarningSeverity.Critical, "The object {0} is used by the natively compiled function {1} which cannot be unbound.  This may cause your deployment to fail.", dependedOnBy, targetFunction));
                return;
            }
            
            this.m_DependenciesCollector.AddDependencyForUi(targetFunction, dependedOnBy);
            this.m_SchemaBindingsToUnbind.AddIfNotExists(new SchemaBinding(targetFunction));

            // The recursion continues through the function's own schema-bound functions and views.
            DropSchemaBindings(targetFunction);
        }
    }
}
