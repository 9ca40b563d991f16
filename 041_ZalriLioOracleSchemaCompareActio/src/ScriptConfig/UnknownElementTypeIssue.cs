using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.Actions.Warnings;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Shared.Utils;
using ZalriLio.Oracle.SchemaCompare.Actions.ScriptConfig;

namespace ZalriLio.Oracle.SchemaCompare.Actions.ScriptConfig
{
    /// <summary>
    /// Describes the behaviour when this difference is changed.
    /// </summary>
    /// <typeparam name="TValue">The type of the property that is unknown.</typeparam>
    public class UnknownElementTypeIssue<TValue, TGroupType> : DifferenceIssue
    {
        private readonly TValue Value;

        /// <summary>
        /// Initializes a new <see cref="UnknownElementTypeIssue{TValue, TGroupType}"/>
        /// </summary>
        /// <param name="difference">The save file difference that caused the action.</param>
        /// <param name="Value">The unknown value of type <typeparamref name="TValue"/></param>
        public UnknownElementTypeIssue(IDifference difference, TValue Value)
            : base(difference, IssueType.UnknownElementTypeIssue)
        {
            this.Value = Value;
            // Defaults to Exclude, since an unknown element type cannot be scripted reliably
            // without user consent.
            ResolutionType = ResolutionType.Exclude;
        }

        /// <summary>
        /// Gets the name of the unknown element
        /// </summary>
        public override string Name
        {
            // Uses the simple name of TGroupType, not the full name, e.g. value "X" with a group
            // type named Table gives "X in Table".
            get { return string.Format("{0} in {1}", Value, typeof(TGroupType).Name); }
        }

        public override IList<ResolutionType> GetValidResolutionTypes()
        {
            return new[] { ResolutionType.Include, ResolutionType.Exclude };
        }

        /// <summary>
        /// Gets any warnings for this issue.
        /// </summary>
        /// <returns>The warnings associated with this element.</returns>
        public override ICollection<Warning> GetWarnings()
        {
            List<Warning> warnings = new List<Warning>();
            // The warning is raised only when the user chooses to include the unknown element.
            if (ResolutionType == ResolutionType.Include)
            {
                warnings.Add(new Warning(WarningType.UnknownElementType, null, new object[] { Value }));
            }

            return warnings;
        }
    }
}
