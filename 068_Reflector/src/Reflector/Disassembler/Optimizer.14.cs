/*
 * Rewrites expression trees into more readable source forms through several transformers nested in
 * Optimizer. The literal optimizer reads a target type, which TransformExpression sets around each
 * call. It turns integer or null literals into booleans, chars, unsigned values, named constants
 * such as Double.NaN, or enumeration members and flag combinations, and falls back to a cast. The
 * object-creation optimizer folds decimal constructor calls with literal arguments into decimal
 * literals. The address optimizers strip address-of and dereference wrappers and turn pointer
 * arithmetic into array indexing, passing nodes they keep on to the base transformer so their
 * children are still visited.
 */
using System;
using System.IO;
using System.Collections;
using Reflector.CodeModel;
using Reflector.CodeModel.Memory;
using Reflector.CodeModel.Visitor;

namespace Reflector.Disassembler
{
	// replaces targeted literal expressions by literal expressions
	// with a type that is the same as the targeted, if possible
	internal partial class Optimizer : Transformer
	{
		partial class LiteralExpressionOptimizer : Transformer
		{
			/// <summary>
			/// The type that the literal currently being transformed must fit.
			/// TransformExpression(IExpression, IType) swaps it in and restores it, so it is only
			/// meaningful during such a call.
			/// </summary>
			private IType TargetType
			{
				get { return this.targetType; }
			}

			/// <summary>
			/// Orders field declarations by their int literal initializer, largest first, because
			/// Compare passes y before x. Fields without an int literal count as 0. For
			/// initializers 1, 4 and 3 the order becomes 4, 3, 1.
			/// </summary>
			class FieldInitializerComparer : IComparer
			{
				/// <summary>
				/// One shared stateless instance, exposed through Comparer, so each sort reuses the
				/// same comparer instead of allocating one.
				/// </summary>
				private static readonly IComparer	comparer = new FieldInitializerComparer();

				#region IComparer Members

				public int Compare(object x, object y)
				{
					return this.GetValue(y).CompareTo(this.GetValue(x));
				}

				private int GetValue(object x)
				{
					IFieldDeclaration field = (IFieldDeclaration) x;
					if (field.Initializer != null)
					{
						ILiteralExpression literal = field.Initializer as ILiteralExpression;
						// Only boxed int values are read, so a long or byte initializer also maps
						// to 0 and sorts together with the fields that have no initializer.
						if (literal != null && literal.Value != null && literal.Value is int)
						{
							return (int)literal.Value;
						}
					}
					return 0;
				}

				public static IComparer Comparer
				{
					get
					{
						return comparer;
					}
				}

				#endregion
			}

			protected IMemberDeclaration MemberDeclaration
			{
				get { return this.memberDeclaration; }
			}

			/// <summary>
			/// Prefers an explicitly set type declaration. Otherwise it resolves the declaring type
			/// of the current member, and gives null when there is no member or its declaring type
			/// is not an ITypeReference.
			/// </summary>
			protected ITypeDeclaration TypeDeclaration
			{
				get
				{
					if (this.typeDeclaration != null)
					{
						return this.typeDeclaration;
					}

					if (memberDeclaration != null)
					{
						ITypeReference typeReference = this.memberDeclaration.DeclaringType as ITypeReference;
						if (typeReference != null)
						{
							return typeReference.Resolve();
						}
					}

					return null;
				}
			}

