/*
 * Provides the shared base for built-in function entries read from XML: the name and return type
 * are attributes, parameter names, types and descriptions are parallel string arrays, and
 * Description is an element. Bind must run after deserialization; it turns the parallel lists into
 * ParameterCandidate objects by looking up type names in a supplied type table. Until then
 * Parameters is an empty list. Name, CompletionName and CompletionText all return XmlName, and the
 * entry reports no owner and no children. Completion is done by subclasses, which use GetGrammar
 * to find the grammar on the node or its nearest ancestor.
 */
namespace ZalriLio.SqlPrompt.Parser.BuiltInFunctions
{
	using System.Collections.Generic;
	using System.Drawing;
	using ZalriLio.SqlPrompt.Format.Layout;
	using ZalriLio.SqlPrompt.Metadata;
	using ZalriLio.SqlPrompt.Metadata.Candidates;
	using ZalriLio.SqlPrompt.Metadata.Engine;
	using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
	using ZalriLio.SqlPrompt.Metadata.Options;
	using ZalriLio.Shared.Utils.Collections;

	public abstract class BuiltInFunctionCandidateBase : IBuiltInFunctionCandidate
	{
		private string _xmlName;
		private string _returnTypeName;
		private List<string> _parameterNames;
		private List<string> _parameterTypes;
		private List<string> _parameterDescriptions;
		/// <summary>
		/// Starts empty so that Parameters is never null before Bind; Bind replaces the list
		/// instead of appending to it, so binding twice does not duplicate entries.
		/// </summary>
		private IList<IParameterCandidate> _parameters = new List<IParameterCandidate>();
		private string _description;

		public abstract bool IsScalar { get; }
		public abstract bool IsTableValued { get; }
		public abstract IndexedCompletionFragment GetCompletionFragment(IEngineOptions engineOptions, LayoutOptions layoutOptions,
		                                                                IBasicTreeNode node, int startIndex, int endIndex,
		                                                                IDatabaseCandidate defaultDatabase, string filter);

		[System.Xml.Serialization.XmlAttribute]
		public string XmlName { get { return _xmlName; } set { _xmlName = value; } }

		[System.Xml.Serialization.XmlAttribute]
		public string ReturnTypeName { get { return _returnTypeName; } set { _returnTypeName = value; } }

		[System.Xml.Serialization.XmlArray]
		public List<string> ParameterNames  { get { return _parameterNames; } set { _parameterNames = value; } }

		[System.Xml.Serialization.XmlArray]
		public List<string> ParameterTypes { get { return _parameterTypes; } set { _parameterTypes = value; } }

		[System.Xml.Serialization.XmlArray]
		public List<string> ParameterDescriptions { get { return _parameterDescriptions;} set{_parameterDescriptions =value;} }

		[System.Xml.Serialization.XmlElement]
		public string Description
		{
			get { return _description; }
			set { _description = value; }
		}

		public IDbObject Owner
		{
			get { return null; }
		}

		public string TypeName
		{
			get { return this.ReturnTypeName; }
		}

		public IList<IParameterCandidate> Parameters
		{
			get { return this._parameters; }
		}

		public string Name
		{
			get { return this.XmlName; }
		}

		public bool HasOwner
		{
			get { return false; }
		}

		public string CompletionName
		{
			get
			{
				return this.XmlName;
			}
		}

		public string CompletionText
		{
			get
			{
				return this.XmlName;
			}
		}

		public SqlPrompt.Engine.SqlPromptObjectType ObjectType
		{
			get
			{
				return SqlPrompt.Engine.SqlPromptObjectType.BuiltInFunction;
			}
		}

		public ICandidate OwnerCandidate
		{
			get { throw new System.NotImplementedException(); }
		}

		public ICandidateCollection Children
		{
			get
			{
				return CandList<ICandidate>.Empty;
			}
		}

		public string OwnerCandidateName
		{
			get { return null; }
		}

