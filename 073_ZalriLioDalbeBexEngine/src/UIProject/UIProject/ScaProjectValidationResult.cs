namespace ZalriLio.DalbeBex.Engine.UIProject.UIProject
{
    /// <summary>Whether a SQL Change Automation project file can be compared, and if not, why.</summary>
    public class ScaProjectValidationResult
    {
        public enum ProjectError
        {
            FileDoesNotExist,
            NotAProjectFile
        }

        private ScaProjectValidationResult(ProjectError? error)
        {
            Error = error;
        }

        /// <summary>Null for a valid project.</summary>
        public ProjectError? Error { get; }

        public bool IsValidProject => Error == null;

        public static ScaProjectValidationResult Valid() => new ScaProjectValidationResult(null);

        public static ScaProjectValidationResult WithError(ProjectError error) => new ScaProjectValidationResult(error);
    }
}