			/// <summary>
			/// Chooses a rewrite from the target type rather than from the literal itself. Null
			/// literals become the default value of a value-typed target, and other literals go to
			/// the Translate helper for the first matching target type, in the order written.
			/// Anything unmatched is returned unchanged. The literal is often edited in place and
			/// returned, so callers usually get the same instance back.
			/// </summary>
			public override IExpression TransformLiteralExpression(ILiteralExpression value)
			{
				IType targetType = this.TargetType;

				// A generic argument target is replaced by what it resolves to before any of the
				// type tests below.
				IGenericArgument genericArgument = targetType as IGenericArgument;
				if (genericArgument != null)
				{
					targetType = genericArgument.Resolve();
				}

				// Integer 0 given to a pointer target becomes null, so it then takes the null
				// branch below instead of being treated as a number.
				IPointerType pointerType = targetType as IPointerType;
				if (pointerType != null && value.Value is int && value.Value.Equals(0))
				{
					value.Value = null;
				}

				// With a null value, a nullable target keeps the null, while bool, byte and int
				// targets get false, (byte)0 and 0, so the literal reads as that type's default.
				if (value.Value == null)
				{
					if (Helper.IsNullableType(targetType))
					{
						return value;
					}
					if (LiteralExpressionOptimizer.IsValueType(targetType, DataType.Boolean.Namespace, DataType.Boolean.Name))
					{
						value.Value = false;
						return value;
					}
					if (LiteralExpressionOptimizer.IsValueType(targetType, DataType.Byte.Namespace, DataType.Byte.Name))
					{
						value.Value = (byte)0;
						return value;
					}
					if (LiteralExpressionOptimizer.IsValueType(targetType, DataType.Int32.Namespace, DataType.Int32.Name))
					{
						value.Value = (int)0;
						return value;
					}

					// An IReferenceType target is replaced by its element type. An enum then gets
					// 0 mapped to its member or a cast, and any other resolvable value type gets a
					// plain 0.
					IType valueType = GetValueType(targetType);
					ITypeReference typeReference = valueType as ITypeReference;
					if (typeReference != null)
					{
						if (typeReference.Resolve() != null && Helper.IsEnumeration(typeReference))
						{
							value.Value = (int)0;
							return this.TranslateEnumerationElement(value, typeReference);
						}
						
						if (typeReference.Resolve() != null && Helper.IsValueType(typeReference))
						{
							value.Value = (int)0;
							return value;
						}
					}

				}
				else
				{
					// Each check also accepts a nullable wrapper of the same type, so a literal
					// for bool? is translated like one for bool.
					if (LiteralExpressionOptimizer.IsValueType(targetType, DataType.Boolean.Namespace, DataType.Boolean.Name) || LiteralExpressionOptimizer.IsNullableType(targetType, DataType.Boolean.Namespace, DataType.Boolean.Name))
					{
						return this.TranslateBoolean(value);
					}
					if (LiteralExpressionOptimizer.IsValueType(targetType, DataType.Char.Namespace, DataType.Char.Name) || LiteralExpressionOptimizer.IsNullableType(targetType, DataType.Char.Namespace, DataType.Char.Name))
					{
						return this.TranslateChar(value);
					}
					if (LiteralExpressionOptimizer.IsValueType(targetType, DataType.UInt32.Namespace, DataType.UInt32.Name) || LiteralExpressionOptimizer.IsNullableType(targetType, DataType.UInt32.Namespace, DataType.UInt32.Name))
					{
						return this.TranslateUInt32(value);
					}
					if (LiteralExpressionOptimizer.IsValueType(targetType, DataType.UInt64.Namespace, DataType.UInt64.Name) || LiteralExpressionOptimizer.IsNullableType(targetType, DataType.UInt64.Namespace, DataType.UInt64.Name))
					{
						return this.TranslateUInt64(value);
					}
					if (LiteralExpressionOptimizer.IsValueType(targetType, DataType.Single.Namespace, DataType.Single.Name) || LiteralExpressionOptimizer.IsNullableType(targetType, DataType.Single.Namespace, DataType.Single.Name))
					{
						return this.TranslateSingle(value);
					}
					if (LiteralExpressionOptimizer.IsValueType(targetType, DataType.Double.Namespace, DataType.Double.Name) || LiteralExpressionOptimizer.IsNullableType(targetType, DataType.Double.Namespace, DataType.Double.Name))
					{
						return this.TranslateDouble(value);
					}
					if (LiteralExpressionOptimizer.IsValueType(targetType, DataType.IntPtr.Namespace, DataType.IntPtr.Name) || LiteralExpressionOptimizer.IsNullableType(targetType, DataType.IntPtr.Namespace, DataType.IntPtr.Name))
					{
						return this.TranslateIntPtr(value);
					}
					
					// Enumeration targets are handled last, and a target of type Object is
					// excluded before the type is resolved.
					IType valueType = GetValueType(targetType);
					ITypeReference typeReference = valueType as ITypeReference;
					if (typeReference != null && !Helper.IsType(typeReference, DataType.Object.Namespace, DataType.Object.Name) && typeReference.Resolve() != null && Helper.IsEnumeration(typeReference))
					{
						return this.TranslateEnumerationElement(value, typeReference);
					}
				}

				return value;
			}

			/// <summary>
			/// Only ints 0 and 1 become false and true; any other value, such as 2, stays an int
			/// literal.
			/// </summary>
			private IExpression TranslateBoolean(ILiteralExpression value)
			{
				if (value.Value is int)
				{
					int intValue = (int) value.Value;
					if (intValue == 0) value.Value = false;
					if (intValue == 1) value.Value = true;
				}

				return value;
			}

			/// <summary>
			/// Replaces special values with a reference to the named static field of Single. NaN
			/// and the infinities are tested with the float helpers because NaN never compares
			/// equal, even to itself. The finite extremes are compared exactly, so a value close to
			/// but not equal to MaxValue stays a literal.
			/// </summary>
			private IExpression TranslateSingle(ILiteralExpression value)
			{
				if (value.Value is float)
				{
					float floatValue = (float) value.Value;
					if (float.IsNegativeInfinity(floatValue))
					{
						return this.GetFieldReference(DataType.Single.Namespace, DataType.Single.Name, "NegativeInfinity");
					}
					else if (float.IsNaN(floatValue))
					{
						return this.GetFieldReference(DataType.Single.Namespace, DataType.Single.Name, "NaN");
					}
					else if (float.IsPositiveInfinity(floatValue))
					{
						return this.GetFieldReference(DataType.Single.Namespace, DataType.Single.Name, "PositiveInfinity");
					}
					else if (floatValue == float.MaxValue)
					{
						return this.GetFieldReference(DataType.Single.Namespace, DataType.Single.Name, "MaxValue");
					}
					else if (floatValue == float.MinValue)
					{
						return this.GetFieldReference(DataType.Single.Namespace, DataType.Single.Name, "MinValue");
					}
					else if (floatValue == float.Epsilon)
					{
						return this.GetFieldReference(DataType.Single.Namespace, DataType.Single.Name, "Epsilon");
					}
				}
	
				return value;
			}

