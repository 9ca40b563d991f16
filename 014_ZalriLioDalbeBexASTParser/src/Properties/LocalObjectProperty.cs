/*
 * Property key with a private constructor; its one instance is the static Property.
 */
namespace ZalriLio.DalbeBex.ASTParser.Properties
{
	public sealed class LocalObjectProperty : Property
	{
		private LocalObjectProperty()
		{
		}

		public static LocalObjectProperty Property { get; } = new LocalObjectProperty();
	}
}
