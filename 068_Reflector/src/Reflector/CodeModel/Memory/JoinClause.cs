/*
 * Models a query join clause: a range variable, the source after in, the key expressions on either
 * side of equals, and an optional into variable. ToString prints these parts in query order.
 * Equals compares all five, and a missing Into matches only another missing Into.
 */
using System;
using System.Globalization;
using System.IO;

namespace Reflector.CodeModel.Memory
{
	public class JoinClause : IJoinClause
	{
		private IVariableDeclaration variable;
		private IExpression inExpression;
		private IExpression on;
		private IExpression equality;
		private IVariableDeclaration into;
		
		public IVariableDeclaration Variable
		{
			get { return variable; }
			set { variable = value; }
		}
		
		public IExpression In
		{
			get { return inExpression; }
			set { inExpression = value; }
		}
		
		public IExpression On
		{
			get { return on; }
			set { on = value; }
		}
		
		public IExpression Equality
		{
			get { return equality; }
			set { equality = value; }
		}
		
		public IVariableDeclaration Into
		{
			get { return into; }
			set { into = value; }
		}

		#region Overrides
		/// <summary>
		/// The hash combines only In, On and Equality and leaves out Variable and Into, which
		/// Equals also checks, so equal clauses still hash alike.
		/// </summary>
		public override int GetHashCode() {
			return In.GetHashCode() + On.GetHashCode() + Equality.GetHashCode();
		}

		public override bool Equals(object obj) {
			if (this == obj)
				return true;
			IJoinClause that = obj as IJoinClause;
			if (that != null) {
				if (!this.Variable.Equals(that.Variable))
					return false;
				if (!this.In.Equals(that.In))
					return false;
				if (!this.On.Equals(that.On))
					return false;
				if (!this.Equality.Equals(that.Equality))
					return false;
				// Into is optional: both must be null, or the two Into declarations must be equal.
				if (this.Into == null && that.Into != null)
					return false;
				if (this.Into != null && !this.Into.Equals(that.Into))
					return false;
				return true;
			}
			return false;
		}

		public override string ToString()
		{
			string value;
			using (StringWriter writer = new StringWriter(CultureInfo.InvariantCulture))
			{
				writer.Write("join ");
				writer.Write(this.Variable.ToString());
				writer.Write(" in ");
				writer.Write(this.In.ToString());
				writer.Write(" on ");
				writer.Write(this.On.ToString());
				writer.Write(" equals ");
				writer.Write(this.Equality.ToString());
				// The output has the form join x in xs on a equals b, and into g is appended only
				// when Into is set.
				if (this.Into != null)
				{
					writer.Write(" into ");
					writer.Write(this.Into.ToString());
				}
				value = writer.ToString();
			}
			return value;
		}
		#endregion
    }
}
