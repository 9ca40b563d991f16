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
    public class TargetUserDoesNotExistIssue : DifferenceIssue
    {
        private readonly string m_MissingUserName;

        /// <summary>
        /// Initializes a new <see cref="TargetUserDoesNotExistIssue"/>
        /// </summary>
        /// <param name="difference">The save file difference that caused the action.</param>
        public TargetUserDoesNotExistIssue(IDifference difference, string missingUserName)
            : base(difference, IssueType.TargetUserDoesNotExist)
        {
            m_MissingUserName = missingUserName;
            // Defaults to Include, so the change is scripted even though the user is missing.
            ResolutionType = ResolutionType.Include;
        }

        /// <summary>
        /// Gets the name of the missing user.
        /// </summary>
        public override string Name
        {
            // The name is returned as given; a null user name gives a null Name.
            get { return m_MissingUserName; }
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
            // Unlike the other issues, the warning is raised on Exclude: it tells the user the
            // change will be left out because the user is missing.
            if (ResolutionType == ResolutionType.Exclude)
            {
                warnings.Add(new Warning(WarningType.TargetUserDoesNotExist, null, new object[] { m_MissingUserName }));
            }

            return warnings;
        }
    }
}
