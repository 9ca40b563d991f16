/*
 * Recomputes every error and warning for a project and stores them on its tables and fields. First
 * it clears the project, table and field message lists, so a repeated run does not duplicate
 * entries. Then it runs eleven independent checks in a fixed order, each appending coded messages
 * through SDGMessages. The checks read project state, generators, foreign key settings, indexes
 * and table dependencies, but change nothing except the message lists. Entries appear in the lists
 * in the order the checks run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.Model;
using ZalriLio.SQLDataGenerator.Engine.Generators;
using ZalriLio.SQLDataGenerator.Engine.Graphs;
using ZalriLio.SQLDataGenerator.Engine.Utils;

namespace ZalriLio.SQLDataGenerator.Engine.Project.ErrorsAndWarnings
{
    /// <summary>
    /// This class is responsible for calculating and setting the 
    /// ErrorsAndWarnings on the SDGTables and SDGMappedFields within an
    /// SDGProject
    /// </summary>
    static class ErrorsAndWarningsEngine
    {
        /// <summary>
        /// Calculate the ErrorsAndWarnings on a project and sets them
        /// </summary>
        /// <param name="sdgProject">The SDGProject to calculate the ErrorsAndWarnings for</param>
        public static void CalculateErrorsAndWarnings(SDGProject sdgProject)
        {
            // Each list must be empty before the checks run, because every check only appends.
            sdgProject.SDGMessages.ClearMessages();
            foreach (SDGTable sdgTable in sdgProject.SDGTables)
            {
                sdgTable.SDGMessages.ClearMessages();

                foreach (SDGField sdgField in sdgTable.SDGFields)
                {
                    sdgField.SDGMessages.ClearMessages();
                }
            }

            FindDependencyErrors(sdgProject);
            TablesAndFieldsWithUpsupportedGenerators(sdgProject);
            NullMappedDataSourceErrors(sdgProject);
            TimstampsInFKs(sdgProject);
            GetGeneratorErrorsAndWarnings(sdgProject);
            GetGeneratorExceptionErrorsAndWarnings(sdgProject);
            AddWarningToUniqueConstraintsWithNoUniqueGenerators(sdgProject);
            AddWarningsToForeignKeyAssignedGenerators(sdgProject);
            MakeSureProportionDataGenerationHasAMappedTable(sdgProject);
            GetForeignKeyErrorsAndWarnings(sdgProject);
            CheckTablesForIndexRebuilds(sdgProject);
        }

        /// <summary>
        /// Flags fields that belong to a foreign key but are filled neither by a FK field type nor
        /// by an internal FK generator; such fields get warning 19, naming the key and its
        /// referenced column.
        /// </summary>
        private static void AddWarningsToForeignKeyAssignedGenerators(SDGProject sdgProject)
        {
            foreach (var table in sdgProject.SDGTables)
            {
                foreach (var field in table.SDGFields)
                {
                    // Composite FKs get an internal FK generator, so don't warn about them 
                    if (field.ForeignKey && !field.IsInternalFKGenerator && field.SDGFieldType != SDGFieldType.ForeignKey)
                    {
                        var foreignKeyGenerator = field.Generator as IForiegnKeyGenerator;
                        // A generator that implements IForiegnKeyGenerator and reports that it
                        // references this field's own key is exempt.
                        if (foreignKeyGenerator != null && foreignKeyGenerator.IsReferencingOwnFK(field))
                        {
                            continue;
                        }

                        field.SDGMessages.AddWarning(19,
                                                     Text.WarningMessages.InsertOfFKMayFailTitle,
                                                     string.Format(Text.WarningMessages.InsertOfFKMayFailMessage,
                                                                   field.ForeignKeyName,
                                                                   field.ForeignKeyReferencedFQFieldName),
                                                     field.FullyQualifiedName);
                    }
                }
            }
        }

        /// <summary>
        /// Warns (code 18) for each nonclustered columnstore index that is not disabled. Clustered
        /// or already disabled columnstore indexes produce nothing.
        /// </summary>
        private static void CheckTablesForIndexRebuilds(SDGProject sdgProject)
        {
            foreach (var table in sdgProject.SDGTables)
            {
                // Reads relational indexes through a cast of table.Table to ViewTableSuperClass.
                foreach (RelationalIndex index in ((ViewTableSuperClass)table.Table).Indexes.Relational)
                {
                    if (index.Columnstore && !index.IsDisabled)
                    {
                        if (!index.Clustered)
                        {
                            table.SDGMessages.AddWarning(
                                18,
                                string.Format("Columnstore Index '{0}'", index.Name),
                                "Columnstore index will be disabled and rebuilt to allow data insertion.",
                                table.FullyQualifiedName);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Error 16 is raised for an included table populated by proportion when it has no
        /// proportion table reference or when the reference does not resolve through the project's
        /// table indexer. Excluded tables are never checked.
        /// </summary>
        private static void MakeSureProportionDataGenerationHasAMappedTable(SDGProject sdgProject)
        {
            foreach (var sdgTable in sdgProject.SDGTables)
            {
                if (sdgTable.Included && sdgTable.PopulationDetails.PopulationType == PopulationType.Proportion)
                {
                    SDGTableReference proportionTableReference = sdgTable.PopulationDetails.ProportionTable;
                    if (proportionTableReference == null || sdgProject.SDGTables[proportionTableReference] == null)
                    {
                        sdgTable.SDGMessages.AddError(16,
                                                      Text.ErrorMessages.NoProportionTableReferencedTitle,
                                                      string.Format(
                                                          Text.ErrorMessages.NoProportionTableReferencedMessage,
                                                          sdgTable.FullyQualifiedName), sdgTable.FullyQualifiedName);
                    }
                }
            }
        }

        /// <summary>
        /// Warns on the key columns of a unique index when none of those columns settles the
        /// question. Only columns not marked Included are examined, and columns with no matching
        /// SDGField are skipped. quit becomes true, and no warning is given, when a column is
        /// generated by a unique generator, uses ReusePrevious fill (internal FK generator or FK
        /// type), or has any other field type.
        /// </summary>
        private static void AddWarningToUniqueConstraintsWithNoUniqueGenerators(SDGProject sdgProject)
        {
            foreach (SDGTable sdgTable in sdgProject.SDGTables)
            {
                foreach (Index index in sdgTable.Table.Indexes)
                {
                    if (DalbeBexIndexHelper.IsUnique(index))
                    {
                        bool quit = false;
                        foreach (IndexField indexField in index.Fields)
                        {
                            if (!indexField.Included)
                            {
                                SDGField field = sdgTable.SDGFields[indexField.Name];

                                if (field != null)
                                {
                                    if (field.SDGFieldType == SDGFieldType.Generated)
                                    {
                                        //If the generator is unique then we are fine with this
                                        if (field.IsInternalFKGenerator)
                                        {
                                            // For an internal FK generator, any fill method other
                                            // than ReusePrevious moves on to the next column; this
                                            // continue applies to the index field loop.
                                            if (field.ForeignKeyProperty.ForeignKeyFillMethod != global::ZalriLio.SQLDataGenerator.Engine.Project.ForeignKeyFillMethod.ReusePrevious)
                                            {
                                                continue;
                                            }
                                            quit = true;
                                            break;
                                        }
                                        
                                        IUniqueableGenerator uniqueableGenerator = field.Generator as IUniqueableGenerator;
                                        // A generator that cannot be unique, or is not set unique,
                                        // leaves the decision to the remaining columns.
                                        if (uniqueableGenerator == null || !uniqueableGenerator.Unique)
                                        {
                                            continue;
                                        }
                                        quit = true;
                                        break;
                                    }

                                    if (field.SDGFieldType == SDGFieldType.ForeignKey)
                                    {
                                        // 2x FK (parent/child) generators together in a uniqueIndex 
                                        // might not generate unique index failures; FK repeats would allow it.
                                        if (field.ForeignKeyProperty.ForeignKeyFillMethod != global::ZalriLio.SQLDataGenerator.Engine.Project.ForeignKeyFillMethod.ReusePrevious)
                                        {
                                            continue;
                                        }
                                        quit = true;
                                        break;
                                    }

                                    // Any field type besides Generated and ForeignKey ends the
                                    // scan with no warning.
                                    quit = true;
                                    break;
                                }
                            }
                        }

                        // Build up a list of fields in this index constraint,
                        // so we can list them in the error message
                        // (so there is no need to search the index)
                        if (!quit)
                        {
                            // Joins the key column names with '/': index IX on key columns A and B
                            // gives the name "IX A/B", and warning 15 then goes on both A and B.
                            StringBuilder constraint = new StringBuilder();
                            foreach (IndexField indexField in index.Fields)
                            {
                                if (!indexField.Included)
                                {
                                    if (constraint.Length > 0)
                                    {
                                        constraint.Append("/");
                                    }
                                    constraint.Append(indexField.Name);
                                }
                            }

                            String name = String.Format("{0} {1}", index.Name, constraint);

                            foreach (IndexField indexField in index.Fields)
                            {
                                if (!indexField.Included)
                                {
                                    var field = sdgTable.SDGFields[indexField.Name];

                                    if (field != null)
                                    {
                                        field.SDGMessages.AddWarning(15,
                                                                     Text.WarningMessages.NoFieldsInUniqueConstraintAreUniqueTitle,
                                                                     string.Format(
                                                                         Text.WarningMessages.NoFieldsInUniqueConstraintAreUniqueMessage,
                                                                         name),
                                                                     field.FullyQualifiedName);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Error 17 is raised for FK-filled fields set to RepeatBetweenMinandMax when MinRepeats
        /// exceeds MaxRepeats: Min 5 and Max 2 fail, while equal values pass. Fields without a
        /// ForeignKeyProperty are skipped.
        /// </summary>
        private static void GetForeignKeyErrorsAndWarnings(SDGProject sdgProject)
        {
            foreach (SDGTable sdgTable in sdgProject.SDGTables)
            {
                foreach (SDGField sdgField in sdgTable.SDGFields)
                {
                    if (sdgField.SDGFieldType == SDGFieldType.ForeignKey || sdgField.IsInternalFKGenerator)
                    {
                        if (sdgField.ForeignKeyProperty != null)
                        {
                            if (sdgField.ForeignKeyProperty.ForeignKeyFillMethod ==
                                global::ZalriLio.SQLDataGenerator.Engine.Project.ForeignKeyFillMethod.RepeatBetweenMinandMax
                                && sdgField.ForeignKeyProperty.MinRepeats > sdgField.ForeignKeyProperty.MaxRepeats)
                            {
                                sdgField.SDGMessages.AddError(17, Text.ErrorMessages.ErrorFKMinRepeatsGreaterThanMaxRepeatsTitle,
                                                        Text.ErrorMessages.ErrorFKMinRepeatsGreaterThanMaxRepeatsMessage, sdgField.FullyQualifiedName);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns an exception stored on a field into a code 0 message. An SDGGenerationException
        /// whose IsError is false becomes a warning, and any other exception type becomes an error.
        /// </summary>
        private static void GetGeneratorExceptionErrorsAndWarnings(SDGProject sdgProject)
        {
            foreach (var table in sdgProject.SDGTables)
            {
                foreach (var field in table.SDGFields)
                {
                    if (field.GenerationException != null)
                    {
                        Exceptions.SDGGenerationException exception = field.GenerationException as Exceptions.SDGGenerationException;
                        if (exception == null || exception.IsError)
                        {
                            field.SDGMessages.AddError(0,
                                                        Text.ErrorMessages.ErrorDuringGenerationTitle,
                                                        field.GenerationException.Message,
                                                        field.FullyQualifiedName);
                        }
                        else
                        {
                            field.SDGMessages.AddWarning(0,
                                                         Text.ErrorMessages.WarningDuringGenerationTitle,
                                                         field.GenerationException.Message,
                                                         field.FullyQualifiedName);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies messages from generators that implement IErrorsAndWarnings onto their fields.
        /// </summary>
        private static void GetGeneratorErrorsAndWarnings(SDGProject sdgProject)
        {
            foreach (SDGTable sdgTable in sdgProject.SDGTables)
            {
                foreach (SDGField sdgField in sdgTable.SDGFields)
                {
                    IErrorsAndWarnings ew = sdgField.Generator as IErrorsAndWarnings;
                    if (ew != null)
                    {
                        // The location is the table's qualified name plus the bracketed field
                        // name: table name X and field Col give "X.[Col]".
                        string fqn = string.Format("{0}.[{1}]", sdgTable.Table.FullyQualifiedName, sdgField.Field.Name);
                        try
                        {
                            foreach (Generators.Messages.GeneratorMessage message in ew.GetMessages())
                            {
                                var m = new SDGMessage(message.MessageCode,
                                                       message.Title,
                                                       message.Message,
                                                       message.MessageType,
                                                       fqn);
                                sdgField.SDGMessages.AddSDGMessage(m);
                            }
                        }
                        catch (Exception e)
                        {
                            // If GetMessages or its enumeration throws, one error with code 5 is
                            // added, and messages copied before the throw stay.
                            SDGMessage message =
                                new SDGMessage(5,
                                               Text.ErrorMessages.GetGeneratorMessagesThrewExceptionTitle,
                                               e.Message,
                                               SDGMessageType.Error,
                                               fqn);
                            sdgField.SDGMessages.AddSDGMessage(message);
                        }

                    }
                }
            }
        }


        /// <summary>
        /// This method will mark the field as invalid if
        /// it is a referenced by a FK and has a generator of 
        /// type Timestamp. Timestamps should not be used as
        /// the data source for a FK as they don't make sense
        /// </summary>
        /// <param name="project">the project to modify</param>
        private static void TimstampsInFKs(SDGProject project)
        {
            // Error 1 for each column of each foreign key on a table whose field exists with a
            // timestamp base type. A field in two keys gets the error twice.
            foreach (SDGTable table in project.SDGTables)
            {
                foreach (ForeignKeyProperty fk in table.ForeignKeyProperties)
                {
                    foreach (string fieldName in fk.Fields)
                    {
                        SDGField sdgField = table.SDGFields[fieldName];
                        if (sdgField != null && sdgField.BaseSqlType == SqlType.Timestamp)
                        {
                            sdgField.SDGMessages.AddError(1,
                                                          Text.ErrorMessages.TimstampsInFKTitle,
                                                          Text.ErrorMessages.TimstampsInFKMessage,
                                                          sdgField.FullyQualifiedName);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This method will mark tables with mapped data sources and 
        /// no FQDN as invalid. 
        /// </summary>
        /// <param name="sdgProject">The SDGProject to search</param>
        private static void NullMappedDataSourceErrors(SDGProject sdgProject)
        {
            // Only included tables of Mapped type are checked; a missing data source gives error
            // 2.
            foreach (SDGTable sdgTable in sdgProject.SDGTables)
            {
                if (sdgTable.Included)
                {
                    if (sdgTable.SDGTableType == SDGTableType.Mapped)
                    {
                        if (sdgTable.TableDataSource == null)
                        {
                            sdgTable.SDGMessages.AddError(2,
                                                          Text.ErrorMessages.NullMappedTableTitle,
                                                          Text.ErrorMessages.NullMappedTableMessage,
                                                          sdgTable.FullyQualifiedName);
                        }
                        else
                        {

                            // The location here comes from the underlying Table's qualified name,
                            // not from the SDGTable's.
                            string fqn = sdgTable.Table.FullyQualifiedName;
                            bool hasErrors = false;
                            foreach (Generators.Messages.GeneratorMessage message in sdgTable.TableDataSource.GetMessages())
                            {
                                SDGMessage m = new SDGMessage(message.MessageCode,
                                                              message.Title,
                                                              message.Message,
                                                              message.MessageType,
                                                              fqn);
                                sdgTable.SDGMessages.AddSDGMessage(m);

                                if (m.SDGMessageType == SDGMessageType.Error)
                                    hasErrors = true;
                            }

                            // The null-schema error, also code 2, is added only when the data
                            // source reported no errors, so a failing source is not reported
                            // twice.
                            if (!hasErrors && sdgTable.TableDataSource.TableSchema == null)
                            {
                                sdgTable.SDGMessages.AddError(2,
                                                              Text.ErrorMessages.NullTableSchemaTitle,
                                                              Text.ErrorMessages.NullTableSchemaMessage,
                                                              sdgTable.FullyQualifiedName);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Find dependency errors and sets the ErrorsAndWarnings on the
        /// SDGProject
        /// </summary>
        /// <param name="sdgProject">The SDGProject to examine</param>
        private static void FindDependencyErrors(SDGProject sdgProject)
        {
            //Find tables with deletes that might fail:
            SDGTableDependencies sdgTableDependencies = SDGTableDependencies.CalculateSDGTableDependencies(sdgProject);
            // For an included table not in append mode that ReferencedTables relates to others,
            // the first related table that is excluded or in append mode is named in warning 7.
            // Checking stops at that first conflict.
            foreach (SDGTable sdgTable in sdgProject.SDGTables)
            {
                if (sdgTable.Included && !sdgTable.Append && sdgTableDependencies.Referenced(sdgTable))
                {
                    bool noProblem = true;
                    SDGTable conflictingTable = null;
                    foreach (SDGTable t in sdgTableDependencies.ReferencedTables(sdgTable))
                    {
                        if (!t.Included || t.Append == true)
                        {
                            noProblem = false;
                            conflictingTable = t;
                            break;
                        }
                    }
                    if (!noProblem)
                    {
                        sdgTable.SDGMessages.AddWarning(7,
                                                        Text.WarningMessages.DeleteMightFailTitle,
                                                        string.Format(Text.WarningMessages.DeleteMightFailMessage,
                                                                      conflictingTable.FullyQualifiedName),
                                                        sdgTable.FullyQualifiedName);
                    }
                }
            }
            //Find cycles
            if (sdgTableDependencies.HasCycles())
            {
                foreach (IEnumerable<SDGTable> cycle in sdgTableDependencies.GetTableCycles())
                {
                    // Builds " T1, T2" for a cycle of T1 and T2: each table adds a space, its name
                    // and a comma, and the trailing comma is dropped next. The leading space
                    // stays.
                    StringBuilder sb = new StringBuilder();
                    foreach (SDGTable t in cycle)
                    {
                        sb.Append(" ");
                        sb.Append(t.FullyQualifiedName);
                        sb.Append(",");
                    }
                    sb.Length = sb.Length - 1; //remove the last , so I can pretty print the cycle
                    foreach (SDGTable t in cycle)
                    {
                        // Only tables in the cycle that are included and supported get warning 8,
                        // while the text lists every table in the cycle.
                        if (t.Included && t.IsTableSupported)
                        {
                            t.SDGMessages.AddWarning(8,
                                                     Text.ErrorMessages.CyclicDependencyTitle,
                                                     string.Format(Text.ErrorMessages.CyclicDependencyMessage, sb),
                                                     t.FullyQualifiedName);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// This will find all tables and fields in the sdgProject that have error data
        /// generators assigned to them and alter the ErrorsAndWarnings on them as necessary
        /// </summary>
        /// <param name="sdgProject">The SDGProject to examine</param>
        private static void TablesAndFieldsWithUpsupportedGenerators(SDGProject sdgProject)
        {
            // Unsupported tables get error 3 and FileTable tables get error 4, both with the same
            // message text; fields with no generator found get field-level error 3. These checks
            // apply whether or not the table is included.
            foreach (SDGTable sdgTable in sdgProject.SDGTables)
            {
                if (sdgTable.SDGTableType == SDGTableType.Unsupported)
                {
                    sdgTable.SDGMessages.AddError(3,
                                                  Text.ErrorMessages.UnsupportedTypesInTableTitle,
                                                  Text.ErrorMessages.UnsupportedTableMessage,
                                                  sdgTable.FullyQualifiedName);
                }
                else if (sdgTable.SDGTableType == SDGTableType.UnsupportTableTypeFileTable)
                {
                    sdgTable.SDGMessages.AddError(4,
                                                  Text.ErrorMessages.UnsupportedTableFileTableTitle,
                                                  Text.ErrorMessages.UnsupportedTableMessage,
                                                  sdgTable.FullyQualifiedName);

                }

                foreach (SDGField sdgField in sdgTable.SDGFields)
                {
                    if (sdgField.SDGFieldType == SDGFieldType.NoGeneratorFound)
                    {
                        sdgField.SDGMessages.AddError(3,
                                                      Text.ErrorMessages.UnsupportedFieldTitle,
                                                      Text.ErrorMessages.UnsupportedFieldMessage,
                                                      sdgField.FullyQualifiedName);
                    }
                }
            }
        }
    }
}
