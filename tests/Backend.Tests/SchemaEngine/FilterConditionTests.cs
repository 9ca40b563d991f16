using System;
using Xunit;
using ZalriLio.DalbeBex.Engine.Filter;

namespace Backend.Tests.SchemaEngine
{
    /// <summary>
    /// The comparison filter combines conditions: a condition may include, exclude or have
    /// no opinion (null) on a pair of objects.
    /// </summary>
    public class FilterConditionTests
    {
        private sealed class NameStartsWith : IFilterCondition<string>
        {
            private readonly string m_Prefix;
            private readonly bool? m_OtherwiseResult;

            public NameStartsWith(string prefix, bool? otherwiseResult)
            {
                m_Prefix = prefix;
                m_OtherwiseResult = otherwiseResult;
            }

            public bool? ObjectIncluded(string objectIn1, string objectIn2)
            {
                return (objectIn1 ?? objectIn2).StartsWith(m_Prefix, StringComparison.Ordinal) ? true : m_OtherwiseResult;
            }

            public IFilterCondition<string> Clone(bool caseSensitive) { return this; }

            public bool Equals(IFilterCondition<string> other) { return ReferenceEquals(this, other); }
        }

        [Fact]
        public void AnOrIncludesWhenAnyMemberIncludesAndExcludesOnlyWhenOneDecided()
        {
            var filter = new OR<string>(new IFilterCondition<string>[] { new NameStartsWith("dbo.", null), new NameStartsWith("sales.", false) });

            Assert.True(filter.ObjectIncluded("dbo.Orders", null));
            Assert.True(filter.ObjectIncluded(null, "sales.Orders"));
            Assert.False(filter.ObjectIncluded("hr.People", "hr.People"));
        }

        [Fact]
        public void NoOpinionStaysNoOpinionThroughOrAndNot()
        {
            var undecided = new NameStartsWith("dbo.", null);

            Assert.Null(new OR<string>(new IFilterCondition<string>[] { undecided }).ObjectIncluded("hr.People", null));
            Assert.Null(new NOT<string>(undecided).ObjectIncluded("hr.People", null));
            Assert.False(new NOT<string>(undecided).ObjectIncluded("dbo.Orders", null));
        }
    }
}
