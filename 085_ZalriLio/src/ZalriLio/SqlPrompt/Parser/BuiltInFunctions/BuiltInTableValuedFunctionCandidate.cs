/*
 * Adds to the built-in function base a table-valued entry that, by not overriding Bind, binds
 * parameters only and leaves ReturnTypeName unresolved. Completion passes this entry to the
 * table-valued completer of the grammar found from the node or its ancestors.
 */
namespace ZalriLio.SqlPrompt.Parser.BuiltInFunctions
{
	using System.Collections.Generic;
	using System.Xml.Serialization;
	using ZalriLio.SqlPrompt.Format.Layout;
	using ZalriLio.SqlPrompt.Metadata;
	using ZalriLio.SqlPrompt.Metadata.Candidates;
	using ZalriLio.SqlPrompt.Metadata.Options;

	/// <summary>
	/// An entry in the built-in table valued functions table
	/// </summary>
	[XmlRoot("BuiltInTableValuedFunctionCandidate")]
	public class BuiltInTableValuedFunctionCandidate : BuiltInFunctionCandidateBase, ITableValuedFunctionCandidate
	{
		public override bool IsScalar
		{
			get { return false; }
		}

		public override bool IsTableValued
		{
			get { return true; }
		}

		public override IndexedCompletionFragment GetCompletionFragment(IEngineOptions engineOptions, LayoutOptions layoutOptions, IBasicTreeNode node,
		                                                                int startIndex, int endIndex, IDatabaseCandidate defaultDatabase,
		                                                                string filter)
		{
			var grammar = GetGrammar(node);
			var completer = grammar.Completer;
			return completer.CompleteTableValuedFunction(engineOptions, layoutOptions, node, startIndex, endIndex, this, defaultDatabase,
			                                             filter);
		}

		/// <summary>
		/// Each read returns a new empty list, so columns added to the returned list are not kept
		/// between reads.
		/// </summary>
		public IList<IColumnCandidate> Columns
		{
			get { return new List<IColumnCandidate>(); }
		}

		public void AddColumn(IColumnCandidate columnCandidate)
		{
			throw new System.NotImplementedException();
		}
	}
}
