/*
 * Collapses a block that ends in a run of if statements, each with no else and a then holding only
 * a return, followed by a final return of a value, into the statements before the run plus one
 * return of a nested conditional expression. Blocks that don't fit return what the base
 * Transformer produced.
 */
using Reflector.CodeModel;
using Reflector.CodeModel.Memory;
using Reflector.CodeModel.Visitor;

namespace Reflector.Disassembler
{
	class ExpressionizeTree : Transformer
	{
		public override IStatement TransformBlockStatement(IBlockStatement value)
		{
			IStatement iValue = base.TransformBlockStatement(value);
			// A rewrite needs at least one if statement before the final return.
			if (value.Statements.Count > 1)
			{
				//nothing but a bunch of nested ifs which "then" a return (and no else), followed by a return statement
				int index = value.Statements.Count - 1;
				IMethodReturnStatement finalReturn = value.Statements[index] as IMethodReturnStatement;
				if (finalReturn != null)
				{
					//See how many contiguous if-statements leading up to a return we have.
					int i = 0;
					bool match = false;
					// Tries each start i from the front and keeps the first i whose statements up
					// to the final return all match; if i reaches the final return, match stays
					// false and nothing is rewritten.
					while (i < value.Statements.Count - 1 && !match)
					{
						match = true;
						for (int x = i; x < index && match; x++)
						{
							IConditionStatement conditionStatement = value.Statements[x] as IConditionStatement;
							// After match turns false, the later checks short-circuit on match, so
							// a non-condition statement is never dereferenced.
							if (conditionStatement == null)
								match = false;
							if (match && conditionStatement.Else.Statements.Count != 0)
								match = false;
							if (match && conditionStatement.Then.Statements.Count != 1)
								match = false;
							if (match && !(conditionStatement.Then.Statements[0] is IMethodReturnStatement))
								match = false;
						}
						if (!match)
							i++;
					}
					// A final return with no expression has no value to nest, so the block is left
					// unchanged.
					if (match && finalReturn.Expression != null)
					{ //All statements between index and i are if-conditions which "then" return their expressions
						IExpression currentExpression = finalReturn.Expression;
						// Builds from the innermost out: [s0, if(a) return 1, if(b) return 2,
						// return 3] gives i=1 and s0 followed by return a ? 1 : (b ? 2 : 3).
						for (int x = index - 1; x >= i; x--)
						{
							IConditionExpression newConditionExpression = new ConditionExpression();
							IConditionStatement conditionStatement = value.Statements[x] as IConditionStatement;
							newConditionExpression.Condition = conditionStatement.Condition;
							newConditionExpression.Then = ((IMethodReturnStatement) conditionStatement.Then.Statements[0]).Expression;
							newConditionExpression.Else = currentExpression;
							currentExpression = newConditionExpression;
						}
						IMethodReturnStatement methodReturnStatement = new MethodReturnStatement();
						methodReturnStatement.Expression = currentExpression;
						IBlockStatement blockStatement = new BlockStatement();
						for (int x = 0; x < i; x++)
							blockStatement.Statements.Add(value.Statements[x]);
						blockStatement.Statements.Add(methodReturnStatement);
						return blockStatement;
					}
				}
			}
			return iValue;
		}
	}
}
