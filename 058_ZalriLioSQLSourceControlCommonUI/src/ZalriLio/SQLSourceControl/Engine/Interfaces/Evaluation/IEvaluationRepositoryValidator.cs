using System.Collections.Generic;

namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Evaluation
{
    /// <summary>
    /// Whether a name can be given to a new evaluation repository (written from the callers).
    /// </summary>
    public interface IEvaluationRepositoryValidator
    {
        bool IsValid(string name, IEnumerable<string> existingRepositories);

        RepositoryNameValidationResult RepositoryNameIsValid(string name, IEnumerable<string> existingRepositories);
    }

    public sealed class RepositoryNameValidationResult
    {
        public RepositoryNameValidationResult(string errorMessage)
        {
            ErrorMessage = errorMessage;
        }

        public bool IsValid => ErrorMessage == null;

        /// <summary>Null for a valid name.</summary>
        public string ErrorMessage { get; }
    }
}
