/*
 * Builds one column of a table variable from its column-definition node in the parsed tree. The
 * constructor reads the column name, the optional computed expression and the optional type text
 * from child nodes. GetColumnProperties then scans the constraint list for primary and foreign key
 * markers. Ownership and the table name come from the owning TableVariableCandidate, and the Set
 * methods can later overwrite the key flags read from the tree.
 */
using System;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SqlPrompt.Engine.Script;

namespace ZalriLio.SqlPrompt.Engine.Candidates
{
    /// <summary>
    /// Represents the declaration of a column in a table variable.
    /// </summary>
    public class TableVariableColumnCandidate : AbstractScriptedCandidate, ITableVariableColumnInfo
    {
        private String _name;
        private String _typeString;
        private Boolean _isPrimaryKey;
        private Boolean _isForeignKey;
        private String _computedText;
        private TableVariableCandidate _variable;

        internal TableVariableColumnCandidate(SqlPromptEngine engine, ASTMap astMap, Element columnDefinition, TableVariableCandidate variable)
        {
            // The owning variable is checked first, because HasOwner, Owner, ViewTableName and
            // IsOwningViewTableAliased all read from it.
            if (variable == null) throw new ArgumentNullException("variable", 
                "Must supply a table variable when creating a table variable column candidate.");
            _variable = variable;

            // Only a column-definition node is accepted, and the exception carries the node's type
            // and text.
            if (columnDefinition.Type != (int)HSqlGrammar.TABLE_COLUMNDEFINITION)
                throw new ArgumentException(string.Format(ScriptedTableColumnCandidateResources.Err_InvalidElementType, columnDefinition.Type, columnDefinition.getText()), "columnDefinition");

            var dot = new CollectorBase();

            Element identifierSingleColumn = dot.GetFirstChildOfType(columnDefinition, (int)HSqlGrammar.IDENTIFIER_SINGLE_COLUMN);
            // A definition without a single-column identifier child has no name, so construction
            // fails with InvalidAstException.
            if (identifierSingleColumn == null)
                throw new InvalidAstException(string.Format(ScriptedTableColumnCandidateResources.Err_NoColumnName));

            try
            {
                // The parsed TableName part becomes the column name. If the parser throws
                // ArgumentException or DatabaseObjectNameException, the raw identifier text is
                // kept instead, so _name is always set once this point is reached.
                _name = new ObjectNameParser(identifierSingleColumn.getText(), false, false, false, true).TableName;
            }
            catch (ArgumentException)
            {
                _name = identifierSingleColumn.getText();
            }
            catch(DatabaseObjectNameException)
            {
                _name = identifierSingleColumn.getText();
            }

            Element computedItem = dot.GetFirstChildOfType(columnDefinition, (int)HSqlGrammar.COMPUTED_ITEM);
            // The expression text is taken only when the node exists and its tree start, end and
            // length are all non-negative. Otherwise _computedText stays null and IsComputed is
            // false.
            if (computedItem != null && computedItem.TreeStart >= 0 && computedItem.TreeEnd >= 0 && computedItem.TreeLength >= 0)
                _computedText = (dot.GetElementTreeText(astMap, computedItem, engine));

            Element specType = dot.GetFirstChildOfType(columnDefinition, (int)HSqlGrammar.SPEC_TYPE);
            // Uses the same guard as the computed item: without a usable type node, _typeString
            // stays null and IsTypeKnown is false.
            if (specType != null && specType.TreeStart >= 0 && specType.TreeEnd >= 0 && specType.TreeLength >= 0)
                _typeString = (dot.GetElementTreeText(astMap, specType, engine));

            GetColumnProperties(dot, columnDefinition);
        }
        private void GetColumnProperties(CollectorBase dot, Element columnDefinition)
        {
            Element columnConstraints = dot.GetFirstChildOfType(columnDefinition, (int)HSqlGrammar.COLUMN_CONSTRAINT_LIST);
            // With no constraint list, both key flags stay false.
            if (columnConstraints == null)
                return;

            for (Element child = columnConstraints.getFirstChild() as Element; child != null; child = child.getNextSibling() as Element)
            {
                // Only COLUMN_CONSTRAINT children are examined; any other sibling in the list is
                // skipped.
                if (child.Type == (int) HSqlGrammar.COLUMN_CONSTRAINT)
                {
                    Element grandChild = child.getFirstChild() as Element;
                    while (grandChild != null)
                    {
                        switch (grandChild.Type)
                        {
                            case (int)HSqlGrammar.PRIMARY_KEY_COLUMN:
                                _isPrimaryKey = true;
                                // Setting grandChild to null ends the inner walk, so within one
                                // constraint only the first primary or foreign key marker counts.
                                // A later constraint in the list can still set the other flag.
                                grandChild = null;
                                break;
                            case (int)HSqlGrammar.FOREIGN_KEY_COLUMN:
                                _isForeignKey = true;
                                grandChild = null;
                                break;
                            default:
                                grandChild = grandChild.getNextSibling() as Element;
                                break;
                        }
                    }               
                }
            }
        }

        #region Implementation of ICandidate
public override String         Name { get { return _name; } }
        public override Boolean       HasOwner { get { return _variable.HasOwner; } }
        public override String        Owner { get { return _variable.Owner; } }
        public override String        CompletionName { get { return Name; } }
        public override String        CompletionText { get { return Name; } }
public override SqlPromptObjectType ObjectType { get { return SqlPromptObjectType.Column; } }
        public override Boolean       IsSystemObject { get { return false; } }
        #endregion

        #region Implementation of IColumnInfo

        public String      ColumnName { get { return Name; } }

        public Boolean     HasOwningViewTable { get { return true; } }
        public Boolean     IsOwningViewTableAliased { get { return _variable.IsAlias; } }
        /// <summary>
        /// The owning table is reported by the variable's Name only. ViewTableOwner is always null,
        /// so QualifiedViewTableName equals ViewTableName.
        /// </summary>
        public String      ViewTableName { get { return _variable.Name; } }
        public String      ViewTableOwner { get { return null; } }
        public String      QualifiedViewTableName { get { return ViewTableName; } }

        public Boolean     IsTypeKnown { get { return _typeString != null; } }
        public String      TypeString { get { return _typeString; } }

        public Boolean     IsComputed { get { return null != _computedText; } }
        public String      ComputedText { get { return _computedText; } }
        public Boolean     IsPrimaryKeyColumn() { return _isPrimaryKey; }
        public Boolean     IsForeignKeyColumn() { return _isForeignKey; }

        public Boolean     HasDalbeBexField { get { return false;} }
        public Field       DalbeBexField { get { return null;} }
        #endregion

        #region Implementation of ITableVariableColumnInfo
        /// <summary>
        /// These setters overwrite whatever GetColumnProperties found, in either direction.
        /// </summary>
        public void        SetPrimaryKeyColumn(Boolean isPkColumn) { _isPrimaryKey = isPkColumn; }
        public void        SetForeignKeyColumn(Boolean isFkColumn) { _isForeignKey = isFkColumn; }
        #endregion
    }
}