			/// <summary>
			/// Same mapping as TranslateSingle, using the fields of Double.
			/// </summary>
			private IExpression TranslateDouble(ILiteralExpression value)
			{
				if (value.Value is double)
				{
					double doubleValue = (double) value.Value;
					if (double.IsNegativeInfinity(doubleValue))
					{
						return this.GetFieldReference(DataType.Double.Namespace, DataType.Double.Name, "NegativeInfinity");
					}
					else if (double.IsNaN(doubleValue))
					{
						return this.GetFieldReference(DataType.Double.Namespace, DataType.Double.Name, "NaN");
					}
					else if (double.IsPositiveInfinity(doubleValue))
					{
						return this.GetFieldReference(DataType.Double.Namespace, DataType.Double.Name, "PositiveInfinity");
					}
					else if (doubleValue == double.MaxValue)
					{
						return this.GetFieldReference(DataType.Double.Namespace, DataType.Double.Name, "MaxValue");
					}
					else if (doubleValue == double.MinValue)
					{
						return this.GetFieldReference(DataType.Double.Namespace, DataType.Double.Name, "MinValue");
					}
					else if (doubleValue == double.Epsilon)
					{
						return this.GetFieldReference(DataType.Double.Namespace, DataType.Double.Name, "Epsilon");
					}
				}

				return value;
			}

			/// <summary>
			/// The int bits are reinterpreted as uint, so -1 becomes 4294967295 and is then
			/// replaced by UInt32.MaxValue. Any other value, such as -2, stays as the uint literal
			/// 4294967294.
			/// </summary>
			private IExpression TranslateUInt32(ILiteralExpression value)
			{
				if (value.Value is int)
				{
					value.Value = unchecked((uint) (int) value.Value);
				}

				if (value.Value is uint)
				{
					uint intValue = (uint) value.Value;
					if (intValue == UInt32.MaxValue)
					{
						return this.GetFieldReference(DataType.UInt32.Namespace, DataType.UInt32.Name, "MaxValue");
					}
				}
				
				return value;
			}

			/// <summary>
			/// Only negative int and long values are converted to ulong, and non-negative ones keep
			/// their type. Under unchecked conversion, -1 of either type gives the all-ones
			/// pattern, which is then replaced by UInt64.MaxValue.
			/// </summary>
			private IExpression TranslateUInt64(ILiteralExpression value)
			{
				if (value.Value is int)
				{
					int intValue = (int) value.Value;
					if (intValue < 0)
					{
						value.Value = (ulong) intValue;
					}
				}
				if (value.Value is long)
				{
					long longValue = (long) value.Value;
					if (longValue < 0)
					{
						value.Value = (ulong) longValue;
					}
				}

				if (value.Value is ulong)
				{
					ulong longValue = (ulong) value.Value;
					if (longValue == UInt64.MaxValue)
					{
						return this.GetFieldReference(DataType.UInt64.Namespace, DataType.UInt64.Name, "MaxValue");
					}
				}

				return value;
			}

			/// <summary>
			/// Only an int 0 becomes IntPtr.Zero. Other values, and a 0 stored as another type, are
			/// left alone.
			/// </summary>
			private IExpression TranslateIntPtr(ILiteralExpression value)
			{
				if (value.Value is int)
				{
                    int intValue = (int)value.Value;
                    if (intValue == 0)
					{
                        return this.GetFieldReference(DataType.IntPtr.Namespace, DataType.IntPtr.Name, "Zero");
					}
				}

				return value;
			}

			/// <summary>
			/// Small integer types are widened with Convert.ToInt32 and, when not above
			/// char.MaxValue, stored as a char, so 65 becomes 'A'.
			/// </summary>
			private IExpression TranslateChar(ILiteralExpression value)
			{
				if (value.Value is int || value.Value is short || value.Value is sbyte || value.Value is byte)
				{
					int intValue = Convert.ToInt32(value.Value);
					if (intValue <= char.MaxValue)
					{
						value.Value = (char) intValue;
					}
				}

				return value;
			}

