using System;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Metadata.CandidateCollections;
using ZalriLio.SqlPrompt.Metadata.CompletionFragment;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SQLPrompt.Utilities;

namespace ZalriLio.SqlPrompt.Metadata.CandidateInterfaces
{
	/// <summary>
	/// Describes possible completion candidates - possible names to appear after a dot etc.
	/// </summary>
	public interface ICandidate : IEquatable<ICandidate>
	{
		/// <summary>
		/// Equality is declared through IEquatable, and the collection uses it to remove candidates
		/// and drop duplicates.
		/// </summary>
		string Name { get; }
		bool HasOwner { get; }
		ICandidate OwnerCandidate { get; }
		ICandidateCollection Children { get; }

		string OwnerCandidateName { get; }
		/// <summary>
		/// This can differ from Name in the text that is finally inserted.
		/// </summary>
		string CompletionName { get; }
		string CompletionText { get; }
		/// <summary>
		/// Builds the text to insert for the given completer and context.
		/// </summary>
		IndexedCompletionFragment GetCompletionFragment(ICandidateCompleter completer, ICompletionContext context);
		SqlPromptObjectType ObjectType { get; }

		/// <summary>
		/// The icon shown in the suggestion list.
		/// </summary>
		System.Drawing.Image GetImage();

		/// <summary>
		/// The name a typed filter is matched against and highlighted in.
		/// </summary>
		string RawName { get; }
		/// <summary>
		/// The typed filter as this candidate matches it.
		/// </summary>
		string GetRawFilter(string filter);
		bool IsPrefixNameMatch(string filter);
		bool IsWordNameMatch(string filter);
		bool IsPartialNameMatch(string filter);
	}

	public interface ICandidateWithCreateScript
	{
		string GetCreateScript(ICreationScriptCache cache);
	}
}
