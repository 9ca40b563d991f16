/*
 * Completion candidate for a scalar variable found in the script. It holds the name, scalar data
 * type and length given at construction, plus a description callers may set later.
 */
using ZalriLio.SqlPrompt.Engine;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Metadata.Engine;
using System.Drawing;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Format.Layout;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Options;
using ZalriLio.SqlPrompt.Metadata.Properties;

namespace ZalriLio.SqlPrompt.Parser.Parser_Candidates
{
	/// <summary>
	/// A variable that is found defined in the script
	/// </summary>
	public class ScalarVariableCandidate : CandidateBase, IScalarVariableCandidate
	{
		/// <summary>
		/// Data type and length are kept exactly as passed, with no validation.
		/// </summary>
		private readonly IScalarDataType datatype;
		private readonly int length;
		private string description;

		public ScalarVariableCandidate(string name, IScalarDataType datatype, int length)
			: base(name)
		{
			this.datatype = datatype;
			this.length = length;
		}

		public override SqlPromptObjectType ObjectType
		{
			get { return SqlPromptObjectType.Variable; }
		}

		public override Image GetImage()
		{
			return Icons.VariableNormal;
		}

		#region Implementation of IScalar

		/// <summary>
		/// Same value as the candidate's Name.
		/// </summary>
		public string ScalarName
		{
			get { return Name; }
		}


		public IScalarDataType DataType
		{
			get { return datatype; }
		}

		public int Length
		{
			get { return length; }
		}


		#endregion

		/// <summary>
		/// Always null for this class.
		/// </summary>
		public IDbObject Owner
		{
			get { return null; }
		}

		/// <summary>
		/// Starts null and changes only through this setter.
		/// </summary>
		public string Description
		{
			get
			{
				return description;
			}
			set
			{
				description = value;
			}
		}
	}
}
