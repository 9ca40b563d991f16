/*
 * Turns a parsed CREATE PARTITION FUNCTION statement into the engine's PartitionFunction model.
 * CreatePartitionFunction copies the name, the range direction and the factory's ID and database.
 * It then builds the single input parameter through ParameterMutator and converts each boundary
 * expression into a CLR value chosen by that parameter's SqlType. A leading minus sign is
 * unwrapped before conversion and applied again afterwards, either inside the integer helpers or
 * by negating the stored floating or decimal value. Every function made by one instance gets the
 * same ID and database.
 */
using System;
using System.Data.SqlTypes;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using ZalriLio.DalbeBex.ASTParser.Syntax.DataType;
using ZalriLio.DalbeBex.ASTParser.Syntax.Expressions;
using ZalriLio.DalbeBex.ASTParser.Syntax.Statements;
using ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter;
using ZalriLio.DalbeBex.Engine.Model;
using ZalriLio.DalbeBex.Engine.Model.ExtensionMethods;
using PartitionFunction = ZalriLio.DalbeBex.Engine.PartitionFunction;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromFolder.Factories
{
    [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "The parser must not be disposed - it owns the document to version.")]
    internal sealed class PartitionFunctionFromFolderFactory
    {
        private readonly bool m_CaseSensitive;
        private readonly int m_Id;
        private readonly Database m_Database;
        private readonly string m_DefaultOwner;

        public PartitionFunctionFromFolderFactory(bool caseSensitive, int id, Database database, string defaultOwner)
        {
            m_CaseSensitive = caseSensitive;
            m_Id = id;
            m_Database = database;
            m_DefaultOwner = defaultOwner;
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Performance: Extensive testing shows this is faster than destructuring pf's child operations into many methods.")]
        public PartitionFunction CreatePartitionFunction(ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter.PartitionFunction partitionFunctionNode, ScriptSource scriptSource)
        {
            // OnRight is true only for RANGE RIGHT; any other range type yields false.
            var pf = new PartitionFunction(m_CaseSensitive)
            {
                Name = partitionFunctionNode.NewObjectNode.Object,
                ID = m_Id,
                Database = m_Database,
                OnRight = partitionFunctionNode.RangeType == PartitionRangeType.Right
            };

            // The single input parameter is named '0', has ordinal 1 and is added at position 0.
            var param = new Parameter("0", m_Database)
            {
                Ordinal = 1
            };

            DataType inputParameterType = partitionFunctionNode.InputParameterType;

            var mutator = new ParameterMutator();
            // Fills param from the declared input type. The value loop below reads param.SqlType,
            // so this call must come first.
            mutator.ParameterSetProperties(inputParameterType, param, m_Database.ServerMajorVersion, m_DefaultOwner);
            pf.Parameters.Add(param, 0);

            // Defaults to an empty array of values
            if (partitionFunctionNode.Expressions == null)
            {
                // A missing boundary list gives an empty array, never null.
                pf.Values = new object[0];
            }
            else
            {
                pf.Values = new Object[partitionFunctionNode.Expressions.Count];

                // i advances only when a constant is stored, and then once per value.
                int i = 0;
                foreach (ASTParser.Syntax.Expression arg in partitionFunctionNode.Expressions)
                {
                    Constant constant;
                    // A literal like -5 parses as a Negative unary wrapping the constant 5, so the
                    // constant is taken from its first operand and the sign is remembered in
                    // isNegative.
                    var unary = arg.Root as Unary;
                    bool isNegative = false;
                    if (unary != null && unary.OperatorType == UnaryOperator.Negative)
                    {
                        isNegative = true;
                        constant = unary.AppliesTo[0] as Constant;
                    }
                    else
                    {
                        constant = arg.Root as Constant;
                    }
                    if (constant != null)
                    {
                        // A NULL boundary is stored as null whatever the parameter type.
                        if (constant.ConstantType == ConstantType.Null)
                        {
                            pf.Values[i++] = null;
                        }
                        else
                        {
                            switch (param.SqlType)
                            {
                                case SqlType.Real:
                                    // Invariant culture makes '1.5' read with a dot as the decimal
                                    // separator whatever the machine locale.
                                    pf.Values[i++] = Convert.ToSingle(constant.GetConstantValue(), CultureInfo.InvariantCulture.NumberFormat);
                                    break;

                                case SqlType.Float:
                                    pf.Values[i++] = Convert.ToDouble(constant.GetConstantValue(), CultureInfo.InvariantCulture.NumberFormat);
                                    break;

                                case SqlType.Boolean:
                                    pf.Values[i++] = Convert.ToBoolean(constant.GetConstantValue());
                                    break;

                                case SqlType.DateTime:
                                case SqlType.SmallDatetime:

                                    // *NOTE* We're assuming the value system always uses DateTime as opposed to sqlDateTime (and we have a smallDateTime
                                    // value for a reason).
                                    try
                                    {
                                        // Try the more generic date-parsing-as-per-locale-code next.
                                        pf.Values[i] = (DateTime)SqlDateTime.Parse(constant.GetConstantValue().ToString());
                                    }
                                    catch (FormatException)
                                    {
                                        // ultra final fallback, in case of SqlServer having different formats from SqlDateTime.Parse
                                        try
                                        {
                                            // The second attempt uses the fixed invariant pattern
                                            // yyyy-MM-dd HH:mm:ss.fff. If that also fails, the raw
                                            // constant value is stored unconverted, so this slot
                                            // can hold a non-DateTime value.
                                            pf.Values[i] = DateTime.ParseExact(constant.GetConstantValue().ToString(), "yyyy-MM-dd HH:mm:ss.fff", DateTimeFormatInfo.InvariantInfo);
                                        }
                                        catch (FormatException)
                                        {
                                            // if we fall through to here, then assign it to .Value straight (as a string)
                                            pf.Values[i] = constant.GetConstantValue();
                                        }
                                    }
                                    finally
                                    {
                                        // Incremented in finally, so the index moves exactly once
                                        // whichever parse attempt succeeded.
                                        i++;
                                    }
                                    break;

                                case SqlType.Binary:
                                case SqlType.Varbinary:
                                    // Binary types keep the literal's hex form rather than a
                                    // converted value.
                                    pf.Values[i++] = constant.HexLiteral;
                                    break;

                                case SqlType.Decimal:
                                case SqlType.Numeric:
                                case SqlType.Money:
                                case SqlType.SmallMoney:
                                    // Exact numerics are kept as SqlDecimal, which the negation
                                    // step below can flip.
                                    pf.Values[i++] = constant.SqlDecimalValue;
                                    break;

                                case SqlType.Byte:
                                    pf.Values[i++] = Convert.ToByte(constant.GetConstantValue());
                                    break;

                                case SqlType.Integer16:
                                    // The sign is applied inside the helper. The boxed short, int
                                    // or long matches none of the types the negation step checks,
                                    // so integers are negated only once. A value outside the
                                    // target range makes Convert throw OverflowException.
                                    pf.Values[i++] = Convert.ToInt16(GetConstantValueWithTypeChecks(constant, isNegative));
                                    break;

                                case SqlType.Integer32:
                                    pf.Values[i++] = Convert.ToInt32(GetConstantValueWithTypeChecks(constant, isNegative));
                                    break;

                                case SqlType.Integer64:
                                    pf.Values[i++] = Convert.ToInt64(GetConstantValueWithTypeChecks(constant, isNegative));
                                    break;

                                case SqlType.Guid:
                                    // Guids are built from the constant's string form; a malformed
                                    // one makes the Guid constructor throw FormatException.
                                    pf.Values[i++] = new Guid(constant.StringValue);
                                    break;

                                default:
                                    pf.Values[i++] = constant.GetConstantValue();
                                    break;
                            }
                        }
                    }

                    // Applies the sign again for values stored as float, double, decimal or
                    // SqlDecimal. For example, -1.5 on a float column is first stored as 1.5 and
                    // then becomes -1.5; other stored types are left as they are.
                    if (isNegative && constant != null)
                    {
                        // i - 1 is the slot just written, since each case post-increments i.
                        object previousValue = pf.Values[i - 1];
                        if (previousValue is float)
                        {
                            pf.Values[i - 1] = -(float)previousValue;
                        }
                        else if (previousValue is double)
                        {
                            pf.Values[i - 1] = -(double)previousValue;
                        }
                        else if (previousValue is decimal)
                        {
                            pf.Values[i - 1] = -(decimal)previousValue;
                        }
                        else if (previousValue is SqlDecimal)
                        {
                            pf.Values[i - 1] = -(SqlDecimal)previousValue;
                        }
                    }
                }
            }
            pf.ScriptSource = scriptSource;
            return pf;
        }

        /// <summary>
        /// Checks that the constant is an integer, hex or real literal, and that a negative value
        /// is not a hex literal, failing through Aver.True otherwise. It then returns the decimal
        /// value with the sign applied.
        /// </summary>
        private decimal GetConstantValueWithTypeChecks(Constant c, bool negate)
        {
            Aver.True(((c.ConstantType & (ConstantType.Integer | ConstantType.HexLiteral)) != 0) || ((c.ConstantType & ConstantType.Real) != 0),
                "Partition function contains a {0} value, which is non-integer and non-real", c.ConstantType);

            if (negate)
            {
                Aver.True((c.ConstantType & ConstantType.HexLiteral) == 0, "We don't support negative hex literals in partition functions");
            }

            return GetIntegerValueAfterImplicitConversionOfFloats(c, !negate);
        }

        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", MessageId="System.Convert.ToString(System.Object)")]
        private static decimal GetIntegerValueAfterImplicitConversionOfFloats(Constant c, bool isPositive)
        {
            // Real literals are truncated toward zero, e.g. 12.9 gives 12, and -12.9 gives -12
            // once the sign is applied; integer and hex literals are converted as they are.
            bool isFloat = (c.ConstantType & ConstantType.Real) != 0;
            // fiddly, but Decimal.Parse can't deal with any exponent or other parts of
            // float literals so we need something more sophisticated
            decimal value = isFloat
                                ? Math.Truncate(Convert.ToDecimal(c.GetConstantValue()))
                                : Convert.ToDecimal(c.GetConstantValue());
            if (isPositive)
            {
                return value;
            }
            // isPositive is false when the literal carried a minus sign, so the value is negated
            // here.
            return value * (-1);
        }
    }
}
