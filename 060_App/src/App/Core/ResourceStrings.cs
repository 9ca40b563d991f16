using System.Resources;

namespace App.Core
{
	/// <summary>
	/// The UI's strings for one context (a form or class, e.g. "ComStorage"): entry
	/// "context.key" of the ResourceStrings resource beside it. Written for this build from its
	/// callers (AppHost.CreateResourceStrings and the indexer); the original class is in no file.
	/// </summary>
	internal class ResourceStrings
	{
		private static readonly ResourceManager resourceManager = new ResourceManager("App.Core.ResourceStrings", typeof(ResourceStrings).Assembly);

		private readonly string context;

		public ResourceStrings(string context)
		{
			this.context = context;
		}

		public string this[string key] => resourceManager.GetString(context + "." + key);
	}
}
