/*
 * Records how the edit-project dialog ended, using three factory methods. If a comparison ran,
 * both the state and the project are set. If the project changed without a comparison, only the
 * project is set. If the user cancelled, both are null. Callers tell these cases apart by which
 * properties are null.
 */
using ZalriLio.Compare.CommonUI.Shared;
using ZalriLio.Compare.CommonUI.Shared.Model;


namespace ZalriLio.SqlServer.SharedGUI.Services
{
    public class EditProjectWindowResult
    {
        public IComparisonState UpdatedComparisonState { get; private set; }

        public IProject UpdatedProject { get; private set; }

        /// <summary>
        /// The constructor is private, so instances can only come from the three factories below.
        /// </summary>
        private EditProjectWindowResult(IComparisonState comparisonState, IProject project)
        {
            UpdatedComparisonState = comparisonState;
            UpdatedProject = project;
        }

        public static EditProjectWindowResult ComparisonWasRun(IComparisonState comparisonState, IProject project)
        {
            return new EditProjectWindowResult(comparisonState, project);
        }

        public static EditProjectWindowResult ProjectWasUpdated(IProject project)
        {
            return new EditProjectWindowResult(null, project);
        }

        public static EditProjectWindowResult UserCancelled()
        {
            return new EditProjectWindowResult(null, null);
        }
    }
}
