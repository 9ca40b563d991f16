/*
 * Models reading a field on a target expression, printed as "target.name". Equality needs an equal
 * field and an equal target, and hashing uses the field alone, giving 0 when it is null. The start
 * IL offset comes from the target when that offset is non-negative.
 */
namespace Reflector.CodeModel.Memory
{
	public class FieldReferenceExpression : Expression, IFieldReferenceExpression
	{
		private IFieldReference field;
		private IExpression target;

		public IFieldReference Field
		{
			get
			{
				return this.field;
			}
			set
			{
				if (this.field != value)
				{
					this.field = value;
				}
			}
		}

		public IExpression Target
		{
			get
			{
				return this.target;
			}
			set
			{
				if (this.target != value)
				{
					this.target = value;
				}
			}
		}

		public override bool Equals(object obj)
		{
			if (this == obj)
				return true;

			IFieldReferenceExpression expression = obj as IFieldReferenceExpression;
			if (expression != null)
			{
				if (!this.Field.Equals(expression.Field))
					return false;

				if (!this.Target.Equals(expression.Target))
					return false;

				return true;
			}
			return false;
		}

		public override int GetHashCode()
		{
			// A null field hashes to 0 instead of being dereferenced.
			if (this.Field == null)
				return 0;
			return this.Field.GetHashCode();
		}

		public override string ToString()
		{
			return this.Target.ToString() + "." + this.Field.Name;
		}

		public override int StartIlOffset
		{
			get
			{
				// A target starting at 4 gives 4; a target at -1 falls back to base.StartIlOffset.
				int startIlOffset = this.target.StartIlOffset;

				if (startIlOffset >= 0)
					return startIlOffset;

				return base.StartIlOffset;
			}
		}
	}
}
