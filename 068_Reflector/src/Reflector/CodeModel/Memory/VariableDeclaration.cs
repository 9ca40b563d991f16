/*
 * Describes a local variable by identifier, name, type and flags, and acts as its own resolved
 * form, since Resolve returns this instance. Equality requires equal identifier, name, type and
 * pinned flag; Symbol, Dynamic, IntroducedViaAnonymousMethod and Token are ignored. The hash uses
 * Name only, so Name must be non-null before hashing or comparing.
 */
using System;
using System.IO;
using System.Globalization;

namespace Reflector.CodeModel.Memory
{
	public class VariableDeclaration : IVariableDeclaration, IDynamicVariableDeclaration
	{
		/// <summary>
		/// Starts at -1 until a token is assigned.
		/// </summary>
		private int token = -1;
		
		public int Token
		{
			get { return this.token; }
			set { this.token = value; }
		}

		public string Name
		{
			get { return this.name; }
			set { this.name = value; }
		}

		public int Identifier
		{
			get { return this.identifier; }
			set { this.identifier = value; }
		}

		public IType VariableType
		{
			get { return this.variableType; }
			set { this.variableType = value; }
		}

		public bool Pinned
		{
			get { return this.pinned; }
			set { this.pinned = value; }
		}

		public bool Symbol
		{
			get { return this.symbol; }
			set { this.symbol = value; }
		}

       	/// <summary>
       	/// Backed by the closedOver field.
       	/// </summary>
       	public bool IntroducedViaAnonymousMethod
		{
			get { return this.closedOver; }
			set { this.closedOver = value; }
		}

		public IVariableDeclaration Resolve()
		{
			return this;
		}

		public override bool Equals(object obj)
		{
			if (this == obj) return true;

			IVariableDeclaration variable = obj as IVariableDeclaration;
			if (variable != null)
			{
				if (this == variable) return true;

				// Identifier is checked first, so declarations with different identifiers never
				// reach the name and type comparisons.
				if (!this.Identifier.Equals(variable.Identifier)) return false;

				if (!this.Name.Equals(variable.Name)) return false;

				if (!this.VariableType.Equals(variable.VariableType)) return false;

				if (!this.Pinned.Equals(variable.Pinned)) return false;

				return true;
			}
			return false;
		}

		public bool Dynamic
		{
			get { return this.dynamic; }
			set { this.dynamic = value; }
		}

		public override int GetHashCode()
		{
			return this.Name.GetHashCode();
		}

		public override string ToString()
		{
			string result;
			using (StringWriter stringWriter = new StringWriter(CultureInfo.InvariantCulture))
			{
				// Example: a type printing as int, identifier 2 and name i give "int [2]i".
				stringWriter.Write(this.VariableType.ToString());
				stringWriter.Write(" ");
				stringWriter.Write("[" + this.Identifier.ToString() + "]");
				stringWriter.Write(this.Name);
				result = stringWriter.ToString();
			}
			return result;
		}

		private int identifier;
		private IType variableType;
		private string name;
		private bool symbol;
		private bool pinned;
		private bool dynamic;
		private bool closedOver;
	}
}
