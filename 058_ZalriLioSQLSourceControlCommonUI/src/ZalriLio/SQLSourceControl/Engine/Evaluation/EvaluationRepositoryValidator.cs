using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Evaluation;

namespace ZalriLio.SQLSourceControl.Engine.Evaluation
{
    /// <summary>
    /// A new evaluation repository's name: not blank, a folder name (each repository is a folder),
    /// and none of the existing ones, whatever the case (written from the callers).
    /// </summary>
    public sealed class EvaluationRepositoryValidator : IEvaluationRepositoryValidator
    {
        public bool IsValid(string name, IEnumerable<string> existingRepositories) =>
            RepositoryNameIsValid(name, existingRepositories).IsValid;

        public RepositoryNameValidationResult RepositoryNameIsValid(string name, IEnumerable<string> existingRepositories)
        {
            if (string.IsNullOrWhiteSpace(name))
                return new RepositoryNameValidationResult("Cannot be empty");
            if (name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                return new RepositoryNameValidationResult("Is not a valid folder name");
            if (existingRepositories.Contains(name, StringComparer.OrdinalIgnoreCase))
                return new RepositoryNameValidationResult("An evaluation repository of this name already exists");
            return new RepositoryNameValidationResult(null);
        }
    }
}