			/// <summary>
			/// Turns a literal into enumeration syntax for the resolved enum. A byte-array value is
			/// first parsed as the enum's underlying type. Flags enums try a combination of members
			/// and otherwise fall back to a cast. Other enums try a single member, then its bitwise
			/// complement, then a combination. The helpers return the very same literal when
			/// nothing matched, which is why ReferenceEquals decides the outcome. An unresolved
			/// type, or no match, yields a cast of the literal to the enum type.
			/// </summary>
			private IExpression TranslateEnumerationElement(ILiteralExpression literalExpression, ITypeReference typeReference)
			{
				ITypeDeclaration typeDeclaration = typeReference.Resolve();
				if (typeDeclaration != null)
				{
					if (literalExpression.Value != null && literalExpression.Value is Byte[])
					{
						byte[] initData = literalExpression.Value as byte[];
						IType enumType = GetEnumerationType(typeDeclaration);
						if (enumType != null)
						{
							// The reader over the raw bytes is disposed when done. If parsing
							// yields null, the original byte-array literal is kept.
							using (BinaryReader reader = new BinaryReader(new MemoryStream(initData)))
							{
								ILiteralExpression expression = Helper.ParseExpression(reader, enumType);
								if (expression != null)
									literalExpression = expression;
							}
						}
					}

					if (HasFlagsAttribute(typeDeclaration))
					{
						IExpression flagsExpression = TranslateEnumerationFlags(literalExpression, typeDeclaration);
						if (!ReferenceEquals(literalExpression, flagsExpression))
						{
							return flagsExpression;
						}
						return Helper.CreateCastExpression(typeReference, literalExpression);
					}

					IExpression newLiteralExpression1 = TranslateEnumerationValue(literalExpression, typeDeclaration);
					if (!ReferenceEquals(literalExpression, newLiteralExpression1))
					{
						return newLiteralExpression1;
					}
	
					IExpression newLiteralExpression2 = TranslateEnumerationFlags(literalExpression, typeDeclaration);
					if (!ReferenceEquals(literalExpression, newLiteralExpression2))
					{
						return newLiteralExpression2;
					}
				}

				return Helper.CreateCastExpression(typeReference, literalExpression);
			}

			/// <summary>
			/// Looks for a member whose initializer equals the value. Failing that, for an integer
			/// value, it looks for a member equal to the value's complement and wraps it in a
			/// bitwise NOT: with Mask = 15, the value -16 becomes ~Mask. The new NOT node gets
			/// offset -2, while the field reference keeps the literal's offset.
			/// </summary>
			private static IExpression TranslateEnumerationValue(ILiteralExpression value, ITypeDeclaration typeDeclaration)
			{
				IFieldDeclaration field = GetEnumerationFieldDeclaration(typeDeclaration, value.Value);
				if (field != null)
				{
					return CreateFieldReferenceExpression(typeDeclaration, field, value.IlOffset);
				}
				else if (IsInteger(value.Value))
				{
					long inverse = ~GetInteger(value.Value);

					field = GetEnumerationFieldDeclaration(typeDeclaration, inverse);
					if (field != null)
					{
						IUnaryExpression expression = new UnaryExpression();
						expression.Operator = UnaryOperator.BitwiseNot;
						expression.Expression = CreateFieldReferenceExpression(typeDeclaration, field, value.IlOffset);
						expression.IlOffset = -2;
						return expression;
					}
				}

				return value;
			}

			/// <summary>
			/// Tries to express the value as an OR of members, then tries the complement of the
			/// value and wraps that combination in a bitwise NOT. With A = 1 and B = 2, the value
			/// -2 fails directly because taking B leaves bits -4, but its complement 1 gives ~A.
			/// Returns the same literal when neither attempt succeeds.
			/// </summary>
			private static IExpression TranslateEnumerationFlags(ILiteralExpression value, ITypeDeclaration typeDeclaration)
			{
				if (IsInteger(value.Value))
				{
					long intValue = GetInteger(value.Value);
					
					IExpression expression1 = TranslateEnumerationFlags(intValue, typeDeclaration, value.IlOffset);
					if (expression1 != null)
					{
						return expression1;
					}
					
					intValue = ~intValue;
					IExpression expression2 = TranslateEnumerationFlags(intValue, typeDeclaration, value.IlOffset);
					if (expression2 != null)
					{
						IUnaryExpression bitwiseNotExpression = new UnaryExpression();
						bitwiseNotExpression.Operator = UnaryOperator.BitwiseNot;
						bitwiseNotExpression.Expression = expression2;
						bitwiseNotExpression.IlOffset = -2;
						return bitwiseNotExpression;
					}
				}

				return value;
			}

