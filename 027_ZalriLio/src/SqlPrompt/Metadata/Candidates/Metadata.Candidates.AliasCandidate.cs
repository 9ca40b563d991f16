/*
 * Defines a candidate that can be compared with other candidates, formatted as text or as an icon,
 * and names the IDbObject it stands for.
 */
namespace ZalriLio.SqlPrompt.Metadata.Candidates
{
	using System;
	using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
	using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;

	public interface IAliasCandidate : ICandidate, IEquatable<ICandidate>, IFormattable, IFormatToIcon
	{
		IDbObject AliasFor { get; }
	}
}
