/*
 * Wraps one analysis issue for display in the issue list. At construction it copies the issue's
 * path, code as text, title, line, selection area and context, and keeps the issue itself so that
 * commands can act on it later. A highlight flag can change afterwards through SetField. Equality
 * and hashing use only code, title, selection and path, so two wrappers for the same issue at the
 * same place compare equal even when their line, context or highlight differ.
 */
using System;
using ZalriLio.SqlPrompt.Analysis.Engine.Issues;
using ZalriLio.SqlPrompt.Metadata.Editor;
using ZalriLio.SqlPrompt.Metadata.UI;

namespace ZalriLio.SQLPrompt.CommonUI.CodeAnalysis.ViewModels
{
    public sealed class AnalysisIssueViewModel : ViewModelBase
    {
        private bool _isHighlighted;

        public string Path { get; }

        public string Code { get; }

        public string Title { get; }

        /// <summary>
        /// The issue list groups by this text when the user chooses issue grouping. For example,
        /// code "A1" and title "Missing key" give "A1 - Missing key".
        /// </summary>
        public string IssueDescription => $"{Code} - {Title}";

        public int Line { get; }

        public string Context { get; }

        public Selection Selection { get; }

        public IAnalysisIssue Issue { get; }

        public bool IsHighlighted
        {
            get => _isHighlighted;
            set => SetField(ref _isHighlighted, value, nameof(IsHighlighted));
        }

        public AnalysisIssueViewModel(IAnalysisIssue issue)
        {
            Issue = issue;
            Path = issue.Path;
            // Code is stored as a string, so Equals and GetHashCode compare and hash text rather
            // than the original code value.
            Code = issue.Code.ToString();
            Title = issue.Title;
            Line = issue.Line;
            Selection = issue.Area;
            Context = issue.Context;
            // This goes through the property setter, so the initial value also passes through
            // SetField.
            IsHighlighted = false;
        }

        /// <summary>
        /// A null argument gives false. Otherwise the result is true only when code, title,
        /// selection and path all match; Line, Context and IsHighlighted play no part.
        /// </summary>
        public bool Equals(AnalysisIssueViewModel other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // The static Equals used for Selection and Path treats two nulls as equal and one null
            // as unequal, without calling a method on a null instance.
            return string.Equals(Code, other.Code) &&
                   string.Equals(Title, other.Title) &&
                   Equals(Selection, other.Selection) &&
                   Equals(Path, other.Path);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // This needs the exact runtime type, so any object of another type is unequal even
            // when its values match.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((AnalysisIssueViewModel) obj);
        }

        /// <summary>
        /// Combines the same four members that Equals compares, so equal wrappers get equal hashes.
        /// unchecked lets the multiply by 397 wrap on overflow instead of throwing, and a null
        /// string adds 0. For example, hashes 1 and 2 give 1*397 = 397, and 397 ^ 2 = 399.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = Code != null ? Code.GetHashCode() : 0;
                hashCode = (hashCode * 397) ^ (Title != null ? Title.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ Selection.GetHashCode();
                hashCode = (hashCode * 397) ^ (Path != null ? Path.GetHashCode() : 0);
                return hashCode;
            }
        }
    }
}