			/// <summary>
			/// Greedy decomposition: fields are sorted largest value first, and each static field
			/// of the enum's own type whose bits are all still present in flags is taken and its
			/// bits cleared. With None = 0, A = 1, B = 2, C = 4, AB = 3 and flags 5, C is taken
			/// leaving 1, AB and B don't fit, A is taken leaving 0, and None is skipped, giving C |
			/// A. Flags 3 gives AB rather than B | A. Null comes back unless every bit was covered.
			/// </summary>
			private static IExpression TranslateEnumerationFlags(long flags, ITypeDeclaration typeDeclaration, int offset)
			{
				ArrayList expressions  = new ArrayList();

				IFieldDeclarationCollection fields = typeDeclaration.Fields;
				// The fields are copied into an array so they can be sorted without reordering the
				// declaration's own collection.
				IFieldDeclaration[] fieldArray = new IFieldDeclaration[fields.Count];
				fields.CopyTo(fieldArray, 0);
				Array.Sort(fieldArray, FieldInitializerComparer.Comparer);

				for (int i = 0; i < fieldArray.Length; i++)
				{
					IFieldDeclaration field = fieldArray[i];
					if (field.Static && field.FieldType.Equals(typeDeclaration))
					{
						ILiteralExpression literal = field.Initializer as ILiteralExpression;
						if (literal != null && IsInteger(literal.Value))
						{
							long value = GetInteger(literal.Value);
							
							// Enumerations can have duplicate values
							// The first distinct non-zero enumeration value we find defines that value
							// otherwise we will just find field constants that are '0' for every flag test
							if (value != 0 || expressions.Count == 0)
							{
								// A zero-valued member passes this test for any flags, which is
								// why it is only allowed while nothing has been taken yet. Flags 0
								// therefore yields the first zero member, such as None.
								if ((flags & value) == value)
								{
									expressions.Add(CreateFieldReferenceExpression(typeDeclaration, field, offset));
									flags ^= value;
								}
							}
						}
					}
				}

				// The OR chain is built right-nested in sorted order, so matches X, Y, Z give X |
				// (Y | Z). Inner nodes get offset -2 and the outermost node carries the literal's
				// offset; a single match is just that field reference.
				if (flags == 0 && expressions.Count > 0)
				{
					IExpression result = (IExpression) expressions[expressions.Count - 1];

					for (int i = expressions.Count - 2; i >= 0; i--)
					{
						IBinaryExpression expression = new BinaryExpression();
						expression.Operator = BinaryOperator.BitwiseOr;
						expression.Left = (IExpression) expressions[i];
						expression.Right = result;
						expression.IlOffset = -2;
						result = expression;
					}
				
					result.IlOffset = offset;
					return result;
				}
				else
				{
					return null;
				}
			}

			/// <summary>
			/// Matches the named type either directly or through the element type of an
			/// IReferenceType, so a reference to int still counts as int.
			/// </summary>
			private static bool IsValueType(IType type, string namespaceName, string name)
			{
				IReferenceType referenceType = type as IReferenceType;
				if (referenceType != null)
				{
					return Helper.IsType(referenceType.ElementType, namespaceName, name);
				}
				return Helper.IsType(type, namespaceName, name);
			}

			/// <summary>
			/// True only when Helper.IsNullableType accepts the type and its first generic argument
			/// matches the named type. The cast to ITypeReference depends on that helper having
			/// accepted the type.
			/// </summary>
			private static bool IsNullableType(IType type, string namespaceName, string name)
			{
				if (Helper.IsNullableType(type))
				{
					ITypeReference typeReference = (ITypeReference) type;
					if (IsValueType(typeReference.GenericArguments[0], namespaceName, name))
					{
						return true;
					}
				}

				return false;
			}

			/// <summary>
			/// Builds the expression Type.Field, for example Double.NaN, with the field typed as
			/// its own declaring type. The type is found through GetTypeReference, so it is looked
			/// up relative to the current type.
			/// </summary>
			private IExpression GetFieldReference(string typeNamespace, string typeName, string fieldName)
			{
				ITypeReference typeReference = this.GetTypeReference(typeNamespace, typeName);

				IFieldReference fieldReference = new FieldReference();
				fieldReference.DeclaringType = typeReference;
				fieldReference.FieldType = typeReference;
				fieldReference.Name = fieldName;

				ITypeReferenceExpression typeReferenceExpression = new TypeReferenceExpression();
				typeReferenceExpression.Type = typeReference;

				IFieldReferenceExpression fieldReferenceExpression = new FieldReferenceExpression();
				fieldReferenceExpression.Field = fieldReference;
				fieldReferenceExpression.Target = typeReferenceExpression;
				fieldReferenceExpression.IlOffset = -2;
				return fieldReferenceExpression;
			}

			/// <summary>
			/// Unwraps one IReferenceType level; any other type is returned as it is.
			/// </summary>
			private static IType GetValueType(IType type)
			{
				IReferenceType referenceType = type as IReferenceType;
				if (referenceType != null)
				{
					return referenceType.ElementType;
				}
				return type;
			}

			/// <summary>
			/// Falls back to contextType when neither an explicit type declaration nor the member's
			/// declaring type is available.
			/// </summary>
			protected ITypeReference GetTypeReference(string namespaceName, string name)
			{
				ITypeDeclaration typeDeclaration = this.TypeDeclaration;
				if (typeDeclaration == null)
				{
					typeDeclaration = this.contextType;
				}
				return Helper.GetType(typeDeclaration, namespaceName, name);
			}

			/// <summary>
			/// Matches the attribute by its constructor's declaring type name and namespace,
			/// compared with the Flags entry of DataType.
			/// </summary>
			private static bool HasFlagsAttribute(ITypeDeclaration value)
			{
				foreach (ICustomAttribute attribute in value.Attributes)
				{
					IMethodReference constructor = attribute.Constructor;
					ITypeReference type = constructor.DeclaringType as ITypeReference;
					if (type.Name == DataType.Flags.Name && type.Namespace == DataType.Flags.Namespace)
					{
						return true;
					}
				}

				return false;
			}

