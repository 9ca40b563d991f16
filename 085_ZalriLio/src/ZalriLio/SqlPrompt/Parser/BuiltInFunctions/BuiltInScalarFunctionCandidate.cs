/*
 * Adds a scalar entry to the built-in function base, with a return type that Bind resolves before
 * the parameters. Default and Parametrizable forward to that resolved type, so they need Bind to
 * have run with a return type other than "null". Completion finds the grammar from the node's
 * ancestors and passes this entry to that grammar's scalar-function completer.
 */
namespace ZalriLio.SqlPrompt.Parser.BuiltInFunctions
{
	using System.Collections.Generic;
	using System.Xml.Serialization;
	using ZalriLio.SqlPrompt.Format.Layout;
	using ZalriLio.SqlPrompt.Metadata;
	using ZalriLio.SqlPrompt.Metadata.Candidates;
	using ZalriLio.SqlPrompt.Metadata.Engine;
	using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
	using ZalriLio.SqlPrompt.Metadata.Options;
	using ZalriLio.Shared.Utils.Collections;

	[XmlRoot("BuiltInScalarFunctionCandidate")]
	public class BuiltInScalarFunctionCandidate : BuiltInFunctionCandidateBase, IScalarFunctionCandidate
	{
		IScalarDataType type;
		/// <summary>
		/// Holds -1 when the return type name has no parenthesized precision.
		/// </summary>
		int _precision;

		public override void Bind(IEnumerable<KeyValuePair<int, IDataType>> types)
		{
			// The return type is resolved before base.Bind, so an unknown return type throws
			// before any parameter is built.
			var returnTypeWithPrecision = GetTypeByName(types, this.ReturnTypeName);
			this.type = returnTypeWithPrecision.Left;
			_precision = returnTypeWithPrecision.Right;
			base.Bind(types);
		}

		public override bool IsScalar
		{
			get { return true; }
		}

		public override bool IsTableValued
		{
			get { return false; }
		}

		public string Default
		{
			get { return this.type.Default; }
		}

		public bool Parametrizable
		{
			get { return this.type.Parametrizable; }
		}

		public bool IsBuiltInDataType
		{
			get { return false; }
		}

		public override IndexedCompletionFragment GetCompletionFragment(IEngineOptions engineOptions, LayoutOptions layoutOptions, IBasicTreeNode node,
		                                                                int startIndex, int endIndex, IDatabaseCandidate defaultDatabase,
		                                                                string filter)
		{
			var grammar = GetGrammar(node);
			var completer = grammar.Completer;
			return completer.CompleteScalarFunction(engineOptions, node, startIndex, endIndex, this, layoutOptions, defaultDatabase,
			                                        filter);
		}
	}
}
