/*
 * Collects, transitively, the functions and views that are schema-bound to a table, view or
 * function, so that their bindings can be removed. Each overload walks the object's schema-bound
 * functions and views, records each new one in the shared SchemaBindings list, and recurses into
 * it. This gives a depth-first walk down the dependency chain.
 */
namespace ZalriLio.DalbeBex.Engine
{
    public class SchemaBindingsToUnbindCalculator
    {
        private readonly SchemaBindings m_SchemaBindingsToUnbind;
        private readonly Differences m_Differences;

        public SchemaBindingsToUnbindCalculator(SchemaBindings schemaBindingsToUnbind, Differences differences)
        {
            m_SchemaBindingsToUnbind = schemaBindingsToUnbind;
            m_Differences = differences;
        }

        public void DropSchemaBindings(ViewTableSuperClass targetTableOrView, Options options)
        {
            foreach (Function f in targetTableOrView.SchemaBoundFunctions)
            {
                // Functions are included when IncludeDependencies is on or the table or view being
                // walked is selected; the view loop below tests each view's own selection instead.
                if (options.AreAnyEnabled(Options.IncludeDependencies) || m_Differences.IsSelected(targetTableOrView))
                {
                    // The ID check comes before recursing, so each object is visited once, which
                    // also ends the walk if bindings form a cycle.
                    if (!m_SchemaBindingsToUnbind.ContainsID(f.ID))
                    {
                        m_SchemaBindingsToUnbind.AddIfNotExists(new SchemaBinding(f));
                        DropSchemaBindings(f, options);
                    }
                }
            }

            foreach (View v in targetTableOrView.SchemaBoundViews)
            {
                if (options.AreAnyEnabled(Options.IncludeDependencies) || m_Differences.IsSelected(v))
                {
                    if (!m_SchemaBindingsToUnbind.ContainsID(v.ID))
                    {
                        m_SchemaBindingsToUnbind.AddIfNotExists(new SchemaBinding(v));
                        DropSchemaBindings(v, options);
                    }
                }
            }
        }

        public void DropSchemaBindings(Function functionBase, Options options)
        {
            foreach (Function f in functionBase.SchemaBoundFunctions)
            {
                // Here the selection test is made on the function being walked, in the same way as
                // the table or view overload.
                if (options.AreAnyEnabled(Options.IncludeDependencies) || m_Differences.IsSelected(functionBase))
                {
                    if (!m_SchemaBindingsToUnbind.ContainsID(f.ID))
                    {
                        m_SchemaBindingsToUnbind.AddIfNotExists(new SchemaBinding(f));
                        DropSchemaBindings(f, options);
                    }
                }
            }

            foreach (View v in functionBase.SchemaBoundViews)
            {
                if (options.AreAnyEnabled(Options.IncludeDependencies) || m_Differences.IsSelected(v))
                {
                    if (!m_SchemaBindingsToUnbind.ContainsID(v.ID))
                    {
                        m_SchemaBindingsToUnbind.AddIfNotExists(new SchemaBinding(v));
                        DropSchemaBindings(v, options);
                    }
                }
            }
        }
    }
}