			/// <summary>
			/// Compares by ToString, so the lookup ignores the boxed numeric type: an int 4 matches
			/// a field initialized with a byte 4 or a long 4. The first matching static field of
			/// the enum's type in declaration order wins, so among duplicate values the earlier
			/// field is chosen.
			/// </summary>
			private static IFieldDeclaration GetEnumerationFieldDeclaration(ITypeDeclaration typeDeclaration, object value)
			{
				for (int i = 0; i < typeDeclaration.Fields.Count; i++)
				{
					IFieldDeclaration field = typeDeclaration.Fields[i];
					if (field.Static && field.FieldType.Equals(typeDeclaration))
					{
						ILiteralExpression initializer = field.Initializer as ILiteralExpression;
						if (initializer != null && initializer.Value != null && value.ToString() == initializer.Value.ToString())
						{
							return field;
						}
					}
				}
				
				return null;
			}

			private static bool IsInteger(object value)
			{
				return value is byte || value is sbyte || value is short || value is ushort || value is int || value is uint || value is long || value is ulong;
			}

			/// <summary>
			/// Widens any integral value to long. Under unchecked conversion a ulong above
			/// long.MaxValue keeps its bit pattern, so UInt64.MaxValue becomes -1. A non-integer
			/// gives 0.
			/// </summary>
			private static long GetInteger(object value)
			{
				if (value is byte)
				{
					return (byte) value;
				}
				else if (value is sbyte)
				{
					return (sbyte) value;
				}
				else if (value is short)
				{
					return (short) value;
				}
				else if (value is ushort)
				{
					return (ushort) value;
				}
				else if (value is int)
				{
					return (int) value;
				}
				else if (value is uint)
				{
					return (uint) value;
				}
				else if (value is long)
				{
					return (long) value;
				}
				else if (value is ulong)
				{
					return (long) (ulong) value;
				}
				return 0;
			}

			/// <summary>
			/// Finds an enum's underlying type as the type of its first special-name field whose
			/// type is not the enum itself. Returns null for unresolved or non-enum types, or when
			/// no such field exists.
			/// </summary>
			private static IType GetEnumerationType(IType type)
			{
				ITypeReference typeReference = type as ITypeReference;
				if (typeReference != null)
				{
					ITypeDeclaration resolvedType = typeReference.Resolve();
				
					if (resolvedType != null && Helper.IsEnumeration(resolvedType))
					{
						IFieldDeclarationCollection fields = resolvedType.Fields;
						for (int i = 0; i < fields.Count; i++)
						{
							if (fields[i].SpecialName && !fields[i].FieldType.Equals(resolvedType))
								return fields[i].FieldType;
						}
					}
				}
				return null;
			}

			/// <summary>
			/// Produces EnumType.Member; the type prefix gets offset -2 and the field reference
			/// gets the given offset.
			/// </summary>
			private static IFieldReferenceExpression CreateFieldReferenceExpression(ITypeDeclaration typeDeclaration, IFieldDeclaration fieldDeclaration, int offset)
			{
				ITypeReferenceExpression typeReferenceExpression = new TypeReferenceExpression();
				typeReferenceExpression.Type = typeDeclaration;
				typeReferenceExpression.IlOffset = -2;

				IFieldReferenceExpression fieldReferenceExpression = new FieldReferenceExpression();
				fieldReferenceExpression.Field = fieldDeclaration;
				fieldReferenceExpression.Target = typeReferenceExpression;
				fieldReferenceExpression.IlOffset = offset;
				return fieldReferenceExpression;
			}
			
			/// <summary>
			/// Descends through BooleanOr chains, so each operand of a combined case condition is
			/// transformed with the switch's type rather than the OR node as a whole.
			/// </summary>
			private IExpression TransformSwitchCaseCondition(IExpression condition, IType type)
			{
				IBinaryExpression binaryExpression = condition as IBinaryExpression;
				if ((binaryExpression != null) && (binaryExpression.Operator == BinaryOperator.BooleanOr))
				{
					binaryExpression.Left = this.TransformSwitchCaseCondition(binaryExpression.Left, type);
					binaryExpression.Right = this.TransformSwitchCaseCondition(binaryExpression.Right, type);
					return binaryExpression;
				}
				return this.TransformExpression(condition, type);
			}
			
			/// <summary>
			/// Sets targetType for one transform and restores the previous value afterwards, so
			/// nested calls with other types don't leave their target in place for the caller.
			/// </summary>
			protected IExpression TransformExpression(IExpression expression, IType type)
			{
				IType previousTargetType = this.targetType;
				this.targetType = type;
				expression = this.TransformExpression(expression);
				this.targetType = previousTargetType;
				return expression;
			}
		}
		
