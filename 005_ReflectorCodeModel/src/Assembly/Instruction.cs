/*
 * Models one IL instruction of a method body as an offset, an opcode number and a raw operand. For
 * opcodes whose operand is a metadata token, the Value getter turns the token into a code-model
 * object through the method's module on every read, using the declaring type and the method as
 * generic context. Other operands are returned as stored.
 */
using System;
using System.Globalization;
using System.IO;

namespace Reflector.CodeModel.Assembly
{
	internal class Instruction : IInstruction
	{
		internal Instruction(MethodDeclaration method, int offset, int code, object value)
		{
			this.method = method;
			this.offset = offset;
			this.code = code;
			this.value = value;
		}

		#region IInstruction Members

		public int Offset
		{
			get{return this.offset;}
			set{this.offset = value;}
		}

		public int Code
		{
			get{return this.code;}
			set{this.code = value;}
		}

		public object Value
		{
			get
			{
				switch (this.code)
				{
					// For every opcode listed here, the stored value must be a boxed int token,
					// because it is cast straight to int.
					case (int) ILCode.Jmp:
					case (int) ILCode.Call:
					case (int) ILCode.Calli:
					case (int) ILCode.Callvirt:
					case (int) ILCode.Cpobj:
					case (int) ILCode.Ldobj:
					case (int) ILCode.Castclass:
					case (int) ILCode.Isinst:
					case (int) ILCode.Unbox:
					case (int) ILCode.Ldfld:
					case (int) ILCode.Ldflda:
					case (int) ILCode.Stfld:
					case (int) ILCode.Ldsfld:
					case (int) ILCode.Ldsflda:
					case (int) ILCode.Stsfld:
					case (int) ILCode.Stobj:
					case (int) ILCode.Box:
					case (int) ILCode.Newarr:
					case (int) ILCode.Ldelema:
					case (int) ILCode.Ldelem:
					case (int) ILCode.Stelem:
					case (int) ILCode.Unbox_Any:
					case (int) ILCode.Refanyval:
					case (int) ILCode.Mkrefany:
					case (int) ILCode.Ldtoken:
					case (int) ILCode.Ldftn:
					case (int) ILCode.Ldvirtftn:
					case (int) ILCode.Initobj:
					case (int) ILCode.Constrained:
					case (int) ILCode.Sizeof:
						return this.method.GetModule().ReadToken((int) this.value, this.method.DeclaringType as IGenericArgumentProvider, this.method);

					case (int) ILCode.Newobj:
					{
						// A newobj token of zero is returned as the boxed integer 0 rather than
						// being passed to the module.
						int token = (int) this.value;
						return token == 0 ? 0 : this.method.GetModule().ReadToken((int) this.value, this.method.DeclaringType as IGenericArgumentProvider, this.method);
					}
					default:
						return this.value;
				}
			}
			set{throw new NotSupportedException();}
		}

		#endregion

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(this, obj))
				return true;

			IInstruction instruction = obj as IInstruction;
			if (instruction != null)
			{
				if (!this.Offset.Equals(instruction.Offset))
					return false;
				if (!this.Code.Equals(instruction.Code))
					return false;
				// Equality compares decoded operand values, so comparing instructions may resolve
				// tokens on both sides; a null operand equals only another null.
				if (this.Value == null ? instruction.Value != null : !this.Value.Equals(instruction.Value))
					return false;

				return true;
			}

			return false;
		}

		public override int GetHashCode()
		{
			// Offset and code are summed, so two instructions whose offset and code are swapped
			// hash alike.
			return this.Code.GetHashCode() + this.Offset.GetHashCode();
		}

		public override string ToString()
		{
			object value = this.Value;
			using (StringWriter writer = new StringWriter(CultureInfo.InvariantCulture))
			{
				// Formats as L plus the offset in four hex digits, then the code in hex; offset 26
				// with code 0x28 gives L001A: 0028, followed by the operand when one exists.
				writer.Write("L" + this.Offset.ToString("X4", CultureInfo.InvariantCulture));
				writer.Write(": ");
				writer.Write(this.code.ToString("X4"));
				if (value != null)
				{
					writer.Write(" ");
					writer.Write(value.ToString());
				}

				return writer.ToString();
			}
		}

		internal bool Validate()
		{
			return this.method != null;
		}

		private MethodDeclaration method;
		private int offset;
		private int code;
		private object value;
	}
}
