/*
 * An embedded resource that also records the embedded resource containing it.
 */
namespace Reflector.CodeModel.Memory
{
	public class ResourceInEmbeddedResource : EmbeddedResource
	{
		private IEmbeddedResource parent;

		public IEmbeddedResource Parent
		{
			set	{ parent = value; }
			get { return parent; }
		}
	}
}
