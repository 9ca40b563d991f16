/*
 * Stores an optional item count until a break type is chosen, then passes the alignment set and
 * that count to one new FluentBreaker.
 */
using System;
using Format.Engine.Formatting.Alignment.Trie;
using Format.Engine.Formatting.Options;

namespace Format.Engine.Formatting.RuleCollection.Fluent
{
	internal class FluentBreakerWithoutBreakType : IFluentBreakerWithoutBreakType
	{
		private readonly AlignmentSet m_AlignmentSet;
		private int? m_ItemCount;
		private bool m_HasInitialisedNewBreaker;

		public FluentBreakerWithoutBreakType(AlignmentSet alignmentSet)
		{
			m_AlignmentSet = alignmentSet;
		}

		public IFluentBreaker Using(BreakType breakType)
		{
			var breaker = new FluentBreaker(m_AlignmentSet, breakType);
			// The breaker is built before this check, so a second call creates one and then
			// throws.
			if (m_HasInitialisedNewBreaker)
			{
				throw new InvalidOperationException("This method should not be called more than once");
			}
			breaker.ItemCount(m_ItemCount);
			m_HasInitialisedNewBreaker = true;
			return breaker;
		}

		/// <summary>
		/// Only reaches a breaker if called before Using.
		/// </summary>
		public void ItemCount(int count)
		{
			m_ItemCount = count;
		}
	}
}