		public bool IsSystemObject
		{
			get { throw new System.NotImplementedException(); }
		}

		public bool IsScripted
		{
			get { throw new System.NotImplementedException(); }
		}

		public bool IsAlias
		{
			get { throw new System.NotImplementedException(); }
		}

		public bool IsUnresolved
		{
			get { throw new System.NotImplementedException(); }
		}

		public virtual void Bind(IEnumerable<KeyValuePair<int, IDataType>> types)
		{
			// ParameterTypes is indexed in parallel with ParameterNames, so it must be at least as
			// long. The loop index becomes each parameter's ordinal.
			this._parameters = new List<IParameterCandidate>(this.ParameterNames.Count);
			for (short i = 0; i < this.ParameterNames.Count; i++)
			{
				var parameterName = this.ParameterNames[i];
				var parameterType = this.ParameterTypes[i];
				var typeWithPrecision = GetTypeByName(types, parameterType);
				var param = new ParameterCandidate(parameterName, typeWithPrecision.Left, this, false, typeWithPrecision.Right, i);
				this._parameters.Add(param);
				// An empty description list means no parameter descriptions. A non-empty one is
				// indexed like the names, so it must be just as long.
				if (this.ParameterDescriptions.Count > 0)
				{
					param.Description = this.ParameterDescriptions[i];
				}
			}
		}

		public Image GetImage()
		{
			return Icons.FunctionNormal;
		}

		/// <summary>
		/// The literal "null" yields a null type with precision -1. Otherwise the first scalar type
		/// whose Name equals the part before any parenthesis is returned with the parsed precision,
		/// and an unmatched name throws.
		/// </summary>
		protected static Pair<IScalarDataType, short> GetTypeByName(IEnumerable<KeyValuePair<int, IDataType>> types, string name)
		{
			if (name == "null")
			{
				return Pair.Create<IScalarDataType, short>(null, -1);
			}
			var div = SplitNameAndIndex(name);
			foreach (var pair in types)
			{
				var stype = pair.Value as IScalarDataType;
				if (stype != null && stype.Name == div.Left)
				{
					return Pair.Create(stype, div.Right);
				}
			}
			throw new System.NotImplementedException(string.Format("Could not bind type {0}", name));
		}

		/// <summary>
		/// "nvarchar(30)" gives name "nvarchar", brackets "(30)", and a split of ["", "30", ""], so
		/// precision 30. Text without '(' gives precision -1. "decimal(10,2)" makes short.Parse
		/// throw FormatException.
		/// </summary>
		internal static Pair<string, short> SplitNameAndIndex(string text)
		{
			var firstBrace = text.IndexOf('(');
			if (firstBrace < 0)
			{
				return Pair.Create(text, (short) -1);
			}
			var name = text.Substring(0, firstBrace);
			var brackets = text.Substring(firstBrace);
			var split = brackets.Split('(', ')');
			var precision = short.Parse(split[1]);
			return Pair.Create(name , precision);
		}

		/// <summary>
		/// Climbs parent links recursively. If no ancestor carries a grammar, reaching a null
		/// parent throws NullReferenceException.
		/// </summary>
		protected static ISqlGrammar GetGrammar(IBasicTreeNode node)
		{
			if (node is IBasicTreeNodeWithGrammar)
			{
				return (node as IBasicTreeNodeWithGrammar).Grammar;
			}
			return GetGrammar(node.Parent);
		}

		/// <summary>
		/// Parameters come only from Bind; a candidate passed here is discarded.
		/// </summary>
		public void AddParameter(IParameterCandidate candidate)
		{
			// no-op
		}

		/// <summary>
		/// The base is object, so this is reference equality.
		/// </summary>
		public bool Equals(ICandidate other)
		{
			return base.Equals(other);
		}

		/// <summary>
		/// The format and provider arguments are ignored.
		/// </summary>
		public string ToString(string format, System.IFormatProvider formatProvider)
		{
			return "Built In Function " + this.Name;
		}
	}
}
