/*
 * Carries a documentation key string as event data; the constructor stores it and the read-only
 * property returns it unchanged.
 */
namespace Reflector.Application.UserInterface
{
	internal class DocumentationKeyEventArgs : System.EventArgs
	{
		string documentationKey;
		
		public DocumentationKeyEventArgs(string documentationKey)
		{
			this.documentationKey = documentationKey;
		}

		public string DocumentationKey
		{
			get
			{
				return this.documentationKey;
			}
		}
	}
}
