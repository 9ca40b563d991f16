/*
 * Represents a do-while loop of a condition and a block body, with structural equality over both
 * parts and a debug string form.
 */
using System;
using System.IO;
using System.Globalization;

namespace Reflector.CodeModel.Memory
{
	public class DoStatement : Statement, IDoStatement
	{
		private IExpression condition;
		private IBlockStatement body;

		#region IDoStatement Members

		public IExpression Condition
		{
			get { return condition; }
			set	{ condition = value; }
		}

		public IBlockStatement Body
		{
			get { return body; }
			set	{ body = value; }
		}

		#endregion

		#region override bool Equals(object)

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(this, obj))
			{
				return true;
			}
			IDoStatement doStmt = obj as IDoStatement;
			if (doStmt != null)
			{
				if (!Condition.Equals(doStmt.Condition))
				{
					return false;
				}
				if (!Body.Equals(doStmt.Body))
				{
					return false;
				}
				return true;
			}
			return false;
		}
		#endregion

		#region override int GetHashCode()

		/// <summary>
		/// Summing both hashes keeps equal loops on equal hashes; Condition and Body must be
		/// non-null here as in Equals.
		/// </summary>
		public override int GetHashCode()
		{
			return Condition.GetHashCode() + Body.GetHashCode();
		}
		#endregion
		#region override string ToString()

		/// <summary>
		/// The body's text goes between the "do" line and the closing "} while (c);" line, where c
		/// is the condition's text.
		/// </summary>
		public override string ToString()
		{
			string text;
			using (StringWriter writer = new StringWriter(CultureInfo.InvariantCulture))
			{
				writer.Write("do");
				writer.WriteLine();
				writer.Write(Body.ToString());
				writer.Write("} while (");
				writer.Write(Condition.ToString());
				writer.Write(");");
				writer.WriteLine();
				text = writer.ToString();
			}
			return text;
		}
		#endregion
	}
}
