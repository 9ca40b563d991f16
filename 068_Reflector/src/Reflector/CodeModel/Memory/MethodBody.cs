/*
 * Holds the IL-level body of a method: maximum stack depth, the local-initialization flag, local
 * variables, exception handlers and instructions. Each of the three collections is created empty
 * on first read. Callers can add to them without creating them first, and every later read returns
 * the same collection.
 */
using System;

namespace Reflector.CodeModel.Memory
{
    public class MethodBody : IMethodBody
	{
		private int maxStack;
		private bool initializeLocalVariables;
		private IVariableDeclarationCollection localVariables;
		private IExceptionHandlerCollection exceptionHandlers;
		private IInstructionCollection instructions;
		
		public int MaxStack
		{
			get { return maxStack; }
			set { maxStack = value; }
		}
		
		public bool InitializeLocalVariables
		{
			get { return initializeLocalVariables; }
			set { initializeLocalVariables = value; }
		}
		
		public IVariableDeclarationCollection LocalVariables
		{
			get
			{
				if (localVariables == null)
					localVariables = new VariableDeclarationCollection();
				return localVariables;
			}
		}
		
		public IExceptionHandlerCollection ExceptionHandlers
		{
			get
			{
				if (exceptionHandlers == null)
					exceptionHandlers = new ExceptionHandlerCollection();
				return exceptionHandlers;
			}
		}
		
		public IInstructionCollection Instructions
		{
			get
			{
				if (instructions == null)
					instructions = new InstructionCollection();
				return instructions;
			}
		}
	}
}
