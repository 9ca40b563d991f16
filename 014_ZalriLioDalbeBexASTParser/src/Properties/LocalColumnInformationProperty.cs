/*
 * A property key with one shared instance, exposed through the static Property accessor.
 */
namespace ZalriLio.DalbeBex.ASTParser.Properties
{
	public sealed class LocalColumnInformationProperty : Property
	{
		private LocalColumnInformationProperty()
		{
		}

		public static LocalColumnInformationProperty Property { get; } = new LocalColumnInformationProperty();

		public override int GetHashCode()
		{
			return 118672912;
		}

		public override bool Equals(object obj)
		{
			// Reference equality: only that shared instance compares equal.
			return obj == this;
		}
	}
}
