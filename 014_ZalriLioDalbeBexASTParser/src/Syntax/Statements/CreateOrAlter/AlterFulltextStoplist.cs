using System;
using ZalriLio.DalbeBex.ASTParser.Syntax.Expressions;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
    /// <summary>
    /// Class that represents a T-SQL <c>ALTER FULLTEXT STOPLIST</c> statement
    /// </summary>
    public sealed class AlterFulltextStoplist : Element
    {
        public override antlr.collections.AST CheckStructure()
        {
            antlr.collections.AST result = base.CheckStructure();
            // Child shape is not pre-checked here; any null dereference or bad cast inside the try
            // is turned into a failed check.
            try
            {
                if (result == null)
                {
                    antlr.collections.AST alteration = ((Name)getFirstChild()).getNextSibling();
                    antlr.collections.AST language = alteration.getNextSibling();

                    if (language.Type != StructureParserTokenTypes.SEMICOLON)
                        return this;
                    // The language node must be the third and last child.
                    if (language.getNextSibling() != null)
                        return this;
                    if (this.AlterationType == FulltextStoplistAlterationType.Unknown)
                        return this;
                    // AddWord and DropWord are told apart by the alteration node type, and
                    // DropLanguage and DropAll by the children of a drop node.
                    if (this.AlterationType == FulltextStoplistAlterationType.AddWord && alteration.Type != StructureParserTokenTypes.ADD)
                        return this;
                    if (this.AlterationType == FulltextStoplistAlterationType.DropWord && alteration.Type != StructureParserTokenTypes.DROP)
                        return this;
                    if (this.AlterationType == FulltextStoplistAlterationType.DropLanguage && alteration.Type != StructureParserTokenTypes.DROP)
                        return this;
                    if (this.AlterationType == FulltextStoplistAlterationType.DropAll && alteration.Type != StructureParserTokenTypes.DROP)
                        return this;
                    if((this.AlterationType == FulltextStoplistAlterationType.AddWord || this.AlterationType == FulltextStoplistAlterationType.DropWord) && this.AlterWord == null)
                        return this;
                    if ((this.AlterationType == FulltextStoplistAlterationType.DropLanguage || this.AlterationType == FulltextStoplistAlterationType.DropAll) && alteration.getFirstChild().Type != StructureParserTokenTypes.ALL)
                        return this;
                    // Every form except DropAll must carry a language node whose constant can be
                    // read.
                    if (this.AlterationType != FulltextStoplistAlterationType.DropAll)
                    {
                        if (alteration.getFirstChild().getNextSibling().Type != StructureParserTokenTypes.LANGUAGE)
                            return this;
                        if (this.Language == null)
                            return this;
                    }
                }
            }
            catch (System.NullReferenceException) { return this; }
            catch (System.InvalidCastException) { return this; }
            // Returns null on success, or the failing node from the base check.
            return result;
        }
 
        /// <summary>
        /// Gets the name of the stoplist that is being altered
        /// </summary>
        public Name StoplistName { get { return (Name)getFirstChild(); } }
        /// <summary>
        /// Gets the way in which the stoplist is being altered
        /// </summary>
        public FulltextStoplistAlterationType AlterationType 
        { 
            get
            {
                Element alteration = (Element)this.FirstChild.NextSibling;
                switch (alteration.Type)
                {
                    case StructureParserTokenTypes.ADD:
                        return FulltextStoplistAlterationType.AddWord;
                    case StructureParserTokenTypes.DROP:
                        // A drop whose first child is a word constant is DropWord; otherwise a
                        // second child means a language was given (DropLanguage), and none means
                        // DropAll.
                        if (alteration.FirstChild.Type == StructureParserTokenTypes.ASCIIStringLiteral ||
                            alteration.FirstChild.Type == StructureParserTokenTypes.UnicodeStringLiteral)
                            return FulltextStoplistAlterationType.DropWord;
                        else if (alteration.FirstChild.NextSibling != null)
                            return FulltextStoplistAlterationType.DropLanguage;
                        else
                            return FulltextStoplistAlterationType.DropAll;
                    default:
                        return FulltextStoplistAlterationType.Unknown;
                }
            }
        }
        /// <summary>
        /// Gets the word (or phrase) that is being added to or removed from the stoplist.
        /// </summary>
        /// <exception cref="InvalidOperationException">
        /// Thrown when the statement acts on all words.
        /// </exception>
        public string AlterWord
        {
            get
            {
                Element element = (Element)this.FirstChild.NextSibling.FirstChild;
                if (element.Type == StructureParserTokenTypes.ALL)
                    throw new InvalidOperationException("This statement is acting on all words");
                // The cast throws InvalidCastException if the child is not a Constant;
                // CheckStructure relies on that.
                return ((Constant)element).StringValue;
            }
        }
        /// <summary>
        /// Gets the constant that specifies the language with which <see cref="AlterWord"/> is associated.
        /// </summary>
        /// <exception cref="InvalidOperationException">
        /// Thrown when no language was specified.
        /// </exception>
        public Constant Language
        {
            get
            {
                Element element = (Element)this.FirstChild.NextSibling.FirstChild.NextSibling;
                if (element == null)
                    throw new InvalidOperationException("This statement does not specify a language");
                // Returns the first child of the language node, not the node itself.
                return (Constant)element.FirstChild;
            }
        }
    }
}
