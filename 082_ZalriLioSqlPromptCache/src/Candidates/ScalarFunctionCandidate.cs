/*
 * Scalar function candidate under a schema. Parameters arrive through AddParameter, and the
 * unnamed entry is treated as the return type. Completion offers an alter script built from
 * CreationSQL. GetScript prefers a server-side scripter when the owning database is on a server
 * and otherwise falls back to CreationSQL, rewriting CREATE to ALTER for alter scripts.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using ZalriLio.SqlPrompt.Cache.Scripting;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Metadata.ResourceCache;
using ZalriLio.SqlPrompt.Metadata.Scripting;
using ZalriLio.SqlPrompt.Metadata.Utils;
using ZalriLio.SqlPrompt.Metadata.CompletionFragment;
using ZalriLio.SqlPrompt.Metadata.Engine;

namespace ZalriLio.SqlPrompt.Cache.Candidates
{
	class ScalarFunctionCandidate : AlterCandidateBase, IScalarFunctionCandidate
	{
		private IScalarDataType _returnType;
		private readonly ISchemaCandidate _owner;
		private readonly List<IParameterCandidate> _parameters = new List<IParameterCandidate>();

		public ScalarFunctionCandidate(int id, string name, ISchemaCandidate schemaCandidate)
			: base(id, name, schemaCandidate)
		{
			_owner = schemaCandidate;
		}

		public override SqlPromptObjectType ObjectType => SqlPromptObjectType.ScalarFunction;

		/// <summary>
		/// Empty string until a scalar return type has been added.
		/// </summary>
		public string TypeName => _returnType == null ? "" : _returnType.TypeName;

		public IList<IParameterCandidate> Parameters => _parameters;

		public IScalarDataType ReturnType => _returnType;

		public void AddParameter(IParameterCandidate candidate)
		{
			// The unnamed entry describes the return value: an entry with an empty name and type
			// int sets ReturnType to int and TypeName to "int", and is not added to Parameters. A
			// non-scalar type leaves ReturnType null.
			if (candidate.Name == String.Empty)
			{
				_returnType = candidate.DataType as IScalarDataType;
				return;
			}

			_parameters.Add(candidate);
		}

		public string ParameterDefault => "Default not implemented";

		public string InsertDefault => ParameterDefault;

		public bool Parametrizable => true;

		public bool IsBuiltInDataType => false;

		public bool IsComparable => false;

		public override IDbObject Owner => _owner;

		public override Image GetImage()
		{
			return ResourceCache<Icons>.GetBitmap("FunctionNormal");
		}
		
		public override IndexedCompletionFragment GetCompletionFragment(ICandidateCompleter completer, ICompletionContext context)
		{
			// CreationSQL is passed as a delegate, so the completer reads it only when it needs
			// it.
			return completer.CompleteAlter(
				context,
				() => CreationSQL,
				completer.CompleteScalarFunction(this, context), "alterfunction");
		}
		public override string GetDropScript()
		{
			// The name is qualified with CandidateToQualifyWith, which is the owning schema unless
			// overridden.
			return string.Format("DROP FUNCTION {0}", IdentifierNameUtils.BuildFullyQualifiedName(this.CandidateToQualifyWith.Name, Name));
		}


		public override IObjectScripter GetObjectScripter()
		{
			var dbProvider = _owner.Owner as IDatabaseConnectionProvider;
			// Returns null when the schema's owner is not a connection provider or is not on a
			// server, which makes GetScript fall back to CreationSQL.
			if (null != dbProvider && dbProvider.IsDatabaseOnServer)
				return Scripter.GetFunctionScripter(dbProvider, Owner.Name, Name, GetUnadornedCreateScript);
			return null;
		}

		protected override string GetScript(ScriptType scriptType)
		{
			var scripter = GetObjectScripter();
			if (null != scripter)
				return scripter.ScriptObject(scriptType);

			switch (scriptType)
			{
				case ScriptType.Create:
					return CreationSQL;
				case ScriptType.Alter:
					return SqlScriptAdjuster.ChangeCreateToAlter(CreationSQL);
				// Only Create and Alter can be produced without a scripter; any other script type
				// throws.
				default:
					throw new ArgumentException("Unexpxected value of ScriptType", nameof(scriptType));
			}
		}
	}
}
