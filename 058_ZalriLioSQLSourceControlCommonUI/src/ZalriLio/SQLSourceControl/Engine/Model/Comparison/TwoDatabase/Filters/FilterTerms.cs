using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;

namespace ZalriLio.SQLSourceControl.Engine.Model.Comparison.TwoDatabase.Filters
{
    /// <summary>
    /// The property a filter condition looks at (written from the callers). The rule grid shows
    /// ToString and reads its cells back by the same text, so the text is the one it compares with.
    /// </summary>
    public sealed class ObjectPropertyType
    {
        public static readonly ObjectPropertyType ObjectName = new ObjectPropertyType(UiStrings.RuleBuilderControlPropertyObjectName);
        public static readonly ObjectPropertyType ObjectType = new ObjectPropertyType("Object type");

        private readonly string m_Text;

        private ObjectPropertyType(string text)
        {
            m_Text = text;
        }

        public override string ToString() => m_Text;
    }

    /// <summary>
    /// How a filter condition compares the property with its text (written from the callers);
    /// ToString is the text the rule grid shows and parses back.
    /// </summary>
    public sealed class PropertyOperatorType
    {
        public static readonly PropertyOperatorType BeginsWith = new PropertyOperatorType(UiStrings.RuleBuilderControlOpBeginsWith);
        public static readonly PropertyOperatorType EndsWith = new PropertyOperatorType(UiStrings.RuleBuilderControlOpEndsWith);
        public static readonly PropertyOperatorType Contains = new PropertyOperatorType(UiStrings.RuleBuilderControlOpContains);
        public static new readonly PropertyOperatorType Equals = new PropertyOperatorType(UiStrings.RuleBuilderControlOpEquals);
        public static readonly PropertyOperatorType DoesNotBeginWith = new PropertyOperatorType(UiStrings.RuleBuilderControlOpDoesNotBeginWith);
        public static readonly PropertyOperatorType DoesNotEndWith = new PropertyOperatorType(UiStrings.RuleBuilderControlOpDoesNotEndWith);
        public static readonly PropertyOperatorType DoesNotContain = new PropertyOperatorType(UiStrings.RuleBuilderControlOpDoesNotContain);
        public static readonly PropertyOperatorType DoesNotEqual = new PropertyOperatorType(UiStrings.RuleBuilderControlOpDoesNotEqual);

        internal static readonly PropertyOperatorType[] All = { BeginsWith, EndsWith, Contains, Equals, DoesNotBeginWith, DoesNotEndWith, DoesNotContain, DoesNotEqual };

        private readonly string m_Text;

        private PropertyOperatorType(string text)
        {
            m_Text = text;
        }

        public override string ToString() => m_Text;
    }
}
