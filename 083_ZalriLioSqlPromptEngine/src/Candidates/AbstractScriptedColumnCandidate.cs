/*
 * Builds a column candidate from a parsed column definition in a script. The constructor checks
 * the element's token type, then takes the name, the optional computed expression and the optional
 * data type from its children, and last scans its constraint attributes to set the primary and
 * foreign key flags. The stored fields back the column, type and key interfaces. Owning table data
 * is left to subclasses, which can also use the parameterless constructor and fill the protected
 * fields themselves.
 */
using System;

using ZalriLio.DalbeBex.ASTParser;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SqlPrompt.Engine.Candidates
{
    public abstract class AbstractScriptedColumnCandidate : AbstractScriptedCandidate, IColumnInfo, ISqlTypedInfo, IPrimaryAndForeignKeyColumns
    {
        /// <summary>
        /// Token type numbers compared against Element.Type; they must match the numbering the
        /// parser gives these nodes.
        /// </summary>
        private const int TokenColumnDefNotNull = 181;
        private const int TokenName = 727;
        private const int TokenComputedColumnExpression = 182;
        private const int TokenColumnDataType = 146;
        private const int TokenColumnDefAttributes = 183;
        private const int TokenColumnDefConstraintAttributesNoName = 186;
        private const int TokenColumnDefConstraintAttributePrimary = 192;
        private const int TokenColumnDefConstraintAttributeForeign = 193;

        /// <summary>
        /// Protected so subclasses built with the parameterless constructor can fill them. A null
        /// type or computed text means that part is unknown or absent.
        /// </summary>
        protected string m_Name;
        protected string m_TypeString;
        protected bool m_IsPrimaryKeyColumn;
        protected bool m_IsForeignKeyColumn;
        protected string m_ComputedText;

        public abstract bool HasOwningViewTable { get; }
        public abstract bool IsOwningViewTableAliased { get; }
        public abstract string ViewTableName { get; }
        public abstract string ViewTableOwner { get; }
        public abstract string QualifiedViewTableName { get; }

        internal AbstractScriptedColumnCandidate()
        {
        }

        /// <summary>
        /// Neither engine, astMap nor columnDefinition is null-checked; a null columnDefinition
        /// fails at its first use.
        /// </summary>
        internal AbstractScriptedColumnCandidate( SqlPromptEngine engine, ASTMap astMap, Element columnDefinition )
        {
            // Any other node type is refused with an ArgumentException whose message carries the
            // node's type and text.
            if( columnDefinition.Type != TokenColumnDefNotNull )
            {
                throw new ArgumentException( string.Format( ScriptedTableColumnCandidateResources.Err_InvalidColumnDefinition,
                                                            columnDefinition.Type, columnDefinition.getText() ), "columnDefinition" );
            }

            Parser parser = new Parser();
            Element nameElement = parser.GetFirstChildOfType( columnDefinition, TokenName );

            // Without a name child the column cannot be built, and this case throws a different
            // exception type than a wrong node type does.
            if( nameElement == null )
            {
                throw new InvalidColumnDefinitionException( string.Format( ScriptedTableColumnCandidateResources.Err_InvalidColumnDefinition_CannotExtractName ) );
            }
            m_Name = NameTools.StripOffBrackets( nameElement.getText() );

            Element computedColumnExpressionElement = parser.GetFirstChildOfType( columnDefinition, TokenComputedColumnExpression );

            // The text is taken only when the node exists and its tree start, end and length are
            // all zero or more. Otherwise ComputedText stays null and IsComputed reports false.
            if( computedColumnExpressionElement != null && computedColumnExpressionElement.TreeStart >= 0
                && computedColumnExpressionElement.TreeEnd >= 0 && computedColumnExpressionElement.TreeLength >= 0 )
            {
                m_ComputedText = parser.GetElementTreeText( astMap, computedColumnExpressionElement, engine );
            }

            Element columnDataTypeElement = parser.GetFirstChildOfType( columnDefinition, TokenColumnDataType );

            // Uses the same guard as the computed text; when it fails, TypeString stays null and
            // IsTypeKnown is false.
            if( columnDataTypeElement != null && columnDataTypeElement.TreeStart >= 0
                && columnDataTypeElement.TreeEnd >= 0 && columnDataTypeElement.TreeLength >= 0 )
            {
                m_TypeString = parser.GetElementTreeText( astMap, columnDataTypeElement, engine );
            }

            // Runs last, after the name is known. It only ever sets the key flags to true.
            ParseColumnDefinitionAttrbiutesForReferentialIntegrity( parser, columnDefinition );
        }

        private void ParseColumnDefinitionAttrbiutesForReferentialIntegrity( Parser parser, Element columnDefinition )
        {
            Element columnDefinitionAttributesElement = parser.GetFirstChildOfType( columnDefinition, TokenColumnDefAttributes );
            // A definition with no attributes node leaves both key flags false.
            if( columnDefinitionAttributesElement == null )
            {
                return;
            }

            // Walks the attribute children in order. A sibling that is not an Element ends the
            // walk early, because the cast yields null.
            for( Element child = columnDefinitionAttributesElement.getFirstChild() as Element; child != null; child = child.getNextSibling() as Element )
            {
                // Only unnamed constraint groups are inspected; other attribute kinds are skipped.
                if( child.Type == TokenColumnDefConstraintAttributesNoName )
                {
                    Element constraintAttributes = child.getFirstChild() as Element;
                    while( constraintAttributes != null )
                    {
                        // Within one group, the first primary or foreign marker found sets its
                        // flag and ends that group's scan. Example: a group holding primary then
                        // foreign sets only the primary flag, but two separate groups can set both
                        // flags.
                        switch( constraintAttributes.Type )
                        {
                            case TokenColumnDefConstraintAttributePrimary:
                                {
                                    m_IsPrimaryKeyColumn = true;
                                    // no need for further iteration
                                    constraintAttributes = null;
                                    break;
                                }
                            case TokenColumnDefConstraintAttributeForeign:
                                {
                                    m_IsForeignKeyColumn = true;
                                    // no need for further iteration
                                    constraintAttributes = null;
                                    break;
                                }
                            default:
                                {
                                    constraintAttributes = constraintAttributes.getNextSibling() as Element;
                                    break;
                                }
                        }
                    }
                }
            }
        }





        #region Implements IColumnInfo

        #region Implements ..Candidates.IColumnInfo

        public override string Name
        {
            get { return m_Name; }
        }

        public override bool HasOwner
        {
            get { return false; }
        }

        public override string Owner
        {
            get { return null; }
        }

        public override string CompletionName
        {
            get { return m_Name; }
        }

        public override string CompletionText
        {
            get { return m_Name; }
        }

        public override SqlPromptObjectType ObjectType
        {
            get { return SqlPromptObjectType.Column; }
        }

        public override bool IsSystemObject
        {
            get { return false; }
        }

        #endregion

        #region Implements ..Candidates.ISqlTypeInfo

        public virtual string ColumnName
        {
            get { return m_Name; }
        }

        public virtual bool IsTypeKnown
        {
            get { return ( null != m_TypeString ); }
        }

        public virtual string TypeString
        {
            get { return m_TypeString; }
        }

        #endregion

        #region Implements ..Candidates.IColumnInfo

        public virtual bool IsComputed
        {
            get { return ( null != m_ComputedText ); }
        }

        public virtual string ComputedText
        {
            get { return m_ComputedText; }
        }

        #endregion

        #endregion
        
        #region Implements IPrimaryAndForeignKeyColumns
        
        /// <summary>
        /// The setters let callers override what the constructor parsed, including clearing a flag
        /// it set.
        /// </summary>
        public virtual void SetPrimaryKeyColumn(bool isPkColumn)
        {
            m_IsPrimaryKeyColumn = isPkColumn;
        }
        
        public virtual bool IsPrimaryKeyColumn()
        {
            return m_IsPrimaryKeyColumn;
        }
        
        public virtual void SetForeignKeyColumn(bool isFkColumn)
        {
            m_IsForeignKeyColumn = isFkColumn;
        }
        
        public virtual bool IsForeignKeyColumn()
        {
            return m_IsForeignKeyColumn;
        }
        
        #endregion
        
        
        /// <summary>
        /// Scripted columns report no DalbeBex field here; subclasses may override this.
        /// </summary>
        public virtual bool HasDalbeBexField
        {
            get { return false; }
        }

        public virtual Field DalbeBexField
        {
            get { return null; }
        }
    }
}
