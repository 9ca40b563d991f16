/*
 * Builds a view object from the text of a view source file. The query text is remapped and stored
 * in the database's view text store, and the columns, comments, subquery restriction and key
 * constraints are copied from the parsed statement. ParseAndConvert also records the tables the
 * query references in the caller's dependency map, keyed by the new view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.Parser.Interfaces;
using ZalriLio.Oracle.SchemaCompare.Parser;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Population.FolderPopulation
{
	class ParsedViewConverter
    {
        private readonly ICreateViewStatement m_Statement;

        public ParsedViewConverter(ICreateViewStatement statement)
        {
            m_Statement = statement;
        }

        public IView Convert(IFolderSchemaMapper schemaRemapper, SchemaCompareDatabase database, string sourceFile)
        {
            // Only the schema is remapped; the view name is kept as parsed.
            var view = new View(schemaRemapper.GetRemappedSchema(m_Statement.Name.Schema), m_Statement.Name.Name, database)
                                 {
                                     QueryID = database.ViewTextStore.AddText(schemaRemapper.GetRemappedObjectText(m_Statement.Query)),
                                     Comment = m_Statement.ViewComment,
                                     Bequeath = m_Statement.Bequeath.ToViewBequeathMode(ViewBequeathMode.Definer), 
                                     Editionable = m_Statement.Editionable,
                                     Editioning = m_Statement.Editioning,
                                     Type = m_Statement.TypeName,
                                     TypeOwner = m_Statement.TypeOwner,
                                     SuperViewName = m_Statement.SuperView
                                 };

            // Identifiers are joined with commas and the trailing comma is trimmed; for A and B
            // the field goes "A,", then "A,B,", then "A,B".
            foreach (var str in m_Statement.ViewObjectIdentifier(sourceFile))
            {
                view.ObjectIdentifier += str + ",";
            }
            view.ObjectIdentifier = view.ObjectIdentifier.TrimEnd(',');

            // Positions are 1-based and follow the order in which the columns are declared.
            var columnPosition = 1;
            foreach (var column in m_Statement.Columns)
            {
                // Comments are matched by exact, case-sensitive name equality, and a column
                // without one gets an empty string, not null.
                var comment = m_Statement.ColumnComments.FirstOrDefault(c => c.ColumnName == column.Name);

                view.Columns.Add(new Column(view, column.Name, columnPosition++, null)
                {
                    Comment = comment == null ? string.Empty : comment.Comment,
                    UserGenerated = true,
                    Hidden = column.Invisible
                });
            }

            if (m_Statement.HasRestriction)
            {
                // An unnamed restriction gets a fresh GUID as its name and is flagged as system
                // named. RestrictionReadOnly picks ReadOnly; otherwise the type is CheckOption.
                view.SubQueryRestriction = new ViewConstraint(view, m_Statement.RestrictionConstraint ?? Guid.NewGuid().ToString())
                {
                    Enabled = true,
                    SystemName = (m_Statement.RestrictionConstraint == null),
                    ViewConstraintType = m_Statement.RestrictionReadOnly ? ViewConstraintType.ReadOnly : ViewConstraintType.CheckOption
                };
            }

            foreach (var constraint in m_Statement.Constraints)
            {
                var converterConstraint = new ParsedConstraintConverter(constraint);

                // Primary key and unique constraints become index constraints, foreign keys become
                // foreign key constraints, and any other kind is not added to the view.
                if (constraint.PrimaryKey || constraint.Unique)
                {
                    view.IndexConstraints.Add(converterConstraint.GetIndexConstraint(schemaRemapper, view, sourceFile, false, null));
                }
                else if (constraint.ForeignKey)
                {
                    view.ForeignKeyConstraints.Add(converterConstraint.GetForeignKeyConstraint(schemaRemapper, view, sourceFile));
                }
            }

            return view;
       }

        public static IView ParseAndConvert(IFolderSchemaMapper schemaFolder, string fileContents, SchemaCompareDatabase database, IDictionary<ITableObject, IEnumerable<IObjectName>> dependencies)
        {
            var sqlParser = new SqlParser();

            var statement = sqlParser.ParseView(fileContents);

            var converter = new ParsedViewConverter(statement);

            var view = converter.Convert(schemaFolder, database, fileContents);

            // Assigning through the indexer replaces any earlier dependency list stored for the
            // same view key.
            dependencies[view] = statement.ReferencedTables;
            return view;
        }
	}
}
