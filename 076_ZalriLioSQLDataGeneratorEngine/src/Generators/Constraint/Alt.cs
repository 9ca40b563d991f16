using System.Collections.Generic;
namespace ZalriLio.SQLDataGenerator.Engine.Generators.Constraint
{
    /// <summary>
    ///   Constraint Alternative. A SqlTerm is made out of any of the resulting
    ///   alternatives
    /// </summary>
    internal class Alt
    {
        /// <summary>
        /// The terms are copied into a new array, so later changes to the source do not reach this
        /// alternative.
        /// </summary>
        public Alt(IEnumerable<Term> terms)
        {
            Terms = new List<Term>(terms).ToArray();
        }

        public Alt(params Term[] terms) : this((IEnumerable<Term>)terms)
        {
        }

        public Term[] Terms { get; }

        /// <summary>
        ///   Returns a string for this Constraint Alternative
        /// </summary>
        public override string ToString()
        {
            // Renders as "( a OR b )"; with no terms it gives "(  )".
            string[] strings = IterUtil.ToArray(IterUtil.Map(Terms, ToString));

            return string.Format("( {0} )", string.Join(" OR ", strings));
        }

        private static string ToString(Term term)
        {
            return term.ToString();
        }
    }
}
