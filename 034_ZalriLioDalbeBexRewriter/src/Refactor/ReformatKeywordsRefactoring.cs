/*
 * Brings SQL keywords, built-in function names, built-in data type names and the "max" type
 * parameter to one letter case by recording text rewrites, without changing the tree. RefactorNode
 * tries four checks in a fixed order for each node it is given, and only the first match adds a
 * rewrite. Every match passes its text and the shared m_options case code to
 * KeywordHelper.ChangeCase. The type-name check relies on the static ms_datatypes set. The method
 * returns null on every path, so its only output is the rewrites.
 */
namespace ZalriLio.DalbeBex.Rewriter.Refactor
{
    using System;
    using ZalriLio.DalbeBex.ASTParser;
    using ZalriLio.DalbeBex.ASTParser.Syntax;
    using ZalriLio.DalbeBex.ASTParser.Syntax.Expressions;
    using ZalriLio.Shared.Utils.Collections;

    /// <summary>
    /// Standardise the SQL keywords so they are all uppercase or all lowercase.
    /// </summary>
    public sealed class ReformatKeywordsRefactoring : Refactoring
    {
        /// <summary>
        /// Aliases for parser token types, compared against a node's Type and its Parent's Type in
        /// RefactorNode.
        /// </summary>
        private const int ObjectQualifiedIdentifierType = StructureParserTokenTypes.Identifier;
        private const int SQLServerTypeType = StructureParserTokenTypes.DataTypeName;
        private const int VariadicTypeUsageType = StructureParserTokenTypes.DataTypeParameters;

        /// <summary>
        /// Holds lowercase names only, so RefactorNode lowercases node text before the lookup and
        /// "NVarChar" still matches.
        /// </summary>
        private static readonly Set<string> ms_datatypes;

        /// <summary>The case KeywordHelper.ChangeCase is asked for: 2 upper, 3 lower.</summary>
        private readonly int m_options;

        /// <summary>
        /// Runs once before the type is first used, so the set is full before any RefactorNode call
        /// reads it.
        /// </summary>
        static ReformatKeywordsRefactoring()
        {
            ms_datatypes = new Set<string>();
            ms_datatypes.Add("bigint");
            ms_datatypes.Add("binary");
            ms_datatypes.Add("bit");
            ms_datatypes.Add("char");
            ms_datatypes.Add("cursor");
            ms_datatypes.Add("date");
            ms_datatypes.Add("datetime");
            ms_datatypes.Add("datetime2");
            ms_datatypes.Add("datetimeoffset");
            ms_datatypes.Add("decimal");
            ms_datatypes.Add("float");
            ms_datatypes.Add("geography");
            ms_datatypes.Add("geometry");
            ms_datatypes.Add("hierarchyid");
            ms_datatypes.Add("image");
            ms_datatypes.Add("int");
            ms_datatypes.Add("integer");
            ms_datatypes.Add("money");
            ms_datatypes.Add("nchar");
            ms_datatypes.Add("ntext");
            ms_datatypes.Add("numeric");
            ms_datatypes.Add("nvarchar");
            ms_datatypes.Add("real");
            ms_datatypes.Add("smalldatetime");
            ms_datatypes.Add("smallint");
            ms_datatypes.Add("smallmoney");
            ms_datatypes.Add("sql_variant");
            ms_datatypes.Add("table");
            ms_datatypes.Add("text");
            ms_datatypes.Add("time");
            ms_datatypes.Add("timestamp");
            ms_datatypes.Add("tinyint");
            ms_datatypes.Add("varbinary");
            ms_datatypes.Add("varchar");
            ms_datatypes.Add("uniqueidentifier");
            ms_datatypes.Add("xml");
            ms_datatypes.Add("sysname");
        }

        /// <summary>
        /// Constructs a refactoring that changes all keywords to either upper or lower case.
        /// </summary>
        /// <param name="makeUppercase">True to make uppercase, false for lowercase.</param>
        public ReformatKeywordsRefactoring(bool makeUppercase) : base((KeyValue) null)
        {
            // The flag is turned into a case code here and stays fixed for the object's lifetime.
            if (makeUppercase)
            {
                this.m_options = 2;
            }
            else
            {
                this.m_options = 3;
            }
        }

        /// <summary>
        /// visits the node and asserts if it is of a supported type (keyword, builtin type name).
        /// </summary>
        /// <param name="astNode">node to visit</param>
        /// <returns>null</returns>
        protected internal override string RefactorNode(Element astNode)
        {
            // Only this branch checks Rewrite.Overlaps, so a keyword whose span already has a
            // rewrite is left alone instead of getting a second, conflicting edit.
            if (KeywordHelper.IsKeyword(astNode) && !Rewrite.Overlaps(astNode.Start, astNode.Length))
            {
                Rewrite.AddRewrite (astNode.Start, astNode.Length, KeywordHelper.ChangeCase(astNode.getText(), m_options));
                return null;
            }

            // This branch applies only to a single-part built-in name whose parent is a Function
            // and whose Object is not null.
            Name name = astNode as Name;
            if ((name != null) &&
                (name.Parent is Function) &&
                name.IsBuiltInFunction &&
                (name.Count == 1) && 
                (name.Object != null))
            {
                // The new text comes from name.Object rather than from the node's own text.
                string sObject = name.Object;
                
                // treat the function like a keyword, and rewrite the whole sub tree, so any whitespace etc outside the name gets ignored
                Rewrite.AddRewrite (astNode.TreeStart, astNode.TreeLength, KeywordHelper.ChangeCase(sObject,m_options));
                return null;
            }

            // A type name counts only when its parent node is a data type name. For example,
            // "NVarChar" lowers to "nvarchar", which is in the set, so with code 2 it becomes
            // "NVARCHAR".
            if ((astNode.Type == ObjectQualifiedIdentifierType) 
                && (astNode.Parent.Type == SQLServerTypeType)
                && ReformatKeywordsRefactoring.ms_datatypes.Contains(astNode.getText().ToLower()))
            {
                Rewrite.AddRewrite (astNode.Start, astNode.Length, KeywordHelper.ChangeCase(astNode.getText(),m_options));
                return null;
            }
            // Within data type parameters, only an identifier equal to "max" in any case, as in
            // varchar(Max), is rewritten. Other identifiers there are left unchanged.
            if ((astNode.Type == ObjectQualifiedIdentifierType)
                && (astNode.Parent.Type == VariadicTypeUsageType)
                && astNode.getText().ToLower().Equals("max"))
            {
                Rewrite.AddRewrite(astNode.Start, astNode.Length, KeywordHelper.ChangeCase(astNode.getText(), m_options));
                return null;
            }

            // A node matching none of the checks gets no rewrite.
            return null;
        }
    }
}
