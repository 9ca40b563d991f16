/*
 * Describes a placeholder candidate that expands into concrete candidates against a given
 * database, optionally including system objects.
 */
using System.Collections.Generic;

namespace ZalriLio.SqlPrompt.Metadata.CandidateInterfaces
{
	public interface IDatabaseObjectPlaceholderCandidate : ICandidate
	{
		IEnumerable<ICandidate> ExpandPlaceholder(IDatabaseCandidate database, bool systemObjects, bool fullColumnExpansion);
		QualifiedIdentifier QualifiedIdentifier { get; }
		bool OwnerIsAlias { get; }
	}
}