		/// <summary>
		/// Folds constructions of decimal that have no initializer and only literal arguments into
		/// a single decimal literal; anything else goes to the base transformer.
		/// </summary>
		class ObjectCreateExpressionOptimizer : ContextTransformer
		{
			public override IExpression TransformObjectCreateExpression(IObjectCreateExpression value)
			{
				if (Helper.IsType(value.Type, DataType.Decimal.Namespace, DataType.Decimal.Name) 
					&& value.Initializer == null)
				{
					// The five arguments are lo, mid, hi, sign and scale; for example 15, 0, 0,
					// false, 1 gives 1.5. The sign may arrive as a bool or as an int, where any
					// non-zero int means negative. The scale int is narrowed to byte.
					if (value.Arguments.Count == 5)
					{
						ILiteralExpression chexpr = value.Arguments[0] as ILiteralExpression;
						ILiteralExpression mdexpr = value.Arguments[1] as ILiteralExpression;
						ILiteralExpression hiexpr = value.Arguments[2] as ILiteralExpression;
						ILiteralExpression signexpr = value.Arguments[3] as ILiteralExpression;
						ILiteralExpression expexp = value.Arguments[4] as ILiteralExpression;

						if (chexpr != null && mdexpr != null && hiexpr != null
							&& signexpr != null && expexp != null &&
							chexpr.Value is int && mdexpr.Value is int 
							&& hiexpr.Value is int && expexp.Value is int)
						{
							int lo = (int)chexpr.Value;
							int mid = (int)mdexpr.Value;
							int hi = (int)hiexpr.Value;
							byte scale = (byte)(int)expexp.Value;
							bool sign = false;
							
							if (signexpr.Value is bool) 
								sign = (bool)signexpr.Value;
							
							if (signexpr.Value is int && !signexpr.Value.Equals(0)) 
								sign = true;

							return Helper.CreateLiteralExpression(new Decimal(lo, mid, hi, sign, scale));
						}
					}
					else if (value.Arguments.Count == 1)
					{
						// A single literal argument of type int, uint, long, ulong, float or
						// double maps to the matching decimal constructor and keeps the creation's
						// starting offset. Other argument types fall through to the base
						// transformer.
						ILiteralExpression signexpr = value.Arguments[0] as ILiteralExpression;
						if (signexpr != null && signexpr.Value != null)
						{
							if (signexpr.Value is int)
								return Helper.CreateLiteralExpression(new Decimal((int)signexpr.Value), value.StartIlOffset);
							else if (signexpr.Value is uint)
								return Helper.CreateLiteralExpression(new Decimal((uint)signexpr.Value), value.StartIlOffset);
							else if (signexpr.Value is long)
								return Helper.CreateLiteralExpression(new Decimal((long)signexpr.Value), value.StartIlOffset);
							else if (signexpr.Value is ulong)
								return Helper.CreateLiteralExpression(new Decimal((ulong)signexpr.Value), value.StartIlOffset);
							else if (signexpr.Value is float)
								return Helper.CreateLiteralExpression(new Decimal((float)signexpr.Value), value.StartIlOffset);
							else if (signexpr.Value is double)
								return Helper.CreateLiteralExpression(new Decimal((double)signexpr.Value), value.StartIlOffset);
						}
					}
				}

				return base.TransformObjectCreateExpression(value); 
			}
		}
		
		/// <summary>
		/// Removes address-of wrappers where the code reads more plainly without them: on the
		/// target of member accesses, and on &amp;array[0] assigned to a pointer.
		/// </summary>
		class AddressOfExpressionOptimizer : ContextTransformer
		{
			public override IExpression TransformFieldReferenceExpression(IFieldReferenceExpression expression)
			{
				expression.Target = TransformTargetExpression(expression.Target);
				return base.TransformFieldReferenceExpression (expression);
			}
			
			public override IExpression TransformMethodReferenceExpression(IMethodReferenceExpression expression)
			{
				expression.Target = TransformTargetExpression(expression.Target);
				return base.TransformMethodReferenceExpression (expression);
			}
			
			public override IExpression TransformPropertyReferenceExpression(IPropertyReferenceExpression expression)
			{
				expression.Target = TransformTargetExpression(expression.Target);
				return base.TransformPropertyReferenceExpression(expression);
			}
			
			public override IExpression TransformEventReferenceExpression(IEventReferenceExpression expression)
			{
				expression.Target = TransformTargetExpression(expression.Target);
				return base.TransformEventReferenceExpression(expression);
			}
			
			public override IExpression TransformAssignExpression(IAssignExpression value)
			{
				// Only when the assignment target has pointer type does p = &a[0] become p = a.
				// Other indices and multi-dimensional indexers are left as they are.
				IPointerType pointerType = Helper.GetExpressionType(value.Target, TypeDeclaration) as IPointerType;
				if (pointerType != null)
				{
					IAddressOfExpression addressOfExpression = value.Expression as IAddressOfExpression;
					if (addressOfExpression != null)
					{
						IArrayIndexerExpression arrayIndexer = addressOfExpression.Expression as IArrayIndexerExpression;
						if (arrayIndexer != null && arrayIndexer.Indices.Count == 1)
						{
							ILiteralExpression index = arrayIndexer.Indices[0] as ILiteralExpression;
							if (index != null && index.Value is int && index.Value.Equals(0))
							{
								value.Expression = arrayIndexer.Target;
							}
						}
					}
				}
				
				return base.TransformAssignExpression(value);
			}

