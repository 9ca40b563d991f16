/*
 * Builds EqualityDifference records that name a property by a dotted path taken from a lambda and
 * carry the values that lambda returns for two objects. The expression overload derives the path,
 * and the named overload compiles and evaluates the lambda. The AddContext extensions then attach
 * a label and both objects' fully qualified names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// This is a factory which makes it simple to produce EqualityDifferences for propeties
    /// </summary>
    public static class EqualityDifferenceFactory
    {
        /// <summary>
        /// Derives the name from the expression, so x =&gt; x.Owner.Name gives "Owner.Name"; a body
        /// that is neither a member access nor an array length throws ArgumentException before
        /// anything is compiled.
        /// </summary>
        internal static EqualityDifference Difference<TObject, TProperty>(Expression<Func<TObject, TProperty>> propertyAccessorExpression, TObject obj, TObject other)
        {
            var propertyName = GetPropertyNameFromPropertyExpression(propertyAccessorExpression);
            return Difference(propertyName, propertyAccessorExpression, obj, other);
        }

        internal static EqualityDifference Difference<TObject, TProperty>(string propertyName, Expression<Func<TObject, TProperty>> propertyAccessorExpression, TObject obj, TObject other)
        {
            // Compiles the lambda on each call and applies the one delegate to both objects, whose
            // results become the two compared values.
            var func = propertyAccessorExpression.Compile();
            return new EqualityDifference(propertyName, func(obj), func(other));
        }

        private static string GetPropertyNameFromPropertyExpression<TObject, TProperty>(
            Expression<Func<TObject, TProperty>> propertyExpression)
        {
            return string.Join(".", GetProperties(propertyExpression)
                                    .ToArray());
        }

        private static IEnumerable<string> GetProperties<TObject, TProperty>(Expression<Func<TObject, TProperty>> propertyExpression)
        {
            Expression body = propertyExpression.Body;
            // x => x.Items.Length is an ArrayLength unary node rather than a member access, so its
            // operand yields "Items" and "Length" is appended.
            if (body.NodeType == ExpressionType.ArrayLength)
            {
                return GetArrayLengthProperties((UnaryExpression)body);
            }

            // The helper always throws, so the walk below only ever receives a member-access body.
            if (!(body is MemberExpression))
                ThrowExpressionNotAPropertyAccessor(body);

            return GetProperties(body);
        }

        private static IEnumerable<string> GetArrayLengthProperties(UnaryExpression body)
        {
            return GetProperties(body.Operand).Concat(new[] { "Length" });
        }


        private static IEnumerable<string> GetProperties(Expression expression)
        {
            var memberExpression = expression as MemberExpression;
            if (memberExpression == null)
                yield break;

            // Recursing into the owner first emits outer names before inner ones; the walk stops
            // at the lambda parameter or any non-member node, which adds nothing.
            foreach (var containingProp in GetProperties(memberExpression.Expression))
            {
                yield return containingProp;
            }
            yield return memberExpression.Member.Name;
        }

        private static void ThrowExpressionNotAPropertyAccessor(Expression expression)
        {
            throw new ArgumentException("Expression is not a property accessor: " + expression);
        }

        /// <summary>
        /// The label is the runtime type name of obj1, not the name of T.
        /// </summary>
        internal static EqualityDifference AddContext<T>(this EqualityDifference diff, T obj1, T obj2) where T : IDatabaseObject
        {
            return diff.AddContext(obj1.GetType().Name, obj1, obj2);
        }

        internal static EqualityDifference AddContext<T>(this EqualityDifference diff, string contextName, T obj1, T obj2) where T : IDatabaseObject
        {
            return diff.AddContext(contextName, obj1.FullyQualifiedName, obj2.FullyQualifiedName);
        }
    }
}
