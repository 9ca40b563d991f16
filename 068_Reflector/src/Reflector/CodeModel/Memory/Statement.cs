/*
 * Gives statements a settable IL offset, -1 until set, and a start offset that defaults to it.
 */
using System;
using Reflector.CodeModel;

namespace Reflector.CodeModel.Memory
{
public abstract class Statement : IStatement, IHasIlOffset
{    
	/// <summary>
	/// -1 marks a statement with no known offset, and the StartIlOffset overrides treat any
	/// negative value that way.
	/// </summary>
	private int m_IlOffset = -1;


	public virtual int IlOffset 
	{
		get { return this.m_IlOffset; }
		set { this.m_IlOffset = value; }
	}

	public virtual int StartIlOffset 
	{
		get { return IlOffset; }
	}

}
}