			/// <summary>
			/// Returns the operand of an address-of, so (&amp;x).F reads as x.F. When both nodes
			/// are concrete Expression objects, the operand takes over the address-of's IL offset,
			/// keeping the position of the removed node.
			/// </summary>
			private IExpression TransformTargetExpression(IExpression expression)
			{
				IAddressOfExpression addressOfExpression = expression as IAddressOfExpression;
				if (addressOfExpression != null)
				{
					IExpression target = addressOfExpression.Expression;

					Expression expressionMemory = target as Expression;
					Expression referenceMemory = addressOfExpression as Expression;
					if (expressionMemory != null && referenceMemory != null)
					{
						expressionMemory.IlOffset = referenceMemory.IlOffset;
					}
            
					return target;
				}				
				return expression;
			}
		}

		/// <summary>
		/// Rewrites pointer dereferences into plain or indexed accesses.
		/// </summary>
		class AddressDereferenceExpressionOptimizer : ContextTransformer
		{
			/// <summary>
			/// Rules are tried in order: *&amp;x gives x; a dereference of a reference-typed value
			/// gives the value itself; *(p + i) gives p[i]; a dereference of a field, property,
			/// variable or argument gives x[0]; *this gives this. Only if none applies does the
			/// base transformer visit the node.
			/// </summary>
			public override IExpression TransformAddressDereferenceExpression(IAddressDereferenceExpression value)
			{
				IAddressOfExpression addressOfExpression = value.Expression as IAddressOfExpression;
				if (addressOfExpression != null) return addressOfExpression.Expression;
				
				IReferenceType referenceType = Helper.GetExpressionType(value.Expression, TypeDeclaration) as IReferenceType;
				if (referenceType != null) return value.Expression;
				
				IBinaryExpression binaryExpression = value.Expression as IBinaryExpression;
				if (binaryExpression != null && binaryExpression.Operator == BinaryOperator.Add)
				{
					IArrayIndexerExpression arrayIndexer = new ArrayIndexerExpression();
					arrayIndexer.Target = binaryExpression.Left;
					arrayIndexer.Indices.Add(binaryExpression.Right);
					arrayIndexer.IlOffset = value.Expression.IlOffset;
					return arrayIndexer;
				}

				if (value.Expression is IFieldReferenceExpression || value.Expression is IPropertyReferenceExpression 
					|| value.Expression is IVariableReferenceExpression || value.Expression is IArgumentReferenceExpression)
				{
					IArrayIndexerExpression arrayIndexer = new ArrayIndexerExpression();
					arrayIndexer.Target = value.Expression;
					arrayIndexer.Indices.Add(Helper.CreateLiteralExpression(0, -2));
					arrayIndexer.IlOffset = value.Expression.IlOffset;
                    return arrayIndexer;
				}
				
				if (value.Expression is IThisReferenceExpression)
				{
					return (IThisReferenceExpression) value.Expression;
				}

				return base.TransformAddressDereferenceExpression(value);
			}
			
			/// <summary>
			/// A field access whose target is p + i, where p has pointer type, gets the target p[i]
			/// instead, so the access reads as p[i].F.
			/// </summary>
			public override IExpression TransformFieldReferenceExpression(IFieldReferenceExpression expression)
			{
				IBinaryExpression binaryExpression = expression.Target as IBinaryExpression;
				if (binaryExpression != null && (binaryExpression.Operator == BinaryOperator.Add))
				{
					IPointerType pointerType = Helper.GetExpressionType(binaryExpression.Left, TypeDeclaration) as IPointerType;
					if (pointerType != null)
					{
						IArrayIndexerExpression arrayIndexer = new ArrayIndexerExpression();
						arrayIndexer.Target = binaryExpression.Left;
						arrayIndexer.Indices.Add(binaryExpression.Right);
						arrayIndexer.IlOffset = -2;
						expression.Target = arrayIndexer;
					}
				}

				return base.TransformFieldReferenceExpression(expression);
			}
		}
		
		partial class AddressReferenceExpressionOptimizer : ContextTransformer
		{
			/// <summary>
			/// Each side is passed the type of the other side. Left is replaced first, so the type
			/// used for Right is taken from the already transformed Left.
			/// </summary>
			public override IExpression TransformBinaryExpression(IBinaryExpression expression)
			{
				expression.Left = this.TransformAddressOfExpression(expression.Left, Helper.GetExpressionType(expression.Right, TypeDeclaration));
				expression.Right = this.TransformAddressOfExpression(expression.Right, Helper.GetExpressionType(expression.Left, TypeDeclaration));
				return base.TransformBinaryExpression(expression);
			}

			/// <summary>
			/// The assigned value is matched against the target's type, unwrapped from an
			/// IReferenceType to its element type.
			/// </summary>
			public override IExpression TransformAssignExpression(IAssignExpression value)
			{
				IType type = Helper.GetExpressionType(value.Target, TypeDeclaration);
				
				IReferenceType referenceType = type as IReferenceType;
				if (referenceType != null)
				{
					type = referenceType.ElementType;
				}
				
				value.Expression = this.TransformAddressOfExpression(value.Expression, type);
				return base.TransformAssignExpression(value);
			}
		}
	}
}
