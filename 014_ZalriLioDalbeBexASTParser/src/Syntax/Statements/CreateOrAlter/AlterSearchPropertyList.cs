/*
 * Reads an ALTER SEARCH PROPERTY LIST node without a structure check of its own. Values come from
 * fixed child positions, counted from one by GetNthChild, and from WITH entries looked up by key.
 * Missing WITH entries yield null, while the positional accessors cast directly and expect the
 * children to be present.
 */
using Expressions = ZalriLio.DalbeBex.ASTParser.Syntax.Expressions;
using ZalriLio.DalbeBex.ASTParser.Resolvers;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
    public class AlterSearchPropertyList : CreateOrAlterStatement
    {
        public string PropertyName 
        {
            get
            {
                // The property name is the second child and must be a Constant, otherwise the cast
                // throws.
                Expressions.Constant propertyNameConstant = (Expressions.Constant)GetNthChild(2);
                return propertyNameConstant.StringValue;
            }
        }

        public bool IsDrop
        {
            get
            {
                // Any child under the fourth child marks a drop. This assumes at least four
                // children, because a missing fourth child makes the call throw.
                return this.GetNthChild(4).getFirstChild() != null;
            }
        }

        public string PropertySetGuid 
        {
            get
            {
                // The as-cast turns a missing entry, or one that is not a Constant, into null.
                Expressions.Constant propertySetGuid = GetValueFromWithClause(StructureParserTokenTypes.PROPERTY_SET_GUID) as Expressions.Constant;
                return propertySetGuid == null ? null : propertySetGuid.StringValue;
            }
        }

        public int? PropertyIntId
        {
            get 
            {
                Expressions.Constant propertyIntId = GetValueFromWithClause(StructureParserTokenTypes.PROPERTY_INT_ID) as Expressions.Constant;
                // The integer is lifted to int? so that an absent PROPERTY_INT_ID reads as null
                // rather than 0.
                return propertyIntId == null ? null : (int?)propertyIntId.IntValue;
            }
        }

        public string PropertyDescription 
        {
            get
            {
                Expressions.Constant propertyDescription = GetValueFromWithClause(StructureParserTokenTypes.PROPERTY_DESCRIPTION) as Expressions.Constant;
                return propertyDescription == null ? null : propertyDescription.StringValue;
            }
        }

        /// <summary>
        /// Positions are one-based, and n of one or less returns the first child. For example, n =
        /// 4 advances three times. The loop stops early and returns null when there are fewer than
        /// n children.
        /// </summary>
        private Element GetNthChild(int n)
        {
            Element cursor = (Element)getFirstChild();
            for (int i = 1; i < n && null != cursor; ++i, cursor = (Element)cursor.getNextSibling());

            return cursor;
        }

        private Element GetValueFromWithClause(int withKey)
        {
            // Finds the WITH child for the given key through ChildElementNamed. The value is that
            // child's first child.
            Element with = ChildElementNamed(StructureParserTokenTypes.WITH, withKey);
            if (with != null)
            {
                return with.FirstChild;
            }
            return null;
        }

        /// <summary>
        /// This is null when the first child is not a Name, and the property name is read from the
        /// second child.
        /// </summary>
        public override Name NewObjectNode { get { return getFirstChild() as Name; } }
        public override SqlObjectType NewObjectType { get { return SqlObjectType.SearchPropertyList; } }
        public override bool IsAlter { get { return true; } }
    }
}
