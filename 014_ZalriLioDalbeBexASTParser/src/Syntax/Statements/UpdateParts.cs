/*
 * ObjectValuePair holds a column identifier and a value that PopulateWithNode reads from the first
 * child of a parse node. That child can be a constant, a constant with a unary sign, a type cast,
 * or a collate. A type cast also records the target type, its precision, scale and byte length. A
 * collate records the collation and then repeats the same steps on its first operand.
 * ColumnValuePairs is a list of these pairs with a flag that tells whether they are matched by
 * column name or by ordinal.
 */
using System;
using System.Data.SqlTypes;
using System.Text;
using System.Collections.Generic;
using ZalriLio.DalbeBex.ASTParser.Syntax.Expressions;
using ZalriLio.DalbeBex.ASTParser.Syntax.DataType;
#pragma warning disable 1591 // xmldoc warnings are not swallowed

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements
{
	public class ObjectValuePair
	{
        readonly object m_ColumnIdentifier;
		public ObjectValuePair(object colId, object colValue)
		{
			m_ColumnIdentifier = colId;
			ColumnValue = colValue;
			// Type stays UnknownConstant if the node is none of the handled kinds.
			Type = ZalriLio.DalbeBex.ASTParser.Syntax.Expressions.ConstantType.UnknownConstant;
		}

		public BuiltInDataType BuiltInDataType { get; set; }

	    /// <summary>
	    /// -1 means the value was not set. The same holds for Precision and Length.
	    /// </summary>
	    int m_Scale = -1;
		public int Scale
		{
			get
			{
				return m_Scale;
			}
			set
			{
				m_Scale = value;
			}
		}

        int m_Precision = -1;
		public int Precision
		{
			get
			{
				return m_Precision;
			}
			set
			{
				m_Precision = value;
			}
		}

        int m_Length = -1;
		public int Length
		{
			get
			{
				return m_Length;
			}
			set
			{
				m_Length = value;
			}
		}

		public void PopulateWithNode(Element e)
		{
			PopulateWithNodeEx(e.FirstChild);
		}

        private void PopulateWithNodeEx(Element e)
		{
			if (e is Unary)
			{
                var a = (Unary)e;
				// The unary operand must be a Constant, otherwise this cast throws.
				Populate((Constant)a.FirstChild, a.OperatorType);
			}
            else if (e is Constant)
			{
				Populate((Constant)e);
			}
			else if (e is TypeCast)
            {
				var typeCast = (TypeCast)e;
				// Operands other than a unary or a constant leave ColumnValue as it was, but the
				// cast's type details are still recorded.
				if (typeCast.Expression.FirstChild is Unary)
					Populate((Constant)((Unary)typeCast.Expression.FirstChild).FirstChild, ((Unary)typeCast.Expression.FirstChild).OperatorType);
				else if (typeCast.Expression.FirstChild is Constant)
					Populate((Constant)typeCast.Expression.FirstChild);
				BuiltInDataType = typeCast.CastTo.BuiltInType;
				if (typeCast.CastTo.Parameters != null)
				{
					// Scale is set only when HasScale is true.
					Scale = typeCast.CastTo.Parameters.HasScale ? typeCast.CastTo.Parameters.Scale : -1;
					Precision = typeCast.CastTo.Parameters.Size;
					// Size is doubled for the two-byte types. For example, NVarChar(50) gives
					// Precision 50 and Length 100, while VarChar(50) gives Length 50.
					Length = typeCast.CastTo.Parameters.Size * (
						(BuiltInDataType == BuiltInDataType.SysName
							|| BuiltInDataType == BuiltInDataType.NChar
							|| BuiltInDataType == BuiltInDataType.NText
							|| BuiltInDataType == BuiltInDataType.NVarChar
							|| BuiltInDataType == BuiltInDataType.Xml) ? 2 : 1);
				}
				else
				{
					// A cast with no parameters resets all three values to -1.
					Precision = Length = Scale = -1;
				}
			}
			else if (e is Collate)
			{
				var collate = (Collate)e;
				// The collation is set before the recursion, so it is kept when the inner node is
				// a cast. Only AppliesTo[0] is read.
				Collation = collate.Collation;
				PopulateWithNodeEx(collate.AppliesTo[0]);
			}
		}

		private void Populate(Constant c)
		{
			Populate(c, UnaryOperator.Positive);
		}

        private void Populate(Constant c, UnaryOperator unr)
		{
			// Type is set before the switch, so it is recorded even when no branch below assigns a
			// value.
			Type = c.ConstantType;
			switch (c.ConstantType)
			{
			case ConstantType.Null:
				ColumnValue = null;
				break;
			case ConstantType.AsciiStringLiteral:
			case ConstantType.UnicodeStringLiteral:
				ColumnValue = new StringBuilder(c.StringValue);
				break;
			case ConstantType.HexLiteral:
				// Hex literals keep their token text as written.
				ColumnValue = new StringBuilder(c.getText());
				break;
			case ConstantType.Integer:
			case ConstantType.Money:
				switch (unr)
				{
				case UnaryOperator.Negative:
					ColumnValue = -c.SqlDecimalValue;
					break;
				case UnaryOperator.Positive:
					ColumnValue = c.SqlDecimalValue;
					break;
				case UnaryOperator.BitwiseNot:
					// Complements the integer value. For example, ~5 gives -6.
					ColumnValue = new SqlDecimal(~c.LongValue);
					break;
				}
				break;
			case ConstantType.Real:
				try
				{
					// Only Positive and Negative are handled for reals. Any other operator leaves
					// ColumnValue as it was.
					switch (unr)
					{
					case UnaryOperator.Positive:
						ColumnValue = c.SqlDecimalValue;
						break;
					case UnaryOperator.Negative:
						ColumnValue = -c.SqlDecimalValue;
						break;
					}
				}
				catch (Exception e)
				{
					// When reading SqlDecimalValue throws a format or overflow error, the value is
					// taken from DoubleValue as a SqlDouble instead. Any other exception
					// propagates.
					if (e is FormatException || e is OverflowException)
					{
						switch (unr)
						{
							case UnaryOperator.Positive:
								ColumnValue = new SqlDouble(c.DoubleValue);
								break;
							case UnaryOperator.Negative:
								ColumnValue = new SqlDouble(-c.DoubleValue);
								break;
						}
					}
					else
					{
						throw;
					}
				}
				break;
			}
		}

		public string Collation { get; set; }

		public ConstantType Type { get; set; }
		public object ColumnIdentifier { get { return m_ColumnIdentifier; } }
		public object ColumnValue { get; internal set; }
	}

	public class ColumnValuePairs : List<ObjectValuePair>
	{
		/// <summary>
		/// IsOrderedByColumnOrdinal is simply the inverse of this flag.
		/// </summary>
		readonly bool m_IsOrderedByColumnName;

		public ColumnValuePairs( bool orderedByColumnName )
		{
			m_IsOrderedByColumnName = orderedByColumnName;
		}

		public bool IsOrderedByColumnName { get { return m_IsOrderedByColumnName; } }
		public bool IsOrderedByColumnOrdinal { get { return !m_IsOrderedByColumnName; } }

		/// <summary>
		/// Hides the list indexer with a get-only version, so positions cannot be assigned through
		/// this type.
		/// </summary>
		public new ObjectValuePair this[ int colID ]
        {
			get
			{
				return base[colID];
			}
		}

		/// <summary>
		/// Scans the pairs in order and returns the first one whose identifier equals colID, or
		/// null if none matches. An argument of static type int binds to the indexer above instead.
		/// </summary>
		public ObjectValuePair this[ object colID ]
        {
			get
			{
				foreach( var cv in this )
					if( cv.ColumnIdentifier.Equals(colID) )
						return cv;
				return null;
			}
		}

		public int ColumnCount
        {
			get
			{
				return Count;
			}
		}
	}
}
