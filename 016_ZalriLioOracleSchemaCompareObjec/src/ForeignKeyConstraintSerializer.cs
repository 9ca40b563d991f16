/*
 * Writes a foreign-key constraint to XML and reads it back into a ForeignKeyConstraint. Writing
 * emits the header, the shared constraint tags, the referenced schema, object and index names, the
 * on-delete action and the column pairs. Reading fills the constraint and a helper element by
 * element. The helper keeps the three referenced names, because the referenced index can only be
 * looked up once the whole database is loaded. They are handed to a MatchReferencedKeysAction
 * queued on the deserializer state, which later sets the constraint's ReferencedIndex.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using ZalriLio.Oracle.Common.DataSources;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.Utils;
using ZalriLio.Shared.Utils.Collections;
using Constraint = ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.Constraint<System.Collections.Generic.KeyValuePair<string, string>>;
using ForeignKeyConstraint = ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.ForeignKeyConstraint;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Serializer
{
    [Serializer(typeof(IForeignKeyConstraint))]
    [Deserializer(typeof(IForeignKeyConstraint), typeof(IHasConstraints))]
    internal sealed class ForeignKeyConstraintSerializer : ISerializer<IForeignKeyConstraint>, IDeserializer<IForeignKeyConstraint, IHasConstraints>
    {
        public void WriteObject(XmlWriter writer, IForeignKeyConstraint obj, SerializerState state)
        {
            writer.WriteHeaderAttributes(obj.Name, 1);
            ConstraintSerializer.WriteConstraintTags(writer, obj, state);
            
            // The referenced index is stored by three names (its parent's schema, its parent's
            // name, its own name), not as a nested object. MatchReferencedKeysAction turns them
            // back into an index. ReferencedIndex and its Parent must be non-null here.
            writer.WriteElementString("referencedSchema", obj.ReferencedIndex.Parent.Schema);
            writer.WriteElementString("referencedObject", obj.ReferencedIndex.Parent.Name);
            writer.WriteElementString("referencedIndex", obj.ReferencedIndex.Name);
            // The enum member name is read back case-insensitively by
            // ForeignKeyPopulationHelper.OnDeleteAction.
            writer.WriteElementString("onDeleteAction", obj.OnDeleteAction.ToString());            
            writer.WriteStartElement("columns");
            // Each pair's Key is the column in this constraint and its Value is the column it
            // points at. The pair (DEPT_ID, ID) is written as
            // <reference><column>DEPT_ID</column><referencedColumn>ID</referencedColumn></reference>.
            foreach (var pair in obj.Columns)
            {
                writer.WriteStartElement("reference");
                writer.WriteElementString("column", pair.Key);
                writer.WriteElementString("referencedColumn", pair.Value);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        public IForeignKeyConstraint ReadObject(XPathNavigator n, IHasConstraints parent, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            // Only the name is taken from the header; the other header values are discarded.
            n.ReadHeaderAttributes(out _, out var name, out _);
            var c = new ForeignKeyConstraint(parent, name);

            // The helper writes the on-delete action and the column pairs straight onto c. It
            // keeps only the referenced names for later.
            var helper = new ForeignKeyPopulationHelper(c);
            n.ReadElementChildrenList(helper, ProcessFKElement, state, filteringDataSource);
            
            //bail out now - the referenced index may not be there
            if (filteringDataSource != null && filteringDataSource.IsActiveFilter && filteringDataSource.IsSkipped("table", helper.ReferencedObject))
            {
                return null;
            }
            
            // The referenced index is resolved in DoAction, against the database passed in then,
            // rather than now.
            state.PostProcessActions.Add(new MatchReferencedKeysAction(c, helper.ReferencedSchema, helper.ReferencedObject, helper.ReferencedIndex));
            c.MakeReadOnly();
            return c;
        }

        /// <summary>
        /// Unrecognised element names go to ConstraintSerializer.ProcessConstraintElement, which
        /// reads the shared tags written by WriteConstraintTags.
        /// </summary>
        private static void ProcessFKElement(XPathNavigator n, ForeignKeyPopulationHelper helper, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            switch (n.Name)
            {
                case "referencedSchema":
                    helper.ReferencedSchema = n.Value;
                    break;

                case "referencedObject":
                    helper.ReferencedObject = n.Value;
                    break;

                case "referencedIndex":
                    helper.ReferencedIndex = n.Value;
                    break;

                case "onDeleteAction":
                    helper.OnDeleteAction = n.Value;
                    break;

                case "columns":
                    n.ReadElementChildrenList(helper.Columns, ProcessColumnElement, state, filteringDataSource);
                    break;

                default:
                    ConstraintSerializer.ProcessConstraintElement(n, helper.Constraint, state);
                    break;
            }
        }

        /// <summary>
        /// Every child of columns must be a reference element holding both a column and a
        /// referencedColumn child. If either is missing, an XmlFormatException is thrown.
        /// MoveToChild searches by name, so the two children may appear in either order.
        /// </summary>
        private static void ProcessColumnElement(XPathNavigator n, IList<KeyValuePair<string, string>> cols, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            if (!("reference" == n.Name) || !n.MoveToChild("column", string.Empty))
            {
                throw DatabaseSerializer.XmlFormatException("Xml contained element with name " + n.Name + " but expected reference with child column");
            }

            string column = n.Value;
            // The navigator sits on column after the first lookup, so it has to go back up to
            // reference before it can find the sibling.
            if (!n.MoveToParent() || !n.MoveToChild("referencedColumn", string.Empty))
            {
                throw DatabaseSerializer.XmlFormatException("Expected column to have an associated referencedColumn");
            }

            string referencedColumn = n.Value;

            cols.Add(new KeyValuePair<string, string>(column, referencedColumn));
        }

        /// <summary>
        /// Holds parse state for one constraint during ReadObject. Everything except the referenced
        /// names passes straight through to the wrapped constraint.
        /// </summary>
        private sealed class ForeignKeyPopulationHelper
        {
            private readonly ForeignKeyConstraint m_Constraint;

            public ForeignKeyPopulationHelper(ForeignKeyConstraint constraint)
            {
                m_Constraint = constraint;
            }

            public ForeignKeyConstraint Constraint
            {
                get { return m_Constraint; }
            }

            public string ReferencedSchema { get; set; }

            public string ReferencedObject { get; set; }
            
            public string ReferencedIndex { get; set; }

            public string OnDeleteAction
            {
                // Enum.Parse ignores case, so "cascade" and "CASCADE" both parse. A name that
                // matches no member throws an ArgumentException.
                set { m_Constraint.OnDeleteAction = (ForeignKeyOnDeleteAction) Enum.Parse(typeof(ForeignKeyOnDeleteAction), value, true); }
            }

            public IList<KeyValuePair<string, string>> Columns
            {
                // This returns the constraint's own list, so pairs added by ProcessColumnElement
                // land directly on the constraint.
                get { return m_Constraint.Columns; }
            }
        }

        /// <summary>
        /// A deferred step queued by ReadObject that links the constraint to the index it
        /// references, using the names read from XML.
        /// </summary>
        private sealed class MatchReferencedKeysAction : IPostProcessAction
        {
            private readonly ForeignKeyConstraint m_Constraint;
            private readonly string m_ReferencedSchema;
            private readonly string m_ReferencedObject;
            private readonly string m_ReferencedIndex;

            public MatchReferencedKeysAction(ForeignKeyConstraint constraint, string referencedSchema, string referencedObject, string referencedIndex)
            {
                m_Constraint = constraint;
                m_ReferencedSchema = referencedSchema;
                m_ReferencedObject = referencedObject;
                m_ReferencedIndex = referencedIndex;
            }

            public void DoAction(ILiveDatabase database)
            {
                IHasConstraints target = null;
                // Tables are searched before views, so a table wins when both share the schema and
                // name.
                if (database.Tables.TryGetValue(m_ReferencedSchema, m_ReferencedObject, out ITable t))
                {
                    target = t;
                }
                else if (database.Views.TryGetValue(m_ReferencedSchema, m_ReferencedObject, out IView v))
                {
                    target = v;
                }

                if (target != null && TryFindReferencedIndex(m_ReferencedIndex, target.IndexConstraints, m_Constraint, out var constraint))
                {
                    m_Constraint.ReferencedIndex = constraint;
                    return;
                }

                // If no table or view is found, or no index on it matches, a warning is logged and
                // ReferencedIndex stays unset.
                string referencedIndex = StringUtils.BuildFullyQualifiedName(m_ReferencedSchema, m_ReferencedObject) + "." + StringUtils.QualifyName(m_ReferencedIndex);
                ZalriLio.Shared.Utils.Utils.Log.Warn("Could not find foreign key target of " + m_Constraint.Parent.FullyQualifiedName + "." + m_Constraint.FullyQualifiedName + ": " + referencedIndex);
            }

            private static bool TryFindReferencedIndex(string referencedIndex, IKeyedCollection<IIndexConstraint> indexConstraints, ForeignKeyConstraint fkContraint, out IIndexConstraint indexConstraint)
            {
                // An exact match on the index name is tried first.
                if (indexConstraints.TryGetValue(referencedIndex, out indexConstraint))
                {
                    return true;
                }

                // As a fallback, the first index is taken whose columns all appear among the
                // foreign key's referenced columns (the pair values). If those are {A, B}, an
                // index on (A) matches and an index on (A, C) does not. An index with zero columns
                // matches vacuously.
                indexConstraint = indexConstraints.FirstOrDefault(i => i.Columns.All(c => fkContraint.Columns.Any(f => f.Value == c)));
                return indexConstraint != null;
            }
        }
    }
}
