/*
 * Holds one row-level security predicate of a policy and compares two of them field by field. It
 * stores the function name, the argument text, the table, the predicate type and the blocked DML
 * operation. The public CompareWith casts its argument and passes only the options on to the
 * internal overload. That overload lazily yields one EqualityDifference for each field that
 * differs. Both Difference helpers tag each result with the "Security predicate" context before
 * returning it.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.Security.SecurityPolicies
{
    public class SecurityPredicate : ISqlComparable
    {
        public string FunctionName { get; private set; }
        public string Arguments { get; private set; }
        public string TableName { get; private set; }
        public PredicateType PredicateType { get; private set; }
        public BlockDmlOperation BlockDmlOperation { get; private set; }

        public SecurityPredicate(string functionName, string arguments, string tableName, PredicateType predicateType,
                                 BlockDmlOperation blockDmlOperation = BlockDmlOperation.None)
        {
            FunctionName = functionName;
            Arguments = arguments;
            TableName = tableName;
            PredicateType = predicateType;
            BlockDmlOperation = blockDmlOperation;
        }

        public IEnumerable<EqualityDifference> CompareWith(ISqlComparable obj, ComparisonContext context)
        {
            // A non-null argument that is not a SecurityPredicate makes this cast throw
            // InvalidCastException. A null argument passes the cast but fails when the internal
            // overload reads target.FunctionName.
            return CompareWith((SecurityPredicate)obj, context.Options);
        }

        /// <summary>
        /// The checks run in a fixed order, and the iterator body runs only when the result is
        /// enumerated. For example, two predicates that differ only in Arguments yield exactly one
        /// difference.
        /// </summary>
        internal IEnumerable<EqualityDifference> CompareWith(SecurityPredicate target, Options options)
        {
            if (!Utils.IdenticalStrings(FunctionName, target.FunctionName, options))
            {
                yield return Difference("Function", x => x.FunctionName, target);
            }

            if (!Utils.IdenticalStrings(Arguments, target.Arguments, options))
            {
                // This is the only check that uses the Difference overload with no display name.
                // The other checks pass a label such as "Table".
                yield return Difference(x => x.Arguments, target);
            }

            if (!Utils.IdenticalStrings(TableName, target.TableName, options))
            {
                yield return Difference("Table", x => x.TableName, target);
            }

            if (PredicateType != target.PredicateType)
            {
                yield return Difference("Predicate type", x => x.PredicateType, target);
            }

            if (BlockDmlOperation != target.BlockDmlOperation)
            {
                yield return Difference("Block DML operation", x => x.BlockDmlOperation, target);
            }
        }
        /// <summary>
        /// The labelled helper, used for every field except Arguments.
        /// </summary>
        private EqualityDifference Difference<T>(string name, Expression<Func<SecurityPredicate, T>> expr, SecurityPredicate other)
        {
            var diff = EqualityDifferenceFactory.Difference(name, expr, this, other);
            diff.AddContext("Security predicate");
            return diff;
        }

        private EqualityDifference Difference<T>(Expression<Func<SecurityPredicate, T>> propertyAccessorExpression, SecurityPredicate other)
        {
            var difference = EqualityDifferenceFactory.Difference(propertyAccessorExpression, this, other);
            difference.AddContext("Security predicate");
            return difference;
        }
    }
}
