/*
 * Reads the settings of a sequence create-or-alter statement from its child nodes. The first child
 * holds the name, the second wraps the data type, and option nodes are found by token type through
 * ChildElementNamed. Each option accessor returns null when its node is absent, so callers can
 * tell an omitted clause from an explicit value.
 */
using System;
using antlr.collections;
using ZalriLio.DalbeBex.ASTParser.Syntax.DataType;
using ZalriLio.DalbeBex.ASTParser.Interfaces;
using ZalriLio.DalbeBex.ASTParser.Resolvers;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
    public class Sequence : CreateOrAlterStatement, ISequenceNode
    {
        public string Schema => NewObjectNode.Schema;
        public string ObjectName => NewObjectNode.Object;

        public override Name NewObjectNode => (Name)getFirstChild();

        public override bool OnAll => false;

        public override SqlObjectType NewObjectType => SqlObjectType.Sequence;
        public override bool IsAlter => Type != StructureParserTokenTypes.CreateSequenceStatement;

        [Obsolete("Use DataType instead, because it contains any parameters associated with data type (e.g. scale and precision)")]
        public string DataTypeName => (DataType?.BuiltInType ?? BuiltInDataType.BigInt).ToString();
        /// <summary>
        /// The as cast gives null when the wrapped node is not a DataType, rather than throwing.
        /// </summary>
        public IDataType DataType => getFirstChild().getNextSibling().getFirstChild() as Syntax.DataType.DataType;

        private System.Data.SqlTypes.SqlDecimal? GetPropertyForSequence(int token)
        {
            // The value is the text of the option node's first child, parsed as SqlDecimal; a
            // missing option or an option node without a child yields null.
            var element = ChildElementNamed(token)?.FirstChild;
            if (element != null)
                return System.Data.SqlTypes.SqlDecimal.Parse(element.getText());
            return null;
        }

        public System.Data.SqlTypes.SqlDecimal? StartWith => GetPropertyForSequence(SqlTokenTypes.STARTWITH_SEQUENCE);
        public System.Data.SqlTypes.SqlDecimal? MaxValue => GetPropertyForSequence(SqlTokenTypes.MAXVALUE_SEQUENCE);
        public System.Data.SqlTypes.SqlDecimal? MinValue => GetPropertyForSequence(SqlTokenTypes.MINVALUE_SEQUENCE);
        public System.Data.SqlTypes.SqlDecimal? Increment => GetPropertyForSequence(SqlTokenTypes.INCREMENTBY_SEQUENCE);

        public int? CacheSize
        {
            get
            {
                // A bare CACHE node with no child gives null here, while IsCached still reports
                // true.
                var element = ChildElementNamed(SqlTokenTypes.CACHE_SEQUENCE)?.FirstChild;
                if (element != null)
                    return Convert.ToInt32(element.getText());
                return null;
            }
        }

        public bool? IsCycling
        {
            get
            {
                // CYCLE is checked first, so it wins if both tokens are present; if neither is
                // present the result is null.
                if (ChildElementNamed(SqlTokenTypes.CYCLE_SEQUENCE) != null)
                    return true;
                if (ChildElementNamed(SqlTokenTypes.NOCYCLE_SEQUENCE) != null)
                    return false;
                return null;
            }
        }

        public bool? IsCached
        {
            get
            {
                if (ChildElementNamed(SqlTokenTypes.CACHE_SEQUENCE) != null)
                    return true;
                if (ChildElementNamed(SqlTokenTypes.NOCACHE_SEQUENCE) != null)
                    return false;
                return null;
            }
        }
    }
}
