using System.Collections.Generic;
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.SchemaCompare.Actions.Warnings;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Shared.Utils;
using ZalriLio.Oracle.SchemaCompare.Actions.ScriptConfig;

namespace ZalriLio.Oracle.SchemaCompare.Actions.ScriptConfig
{
    /// <summary>
    /// Describes the behaviour when this difference is changed.
    /// </summary>
    /// <typeparam name="T">The type of the property that is unsupported on the target version.</typeparam>
    public class NotSupportedInTargetVersionIssue<T> : DifferenceIssue
    {
        private readonly DatabaseVersion Version;
        private readonly T Value;

        /// <summary>
        /// Initializes a new <see cref="NotSupportedInTargetVersionIssue&lt;T&gt;"/>
        /// </summary>
        /// <param name="difference">The save file difference that caused the action.</param>
        /// <param name="Version">The target version in question.</param>
        public NotSupportedInTargetVersionIssue(IDifference difference, DatabaseVersion Version, T Value)
            : base(difference, IssueType.NotSupportedInTargetVersion)
        {
            this.Version = Version;
            this.Value = Value;
            // Defaults to Include, so the change is scripted unless the user opts out; GetWarnings
            // then reports the unsupported value.
            ResolutionType = ResolutionType.Include;
        }

        /// <summary>
        /// Gets the name of the unsupported element.
        /// </summary>
        public override string Name
        {
            // Formats the value and the version with their own ToString, e.g. a value "X" and a
            // version "V" give "X in V".
            get { return string.Format("{0} in {1}", Value, Version); }
        }

        public override IList<ResolutionType> GetValidResolutionTypes()
        {
            // Only these two resolutions are offered; other ResolutionType values are not valid
            // for this issue.
            return new[] { ResolutionType.Include, ResolutionType.Exclude };
        }

        /// <summary>
        /// Gets any warnings for this issue.
        /// </summary>
        /// <returns>The warnings associated with this element.</returns>
        public override ICollection<Warning> GetWarnings()
        {
            List<Warning> warnings = new List<Warning>();
            // The warning is raised only when the unsupported value will still be scripted;
            // excluding it silently drops the change.
            if (ResolutionType == ResolutionType.Include)
            {
                // The arguments are passed in the order value, then version, which the warning
                // text for this type relies on.
                warnings.Add(new Warning(WarningType.NotSupportedInTargetVersion, null, new object[] { Value, Version }));
            }

            return warnings;
        }
    }
}
