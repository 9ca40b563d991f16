/*
 * Runs Translator.OptimizeArrayCreateInitializerExpression on every block this transformer
 * reaches, then hands the block on to the base transform.
 */
using Reflector.CodeModel;
using Reflector.CodeModel.Visitor;
using Reflector.CodeModel.Memory;
using UtilityVisitors = Reflector.Disassembler.Optimizer.UtilityVisitors;

namespace Reflector.Disassembler
{
	internal partial class Optimizer : Transformer
	{
		private class ArrayCreateInitializerExpressionOptimizer : Transformer
		{
			public override IStatement TransformBlockStatement(IBlockStatement value)
			{
				Translator.OptimizeArrayCreateInitializerExpression(value);

				return base.TransformBlockStatement(value);
			}
		}
	}
}
