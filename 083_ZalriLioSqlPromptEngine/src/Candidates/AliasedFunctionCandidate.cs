/*
 * Presents a function candidate under an alias and forwards parameter, function-type and
 * return-column queries to the wrapped candidate. When the wrapped candidate does not implement
 * IFunctionInfo, these queries fall back to s_Empty, the enum's default value and
 * FunctionCandidate.NoReturnColumns respectively.
 */
using System;
using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SqlPrompt.Engine.Candidates
{
	public class AliasedFunctionCandidate : AliasedCandidate, IFunctionInfo, IParameterHolderInfo
	{
		#region Fields
		private ICandidate m_Function;
		#endregion Fields

		#region Constructors
		internal AliasedFunctionCandidate(ICandidate function, string alias)
			: base(alias)
		{
			if (function == null) throw new ArgumentNullException("function");
			// Only Function candidates are accepted; any other object type throws
			// ArgumentOutOfRangeException.
			if (function.ObjectType != SqlPromptObjectType.Function) throw new ArgumentOutOfRangeException("function");
			m_Function = function;
		}
		#endregion Constructors

		#region AbstractCandidate Members
		public override SqlPromptObjectType ObjectType { get { return SqlPromptObjectType.Function; } }
		public override bool IsSystemObject { get { return m_Function.IsSystemObject; } }
		#endregion AbstractCandidate Members


		#region IFunctionInfo Members
		public IList<ICandidate> Parameters { get { var info = m_Function as IFunctionInfo; if (info != null) { return info.Parameters; } return s_Empty; } }
		public ZalriLio.DalbeBex.Engine.FunctionType FunctionType { get { var info = m_Function as IFunctionInfo; if (info != null) { return info.FunctionType; } return default(ZalriLio.DalbeBex.Engine.FunctionType); } }
		public IList<ICandidate> ReturnColumns { get { var info = m_Function as IFunctionInfo; if (info != null) { return info.ReturnColumns; } return FunctionCandidate.NoReturnColumns; } }
		#endregion IFunctionInfo Members

		#region ReadOnly Function Members
		/// <summary>
		/// Casts to the concrete FunctionCandidate rather than IFunctionInfo, so any other
		/// IFunctionInfo implementation yields null here.
		/// </summary>
		public Function Function { get { var info = m_Function as FunctionCandidate; if (info != null) { return info.Function; } return null; } }
		#endregion ReadOnly Function Members
	}
}
