/*
 * Replaces a one-argument construction of the ReadFragment22370Len12 type with a string literal.
 * The constructor must be named by ReadFragment74750Len10, and its argument must be the address of
 * a field whose initializer is a byte-array literal ending in a zero byte. The literal is decoded
 * from those bytes.
 */
using System.Text;

using Reflector.CodeModel;
using Reflector.CodeModel.Visitor;
using Reflector.CodeModel.Memory;

using App.Resources;

namespace Reflector.Disassembler
{
	internal partial class Optimizer : Transformer
	{
		private class StringObjectCreateExpressionOptimizer : ContextTransformer
		{
			public override IExpression TransformObjectCreateExpression(IObjectCreateExpression value)
			{
				if (value.Arguments.Count == 1 && Helper.IsType(value.Constructor.DeclaringType, StringTable2.TextAt448Len12(), StringTable2.ReadFragment22370Len12()) && value.Constructor.Name == StringTable2.ReadFragment74750Len10())
				{
					IAddressOfExpression addressOfExpression = value.Arguments[0] as IAddressOfExpression;
					if (addressOfExpression != null)
					{
						IFieldReferenceExpression fieldReferenceExpression = addressOfExpression.Expression as IFieldReferenceExpression;
						if (fieldReferenceExpression != null)
						{
							IFieldReference fieldReference = fieldReferenceExpression.Field;
							IFieldDeclaration fieldDeclaration = fieldReference.Resolve();
							if (fieldDeclaration != null)
							{
								ILiteralExpression initializer = fieldDeclaration.Initializer as ILiteralExpression;
								if (initializer != null && initializer.Value is byte[])
								{
									byte[] value2 = (byte[]) initializer.Value;
									if (value2.Length > 0 && value2[value2.Length - 1] == 0)
									{
										string stringValue = null;
										// Two trailing zero bytes select little-endian UTF-16
										// decoding of the bytes before them; otherwise the bytes
										// before the last one are decoded as UTF-8. Example: 41 00
										// 42 00 00 00 gives "AB" through UTF-16, 41 42 00 gives
										// "AB" through UTF-8, and a lone 00 gives an empty string.
										if (value2.Length > 1 && value2[value2.Length - 2] == 0)
											stringValue = UnicodeEncoding.Unicode.GetString(value2, 0, value2.Length - 2);
										else
											stringValue = UTF8Encoding.UTF8.GetString(value2, 0, value2.Length - 1);
										return Helper.CreateLiteralExpression(stringValue);
									}
								}
							}
						}
					}
				}
				return base.TransformObjectCreateExpression(value);
			}
		}
	}
}
